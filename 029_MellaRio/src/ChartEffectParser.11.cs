/*
 * Maps a GradientStops description onto chart gradient settings. GetGradientStyle picks a style by
 * the gradient type, passing the work to the linear-angle or fill-rectangle helper.
 * GetGradientPresetType searches the presets for stops equal to the given ones or to their
 * inverse. ApplyGradientColorDegree derives a one-color gradient degree from the first two stops'
 * shade or tint. Each method throws ArgumentNullException on null stops, and none keeps state
 * between calls.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using GradientStops = MellaRio.Core.Spreadsheet.Shapes.GradientStops;

internal partial class ChartEffectParser
{
	private static GradientStyleType GetGradientStyle(GradientStops gradientStops)
	{
		// Gradient types other than Liniar and Rect match no case and return this Horizontal
		// default.
		GradientStyleType result = GradientStyleType.Horizontal;
        if (gradientStops != null)
        {
            GradientType gradientType = gradientStops.GradientType;
            switch (gradientType)
            {
                case GradientType.Liniar:
                    result = GetLinearGradientStyle(gradientStops);
                    break;
                case GradientType.Rect:
                    result = GetFillRectStyle(gradientStops);
                    break;
            }
            return result;
        }
        else
        {
            throw new ArgumentNullException("gradientStopps");
        }
    }
	
	private static GradientStyleType GetFillRectStyle(GradientStops gradientStops)
	{
		if(gradientStops != null)
        {
            // Only a fill rectangle equal to XlsShapeFill.fromCenter counts as centered; any other
            // rectangle gives From_Corner.
            return gradientStops.FillToRect.Equals(XlsShapeFill.fromCenter) ? GradientStyleType.From_Center : GradientStyleType.From_Corner;
        }
        else
        {
            throw new ArgumentNullException("gradientStopps");
        }
	}

	private static GradientStyleType GetLinearGradientStyle(GradientStops gradientStops)
	{
		if(gradientStops != null)
        {
            int angle = gradientStops.Angle;
            // Each upper bound is inclusive: 0 gives Vertical, 5400000 still gives Horizontal,
            // 18900000 still gives Diagonl_Down, and larger angles give Diagonl_Up. A negative
            // angle falls into Horizontal.
            if (angle == 0)
                return GradientStyleType.Vertical;
            else if (angle <= 5400000)
                return GradientStyleType.Horizontal;
            else if (angle <= 18900000)
                return GradientStyleType.Diagonl_Down;
            else
                return GradientStyleType.Diagonl_Up;
        }
        else
        {
            throw new ArgumentNullException("gradientStopps");
        }
	}

	private static GradientPresetType GetGradientPresetType(GradientStops gradientStops, out bool isInverted)
	{
		GradientPresetType result;
		isInverted = false;
        if (gradientStops != null)
        {
            var values = Enum.GetValues(typeof(GradientPresetType)) as GradientPresetType[];
            //If it is double, shrinked.
            if (gradientStops.IsDoubled)
            {
                // Reassigning the parameter makes every later comparison, and the inverted clone,
                // use the shrunk stops.
                gradientStops = gradientStops.ShrinkGradientStops();
            }
            result = GradientPresetType.Undefined;
            // The inverted clone lets each preset match the stops either as given or reversed, and
            // a reversed match sets isInverted.
            GradientStops gradientStopsToCompare = gradientStops.Clone();
            gradientStopsToCompare.InvertGradientStops();

            // Presets are tried in enum order and the first match wins. For each preset the direct
            // match is checked before the inverted one, so a preset matching both leaves
            // isInverted false. If nothing matches, the result stays Undefined.
            for (int i = 0; i < values.Length; i++)
            {
                GradientPresetType type = values[i];
                GradientStops gt = XlsShapeFill.getPresetGradientStops(type);

                if (gt.Equals(gradientStops))
                {
                    result = type;
                    break;
                }
                if (gt.Equals(gradientStopsToCompare))
                {
                    isInverted = true;
                    result = type;
                    break;
                }
            }

            return result;
        }
        else
        {
            throw new ArgumentNullException("gradientStopps");
        }
    }

	private static void ApplyGradientColorDegree(GradientStops gradientStops, GradientColorType colorType, IShapeFill shapeFill)
	{
		if(gradientStops != null)
        {
            if (shapeFill != null)
            {
                // Other color types leave GradientDegree untouched but still pass the null checks.
                if (colorType == GradientColorType.OneColor)
                {
                    double degree;
                    // Stops 0 and 1 are read, so at least two stops are required.
                    int minTint = Math.Max(gradientStops[0].Tint, gradientStops[1].Tint);
                    int maxShade = Math.Max(gradientStops[0].Shade, gradientStops[1].Shade);
                    // Shade takes precedence over tint. For example, a shade of 50000 gives 0.5,
                    // no shade with a tint of 30000 gives 0.7, and neither gives 0.5.
                    if (maxShade > 0)
                        degree = maxShade / 100000.0;
                    else if (minTint > 0)
                        degree = 1 - minTint / 100000.0;
                    else
                        degree = 0.5;

                    shapeFill.GradientDegree = degree;
                }
            }
            else
            {
                throw new ArgumentNullException("shapeFill");
            }
        }
        else
        {
            throw new ArgumentNullException("gradientStopps");
        }
    }
}
