/*
 * Builds the card's render tree by hand: one flex-column div holding a span for each company value
 * that has text, with the VAT, phone and email labels taken from the session's language texts and
 * the country shown by its display name from its ISO code. A null Company renders nothing at all,
 * not even the div.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;

namespace LorlaRa.Client.Pages.Main.Components;

/// <summary>
/// Read-only card of the seller's company data: name, address, country, VAT id, phone and email.
/// Empty values are left out; the home page shows it in its company-data modal.
/// </summary>
public class CompanyDataPresenter : ComponentBase
{
    [Parameter] public CompanyData? Company { get; set; }
    [Inject] public SessionService SessionService { get; set; } = null!;
    private LngService Lng => SessionService.Lng;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Company == null)
            return;

        var texts = Lng.MainApp.PresenterCompanyData;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column ptl-company-data");
        AddValueSpan(builder, 2, Company.CompanyName);
        AddValueSpan(builder, 3, Company.Address);
        // Post code and city are joined with a space, then trimmed, so a missing part leaves no
        // stray space. For example, a null post code and "Lyon" give "Lyon", and both missing give
        // "", which AddValueSpan drops.
        AddValueSpan(builder, 4, $"{Company.PostCode} {Company.City}".Trim());
        if (!string.IsNullOrEmpty(Company.CountryIsoCode))
            AddValueSpan(builder, 5, SessionService.LngCountries.GetDisplayText(Company.CountryIsoCode));
        // The raw value is tested here because the labelled string always holds the label and so
        // is never empty.
        if (!string.IsNullOrEmpty(Company.VatID))
            AddValueSpan(builder, 6, $"{texts.VatId} {Company.VatID}");
        if (!string.IsNullOrEmpty(Company.Phone))
            AddValueSpan(builder, 7, $"{texts.Phone} {Company.Phone}");
        if (!string.IsNullOrEmpty(Company.Email))
            AddValueSpan(builder, 8, $"{texts.Email} {Company.Email}");
        builder.CloseElement();
    }

    private static void AddValueSpan(RenderTreeBuilder builder, int sequence, string? content)
    {
        if (string.IsNullOrEmpty(content))
            return;

        // The region gives each span its own sequence scope, so the inner numbers 0–2 cannot clash
        // with the outer ones. The fixed outer number per field lets the diff match spans even
        // when other fields are skipped.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "ptl-company-data-value");
        builder.AddContent(2, content);
        builder.CloseElement();
        builder.CloseRegion();
    }
}
