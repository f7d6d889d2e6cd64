internal class PathCursor
{
    private float length;
    private float position;
    /// <summary>
    /// Returns the length of the subpath.
    /// </summary>
    public virtual float GetSubpathLength(float start)
	{   return this.length;}
    /// <summary>
    /// Initializes a new instance of the PathCursor class.
    /// </summary>
    public PathCursor(System.Drawing.Drawing2D.GraphicsPath gp)
	{   this.length = 0;
            this.position = 0;
                   }
    /// <summary>
    /// Gets the total length of the path.
    /// </summary>
    /// <value>The length.</value>
    public virtual float GetTotalLength()
	{   return this.length;}
    /// <summary>
    /// Gets the point at the given position.
    /// </summary>
    /// <returns></returns>
    public virtual System.Drawing.PointF GetPointAt(float t)
	{   return default(System.Drawing.PointF);}
    /// <summary>
    /// Gets or sets the position.
    /// </summary>
    /// <value>The position.</value>
    public virtual float Position
	{   get { return this.position; }
        set { this.position = value; }
    }
}
