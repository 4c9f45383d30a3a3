/*
 * Pairs a display caption with an enum value for drop-down lists. Items are built from a LngEnum's
 * key/value pairs, and their captions can then be rewritten per brand.
 */
using MelnoLia.CosmosDb.Model.Lng;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using System;
using System.Collections.Generic;

namespace MelnoLia.BlazorComponents.Helpers;

public class DropDownEnumItem<T> where T : Enum
{
    public string Caption { get; set; }
    public T Object { get; set; }

    public static List<DropDownEnumItem<T>> GenerateFromLngEnum(LngEnum<T> lngEnum)
    {
        var response = new List<DropDownEnumItem<T>>();

        foreach (var lngItem in lngEnum.Values)
            response.Add(new DropDownEnumItem<T> { Caption = lngItem.Value, Object = lngItem.Key });

        return response;
    }

    /// <summary>
    /// Overwrites each caption in place and returns the same list instance, so the caller's
    /// original items change too.
    /// </summary>
    public static List<DropDownEnumItem<T>> TranslateSolutionText(List<DropDownEnumItem<T>> dropDownItems, MpkBrand brand)
    {
        foreach (var item in dropDownItems)
        {
            item.Caption = item.Caption.ToSolutionText(brand);
        }

        return dropDownItems;
    }


    /// <summary>
    /// Returning Caption lets controls that display items through ToString show the caption.
    /// </summary>
    public override string ToString()
        => Caption;
}
