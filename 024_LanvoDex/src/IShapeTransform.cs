/// <summary>
/// Exposes transform settings through SpecialName getters: Enabled as a bool, Offset as a
/// BoundingBox, Scale as a GlyphPointBox, Weight as a uint, and Ratio, Skew, Depth, Radius, Length
/// and Spacing as doubles. Enabled and Offset also have void setters that take a double. Scale,
/// Weight, Ratio, Skew and Depth each have an overload mapping one double to another, and another
/// Enabled overload takes two CharFont values and returns a double.
/// </summary>
internal interface IShapeTransform
{
    [System.Runtime.CompilerServices.SpecialName]
    bool Enabled();
    [System.Runtime.CompilerServices.SpecialName]
    BoundingBox Offset();
    [System.Runtime.CompilerServices.SpecialName]
    GlyphPointBox Scale();
    [System.Runtime.CompilerServices.SpecialName]
    uint Weight();
    [System.Runtime.CompilerServices.SpecialName]
    double Ratio();
    [System.Runtime.CompilerServices.SpecialName]
    void Enabled(double value);
    [System.Runtime.CompilerServices.SpecialName]
    double Skew();
    [System.Runtime.CompilerServices.SpecialName]
    double Depth();
    [System.Runtime.CompilerServices.SpecialName]
    void Offset(double value);
    [System.Runtime.CompilerServices.SpecialName]
    double Radius();
    [System.Runtime.CompilerServices.SpecialName]
    double Length();
    [System.Runtime.CompilerServices.SpecialName]
    double Spacing();
    double Enabled(CharFont first, CharFont second);
    double Scale(double value);
    double Weight(double value);
    double Ratio(double value);
    double Skew(double value);
    double Depth(double value);
}
