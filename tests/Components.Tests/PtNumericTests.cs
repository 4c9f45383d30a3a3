/*
 * Drives PtNumeric through its step icons and its text input. The checks are that values are
 * clamped to Min and Max, parsed with the given culture, and stepped from Min when empty.
 */
using System.Globalization;
using Bunit;
using MelnoLia.BlazorComponents.Components;

namespace Components.Tests;

public class PtNumericTests : ComponentTestBase
{
    [Theory]
    [InlineData(5, true, 6)]
    [InlineData(9, true, 9)]
    [InlineData(5, false, 4)]
    [InlineData(1, false, 1)]
    public void StepIcons_StayWithinMinAndMax(int start, bool up, int expected)
    {
        int? changed = null;
        var cut = Render<PtNumeric<int>>(p => p
            .Add(x => x.Value, start).Add(x => x.Min, 1m).Add(x => x.Max, 9m)
            .Add(x => x.Change, v => changed = v));

        // The up icon is matched by any class containing ptl-up, the down icon by the class
        // ptl-down.
        cut.Find(up ? "[class*=ptl-up]" : ".ptl-down").Click();

        // From 5 a step gives 6 or 4; from 9 up and from 1 down the value stays at the bound, and
        // Change still reports it.
        Assert.Equal(expected, changed);
        Assert.Equal(expected, cut.Instance.Value);
    }

    [Theory]
    [InlineData("7", 7)]
    [InlineData("2,5", 2.5)]
    [InlineData("42", 9)]
    [InlineData("-3", 1)]
    public void TypedText_IsParsedWithCultureAndClamped(string typed, double expected)
    {
        decimal? bound = null;
        var cut = Render<PtNumeric<decimal>>(p => p
            .Add(x => x.Value, 5m).Add(x => x.Min, 1m).Add(x => x.Max, 9m)
            .Add(x => x.Culture, CultureInfo.GetCultureInfo("de-DE"))
            .Add(x => x.ValueChanged, v => bound = v));

        // With de-DE the comma is the decimal separator, so 2,5 is 2.5; 42 and -3 are clamped to 9
        // and 1.
        cut.Find("input").Change(typed);

        Assert.Equal((decimal)expected, bound);
    }

    [Fact]
    public void UpFromNull_StartsAtMinThenSteps()
    {
        var cut = Render<PtNumeric<int?>>(p => p.Add(x => x.Value, null).Add(x => x.Min, 5m));

        // A null value steps from Min, so the first click gives 5 + 1 = 6.
        cut.Find("[class*=ptl-up]").Click();

        Assert.Equal(6, cut.Instance.Value);
    }
}
