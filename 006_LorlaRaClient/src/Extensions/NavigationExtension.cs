/*
 * Extension methods on Blazor's NavigationManager that read the current query string, navigate
 * with added query parameters, and force a full reload of the current address.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;

namespace LorlaRa.Client.Extensions;

public static class NavigationExtension
{
    public static Dictionary<string, StringValues> GetQuery(
        this NavigationManager navManager)
    {
        // Splits on '?' and joins every part after the first with no separator, so "a?x=1" gives
        // "x=1". ParseNullableQuery returns null when there are no entries.
        return QueryHelpers.ParseNullableQuery(
            string.Join(string.Empty, navManager.Uri.Split('?').Skip(1)));
    }
    
    public static void NavigateTo(this NavigationManager navManager, string uri, IDictionary<string,string> queryString, bool forceLoad = false)
    {
        navManager.NavigateTo(QueryHelpers.AddQueryString(uri, queryString), forceLoad: forceLoad);
    }
    public static void Reload(this NavigationManager navManager)
    {
        // forceLoad makes the browser load the page again instead of routing on the client.
        navManager.NavigateTo(navManager.Uri, forceLoad: true);
    }
    
}
