/*
 * Checks the summary text CheckBoxListSettings builds from the selected items' Name property.
 */
using MelnoLia.BlazorComponents.Components;

namespace Components.Tests;

public class CheckBoxListTests
{
    record Finish(string Name);

    [Fact]
    public void Label_IsCutToMaxTextLength()
    {
        var matte = new Finish("Matte");
        // The separate Glossy in DefaultSelected equals the listed one because records compare by
        // value.
        var settings = new CheckBoxListSettings<Finish>
        {
            Items = [matte, new Finish("Glossy"), new Finish("Silk")],
            DefaultSelected = [matte, new Finish("Glossy")],
            PropertyText = nameof(Finish.Name)
        };

        // With room for 40 characters both names join with a comma; with 5, only the first fits.
        Assert.Equal("Matte, Glossy", settings.ToString(40));
        Assert.Equal("Matte", settings.ToString(5));
    }
}
