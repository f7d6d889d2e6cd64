/*
 * Builds a preset shadow from one or two OuterShadowEffect layers, all configured from Color,
 * Direction, BlurRadius and Preset. GetLayers always pushes a base layer. Depending on the preset,
 * it then either pushes a second layer in a lightened colour or reshapes the base layer with
 * alignment, scale and skew. Process pops the layers and runs each on the same input shape,
 * collecting the outputs in a new group. The properties are read only when Process runs, so they
 * must be set before it is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class PresetShadowEffect : PsShapeEffect
{
    public override DmlShapeEffectType EffectType
    {
        get { return DmlShapeEffectType.PresetShadow; }
    }

    /// <summary>
    /// Always true; this type has no flag that switches the preset shadow off.
    /// </summary>
    public override bool IsEnabled
    {
        get { return true; }
    }

    /// <summary>
    /// Base shadow colour. GetPrstShdwStartColor also derives the lighter colour of any second
    /// layer from it.
    /// </summary>
    internal CellRow Color { get; set; }

    internal Angle Direction { get; set; }

    /// <summary>
    /// Passed to the layers as their Distance, not as a blur setting. It is doubled for the double
    /// drop shadow.
    /// </summary>
    internal double BlurRadius { get; set; }

    internal DmlPresetShadow Preset { get; set; }

    /// <summary>
    /// Uses EMU as the unit when none is given.
    /// </summary>
    internal PresetShadowEffect(PsEnginePort port)
        : this(port, PsUnits.Emu)
    {

    }

    internal PresetShadowEffect(PsEnginePort port, PsUnits unit)
        : base(port, unit)
    {

    }

    /// <summary>
    /// The returned group holds only the shadow layers, not the input shape. Every layer receives
    /// the same unmodified shape.
    /// </summary>
    public override ShapeGroup2 Process(ShapeGroup2 shape)
    {
        Stack layers = GetLayers();
        ShapeGroup2 result = new ShapeGroup2();
        // The stack is last-in-first-out, so in two-layer presets the extra layer is popped and
        // added to the result before the base shadow.
        while (layers.Count > 0)
        {
            OuterShadowEffect layer = (OuterShadowEffect)layers.Pop();
            result.Add((ContentElement)layer.Process(shape));
        }
        return result;
    }
    #region internal effects

    /// <summary>
    /// Lightens Color by adding a fixed 102 to each 0–255 channel, clamped at 255, then applies
    /// Color's filters. Example: R=200 gives min(255, 302) = 255, which becomes 1.0. R=50 gives
    /// 152, which becomes about 0.596.
    /// </summary>
    private CellRow GetPrstShdwStartColor()
    {
        // Resolves against the port's colour scheme so that scheme-based colours become concrete
        // RGB values.
        ColorValue2 clr = Color.Resolve(Port.GetColorScheme(), null);
        int r = Math.Min(255, clr.R + 102);
        int g = Math.Min(255, clr.G + 102);
        int b = Math.Min(255, clr.B + 102);
        var skcolor = new SrgbColor();
        // SrgbColor components take fractions from 0 to 1, so each clamped channel is divided by
        // 255.
        skcolor.Red = new ColorComponent((double)r / 255);
        skcolor.Green = new ColorComponent((double)g / 255);
        skcolor.Blue = new ColorComponent((double)b / 255);

        // Color's filters are added on top of the lightened base in the same order, so any alpha
        // or tint on the original also applies to the lighter copy.
        foreach (IFilter skcolormodvalue in Color.Filters)
            skcolor.Filters.Add(skcolormodvalue);

        return skcolor;
    }

    /// <summary>
    /// Returns the layers on a stack. The base shadow is always at the bottom, and at most one
    /// extra layer sits above it.
    /// </summary>
    private Stack GetLayers()
    {
        OuterShadowEffect shadowShape = new OuterShadowEffect(Port, Unit);
        shadowShape.Color = Color;
        shadowShape.Direction = Direction;
        // Every preset takes its offset from BlurRadius.
        shadowShape.Distance = BlurRadius;
        Stack result = new Stack();
        result.Push(shadowShape);
        switch (this.Preset)
        {
            case DmlPresetShadow.OuterBoxShadow3D:
            case DmlPresetShadow.InnerBoxShadow3D:
                {
                    OuterShadowEffect backShape = new OuterShadowEffect(Port, Unit);
                    result.Push(backShape);
                    backShape.Color = GetPrstShdwStartColor();
                    // Points the lighter back layer the opposite way. For example, 45° becomes
                    // 225°. The sum is not wrapped, so 270° becomes 450°.
                    backShape.Direction = Angle.FromDegrees(Direction.Degrees + 180d);
                    backShape.Distance = BlurRadius;
                    break;
                }
            case DmlPresetShadow.TopLeftLargeDropShadow:
                {
                    // Grows the shadow to 125% in both directions, anchored at the bottom-right
                    // corner.
                    shadowShape.Alignment = DmlRectangleAlignment.BottomRight;
                    shadowShape.HorizontalScale = ScaleValue.FromFactor(1.25);
                    shadowShape.VerticalScale = ScaleValue.FromFactor(1.25);
                    break;
                }
            case DmlPresetShadow.TopLeftDoubleDropShadow:
                {
                    OuterShadowEffect doubleOffsetShape = new OuterShadowEffect(Port, Unit);
                    result.Push(doubleOffsetShape);
                    doubleOffsetShape.Color = GetPrstShdwStartColor();
                    doubleOffsetShape.Direction = Direction;
                    // The second layer uses the same direction at twice the offset, so BlurRadius
                    // 4 places it at distance 8.
                    doubleOffsetShape.Distance = 2d * BlurRadius;
                    break;
                }
            case DmlPresetShadow.FrontBottomShadow:
                {
                    shadowShape.Alignment = DmlRectangleAlignment.Bottom;
                    // A vertical factor of -1, anchored at the bottom edge, keeps the full height
                    // with its sign reversed.
                    shadowShape.VerticalScale = ScaleValue.FromFactor(-1d);
                    break;
                }
            case DmlPresetShadow.BackCenterPerspectiveShadow:
                {
                    shadowShape.Alignment = DmlRectangleAlignment.Bottom;
                    // Halves the height while keeping the bottom edge fixed.
                    shadowShape.VerticalScale = ScaleValue.FromFactor(0.5);
                    break;
                }
            case DmlPresetShadow.TopLeftSmallDropShadow:
                {
                    // Shrinks the shadow to 75% in both directions, anchored at the top-left
                    // corner.
                    shadowShape.Alignment = DmlRectangleAlignment.TopLeft;
                    shadowShape.HorizontalScale = ScaleValue.FromFactor(0.75);
                    shadowShape.VerticalScale = ScaleValue.FromFactor(0.75);
                    break;
                }
            // Long and short variants are handled the same. Front presets use a negative
            // half-height vertical factor and back presets a positive one. Left presets skew by
            // +40.89° and right presets by -40.89°.
            case DmlPresetShadow.FrontLeftLongPerspectiveShadow:
            case DmlPresetShadow.FrontLeftPerspectiveShadow:
                {
                    shadowShape.Alignment = DmlRectangleAlignment.Bottom;
                    shadowShape.HorizontalSkew = Angle.FromDegrees(40.89);
                    shadowShape.VerticalScale = ScaleValue.FromFactor(-0.5);
                    break;
                }
            case DmlPresetShadow.BackLeftLongPerspectiveShadow:
            case DmlPresetShadow.BackLeftPerspectiveShadow:
                {
                    shadowShape.Alignment = DmlRectangleAlignment.Bottom;
                    shadowShape.HorizontalSkew = Angle.FromDegrees(40.89);
                    shadowShape.VerticalScale = ScaleValue.FromFactor(0.5);
                    break;
                }
            case DmlPresetShadow.FrontRightLongPerspectiveShadow:
            case DmlPresetShadow.FrontRightPerspectiveShadow:
                {
                    shadowShape.Alignment = DmlRectangleAlignment.Bottom;
                    shadowShape.HorizontalSkew = Angle.FromDegrees(-40.89);
                    shadowShape.VerticalScale = ScaleValue.FromFactor(-0.5);
                    break;
                }
            case DmlPresetShadow.BackRightLongPerspectiveShadow:
            case DmlPresetShadow.BackRightPerspectiveShadow:
                {
                    shadowShape.Alignment = DmlRectangleAlignment.Bottom;
                    shadowShape.HorizontalSkew = Angle.FromDegrees(-40.89);
                    shadowShape.VerticalScale = ScaleValue.FromFactor(0.5);
                    break;
                }
            // Any other preset keeps the single unmodified base layer.
            default:
                {
                    break;
                }
        }
        return result;
    }
    #endregion
}
