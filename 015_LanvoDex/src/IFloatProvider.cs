/// <summary>
/// Supplies a label and a float value, returns a rescaled provider from WithScale, and measures
/// advance and kerning for a pair of integer indices.
/// </summary>
internal interface IFloatProvider
{
    [System.Runtime.CompilerServices.SpecialName]
    string GetLabel();

    IFloatProvider WithScale(float scale);

    [System.Runtime.CompilerServices.SpecialName]
    float Value();

    float MeasureAdvance(int first, int second);

    float MeasureKerning(int first, int second);
}
