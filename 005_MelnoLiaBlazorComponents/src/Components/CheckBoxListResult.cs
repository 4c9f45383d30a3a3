/*
 * Holds the outcome of a check-box list selection and formats it as a short summary through the
 * shared base helper, using PropertyText to choose which property of each selected item is shown.
 */
namespace MelnoLia.BlazorComponents.Components;

public class CheckBoxListResult<TItem> : CheckBoxListHelp
{
    private readonly string PropertyText;

    public CheckBoxListResult(string propertyText)
    {
        PropertyText = propertyText;
    }

    public List<TItem> Result { get; internal set; } = [];
    public int AllItemsCount { get; set; }
    public bool Cancelled { get; internal set; }
    public string TextAllSelected { get; internal set; } = "All";

    public string ToString(int maxTextLength = 40)
    {
        return ToString(TextAllSelected, Result, AllItemsCount, PropertyText, maxTextLength);
    }
}
