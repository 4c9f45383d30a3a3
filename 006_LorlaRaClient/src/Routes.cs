/*
 * Builds Blazor routing for the MAUI client in C# instead of Razor markup. Pages are discovered in
 * the assembly that contains MauiProgram. Matched pages render inside MainLayout, and unmatched
 * addresses show NotFoundPage.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using LorlaRa.Client.Pages.Error;
using LorlaRa.Client.Services;

namespace LorlaRa.Client;

public class Routes : ComponentBase
{
    [Inject]
    public SessionService SessionService { get; set; } = default!;

    /// <summary>
    /// The integer sequence numbers identify each frame for Blazor's diffing. They must stay
    /// constant literals at each call site rather than be computed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Router>(0);
        builder.AddComponentParameter(1, nameof(Router.AppAssembly), typeof(MauiProgram).Assembly);
        builder.AddComponentParameter(2, nameof(Router.Found), (RenderFragment<RouteData>)(routeData => found =>
        {
            // Wrapping the route view in a CascadingValue named "RouteData" lets descendant
            // components receive the current route data by that name.
            found.OpenComponent<CascadingValue<RouteData>>(3);
            found.AddComponentParameter(4, nameof(CascadingValue<RouteData>.Name), "RouteData");
            found.AddComponentParameter(5, nameof(CascadingValue<RouteData>.Value), routeData);
            found.AddComponentParameter(6, nameof(CascadingValue<RouteData>.ChildContent), (RenderFragment)(content =>
            {
                content.OpenComponent<RouteView>(7);
                content.AddComponentParameter(8, nameof(RouteView.RouteData), routeData);
                content.AddComponentParameter(9, nameof(RouteView.DefaultLayout), typeof(Shared.MainLayout));
                content.CloseComponent();
                // After each navigation, focus moves to the first h1 element on the new page.
                content.OpenComponent<FocusOnNavigate>(11);
                content.AddComponentParameter(12, nameof(FocusOnNavigate.RouteData), routeData);
                content.AddComponentParameter(13, nameof(FocusOnNavigate.Selector), "h1");
                content.CloseComponent();
            }));
            found.CloseComponent();
        }));
        builder.AddComponentParameter(14, nameof(Router.NotFound), (RenderFragment)(notFound =>
        {
            notFound.OpenComponent<NotFoundPage>(15);
            notFound.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
