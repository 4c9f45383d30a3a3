/*
 * Not-found page reachable with or without a leading config segment. After the base parses the
 * config parameter, it falls back to the session shop and sales channel when no parameter was
 * given.
 */
using Microsoft.AspNetCore.Components;

namespace LorlaRa.Client.Pages.Error
{

    [Route("{ConfigParameter}/noway/")]
    [Route("noway")]
    public partial class NotFoundPage : BaseErrorPages
    {
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (string.IsNullOrEmpty(ConfigParameter) && SessionService.Shop != null)
            {
                ShopNumber = SessionService.Shop.ShopNumber;

                // The sales channel is copied only when the session has one, so it stays unset
                // otherwise.
                if (SessionService.SalesChannel != null)
                {
                    SalesChannelFriendlyId = SessionService.SalesChannel.FriendlyId;
                }
            }
        }
    }
}
