/*
 * View model that holds a URL, a title that raises change notifications, and a session service. It
 * sorts navigation targets into success, error, cancel or ignore by substring checks on their path
 * and query.
 */
using System;
using LorlaRa.Client.Helpers;
using System.Threading.Tasks;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;
using System.Linq;
using LorlaRa.Client.Pages;
using System.Net.Http;
using LorlaRa.Client.Services.Api;
using System.Timers;

namespace LorlaRa.Client.ViewModels.Main
{
    public class ParcelPointViewModel : ObservableObject
    {

        /// <summary>
        /// Leaves Url, Title and SessionService null.
        /// </summary>
        public ParcelPointViewModel()
        {
        }

        public ParcelPointViewModel(Uri url, string title, SessionService session)
        {
            Url = url;
            Title = title;
            SessionService = session;
        }

        private SessionService SessionService { get; set; }
        public Uri Url { get; }
        /// <summary>
        /// Get-only with no initializer and never set by either constructor, so it is always
        /// Guid.Empty.
        /// </summary>
        public Guid OrderUid { get; }

        public string CancelButton => "Cancel";

        private string title;
        public string Title
        {
            get => title;
            set => Set(ref title, value);
        }

        /// <summary>
        /// Contains no await, so the result is ready as soon as the method returns its task.
        /// </summary>
        public async Task<CheckResult> CheckNavigatingLink(string url)
        {
            // Null, empty or whitespace input yields Ignore before any parsing.
            if (string.IsNullOrWhiteSpace(url))
                return CheckResult.Ignore;

            // new Uri throws UriFormatException for relative or malformed strings, and nothing
            // here catches it.
            var uriNav = new Uri(url);
            var pathAndQuery = uriNav.PathAndQuery;

            // Checks run in order and the first match wins, so "/error/success" gives Success.
            // Matching is case-sensitive, so "/Success" gives Ignore. The query is included, so
            // "/x?state=cancel" gives Cancel. The error test needs the slash, so "/error" alone
            // gives Ignore.
            if (pathAndQuery.Contains("success"))
                return CheckResult.Success;
            else if (pathAndQuery.Contains("error/"))
                return CheckResult.Error;
            else if (pathAndQuery.Contains("cancel"))
                return CheckResult.Cancel;
            else
                return CheckResult.Ignore;
        }

        public enum CheckResult
        {
            Ignore,
            Error,
            Success,
            Cancel
        }
    }
}
