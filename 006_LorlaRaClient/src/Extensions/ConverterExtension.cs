/*
 * Static helpers that turn byte counts into unit-labelled or megabyte text, turn megabytes back
 * into bytes, wrap raw bytes in a PNG data URL, and convert millimetres to pixels.
 */
using LorlaRa.Client.ViewModels.Main;
using static System.Formats.Asn1.AsnWriter;
using System.Security.Policy;
using Microsoft.Maui.Controls;
using System;

namespace LorlaRa.Client.Extensions
{
    public static class ConverterExtension
    {
        public static readonly string FileFormat = "image/png";
        public enum SizeUnits
        {
            Byte,
            KB,
            MB,
            GB,
            TB,
            PB,
            EB,
            ZB,
            YB
        }

        public static string ToSize(long value, SizeUnits unit)
        {
            // Divides by 1024 raised to the enum's ordinal. For example, 1536 with KB (ordinal 1)
            // gives 1.5, shown as "1.50 KB". Byte (ordinal 0) divides by 1.
            return $"{(value / Math.Pow(1024, (long)unit)).ToString("0.00")} {unit}";
        }


        public static float ConvertBytesToMegabytes(long bytes)
        {
            // Float division keeps fractions, so 1572864 bytes gives 1.5.
            return (bytes / 1024f) / 1024f;
        }

        public static string ConvertBytesToMegabytesText(long bytes)
        {
            return ConvertBytesToMegabytes(bytes).ToString("F2");
        }

        public static long ConvertMegabytesToBytes(int megabytes)
        {
            return megabytes * 1024 * 1024;
        }

        public static string ConvertImageUrlFromBytes(byte[] bytes)
        {
            // The MIME type always comes from FileFormat, so the URL is labelled image/png
            // whatever the bytes contain.
            return $"data:{FileFormat};base64," + Convert.ToBase64String(bytes);
        }

        public static decimal MmToPx(decimal mm)
        {
            // Scales linearly, so 10 mm gives 37.795275591.
            return mm * (decimal)3.7795275591;
        }
    }
}
