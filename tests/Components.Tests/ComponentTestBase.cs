using Bunit;
using Radzen;

namespace Components.Tests;

/// <summary>bUnit context with Radzen's services and loose JS interop, as the components expect.</summary>
public abstract class ComponentTestBase : BunitContext
{
    protected ComponentTestBase()
    {
        Services.AddRadzenComponents();
        JSInterop.Mode = JSRuntimeMode.Loose;
    }
}
