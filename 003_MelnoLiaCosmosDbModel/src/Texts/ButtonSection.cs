/*
 * Holds the captions for buttons, each with an English default. Every caption has a setter, so a
 * different text set can replace any of them individually. Captions that are not replaced keep
 * their defaults.
 */
namespace MelnoLia.CosmosDb.Model.Texts;

public class ButtonSection
{
    public string Ok { get; set; } = "OK";

    public string Refresh { get; set; } = "Refresh";

    /// <summary>
    /// Refresh and Apply each have a paired caption ending in an ellipsis, alongside their plain
    /// caption.
    /// </summary>
    public string RefreshBusy { get; set; } = "Refreshing...";

    public string Apply { get; set; } = "Apply";

    public string ApplyBusy { get; set; } = "Applying...";

    public string Browse { get; set; } = "Browse";

    public string ApplyChanges { get; set; } = "Apply changes";

    public string Confirm { get; set; } = "Confirm";

    public string Edit { get; set; } = "Edit";

    public string Add { get; set; } = "Add";

    public string Cancel { get; set; } = "Cancel";

    public string Copy { get; set; } = "Copy";

    public string Resend { get; set; } = "Resend";

    public string Preview { get; set; } = "Preview";

    public string Send { get; set; } = "Send";

    public string Select { get; set; } = "Select";

    public string Change { get; set; } = "Change";

    public string Delete { get; set; } = "Delete";

    public string Import { get; set; } = "Import";

    public string Upload { get; set; } = "Upload";

    public string Download { get; set; } = "Download";
}
