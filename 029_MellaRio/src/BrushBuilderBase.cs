internal partial interface BrushBuilderBase
{
    /// <summary>
    /// This is write-only, so implementers take a FillKind but callers can't read it back through
    /// this interface.
    /// </summary>
    FillKind Side { set; }
    IColorPalette2 Palette { get; }
    GradientAngle Angle { get; set; }
}
