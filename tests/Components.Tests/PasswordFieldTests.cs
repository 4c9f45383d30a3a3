/*
 * Renders PasswordField and checks that its eye icon switches the input type and that no icon is
 * drawn for a blank value.
 */
using Bunit;
using MelnoLia.BlazorComponents.Components;

namespace Components.Tests;

public class PasswordFieldTests : ComponentTestBase
{
    [Fact]
    public void Icon_TogglesInputBetweenPasswordAndText()
    {
        var cut = Render<PasswordField>(p => p.Add(x => x.Value, "secret"));
        Assert.Equal("password", cut.Find("input").GetAttribute("type"));

        cut.Find("i").Click();
        Assert.Equal("text", cut.Find("input").GetAttribute("type"));
        // The icon text names what the next click does: visibility_off while the password is
        // shown.
        Assert.Equal("visibility_off", cut.Find("i").TextContent);

        cut.Find("i").Click();
        Assert.Equal("password", cut.Find("input").GetAttribute("type"));
        Assert.Equal("visibility", cut.Find("i").TextContent);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("   ")]
    public void BlankValue_HidesToggle(string? value)
    {
        // Both null and whitespace-only values count as blank.
        var cut = Render<PasswordField>(p => p.Add(x => x.Value, value));

        Assert.Empty(cut.FindAll("i"));
    }
}
