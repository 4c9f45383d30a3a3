// Stand-in for CommunityToolkit.Maui's Popup: content shown over a page, closed with a result
// that the ShowPopupAsync call receives.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views;

public class Popup : ContentView
{
    readonly TaskCompletionSource<object?> result = new();

    /// <summary>Completes with the value given to Close.</summary>
    public Task<object?> Result => result.Task;

    public void Close(object? result = null) => this.result.TrySetResult(result);
}
