/// <summary>
/// Side is write-only and Palette read-only. Only Angle can be read and set.
/// </summary>
internal interface BrushBuilderBase
{
    FillKind Side { set; }
    IColorPalette2 Palette { get; }
    GradientAngle Angle { get; set; }
}
