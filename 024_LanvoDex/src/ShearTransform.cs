/*
 * Stores horizontal and vertical shear angles in degrees and turns them into a GDI+ Matrix when
 * the Transform2D override ToMatrix is called.
 */
using System;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

internal class ShearTransform : Transform2D
{
    private float shearX = default;

    private float shearY = default;

    /// <summary>
    /// A_0 is the X shear angle and A_1 the Y shear angle, both in degrees.
    /// </summary>
    public ShearTransform(float A_0, float A_1)
    {
        ShearX(A_0);
        ShearY(A_1);
    }

    [SpecialName]
    internal override Matrix ToMatrix()
    {
        Matrix matrix = new Matrix();
        // Converts each angle from degrees to radians and takes its tangent to get the shear
        // factor; 45 degrees gives tan(π/4) = 1, so x shifts one unit per unit of y.
        matrix.Shear((float)Math.Tan(ShearX() / 180 * Math.PI), (float)Math.Tan(ShearY() / 180 * Math.PI));
        return matrix;
    }

    [SpecialName]
    public float ShearX()
    {
        return shearX;
    }

    [SpecialName]
    public void ShearX(float A_0)
    {
        shearX = A_0;
    }

    [SpecialName]
    public float ShearY()
    {
        return shearY;
    }

    [SpecialName]
    public void ShearY(float A_0)
    {
        shearY = A_0;
    }
}
