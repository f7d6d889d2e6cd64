/// <summary>
/// Holds horizontal and vertical shear factors and turns them into a System.Drawing transform
/// matrix. GetMatrix starts from an identity matrix and applies Matrix.Shear with the current
/// factors, so a point (x, y) maps to (x + shearX·y, shearY·x + y). With both factors 0.5, the
/// point (0, 2) maps to (1, 2).
/// </summary>
internal class ShearTransform2 : Transform2D
{
    private float shearX;
    private float shearY;

    /// <summary>
    /// A single factor is used for both axes, so a shear of 0.3 gives (0.3, 0.3).
    /// </summary>
    public ShearTransform2(float shear)
        : this(shear, shear)
    {
    }

    public ShearTransform2(float shearX, float shearY)
    {
        this.shearX = shearX;
        this.shearY = shearY;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.Drawing2D.Matrix GetMatrix()
    {
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
        matrix.Shear(ShearX(), ShearY());
        return matrix;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float ShearX()
    {
        return shearX;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ShearX(float value)
    {
        shearX = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float ShearY()
    {
        return shearY;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ShearY(float value)
    {
        shearY = value;
    }
}
