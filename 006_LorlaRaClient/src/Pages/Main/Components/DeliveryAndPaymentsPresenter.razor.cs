/*
 * Backs a component shown in a Radzen dialog: on initialization it keeps the session shop's
 * searchable channels available on the current platform and preselects the first, while ShowModal
 * opens it with no parameters.
 */
using Microsoft.AspNetCore.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using LorlaRa.Client.Services;

namespace LorlaRa.Client.Pages.Main.Components
{
    public partial class DeliveryAndPaymentPresenter
    {
        [Inject]
        public required SessionService SessionService { get; set; }

        private LngService Lng => SessionService.Lng;
        private LngCommonService LngCommon => SessionService.LngCommon;

        private Guid SelectedChannelUId { get; set; }

        private List<SalesChannel>? AvailableChannels { get; set; }

        protected override void OnInitialized()
        {
            AvailableChannels = SessionService.Shop.Channels.Where(x => x.Searchable &&
                        x.Availability.IsAvailable(AppEnvironment.GetPtPlatform())).ToList();

            // First() throws if the filter leaves no channel, so at least one must qualify.
            SelectedChannelUId = AvailableChannels.First().Uid;
            base.OnInitialized();
        }

        private string GetProviderIcon(PaymentProviderType type)
        {
            // Interpolation uses the enum member's name, so each name must match an icon file.
            return $"https://resources.example/internalresources/paymentproviders/{type}.png";
        }

        private string GetProviderIcon(string type)
        {
            return $"https://resources.example/internalresources/paymentproviders/{type}.png";
        }

        public static async Task ShowModal(Radzen.DialogService dialogService, string title)
        {
            // No parameters are passed, so the dialog depends only on the injected SessionService.
            await dialogService.OpenAsync<DeliveryAndPaymentPresenter>(title,
            new Dictionary<string, object>() { },
            new Radzen.DialogOptions() { Style = "min-width: 50%; min-height: 50%; ", AutoFocusFirstElement = false });
        }
    }
}
