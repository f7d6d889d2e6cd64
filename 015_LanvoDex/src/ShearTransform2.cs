/*
 * Builds a shear matrix from two stored factors. Each ComputeMatrix call creates a fresh GDI+
 * Matrix, so setter changes show up in the next result.
 */
using System.Drawing.Drawing2D;

internal class ShearTransform2 :
    TransformBase
{
    public ShearTransform2(float v) : this(v, v)
    { }

    public ShearTransform2(float x, float y)
    {
        shearX = x;
        shearY = y;
    }
    #region 受保护的方法

    /// <summary>
    /// With shearX 0.5 and shearY 0, the point (2, 4) maps to (2 + 0.5*4, 4) = (4, 4).
    /// </summary>
    internal override Matrix ComputeMatrix()
    {
        Matrix matrix = new Matrix();

        matrix.Shear(this.GetShearX(), this.GetShearY());

        return matrix;
    }

    #endregion

    #region 属性

    float shearX;

    public float GetShearX()
    {
        return shearX;
    }

    public void SetShearX(float value)
    {
        shearX = value;
    }

    float shearY;

    public float GetShearY()
    {
        return shearY;
    }

    public void SetShearY(float value)
    {
        shearY = value;
    }
    #endregion

}
