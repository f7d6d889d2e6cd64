/*
 * Maps parsed gradient stop data onto gradient fill settings. ResolveStyle dispatches on the
 * gradient type to the linear or rect helper to pick a style. FindMatchingPreset searches for a
 * built-in preset whose stops equal the given stops or their inversion. ApplyGradientDegree sets a
 * one-color fill's degree from the stops' tint and shade. Every method throws
 * ArgumentNullException on a null stops argument before reading it.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ShapeXmlReader
{
    private static GradientStyleType ResolveStyle(GradientStops gradientStops)
    {
        if (gradientStops == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        // Circle and any type not listed in the switch keep this Horizontal default.
        GradientStyleType style = GradientStyleType.Horizontal;
        switch (gradientStops.GradientType)
        {
            case GradientType.Liniar:
                style = ResolveLinearStyle(gradientStops);
                break;
            case GradientType.Circle:
                break;
            case GradientType.Rect:
                style = ResolveRectStyle(gradientStops);
                break;
        }
        return style;
    }

    private static GradientStyleType ResolveRectStyle(GradientStops gradientStops)
    {
        if (gradientStops == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        // Only a FillToRect equal to XlsShapeFill.dcm counts as centred; any other value falls to
        // From_Corner.
        if (gradientStops.FillToRect == XlsShapeFill.dcm)
        {
            return GradientStyleType.From_Center;
        }
        return GradientStyleType.From_Corner;
    }

    private static GradientStyleType ResolveLinearStyle(GradientStops gradientStops)
    {
        if (gradientStops == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        int angle = gradientStops.Angle;
        GradientStyleType style;
        // The thresholds are inclusive upper bounds: 2700000 gives Horizontal, 5400001 gives
        // Diagonl_Down, and anything above 18900000, or any negative angle after zero, follows the
        // same chain.
        if (angle == 0)
        {
            style = GradientStyleType.Vertical;
        }
        else if (angle <= 5400000)
        {
            style = GradientStyleType.Horizontal;
        }
        else if (angle <= 18900000)
        {
            style = GradientStyleType.Diagonl_Down;
        }
        else
        {
            style = GradientStyleType.Diagonl_Up;
        }
        return style;
    }

    private static GradientPresetType FindMatchingPreset(GradientStops gradientStops, out bool isInverted)
    {
        if (gradientStops == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        GradientPresetType[] presets = (GradientPresetType[])Enum.GetValues(typeof(GradientPresetType));
        // Doubled stops are shrunk first, so the inverted copy below is built from the same form
        // that is compared directly.
        if (gradientStops.IsDoubled)
        {
            gradientStops = gradientStops.ShrinkGradientStops();
        }
        isInverted = false;
        // Stays -1, an undefined enum value, with isInverted false when no preset matches.
        GradientPresetType result = (GradientPresetType)(-1);
        GradientStops invertedStops = gradientStops.Clone();
        invertedStops.InvertGradientStops();
        for (int index = 0; index < presets.Length; index++)
        {
            GradientPresetType preset = presets[index];
            GradientStops presetStops = XlsShapeFill.ddm(preset);
            // For each preset, a direct match is tested before an inverted one, so a preset equal
            // to both reports isInverted false.
            if (presetStops.Equals(gradientStops))
            {
                result = preset;
                break;
            }
            if (presetStops.Equals(invertedStops))
            {
                isInverted = true;
                result = preset;
                break;
            }
        }
        return result;
    }

    private static void ApplyGradientDegree(GradientStops gradientStops, GradientColorType colorType, IShapeFill fill)
    {
        if (gradientStops == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        if (fill == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        if (colorType != GradientColorType.OneColor)
        {
            return;
        }
        // Reads indexes 0 and 1, so a one-color gradient needs at least two stops here.
        int tint = Math.Max(gradientStops[0].Tint, gradientStops[1].Tint);
        int shade = Math.Max(gradientStops[0].Shade, gradientStops[1].Shade);
        double degree;
        // Shade wins over tint: shade 40000 gives 0.4, and tint 30000 with no shade gives 0.7.
        if (shade > 0)
        {
            degree = shade / 100000d;
        }
        else if (tint > 0)
        {
            degree = 1d - tint / 100000d;
        }
        else
        {
            degree = 0.5;
        }
        fill.GradientDegree = degree;
    }
}
