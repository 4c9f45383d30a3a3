/*
 * Code-behind for a Blazor component that presents a category and resolves its image and
 * background links through the session service. Each link is fetched in its own background task,
 * and each task asks for a re-render when its link arrives. Rendering stays suppressed until the
 * parent signals that its parameters are set, and again after disposal. Product clicks are passed
 * on to the parent's callback.
 */
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Services;
using MelnoLia.BlazorComponents.Extensions;

namespace LorlaRa.Client.Components
{
    public partial class CategorySvgPrezenter : IDisposable
    {
        [Parameter]
        public Category Category { get; set; }
        [Parameter]
        public string CurrencySymbol { get; set; }
        [Parameter]
        public EventCallback OnClick { get; set; }
        [Parameter]
        public EventCallback<Product> OnProductClick { get; set; }

        private LngService Lng => SessionService.Lng;
        private LngCommonService LngCommon => SessionService.LngCommon;
        private string Image { get; set; }
        private string BackgroundImage { get; set; }
        private bool IsDisposed { get; set; }

        [Inject] protected SessionService SessionService { get; set; }
        [Parameter] public bool ParentParametersIsSet { get; set; }

        protected override bool ShouldRender()
        {
            // Dispose only sets this flag, so this check is what stops later renders, including
            // those requested by background tasks that finish afterwards.
            if (IsDisposed) return false;
            if (!ParentParametersIsSet) return false;
            return base.ShouldRender();
        }

        protected override async Task OnParametersSetAsync()
        {
            if (IsDisposed) return;
            // A missing base page counts as not redirecting, so link loading still proceeds.
            if (SessionService.ReferenceBasePage?.IsRedirecting ?? false)
                return;


            if (ParentParametersIsSet)
            {
                // We don't wait for task responses (await), because this causes component to be synchronized
                // with Dotnet main thread, and we want to utilize javascript keepmaui mechanism (background processing)
                Task.Factory.StartNew(async () =>
                {
                    // The flag is read only when the task starts; a dispose during the await still
                    // assigns Image, and ShouldRender then blocks the render.
                    if (IsDisposed) return;

                    Image = await SessionService.GetLinkAsync(Category.Image, ResourceSize.File512, true);
                    // The task runs off the renderer's context, so StateHasChanged must be
                    // marshalled through InvokeAsync.
                    await InvokeAsync(StateHasChanged);
                });

                // Runs independently of the image task; either may finish first, and each triggers
                // its own render.
                Task.Factory.StartNew(async () =>
                {
                    if (IsDisposed) return;

                    BackgroundImage = await SessionService.GetLinkAsync(Category.Background, ResourceSize.File512, true);
                    await InvokeAsync(StateHasChanged);
                });
            }

            await base.OnParametersSetAsync();
        }

        private async Task RedirectToProduct(Product product)
        {
            // With no handler bound, a product click does nothing.
            if (OnProductClick.HasDelegate)
                await OnProductClick.InvokeAsync(product);
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
