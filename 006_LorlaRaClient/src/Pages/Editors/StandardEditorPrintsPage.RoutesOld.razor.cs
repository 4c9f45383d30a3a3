/*
 * Registers the prints editor page under many URL routes and defines the add-to-basket action,
 * which clears the shop session and then sends the user to the home page. Every route starts with
 * a configuration segment and an integer product id. Further fixed segments, and on some routes an
 * integer album index, extend that path, yet all of them resolve to this one component. The action
 * marks the page as redirecting and re-renders, clears the shop, and then redirects.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Pages.Editors.Components;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.Services;
using Newtonsoft.Json;
using NodaTime;
using NodaTime.Extensions;
using MelnoLia.CosmosDb.Model.Mpk;
using System;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using static LorlaRa.Client.Interfaces.EditorStandardItem;


namespace LorlaRa.Client.Pages.Editors
{
    // In these interpolated templates, doubled braces emit literal braces, so ConfigParameter and
    // ProductFriendlyId:int stay route parameters while the C_SubPath constants are pasted in as
    // fixed text. Because of the :int constraint, a product segment such as "x" matches none of
    // these routes.
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_AddFrom}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_AddFrom}/{C_SubPath_PrintProduct}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_AddFrom}/{C_SubPath_SalesProduct}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_AddFrom}/{C_SubPath_MyOrder}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_AddFrom}/{C_SubPath_MyDevice}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_AddFrom}/{C_SubPath_MyDevice}/{C_SubPath_Album}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_AddFrom}/{C_SubPath_MyDevice}/{C_SubPath_Album}/{{NativeModalPhotoSelectAlbumIndex:int}}")]

    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_MyOrder}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_MyDevice}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_MyDevice}/{C_SubPath_Album}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_MyDevice}/{C_SubPath_Album}/{{NativeModalPhotoSelectAlbumIndex:int}}")]

    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_FullView}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_FullView}/{C_SubPath_AddFrom}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_FullView}/{C_SubPath_AddFrom}/{C_SubPath_MyDevice}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_FullView}/{C_SubPath_AddFrom}/{C_SubPath_MyDevice}/{C_SubPath_Album}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_FullView}/{C_SubPath_AddFrom}/{C_SubPath_MyDevice}/{C_SubPath_Album}/{{NativeModalPhotoSelectAlbumIndex:int}}")]


    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_Error}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_FileAccessError}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_TransformationInfo}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_PrintsManageAll}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_DeleteAllQuestion}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_PrintsManageAll}/{C_SubPath_DeleteAllQuestion}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_PrintsManageAll}/{C_SubPath_TransformationInfo}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_Validation}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_Options}")]

    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/file-info")]

    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_PrintProduct}")]
    [Route($"{{ConfigParameter}}/ep/{{ProductFriendlyId:int}}/{C_SubPath_SalesProduct}")]
    public partial class StandardEditorPrintsPage : StandardEditorBasePage<StandardEditorPrintsPage>
    {

        // Both branches call RedirectToHomePage with identical arguments except the tag string,
        // which ends in _3 for print products and _4 otherwise.
        public async Task AddToBasketClick(bool isAfterExceptionTry = false, bool redirectToBasket = false)
        {
            // Set before any await so the page can show its redirecting state while the shop is
            // cleared and the redirect runs.
            IsRedirecting = true;
            // InvokeAsync runs StateHasChanged on the renderer's synchronization context, so the
            // redirecting state renders before the following awaits.
            await InvokeAsync(StateHasChanged);

            // The shop is cleared before leaving the page, so the home page is reached with that
            // state already reset.
            await SessionService.ShopClear();


            if (SessionService.IsPrintProduct)
            {
                // The sales channel's FriendlyId is passed as a string, and the trailing boolean
                // flags are positional and the same in both branches.
                await RedirectToHomePage($"{nameof(StandardEditorPrintsPage)}.{nameof(AddToBasketClick)}_3", null, SessionService.SalesChannel.FriendlyId.ToString(), true, false, false, false);
            }
            else
            {
                await RedirectToHomePage($"{nameof(StandardEditorPrintsPage)}.{nameof(AddToBasketClick)}_4", null, SessionService.SalesChannel.FriendlyId.ToString(), true, false, false, false);
            }
        }
    }
}
