/// <summary>
/// Declares a layout's offset and seven kinds of style code as getter and setter methods marked
/// SpecialName, each getter followed by its setter. ArrowHead serves both Arrow and Flow,
/// Alignment3 both Alignment and Anchor, and AlignmentMode4 both Unit and Scale. Palette holds an
/// Alignment7 code, and Brush holds a ViewMode2 code. Two pairs do not share a name: the
/// Alignment() getter sits beside Align, and the Anchor() getter sits beside the setter named
/// Alignment.
/// </summary>
internal interface IPageLayout
{
    // Property getters and setters for various objects
    [System.Runtime.CompilerServices.SpecialName]
    double Offset();

    [System.Runtime.CompilerServices.SpecialName]
    void Offset(double value);

    [System.Runtime.CompilerServices.SpecialName]
    Alignment7 Palette();

    [System.Runtime.CompilerServices.SpecialName]
    void Palette(Alignment7 value);

    [System.Runtime.CompilerServices.SpecialName]
    ItemStyle Theme();

    [System.Runtime.CompilerServices.SpecialName]
    void Theme(ItemStyle value);

    [System.Runtime.CompilerServices.SpecialName]
    LineStyle2 LineStyle();

    [System.Runtime.CompilerServices.SpecialName]
    void LineStyle(LineStyle2 value);

    [System.Runtime.CompilerServices.SpecialName]
    ViewMode2 Brush();

    [System.Runtime.CompilerServices.SpecialName]
    void Brush(ViewMode2 value);

    [System.Runtime.CompilerServices.SpecialName]
    ArrowHead Arrow();

    [System.Runtime.CompilerServices.SpecialName]
    void Arrow(ArrowHead value);

    [System.Runtime.CompilerServices.SpecialName]
    Alignment3 Alignment();

    /// <summary>
    /// Setter declared beside the Alignment() getter, under a different name.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    void Align(Alignment3 value);

    [System.Runtime.CompilerServices.SpecialName]
    AlignmentMode4 Unit();

    [System.Runtime.CompilerServices.SpecialName]
    void Unit(AlignmentMode4 value);

    [System.Runtime.CompilerServices.SpecialName]
    ArrowHead Flow();

    [System.Runtime.CompilerServices.SpecialName]
    void Flow(ArrowHead value);

    [System.Runtime.CompilerServices.SpecialName]
    Alignment3 Anchor();

    /// <summary>
    /// Setter declared beside Anchor(). It is an overload of the name Alignment, not the setter
    /// next to the Alignment() getter.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    void Alignment(Alignment3 value);

    [System.Runtime.CompilerServices.SpecialName]
    AlignmentMode4 Scale();

    [System.Runtime.CompilerServices.SpecialName]
    void Scale(AlignmentMode4 value);
}
