using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents a property with the clip value.
/// See http://www.w3.org/TR/CSS21/visufx.html#clip
/// </summary>
internal class ClipValue : CssValueBase
{
    /// <summary>
    /// Initializes a newly created instance of the <see cref="ClipValue"/> class.
    /// </summary>
    internal ClipValue()
        : base(CssToken.CreateAuto())
    {
    }

    /// <summary>
    /// Sets the top offset of the clipping rectangle with its length.
    /// </summary>
    internal void SetTop(CssToken top, CssLength length)
    {
        this.topValue = top;
        this.topPriority = length;
        this.topHasNoPriority = false;
    }

    /// <summary>
    /// Sets the right offset of the clipping rectangle with its length.
    /// </summary>
    internal void SetRight(CssToken right, CssLength length)
    {
        this.rightValue = right;
        this.rightPriority = length;
        this.rightHasNoPriority = false;
    }

    /// <summary>
    /// Sets the bottom offset of the clipping rectangle with its length.
    /// </summary>
    internal void SetBottom(CssToken bottom, CssLength length)
    {
        this.bottomValue = bottom;
        this.bottomPriority = length;
        this.bottomHasNoPriority = false;
    }

    /// <summary>
    /// Sets the left offset of the clipping rectangle with its length.
    /// </summary>
    internal void SetLeft(CssToken left, CssLength length)
    {
        this.leftValue = left;
        this.leftPriority = length;
        this.leftHasNoPriority = false;
    }

    /// <summary>
    /// Sets the top offset of the clipping rectangle without a length.
    /// </summary>
    internal void SetTop(CssToken top)
    {
        this.topValue = top;
        this.topHasNoPriority = true;
    }

    /// <summary>
    /// Sets the right offset of the clipping rectangle without a length.
    /// </summary>
    internal void SetLeft(CssToken right)
    {
        this.rightValue = right;
        this.rightHasNoPriority = true;
    }

    /// <summary>
    /// Sets the bottom offset of the clipping rectangle without a length.
    /// </summary>
    internal void SetBottom(CssToken bottom)
    {
        this.bottomValue = bottom;
        this.bottomHasNoPriority = true;
    }

    /// <summary>
    /// Sets the left offset of the clipping rectangle without a length.
    /// </summary>
    internal void SetRight(CssToken left)
    {
        this.leftValue = left;
        this.leftHasNoPriority = true;
    }

    /// <summary>
    /// Gets a value indicating whether the top offset has no length.
    /// </summary>
    public bool TopHasNoPriority()
    {
        return this.topHasNoPriority;
    }

    /// <summary>
    /// Gets a value indicating whether the right offset has no length.
    /// </summary>
    public bool RightHasNoPriority()
    {
        return this.rightHasNoPriority;
    }

    /// <summary>
    /// Gets a value indicating whether the bottom offset has no length.
    /// </summary>
    public bool BottomHasNoPriority()
    {
        return this.bottomHasNoPriority;
    }

    /// <summary>
    /// Gets a value indicating whether the left offset has no length.
    /// </summary>
    public bool LeftHasNoPriority()
    {
        return this.leftHasNoPriority;
    }

    /// <summary>
    /// Gets the length of the top offset of the clipping rectangle.
    /// </summary>
    public CssLength TopPriority()
    {
        return this.topPriority;
    }

    /// <summary>
    /// Gets the length of the right offset of the clipping rectangle.
    /// </summary>
    public CssLength RightPriority()
    {
        return this.rightPriority;
    }

    /// <summary>
    /// Gets the length of the bottom offset of the clipping rectangle.
    /// </summary>
    public CssLength BottomPriority()
    {
        return this.bottomPriority;
    }

    /// <summary>
    /// Gets the length of the left offset of the clipping rectangle.
    /// </summary>
    public CssLength LeftPriority()
    {
        return this.leftPriority;
    }

    /// <summary>
    /// Returns the CSS text representation of the value.
    /// </summary>
    protected override string Describe()
    {
        var textBuilder = new System.Text.StringBuilder();

        textBuilder.AppendFormat(Strings.ClipFormat,
            this.TopHasNoPriority() ? Strings.Auto : this.TopPriority().ToString());

        textBuilder.AppendFormat(Strings.ClipFormat,
                this.RightHasNoPriority() ? Strings.Auto : this.RightPriority().ToString());

        textBuilder.AppendFormat(Strings.ClipFormat,
                this.BottomHasNoPriority() ? Strings.Auto : this.BottomPriority().ToString());

        textBuilder.AppendFormat(Strings.ClipFormat,
            this.LeftHasNoPriority() ? Strings.Auto : this.LeftPriority().ToString());
        return textBuilder.ToString();
    }

    /// <summary>
    /// Creates a new instance with all offsets set to auto.
    /// </summary>
    public static ClipValue CreateDefault()
    {
        ClipValue value = new ClipValue();
        value.SetTop(CssToken.CreateAuto());
        value.SetLeft(CssToken.CreateAuto());
        value.SetBottom(CssToken.CreateAuto());
        value.SetRight(CssToken.CreateAuto());
        return value;
    }

    #region fields

    /// <summary>
    /// Represents the value specifies the top offset of the clipping rectangle.
    /// </summary>
    private CssToken topValue;

    /// <summary>
    /// Represents the value specifies the right offset of the clipping rectangle.
    /// </summary>
    private CssToken rightValue;

    /// <summary>
    /// Represents the value specifies the bottom offset of the clipping rectangle.
    /// </summary>
    private CssToken bottomValue;

    /// <summary>
    /// Represents the value specifies the left offset of the clipping rectangle.
    /// </summary>
    private CssToken leftValue;

    private CssLength topPriority;

    private CssLength rightPriority;

    private CssLength bottomPriority;

    private CssLength leftPriority;

    private bool topHasNoPriority;

    private bool rightHasNoPriority;

    private bool bottomHasNoPriority;

    private bool leftHasNoPriority;

    #endregion
}
