/// <summary>
/// Contract for a box with readable minimum and maximum x and y and a scale, and writable width,
/// left and top. It also takes an Advance step and two Update overloads, both taking text spacing
/// and one also a transform.
/// </summary>
internal interface IBoundsProvider
{
    [System.Runtime.CompilerServices.SpecialName]
    double MinX();

    [System.Runtime.CompilerServices.SpecialName]
    double MinY();

    [System.Runtime.CompilerServices.SpecialName]
    void SetWidth(double value);

    [System.Runtime.CompilerServices.SpecialName]
    double MaxX();

    [System.Runtime.CompilerServices.SpecialName]
    void SetLeft(double value);

    [System.Runtime.CompilerServices.SpecialName]
    double MaxY();

    [System.Runtime.CompilerServices.SpecialName]
    void SetTop(double value);

    [System.Runtime.CompilerServices.SpecialName]
    double Scale();

    void Update(ITextSpacing spacing, TransformBase2 transform);

    void Advance(double value);

    void Update(ITextSpacing spacing);
}
