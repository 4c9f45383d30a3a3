/*
 * Shows an unhandled exception caught by the surrounding ErrorBoundary. The exception is read by
 * reflection from the non-public CurrentException property on the boundary's base type. After the
 * base initialization, the page logs it together with the full URI. For REST errors, the localized
 * REST message replaces the generic one.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using DorroLor.Communication;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using MelnoLia.CosmosDb.Model.Mpk;
using System.Reflection;
using System.Text;

namespace LorlaRa.Client.Pages.Error
{
    public partial class ErrorPage : BaseErrorPages
    {
        /// <summary>
        /// Name of the non-public property read through reflection; it must match the framework's
        /// member name, or the exception comes back null.
        /// </summary>
        private static readonly string errorBoundaryExceptionProperty = "CurrentException";
        private static readonly Type errorBoundaryType = typeof(ErrorBoundary).BaseType;

        [Inject]
        protected LogApiService LogApiService { get; set; }
        /// <summary>
        /// Declared again here, so this injected property hides the base one within ErrorPage.
        /// </summary>
        [Inject]
        protected NavigationService NavigationService { get; set; }

        Exception currentException;
        string errorMessage;
        string errorDevMessage;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // Get the exception from the properties because the property is internal.
            errorMessage = Lng.ErrorApp.ErrorPage.Message;
            // Any missing type, property or boundary yields null instead of throwing, and the page
            // then keeps the generic message.
            currentException = errorBoundaryType?.GetProperty(errorBoundaryExceptionProperty, BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(ErrorBoundary) as Exception;

            var sb = new StringBuilder();
            sb.AppendLine($"FullUri: {NavigationService.Uri}");

            // Logged before the null check, so the URI is sent even when no exception was found.
            SessionService.SendLogError(sb.ToString(), currentException, "OnInitializedAsync");

            if (currentException != null)
            {
                if (currentException is MpkRestException restException)
                {
                    // REST failures get a message resolved from the localized REST error codes
                    // instead of the generic text.
                    errorMessage = restException.GetMessage(Lng.EnumsShared.RestErrorCode);

                    Logger.ErrorConsole(restException, Lng);
                }
                else
                {
                    Logger.ErrorConsole(currentException, "");
                }
            }
        }
    }
}
