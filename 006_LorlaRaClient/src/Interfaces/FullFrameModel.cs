/*
 * Computes the pixel frame in which a product is displayed: the outer DisplayWidth and
 * DisplayHeight, the DisplayBorder, and the inner Width and Height. Init stores the image and
 * product orientations, and RefreshPrints depends on them, so Init must run first. RefreshPrints
 * swaps the product's width and height when one orientation is Horizontal and the other Vertical,
 * and otherwise keeps them. RefreshAdvance ignores orientation entirely. Both methods round to two
 * decimals and subtract the border from each side to get the inner size.
 */
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Client.Interfaces;

public class FullFrameModel
{

    public Orientation ImageOrientation { get; set; }

    public Orientation ProductOrientation { get; set; }

    public decimal DisplayWidth { get; set; }

    public decimal DisplayHeight { get; set; }

    public decimal DisplayBorder { get; set; }

    public decimal Height { get; set; }

    public decimal Width { get; set; }

    public void Init(Orientation imageOrientation, Orientation productOrientation)
    {
        ImageOrientation = imageOrientation;
        ProductOrientation = productOrientation;
    }

    public void RefreshPrints(decimal ProductWidthPx, decimal ProductHeightPx, Border Border, decimal BorderSizePx)
    {
        // Any border value other than WithBorder means no border, whatever BorderSizePx is.
        if (Border == Border.WithBorder)
        {
            DisplayBorder = BorderSizePx;
        }
        else
        {
            DisplayBorder = 0;
        }



        // If ProductOrientation matches none of the branches below, DisplayWidth and DisplayHeight
        // keep their previous values.
        if (this.ProductOrientation == ImageOrientation)
        {
            DisplayWidth = ProductWidthPx;
            DisplayHeight = ProductHeightPx;
        }
        else if (this.ProductOrientation == Orientation.Horizontal)
        {
            if (ImageOrientation == Orientation.Square)
            {
                DisplayWidth = ProductWidthPx;
                DisplayHeight = ProductHeightPx;
            }
            else if (ImageOrientation == Orientation.Horizontal)
            {
                DisplayWidth = ProductWidthPx;
                DisplayHeight = ProductHeightPx;
            }
            else if (ImageOrientation == Orientation.Vertical)
            {
                // A vertical image on a horizontal product swaps the sides: for a product of 1500
                // by 1000 px, the display becomes 1000 by 1500.
                DisplayWidth = ProductHeightPx;
                DisplayHeight = ProductWidthPx;
            }

        }
        else if (this.ProductOrientation == Orientation.Vertical)
        {
            if (ImageOrientation == Orientation.Square)
            {
                DisplayWidth = ProductWidthPx;
                DisplayHeight = ProductHeightPx;
            }
            else if (ImageOrientation == Orientation.Vertical)
            {
                DisplayWidth = ProductWidthPx;
                DisplayHeight = ProductHeightPx;
            }
            else if (ImageOrientation == Orientation.Horizontal)
            {
                // The same swap applies the other way, for a horizontal image on a vertical
                // product.
                DisplayWidth = ProductHeightPx;
                DisplayHeight = ProductWidthPx;
            }
        }
        else if (this.ProductOrientation == Orientation.Square)
        {
            // A square product keeps its given sides for every image orientation.
            DisplayWidth = ProductWidthPx;
            DisplayHeight = ProductHeightPx;
        }

        DisplayWidth = Math.Round(DisplayWidth, 2);
        DisplayHeight = Math.Round(DisplayHeight, 2);
        DisplayBorder = Math.Round(DisplayBorder, 2);

        // The border is taken from both edges. For example, a DisplayHeight of 1000 with a border
        // of 20 gives a Height of 960. Nothing clamps the result, so a border over half the side
        // gives a negative value.
        Height = Math.Round(DisplayHeight - 2 * DisplayBorder, 2);
        Width = Math.Round(DisplayWidth - 2 * DisplayBorder, 2);

    }

    /// <summary>
    /// Uses the product size unchanged, so it does not need Init to have run.
    /// </summary>
    public void RefreshAdvance(decimal ProductWidthPx, decimal ProductHeightPx, Border Border, decimal BorderSizePx)
    {
        if (Border == Border.WithBorder)
        {
            DisplayBorder = BorderSizePx;
        }
        else
        {
            DisplayBorder = 0;
        }



        DisplayWidth = ProductWidthPx;
        DisplayHeight = ProductHeightPx;


        DisplayWidth = Math.Round(DisplayWidth, 2);
        DisplayHeight = Math.Round(DisplayHeight, 2);
        DisplayBorder = Math.Round(DisplayBorder, 2);

        Height = Math.Round(DisplayHeight - 2 * DisplayBorder, 2);
        Width = Math.Round(DisplayWidth - 2 * DisplayBorder, 2);

    }
}
