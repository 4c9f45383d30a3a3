/*
 * Describes the input to a check-box list and, through the abstract base, turns a selection into
 * display text. The base reads the named property of each selected item by reflection, joins the
 * values with commas and cuts the result to a maximum length. An empty or complete selection is
 * shown as the all-selected text instead.
 */
using System.Reflection;


namespace MelnoLia.BlazorComponents.Components;

public class CheckBoxListSettings<TItem> : CheckBoxListHelp
{
    public List<TItem> Items { get; set; }
    public List<TItem> DefaultSelected { get; set; }
    public string PropertyText { get; set; }

    public string ToString(int maxTextLength = 40)
    {
        // A null DefaultSelected counts as no selection and yields TextAllSelected, while Items
        // must be non-null because its Count is read.
        return base.ToString(TextAllSelected, DefaultSelected ?? new List<TItem>(), Items.Count, PropertyText, maxTextLength);
    }

    public string TextApply { get; set; } = "Apply";
    public string TextCancel { get; set; } = "Cancel";
    public string TextAllSelected { get; set; } = "All";
}

public abstract class CheckBoxListHelp
{

    protected string ToString<TItem>(string allSelectedText, List<TItem> selectedItems, int allItemsCount, string PropertyText, int maxTextLength = 40)
    {
        // A one-item list with that item chosen is not treated as all selected: 3 of 3 items gives
        // the all-selected text, but 1 of 1 shows the item's value.
        if (selectedItems.Count == 0 || (allItemsCount != 1 && selectedItems.Count == allItemsCount) || string.IsNullOrEmpty(PropertyText))
        {
            resultText = allSelectedText;
        }
        else
        {
            PropertyInfo propertyInfo = typeof(TItem).GetProperty(PropertyText);

            if (propertyInfo != null)
            {
                List<string> classList = new List<string>();
                foreach (TItem item in selectedItems)
                {
                    // Items whose property value is null are skipped, so they add no empty entry
                    // between the commas.
                    object val = propertyInfo.GetValue(item);
                    if (val != null)
                    {
                        classList.Add(val.ToString());
                    }
                }
                resultText = string.Join(", ", classList);
            }
            else
            {
                // With no property of that name, the items' own ToString output is joined.
                resultText = string.Join(", ", selectedItems);
            }
        }

       return Truncate(resultText, maxTextLength);        
    }

   
    private static string Truncate(string value, int maxLength)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }
        // With maxLength 40, a 50-character string returns its first 40 characters, and no
        // ellipsis is added.
        return value.Length > maxLength ? value[..maxLength] : value;
    }

    /// <summary>
    /// Each ToString call writes this before reading it, so it carries nothing between calls.
    /// </summary>
    private string resultText;
}
