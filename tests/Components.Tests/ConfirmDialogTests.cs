/*
 * Opens ConfirmDialog through Radzen's DialogService inside a bUnit host and checks the result
 * each way of closing gives, including the SA button and a close without any button.
 */
using Bunit;
using MelnoLia.BlazorComponents.Components;
using Microsoft.Extensions.DependencyInjection;
using Radzen;
using Radzen.Blazor;
using static MelnoLia.BlazorComponents.Components.ConfirmDialogResult;

namespace Components.Tests;

public class ConfirmDialogTests : ComponentTestBase
{
    [Theory]
    [InlineData("Yes", Results.Confirmed)]
    [InlineData("No", Results.Cancel)]
    [InlineData("(SA) Skip", Results.ConfirmedSA)]
    [InlineData(null, Results.Cancel)]
    public async Task ShowModal_ReturnsResultOfPressedButton(string? button, Results expected)
    {
        // The RadzenDialog host is rendered first, since that is where the dialog's buttons
        // appear.
        var host = Render<RadzenDialog>();
        var dialogs = Services.GetRequiredService<DialogService>();
        var settings = new ConfirmDialogSettings
        {
            TextDisplay = "Merge?", TextButtonConfirm = "Yes", TextButtonCancel = "No",
            DialogMode = ConfirmDialogSettings.Mode.Cancellable, ShowSAConfirmButton = true,
        };

        Task<ConfirmDialogResult> pending = null!;
        // ShowModal runs on the renderer's dispatcher and returns a task that stays open until the
        // dialog closes.
        await host.InvokeAsync(() => { pending = ConfirmDialog.ShowModal(dialogs, settings); });
        Assert.False(pending.IsCompleted);

        // Closing through the service with no result counts as Cancel.
        if (button is null)
            await host.InvokeAsync(() => dialogs.Close()); // title-bar close, no button pressed
        else
            host.FindAll("button").Single(b => b.TextContent.Trim() == button).Click();

        // The five-second limit makes a task that never completes fail the test instead of hanging
        // it.
        var result = await pending.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal(expected, result.Result);
    }
}
