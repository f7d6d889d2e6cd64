/// <summary>
/// Color computation contract: a linearity query, Blend writing three inputs into a caller array,
/// grid and row fillers returning arrays, and a color setter.
/// </summary>
internal interface IColorMath
{
    [System.Runtime.CompilerServices.SpecialName]
    bool IsLinear();

    void Blend(float first, float second, float third, float[] result);

    float[][][] FillGrid(float first, float second, float third, float fourth, int rows, int columns, float[][][] grid);

    float[][] FillRows(float first, float second, float third, int count, float[][] source, float[][] target);

    [System.Runtime.CompilerServices.SpecialName]
    void SetColor(System.Drawing.Color color);
}
