using System;
using System.Drawing.Drawing2D;

internal class ShearTransform : TransformBase
{
    /// <summary>
    /// Stored in degrees; converted to radians only when the matrix is built.
    /// </summary>
    private float shearX;
    private float shearY;
    /* Metadata properties */

    /// <summary>
    /// Gets/Sets angle value of X axis skew. 
    /// </summary>
    public float ShearX
    {
        get { return this.shearX; }
        set { this.shearX = value; }
    }

    /// <summary>
    /// Gets/Sets angle value of Y axis skew.
    /// </summary>
    public float ShearY
    {
        get { return this.shearY; }
        set { this.shearY = value; }
    }

    /* Constructor */ 

    /// <summary>
    /// Initializes a new instance of the ShearTransform class. 
    /// </summary>
    /// <param name="angleX">Angle value of X axis skew.</param>
    /// <param name="angleY">Angle value of Y axis skew.</param>
    public ShearTransform(float angleX, float angleY)
    {
        this.ShearX = angleX;
        this.ShearY = angleY;
    }

    /* Methods */

    /// <summary>
    /// Gets internal matrix.
    /// </summary>
    /// <returns>Internal matrix.</returns>
    internal override System.Drawing.Drawing2D.Matrix ToMatrix()
    {
        // A fresh identity matrix is built on every call, so changes to ShearX or ShearY take
        // effect on the next call.
        Matrix matrix = new Matrix();

        /* Calls the Shear method of the Matrix class to skew the internal matrix.
             * .NET assumes the coordinate system has its origin at the upper left.
             * Converting degrees into radian. */

        matrix.Shear(
            (float)Math.Tan(this.ShearX / 180f * Math.PI),
            (float)Math.Tan(this.ShearY / 180f * Math.PI));
        // Each angle becomes tan(angle in radians) as the shear factor, so 45 degrees gives 1.0
        // and 0 gives no skew. Angles near 90 or -90 degrees make the tangent very large, which
        // collapses the matrix.
        return matrix;
    }
}
