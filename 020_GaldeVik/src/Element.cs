/// <summary>
/// Base for barcode tables. Initialize is the only place that sets the start index, bar width,
/// scale factor and margins. The width queries default to the bar width, and the data lookups read
/// fixed RangeSet entries: 1 for left, 2 for right, 7 for shift patterns and 8 for shift data.
/// Subclasses supply Orientation and RangeSet, and they can override the index and padding getters.
/// </summary>
internal abstract class Element
{
    #region Fields
    private int barWidth;
    private float marginLeft;
    private float marginRight;
    /// <summary>
    /// Both stay at int.MaxValue until Initialize is called.
    /// </summary>
    private int startIndex = 2147483647;
    private float scaleFactor = 2147483647f;
    private PathList leftGroup = new PathList();
    private PathList centerGroup = new PathList();
    private PathList rightGroup = new PathList();
    /// <summary>
    /// The index and padding getters return -1 unless a subclass overrides them.
    /// </summary>
    private int leftIndex = -1;
    private int leftPadding = -1;
    private int rightPadding = -1;
    private int topPadding = -1;
    private int bottomPadding = -1;
    #endregion

    #region Constructor

    protected Element()
    {
    }

    #endregion

    #region Properties

    internal abstract EncodingMode Orientation();

    internal abstract PathList RangeSet();

    internal int StartIndex()
    { return startIndex; }

    internal int BarWidth()
    { return barWidth; }

    internal float ScaleFactor()
    { return scaleFactor; }

    internal float MarginLeft()
    { return marginLeft; }

    internal float MarginRight()
    { return marginRight; }

    /// <summary>
    /// The character is ignored, so every character measures as the bar width.
    /// </summary>
    internal virtual int MeasureChar(char character)
    {
        return BarWidth();
    }

    internal virtual int DefaultWidth()
    { return BarWidth(); }

    internal virtual int ModuleWidth()
    { return BarWidth(); }

    internal virtual PathEntry GetLeftData(char character)
    {
        return RangeSet().GetEntry(1);
    }

    internal virtual PathEntry GetRightData(char character)
    {
        return RangeSet().GetEntry(2);
    }

    // Shift patterns and their values, in the rows after the stop values where a table has them.
    internal virtual PathEntry GetShiftPatterns(char character)
    {
        // A RangeSet of seven or fewer entries yields an empty PathEntry here rather than an index
        // error.
        return RangeSet().Count > 7 ? RangeSet().GetEntry(7) : new PathEntry();
    }

    internal virtual PathEntry GetShiftData(char character)
    {
        return RangeSet().Count > 8 ? RangeSet().GetEntry(8) : new PathEntry();
    }

    internal virtual int Revision()
    { return 1; }

    internal PathList LeftGroup()
    { return leftGroup; }

    internal PathList CenterGroup()
    { return centerGroup; }

    internal PathList RightGroup()
    { return rightGroup; }

    internal virtual int LeftIndex()
    { return leftIndex; }

    internal virtual int LeftPadding()
    { return leftPadding; }

    internal virtual int RightPadding()
    { return rightPadding; }

    internal virtual int TopPadding()
    { return topPadding; }

    internal virtual int BottomPadding()
    { return bottomPadding; }

    #endregion

    #region Management Methods.

    /// <summary>
    /// BarcodeTableBase.LoadLayout calls this with layout slots 0 and 1.
    /// </summary>
    protected internal void Initialize(int startIndex, int barWidth, float scaleFactor, float marginLeft, float marginRight)
    {
        this.startIndex = startIndex;
        this.barWidth = barWidth;
        this.scaleFactor = scaleFactor;
        this.marginLeft = marginLeft;
        this.marginRight = marginRight;
    }

    #endregion
}
