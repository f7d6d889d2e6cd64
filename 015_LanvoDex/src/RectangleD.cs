/// <summary>
/// Holds a double-precision position and size in public, mutable fields. The two-argument
/// constructor sets width and height to zero, and the static constructor sets Empty once to all
/// zeros.
/// </summary>
internal struct RectangleD
{
    #region
    public static RectangleD Empty;
    #endregion

    #region
    public double X;
    public double Y;
    public double Width;
    public double Height;
	#endregion

    #region
    public RectangleD( double x, double y )
    {
        X = x;
        Y = y;
        
        Height = 0.0;
        Width = 0.0;
    }

    public RectangleD( double x, double y, double width, double height )
    {
        this.X = x;
        this.Y = y;

        this.Height = height;
        this.Width = width;
    }
	#endregion

	#region
    static RectangleD()
    {
        Empty = new RectangleD( 0.0, 0.0 );
    }
	#endregion
}
