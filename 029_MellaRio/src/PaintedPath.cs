/// <summary>
/// Path information.
/// </summary>
internal sealed class PaintedPath
{
    #region fields

    internal System.Drawing.Drawing2D.GraphicsPath GraphicsPath;
    internal System.Drawing.Brush Fill;
    internal System.Drawing.Pen Outline;

    internal bool Filled;
    #endregion

    #region ctor.

    /// <summary>
    /// Stores the path, brush and pen as references without disposing them, so whoever created them
    /// keeps ownership.
    /// </summary>
    internal PaintedPath(System.Drawing.Drawing2D.GraphicsPath path, System.Drawing.Brush fill, System.Drawing.Pen outline, bool filled)
    {
        this.GraphicsPath = path;
        this.Fill = fill;
        this.Outline = outline;

        this.Filled = filled;
    }
    #endregion

    #region properties.

    /// <summary>
    /// Path information.
    /// </summary>
    public System.Drawing.Drawing2D.GraphicsPath Path
    {
        // Returns the same object held in the GraphicsPath field, so a change made through either
        // one shows through the other.
        get { return this.GraphicsPath; }
    }
    #endregion
}
