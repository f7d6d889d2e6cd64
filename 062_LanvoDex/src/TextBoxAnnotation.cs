/*
 * Models a text annotation whose box grows to fit the number of lines in the text it displays. The
 * constructors choose between the plain text and an alternate text. The private constructor shifts
 * X and then calls UpdateLayout. That call sets the size, the line count behind IsMultiLine, and a
 * corrected Y position in a single step at construction. Later changes to Font or Size do not
 * trigger a new layout.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;

internal class TextBoxAnnotation : Annotation
{
    private static readonly ScaledFont DefaultFont;

    internal static readonly char[] LineBreaks;

    private readonly bool hasAlternateText;

    private readonly string alternateText = "";

    private readonly string text = "";

    private int lineCount;

    private int padding;

    private ScaledFont font = DefaultFont;

    private ArgbColor style = ArgbColor.PredefinedColor008;

    private SizeF size = SizeF.Empty;

    static TextBoxAnnotation() {
        LineBreaks = new char[2]
        {
            '\n',
            '\r'
        };
        // This shared size-12 font is what every instance's construction-time layout measures
        // with.
        DefaultFont = ((FontFactory)FontProvider.GetInstance()).CreateFont(PdfNamedAction.DecryptString("眤昦", 12), 12f, FontStyle.Regular);
    }

    public TextBoxAnnotation(PointF location, string name, SizeF size, string text)
      : this(location, name, size, false, text, string.Empty) {
    }

    public TextBoxAnnotation(PointF location, string name, SizeF size, string text, string alternateText)
      : this(location, name, size, true, text, alternateText) {
    }

    private TextBoxAnnotation(PointF location, string name, SizeF size, bool hasAlternateText, string text, string alternateText)
      : base(new PointF(location.X - 1.75f, location.Y), name) {
        this.hasAlternateText = hasAlternateText;
        this.text = text;
        this.alternateText = alternateText;
        // The font field still holds DefaultFont at this point, so the line height here is always
        // 12.
        UpdateLayout(size);
    }

    public bool HasAlternateText {
        get { return hasAlternateText; }
    }

    public int Padding {
        get { return padding; }
        set { padding = value; }
    }

    public string Text {
        get { return text; }
    }

    public string DisplayText {
        get { return hasAlternateText ? alternateText : text; }
    }

    public ScaledFont Font {
        get { return font; }
        set { font = value; }
    }

    public SizeF Size {
        get { return size; }
        set { size = value; }
    }

    public ArgbColor Style {
        get { return style; }
        set { style = value; }
    }

    public override RectangleF Bounds {
        get { return new RectangleF(Location, Size); }
    }

    public bool IsMultiLine {
        get { return lineCount > 1; }
    }

    public override void Accept(ElementVisitor visitor) {
        visitor.Enter(this);
    }

    /// <summary>
    /// Example: a minimum size of 100x10 with text "a\nb" gives 2 lines. The height is
    /// 2*12+3.5=27.5 and the width is 103.5. Y then moves down by 27.5-10-1.75=15.75.
    /// </summary>
    private void UpdateLayout(SizeF minimumSize) {
        float height = minimumSize.Height;
        float lineHeight = font.Size;
        // A "\r\n" pair counts as two breaks and adds an empty line, while empty text still counts
        // as one line.
        string[] lines = DisplayText.Split(LineBreaks);
        lineCount = lines.Length;
        float textHeight = (float)lineCount * lineHeight + 3.5f;
        float width = minimumSize.Width + 3.5f;
        // The box never becomes shorter than the requested height.
        float finalHeight = textHeight > height ? textHeight : height;
        Size = new SizeF(width, finalHeight);
        base.Location = new PointF(Location.X, Location.Y + Size.Height - height - 1.75f);
    }
}
