using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Text;

/// <summary>
/// A bare-bone affine transformation class built on a Matrix.
/// </summary>
internal class MatrixTransform : ICloneable , IDisposable
{
    private const double DEG2RAD = 0.017453292519943295;
    private const double RAD2DEG = 57.29577951308232;
    /// <summary>
    /// contains the affine transformation values of this instance.
    /// </summary>
    private Matrix m_transform;
    /// <summary>
    /// Gets the X offset
    /// </summary>
    /// <value>The X offset</value>
    public float OffsetX {
        get { return m_transform.OffsetX; }
    }
    /// <summary>
    /// Gets the Y offset
    /// </summary>
    /// <value>The Y offset</value>
    public float OffsetY {
        get { return m_transform.OffsetY; }
    }
    /// <summary>
    /// Obtain the internal transformation Matrix.
    /// </summary>
    protected internal Matrix Transform {
        get {
            return this.m_transform;
        }
        set {
            if (this.m_transform != value)
                this.m_transform = value;
        }
    }
    /// <summary>
    /// Creates the identity transform.
    /// </summary>
    public MatrixTransform () {
        this.m_transform = new Matrix ();
    }
    /// <summary>
    /// Translates the coordinate system origin.
    /// <seealso cref="System.Drawing.Drawing2D.Matrix.Translate(System.Single, System.Single)"/>
    /// </summary>
    public void Translate (SizeF amount) {
        this.Translate (amount.Width, amount.Height);
    }
    /// <summary>
    /// Translates the coordinate system origin.
    /// <seealso cref="System.Drawing.Drawing2D.Matrix.Translate(System.Single, System.Single)"/>
    /// </summary>
    public void Translate (float offsetX, float offsetY) {
        m_transform.Translate (offsetX, offsetY);
    }
    /// <summary>
    /// Scales the internal transform.
    /// </summary>
    public void Scale (SizeF scale) {
        Scale (scale.Width, scale.Height);
    }
    /// <summary>
    /// Scales the internal transform.
    /// <seealso cref="System.Drawing.Drawing2D.Matrix.Scale(System.Single, System.Single)"/>
    /// </summary>
    public void Scale (float scaleX, float scaleY) {
        m_transform.Scale (scaleX, scaleY);
    }
    /// <summary>
    /// Rotates the internal transform.
    /// </summary>
    public void Rotate (float angle) {
        m_transform.Rotate (angle);
    }
    /// <summary>
    /// Skews the internal transform.
    /// </summary>
    public void Skew (SizeF angle) {
        Skew (angle.Width, angle.Height);
    }
    /// <summary>
    /// Skews the internal transform by angles given in degrees.
    /// </summary>
    public void Skew (float angleX, float angleY) {

        // get tangents
        float tX = (float)System.Math.Tan (ToRadians (angleX));
        float tY = (float)System.Math.Tan (ToRadians (angleY));

        // create new matrix elements.
        Matrix shear = new Matrix (1, tX, tY, 1, 0, 0);

        m_transform.Multiply (shear);
    }
    /// <summary>
    /// Shears the internal transform.
    /// <seealso cref="System.Drawing.Drawing2D.Matrix.Shear(System.Single, System.Single)"/>
    /// </summary>
    public void Shear (float shearX, float shearY) {
        m_transform.Shear (shearX, shearY);
    }
    /// <summary>
    /// Rotates the internal transform at a given point.
    /// </summary>
    public void RotateAt (float angle, PointF point) {
        m_transform.RotateAt (angle, point);
    }

    /// <summary>
    /// Writes the matrix elements, each followed by a space.
    /// </summary>
    public override string ToString () {
        StringBuilder sb = new StringBuilder ();
        char ff = ' ';
        for (int i = 0, loopTo = this.m_transform.Elements.Length; i < loopTo; i++) {
            sb.Append (PdfNumber.lxn (this.m_transform.Elements[i]));
            sb.Append (ff);
        }

        return sb.ToString ();
    }

    /// <summary>
    /// Multiplies this transform by another one.
    /// </summary>
    /// <param name="t"></param>
    protected internal void Multiply (MatrixTransform t) {
        this.m_transform.Multiply (t.Transform);
    }
    /// <summary>
    /// Convert degree to radian.
    /// </summary>
    public static double ToRadians (float deg) {
        return (DEG2RAD * deg);
    }
    /// <summary>
    /// Convert radian to degree.
    /// </summary>
    public static double ToDegrees (float rad) {
        return (RAD2DEG * rad);
    }
    /// <summary>
    /// Obtain a deep, memberwise copy of a MatrixTransform.
    /// </summary>
    /// <returns>the new MatrixTransform copy</returns> 
    internal MatrixTransform Copy () {
        // memberwise copy, clone Matrix field manually.
        MatrixTransform result = this.MemberwiseClone () as MatrixTransform;
        result.m_transform = this.m_transform.Clone ();
        return result;
    }
    /// <summary>
    /// Obtain a deep, memberwise copy of a MatrixTransform.
    /// </summary>
    /// <returns>the new MatrixTransform copy</returns> 
    object ICloneable.Clone () {
        return Copy ();
    }

    /// <summary>
    /// Cleans up Matrix object
    /// </summary> 
    public void Dispose () {
        this.m_transform = null;
    }
}
