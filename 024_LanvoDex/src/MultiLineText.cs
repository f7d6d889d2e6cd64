using System.Drawing;

/// <summary>
///     Represents the Textual Element.
/// </summary>
internal partial class MultiLineText : PositionedNode
{
    #region Variable
    private static readonly ScaledFont defaultFont;

    private static char[] newLineChars = new char[] { '\n', '\r' };

    private bool isWrapped;
    private string wrappedText;
    private string text;
    private ScaledFont brush;
    private ArgbColor format;
    private int measuredLineCount;
    private int lineCount;
    private SizeF textSize;
    #endregion

    #region .ctor
    static MultiLineText()
    {
        defaultFont = FontFactory3.GetInstance().CreateFont("Helvetica", 12.0f, FontStyle.Regular); 
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MultiLineText"/> class.
    /// </summary>
    /// <param name="location">The point indicating the location of the text.</param>
    /// <param name="text">The string value of the text.</param>
    /// <param name="bounds">The size of the text boundary</param>
    /// <param name="font">The Font</param>
    public MultiLineText(PointF location, string text, SizeF bounds, string font)
        : this(location, text, bounds, false, font, string.Empty)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MultiLineText"/> class.
    /// </summary>
    /// <param name="location">The location of the text.</param>
    /// <param name="text">The text to be drawn.</param>
    /// <param name="bounds">The boundaries of the textual element.</param>
    /// <param name="font">Text font.</param>
    /// <param name="fontFamily">The wrapped text.</param>
    public MultiLineText(PointF location, string text, SizeF bounds, string font, string fontFamily)
        : this(location, text, bounds, true, font, fontFamily)
    {
    }
    #endregion

    #region Properties
    public bool IsWrapped
    {
        get { return this.isWrapped; }
    }

    public int LineCount
    {
        get
        {
            return this.lineCount;
        }
        set
        {
            this.lineCount = value;
        }
    }
    /// <summary>
    /// Gets the actual text string.
    /// </summary>
    /// <value>The text.</value>
    public string Text
    {
        get { return this.text; }
    }

    public string DisplayText
    {
        get
        {
            if (this.isWrapped)
            {
                return this.wrappedText;
            }
            return this.text;
        }
    }

    public ScaledFont Brush
    {
        get { return this.brush; }
        set { this.brush = value; }
    }

    public SizeF TextSize
    {
        get { return this.textSize; }
        set { this.textSize = value; }
    }

    public ArgbColor Format
    {
        get { return this.format; }
        set { this.format = value; }
    }

    public override RectangleF Bounds
    {
        get
        {
            return new RectangleF(this.Location, this.TextSize);
        }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="MultiLineText"/> has more than one line.
    /// </summary>
    /// <value><c>true</c> if multiline; otherwise, <c>false</c>.</value>
    public bool IsMultiLine
    {
        get { return this.measuredLineCount > 1; }
    }

    #endregion

    #region Methods
    public override void Accept(ExportState visitor)
    {
        visitor.Visit(this);
    }

    private void UpdateSize(SizeF size)
    {
        float height = size.Height;
        float b = this.brush.Height;
        string[] texts = this.DisplayText.Split(newLineChars);
        this.measuredLineCount = texts.Length;

        float textHeight = (float)(b * this.measuredLineCount) + 3.5f;
        float width = size.Width + 3.5F;

        this.TextSize = new SizeF(width, ((textHeight > height) ? textHeight : height));
        this.Location = new PointF(this.Location.X, this.Location.Y + this.TextSize.Height - height - 1.75f);
    }
    #endregion
}
