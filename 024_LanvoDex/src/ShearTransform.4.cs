/// <summary>
/// Represents a shear with separate horizontal and vertical factors, which the setters can change
/// after construction. ToMatrix builds a fresh GDI+ Matrix from the current factors on every call,
/// so a matrix taken earlier does not follow later changes.
/// </summary>
internal class ShearTransform : MatrixTransform
{
    private float shearX;
    private float shearY;

    /// <summary>
    /// A single factor shears both axes by the same amount.
    /// </summary>
    public ShearTransform(float shear) : this(shear, shear)
    {
    }

    public ShearTransform(float shearX, float shearY)
    {
        this.shearX = shearX;
        this.shearY = shearY;
    }

    internal override System.Drawing.Drawing2D.Matrix ToMatrix()
    {
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
        matrix.Shear(this.ShearX(), this.ShearY());
        return matrix;
    }

    public float ShearX()
    {
        return shearX;
    }

    public void SetShearX(float value)
    {
        shearX = value;
    }

    public float ShearY()
    {
        return shearY;
    }

    public void SetShearY(float value)
    {
        shearY = value;
    }
}
