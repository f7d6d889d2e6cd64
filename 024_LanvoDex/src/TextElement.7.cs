/*
 * Models one run of chart text: it holds a font, fill and stroke colours, an origin, a size and
 * the text, and derives its baseline, top and bounds from the origin and the font's ascent and
 * descent. The richer constructors check their arguments and pass the text through the font's
 * encoder, while the simplest one stores the raw string. When visited, it hands itself to the
 * visitor and then, depending on an internal line type, builds one or two line shapes sized from
 * the font to draw decoration lines. Cloning gives the copy its own transform and underline shape.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal class TextElement : ChartShape, IPlaceable
{
    #region public 构造函数

    /// <summary>
    /// Stores the text as given, without encoding or null checks; the size stays empty and the
    /// stroke colour empty.
    /// </summary>
    public TextElement(FontMetrics doc, Color borderColor, PointF location, string Text)
    {
        m_origin = PointF.Empty;
        m_Size = SizeF.Empty;
        m_name = string.Empty;
        m_font = doc;
        m_fillColor = Colour.FromColor(borderColor);
        m_strokeColor = Colour.Empty;
        m_origin = location;
        m_text = Text;
    }

    /// <summary>
    /// Chains through the measuring constructor, so the size comes from the font and spacing is
    /// zero; the strike and underline flags are set only after the chained constructor returns.
    /// </summary>
    public TextElement(FontMetrics doc, Color borderColor, PointF location, string Text, bool Strike, bool Underline)
        : this(doc, Colour.FromColor(borderColor), Colour.Empty, location, Text, 0f)
    {
        m_Underline = Underline;
        m_Strike = Strike;
    }

    /// <summary>
    /// Measures the raw text with the font before the main constructor encodes it, so the stored
    /// size belongs to the unencoded string.
    /// </summary>
    public TextElement(FontMetrics doc, Colour borderColor, Colour strokeColor, PointF location, string Text, float characterSpacing)
        : this(doc, borderColor, strokeColor, location, Text, doc.MeasureString(Text), characterSpacing, false)
    { }

    public TextElement(FontMetrics doc, Colour borderColor, Colour strokeColor, PointF location, string Text, SizeF Size, float characterSpacing)
        : this(doc, borderColor, strokeColor, location, Text, Size, characterSpacing, false)
    { }

    /// <summary>
    /// Null checks run in the order doc, colours, text, so the first null argument found is the one
    /// reported.
    /// </summary>
    public TextElement(FontMetrics doc, Colour borderColor, Colour strokeColor, PointF location, string Text, SizeF Size, float characterSpacing, bool reverse)
    {
        m_origin = PointF.Empty;
        m_Size = SizeF.Empty;
        m_name = string.Empty;
        if (doc == null)
        {
            throw new ArgumentNullException("doc");
        }
        else if (borderColor == null)
        {
            throw new ArgumentNullException("borderColor");
        }
        else if (strokeColor == null)
        {
            throw new ArgumentNullException("strokeColor");
        }
        else if (Text == null)
        {
            throw new ArgumentNullException("Text");
        }
        m_font = doc;
        m_fillColor = borderColor;
        m_strokeColor = strokeColor;
        m_origin = location;
        // The stored text is the encoder's output, not the string passed in, so Text may return
        // something different from the input.
        m_text = doc.GetEncoder().Encode(Text);
        m_Size = Size;
        m_characterSpacing = characterSpacing;
        m_reverse = reverse;
    }

    public TextElement()
    {
        m_origin = PointF.Empty;
        m_Size = SizeF.Empty;
        m_name = string.Empty;
    }

    #endregion public 构造函数

    private float m_characterSpacing;
    private Colour m_fillColor;
    private FontMetrics m_font;
    /// <summary>
    /// Read only by ReverseText to decide whether the code order is reversed.
    /// </summary>
    private bool m_reverse;
    private Colour m_strokeColor;
    private bool m_Strike;
    private bool m_Underline;
    private PointF m_origin;
    private SizeF m_Size;
    private string m_text;
    /// <summary>
    /// Chooses the decoration in Accept: 0 draws nothing, 1 or 3 draws one line, 2 or 4 draws two,
    /// and any other value draws nothing.
    /// </summary>
    private int m_lineType;
    private string m_name;
    private TextDecoration m_decoration;
    private object m_tag;
    private ElementContainer2 m_parent;
    private LabelOffset m_transform;
    private ElementKey m_underlineShape;

    #region 属性

    public FontMetrics Font
    {
        get
        {
            return m_font;
        }
        set
        {
            m_font = value;
        }
    }

    public Colour FillColor
    {
        get
        {
            return m_fillColor;
        }
        set
        {
            m_fillColor = value;
        }
    }

    public Colour StrokeColor
    {
        get
        {
            return m_strokeColor;
        }
    }

    public PointF Origin
    {
        get
        {
            return m_origin;
        }
        set
        {
            m_origin = value;
        }
    }

    public virtual String Text
    {
        get
        {
            return m_text;
        }
        set
        {
            m_text = value;
        }
    }

    /// <summary>
    /// When reversal is off this is the stored text unchanged; otherwise the text is split into
    /// integer codes by CharSequence, their order is reversed and each is turned back into a
    /// string, so "AB" becomes "BA".
    /// </summary>
    public string ReverseText
    {
        get
        {
            if (!m_reverse)
            {
                return m_text;
            }
            ArrayList codes = new ArrayList();
            foreach (int code in new CharSequence(m_text))
            {
                codes.Add(code);
            }
            codes.Reverse();
            StringBuilder builder = new StringBuilder();
            foreach (int code in codes)
            {
                builder.Append(CharEncoder.FromCodePoint(code));
            }
            return builder.ToString();
        }
    }

    public PointF BottomLeft
    {
        get
        {
            return new PointF(Left, Baseline);
        }
    }

    public SizeF Size
    {
        get
        {
            return m_Size;
        }
        set
        {
            m_Size = value;
        }
    }

    /// <summary>
    /// With origin Y 100 and a descent of 2 this gives 98; Top with an ascent of 8 gives 108.
    /// </summary>
    public float Baseline
    {
        get
        {
            return m_origin.Y - m_font.Descent;
        }
    }

    public float Top
    {
        get
        {
            return m_origin.Y + m_font.Ascent;
        }
    }

    public float Left
    {
        get
        {
            return m_origin.X;
        }
    }

    public TextDecoration Decoration
    {
        get
        {
            return m_decoration;
        }
        set
        {
            m_decoration = value;
        }
    }

    public float CharacterSpacing
    {
        get
        {
            return this.m_characterSpacing;
        }
        set
        {
            this.m_characterSpacing = value;
        }
    }

    /// <summary>
    /// The rectangle starts at the baseline rather than at Top, with the stored size as its extent.
    /// </summary>
    public RectangleF Bounds
    {
        get
        {
            return new RectangleF(Left, Baseline, Size.Width, Size.Height);
        }
    }

    public object Tag
    {
        get
        {
            return m_tag;
        }
        set
        {
            m_tag = value;
        }
    }

    internal ElementContainer2 Parent
    {
        get { return m_parent; }
        set { m_parent = value; }
    }

    public LabelOffset Transform
    {
        get
        {
            return m_transform;
        }
        set
        {
            m_transform = value;
        }
    }

    public ElementKey Underline
    {
        get
        {
            return m_underlineShape;
        }
        set
        {
            m_underlineShape = value;
        }
    }

    public string Name
    {
        get
        {
            return m_name;
        }
        set
        {
            m_name = value;
        }
    }

    #endregion 属性

    #region public 方法

    /// <summary>
    /// The text itself is always visited first; decoration lines, if any, follow as separate line
    /// shapes sent to the same visitor.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
        visitor.Visit(this);
        if (m_lineType == 0)
        {
            return;
        }
        ElementKey line = null;
        float width;
        switch (m_lineType)
        {
            case 1:
            case 3:
                // GroupElement visitors get no single decoration line, only the text itself.
                if (visitor is GroupElement)
                {
                    return;
                }
                // For a 12.7 font this gives a width of 0.5; the line sits at Top minus 12.7 /
                // 50.8 = 0.25, half the unbolded width below Top.
                width = Font.Size / 25.4f;
                if (Font.IsBold)
                {
                    // Bold text widens the stroke by 1.65, but the line offset is not scaled with
                    // it.
                    width *= 1.65f;
                }
                line = ElementKey.CreateLine(
                    new PointF(Left, Top - Font.Size / 50.8f),
                    new PointF(Left + Size.Width, Top - Font.Size / 50.8f));
                line.Stroke = new StrokeStyle(FillColor);
                line.Transform = Transform;
                line.Stroke.Width = width;
                line.Accept(visitor);
                break;
            case 2:
            case 4:
                // For a size 10 font the width is 1, and the two lines are drawn at Top minus 0.5
                // and Top plus 0.5.
                width = Font.Size / 10f;
                if (Font.IsBold)
                {
                    width *= 1.65f;
                }
                line = ElementKey.CreateLine(
                    new PointF(Left, Top - 0.5f * width),
                    new PointF(Left + Size.Width, Top - 0.5f * width));
                // Both lines share this one StrokeStyle object, so setting its width on the second
                // line also affects the first.
                StrokeStyle stroke = new StrokeStyle(FillColor);
                line.Stroke = stroke;
                line.Transform = Transform;
                line.Stroke.Width = width;
                line.Accept(visitor);
                line = ElementKey.CreateLine(
                    new PointF(Left, Top + 0.5f * width),
                    new PointF(Left + Size.Width, Top + 0.5f * width));
                line.Transform = Transform;
                line.Stroke = stroke;
                line.Stroke.Width = width;
                line.Accept(visitor);
                break;
        }
    }

    /// <summary>
    /// The transform and underline shape are replaced with their own clones so changing them on the
    /// copy leaves this element untouched.
    /// </summary>
    public override ChartShape Clone()
    {
        TextElement copy = (TextElement)base.Clone();
        if (Transform != null)
        {
            copy.Transform = Transform.Clone();
        }
        if (Underline != null)
        {
            copy.Underline = (ElementKey)Underline.Clone();
        }
        return copy;
    }

    /// <summary>
    /// The shear is wrapped between a move to the origin and a move back, so it is applied about
    /// the text's origin rather than about zero.
    /// </summary>
    internal LabelOffset CreateItalicTransform()
    {
        LabelOffset a = new LabelOffset();
        a.Translate(this.Origin.X, this.Origin.Y);
        a.Multiply(new LabelOffset(1f, 0f, -0.34906587f, 1f, 0f, 0f));
        a.Translate(-this.Origin.X, -this.Origin.Y);
        return a;
    }

    /// <summary>
    /// The text is appended without going through the font's encoder, and only the width grows; the
    /// height is kept.
    /// </summary>
    public void AppendText(string addingText, float addWidth)
    {
        m_text += addingText;
        m_Size = new SizeF(m_Size.Width + addWidth, m_Size.Height);
    }

    /// <summary>
    /// Resets both text and size, leaving font, colours and origin as they were.
    /// </summary>
    public void Clear()
    {
        m_text = string.Empty;
        m_Size = SizeF.Empty;
    }

    #endregion public 方法
}
