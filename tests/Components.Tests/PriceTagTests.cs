/*
 * Checks the arguments PriceTag passes to its JavaScript tag function: how the price is split into
 * whole and cent strings, and that the call is repeated only when a parameter changes.
 */
using System.Globalization;
using Bunit;
using MelnoLia.BlazorComponents.Components;

namespace Components.Tests;

public class PriceTagTests : ComponentTestBase
{
    /// <summary>
    /// The JS function the component invokes; bUnit's JSInterop records each call to it.
    /// </summary>
    private const string AddTag = "PriceTagFunctions.AddTag";

    [Theory]
    [InlineData(12.5, "en-US", "12", "50")]
    [InlineData(12.5, "de-DE", "12", "50")]
    [InlineData(0, "en-US", "0", "00")]
    [InlineData(1234.567, "fr-FR", "1234", "57")]
    public void Price_IsSplitIntoWholeAndCents(double price, string culture, string whole, string cents)
    {
        var saved = CultureInfo.CurrentCulture;
        // The culture is switched only around the render, where the split happens, and restored in
        // finally so later tests keep theirs.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo(culture);
        try
        {
            Render<PriceTag>(p => p.Add(x => x.Price, (decimal)price));
        }
        finally
        {
            CultureInfo.CurrentCulture = saved;
        }

        var args = JSInterop.VerifyInvoke(AddTag).Arguments;
        // Whatever the culture's separator, whole and cents come as plain digits: 1234.567 in
        // fr-FR gives 1234 with no grouping and 57 after rounding.
        Assert.Equal(whole, args[5]);
        Assert.Equal(cents, args[6]);
    }

    [Fact]
    public void Tag_IsRedrawnOnlyWhenAParameterChanges()
    {
        var cut = Render<PriceTag>(p => p.Add(x => x.Price, 9.99m).Add(x => x.PromoText, "-10%"));

        cut.Render(p => p.Add(x => x.Price, 9.99m).Add(x => x.PromoText, "-10%"));
        // Re-rendering with the same Price and PromoText does not call the function again.
        JSInterop.VerifyInvoke(AddTag, calledTimes: 1);

        cut.Render(p => p.Add(x => x.Price, 9.99m).Add(x => x.PromoText, "-20%"));
        var calls = JSInterop.VerifyInvoke(AddTag, calledTimes: 2);
        // Changing only PromoText makes the second call, with the new text as argument 2.
        Assert.Equal("-20%", calls[1].Arguments[2]);
    }
}
