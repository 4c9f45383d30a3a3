// Stand-in for CommunityToolkit.Maui's Page.ShowPopupAsync: a host shows popups through
// Presenter (which typically shows the popup and awaits its Result); with no host it answers null.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views;

public static class PopupExtensions
{
    /// <summary>Set by a host that can show popups; called with the page and the popup.</summary>
    public static Func<Page, Popup, Task<object?>>? Presenter { get; set; }

    public static Task<object?> ShowPopupAsync(this Page page, Popup popup)
        => Presenter?.Invoke(page, popup) ?? Task.FromResult<object?>(null);
}
