/*
 * Page at /noInternet whose single action navigates to the MAUI welcome base URL; its markup is
 * built in the partial class.
 */
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Pages.Base;

namespace LorlaRa.Client.Pages.Error
{

    [Route("/noInternet")]
    public partial class NoInternetPage : BaseErrorPages
    {
        public async Task OnHomePageClick()
        {
            var myMpkUrl = BasePage.GetWelcomeMauiBaseUrl(NavigationService);
            NavigationService.NavigateTo(myMpkUrl, $"{nameof(NoInternetPage)}.{nameof(OnHomePageClick)}_1");
        }
    }
}
