internal abstract class Element
{
    #region Fields
    private int barWidth;
    private float marginLeft;
    private float marginRight;
    private int startIndex = 2147483647;
    private float scaleFactor = 2147483647f;
    private PathList leftGroup = new PathList();
    private PathList centerGroup = new PathList();
    private PathList rightGroup = new PathList();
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

    internal abstract EncodingMode Orientation { get; }

    internal abstract PathList RangeSet { get; }

    internal int StartIndex
    {
        get { return startIndex; }
    }

    internal int BarWidth
    {
        get { return barWidth; }
    }

    internal float ScaleFactor
    {
        get { return scaleFactor; }
    }

    internal float MarginLeft
    {
        get { return marginLeft; }
    }

    internal float MarginRight
    {
        get { return marginRight; }
    }

    internal virtual int MeasureChar(char character)
    {
        return BarWidth;
    }

    internal virtual int DefaultWidth
    {
        get { return BarWidth; }
    }

    internal virtual int ModuleWidth
    {
        get { return BarWidth; }
    }

    internal virtual PathEntry GetLeftData(char character)
    {
        return RangeSet.GetEntry(1);
    }

    internal virtual PathEntry GetRightData(char character)
    {
        return RangeSet.GetEntry(2);
    }

    internal virtual int Revision
    {
        get { return 1; }
    }

    internal PathList LeftGroup
    {
        get { return leftGroup; }
    }

    internal PathList CenterGroup
    {
        get { return centerGroup; }
    }

    internal PathList RightGroup
    {
        get { return rightGroup; }
    }

    internal virtual int LeftIndex
    {
        get { return leftIndex; }
    }

    internal virtual int LeftPadding
    {
        get { return leftPadding; }
    }

    internal virtual int RightPadding
    {
        get { return rightPadding; }
    }

    internal virtual int TopPadding
    {
        get { return topPadding; }
    }

    internal virtual int BottomPadding
    {
        get { return bottomPadding; }
    }

    #endregion

    #region Management Methods.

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
