/// <summary>
/// Drawing options built on System.Drawing types. Opacity and thickness are exposed as floats,
/// alongside a dashed flag, a center PointF, a GDI+ Matrix transform, a tint Color, and a
/// ResourceDictionary2 for the dash. Thickness also has a float setter, so callers can change it
/// directly.
/// </summary>
internal interface IDrawingOptions
{
    [System.Runtime.CompilerServices.SpecialName]
    float Opacity();
    [System.Runtime.CompilerServices.SpecialName]
    float Thickness();
    [System.Runtime.CompilerServices.SpecialName]
    void Thickness(float value);
    [System.Runtime.CompilerServices.SpecialName]
    bool IsDashed();
    [System.Runtime.CompilerServices.SpecialName]
    void Opacity(bool value);
    [System.Runtime.CompilerServices.SpecialName]
    System.Drawing.PointF Center();
    [System.Runtime.CompilerServices.SpecialName]
    System.Drawing.Drawing2D.Matrix Transform();
    [System.Runtime.CompilerServices.SpecialName]
    System.Drawing.Color Tint();
    [System.Runtime.CompilerServices.SpecialName]
    ResourceDictionary2 Dash();
}
