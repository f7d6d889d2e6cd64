/*
 * Stores a 2D shift as two float offsets and turns it into a GDI+ Matrix on request.
 */
using System.Drawing.Drawing2D;

internal class Translation : Transform2D
{
    private float offsetX;
    private float offsetY;

    #region Constructors

    public Translation(float x, float y)
    {
        this.offsetX = x;
        this.offsetY = y;
    }

    /// <summary>
    /// With only one argument the shift is horizontal, and the Y offset is zero.
    /// </summary>
    public Translation(float x)
        : this(x, 0.0f)
    {
    }

    #endregion

    #region Properties

    public float OffsetX() { return this.offsetX; }
    public void OffsetX(float value) { this.offsetX = value; }

    public float OffsetY() { return this.offsetY; }
    public void OffsetY(float value) { this.offsetY = value; }

    #endregion

    #region Internal members

    internal override Matrix ToMatrix()
    {
        // A new Matrix is the identity, so Translate makes a pure shift. Each call returns a new
        // disposable Matrix, and the caller owns it.
        Matrix matrix = new Matrix();
        matrix.Translate(this.OffsetX(), this.OffsetY());

        return matrix;
    }

    #endregion
}
