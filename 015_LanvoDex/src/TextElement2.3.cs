/*
 * Captures one text run from a page element sequence so runs can be compared and joined. The
 * constructor copies either a font object or a font name, style and scale, and sizes the run from
 * its measured label or its frame. MatchesElement and MatchesLayout test shared formatting or
 * geometry. WrapText uses MeasureWidth to turn a horizontal gap into leading full-width spaces,
 * and the nested comparer orders runs and boxes by their left X.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// Word文档中的一个文本框(显示的位置,字体名称,字体大小等等)
/// </summary>
internal class TextElement2
{
    private SizeF size;
    private RectangleF bounds;
    private string text;
    private float indent;
    private SuperscriptStateEnum superscript;
    private float spacing;
    private string fontName;
    private FontMetrics2 font;
    private FontStyle style;
    private RectangleF frame;
    private ArgbColor format;
    private int index;

    /// <summary>
    /// When useMetrics is true only font is set, and fontName, style and spacing keep their
    /// defaults. Otherwise font stays null, which MeasureWidth relies on to rebuild a font from the
    /// name, style and spacing.
    /// </summary>
    internal TextElement2(PageElementSequence figure, bool useMetrics, SuperscriptStateEnum superscript)
    {
        this.size = SizeF.Empty;
        this.bounds = RectangleF.Empty;
        this.text = figure.Label();
        this.bounds = figure.GetArea();
        this.indent = figure.IsEnabled().X;
        this.superscript = superscript;
        if (!useMetrics)
        {
            this.fontName = figure.Caption();
            this.style = figure.Style();
            this.spacing = figure.Scale();
        }
        else
        {
            this.font = figure.Font;
        }
        this.frame = figure.Bounds();
        this.format = figure.Decoration;
        // The measured label size is kept only when its width fits the frame. A label 120 wide in
        // a 100-wide frame, or any run built without metrics, takes the frame size instead.
        if (useMetrics)
        {
            this.size = figure.Font.MeasureStringSize(figure.Label());
            if (this.size.Width <= this.frame.Size.Width)
            {
                return;
            }
        }
        this.size = this.frame.Size;
    }

    internal bool MatchesObject(object value)
    {
        TextElement2 element = value as TextElement2;
        return ((element != null) && this.MatchesElement(element));
    }

    /// <summary>
    /// Returns false at the first differing trait, with the colour test last. Spacing uses exact
    /// float equality, so values that differ only by rounding do not match.
    /// </summary>
    internal bool MatchesElement(TextElement2 other)
    {
        if (this.Superscript != other.Superscript)
        {
            return false;
        }
        if (!TextFlow.AreEquivalent(this.Font, other.Font))
        {
            return false;
        }
        if (this.Spacing != other.Spacing)
        {
            return false;
        }
        if (this.FontName != other.FontName)
        {
            return false;
        }
        if (this.Style != other.Style)
        {
            return false;
        }
        return ArgbColor.xyw(this.format, other.format);
    }

    internal static IComparer GetComparer()
    {
        return new TextElement2.ElementComparer();
    }

    internal int Index
    {
        get
        {
            return this.index;
        }
        set
        {
            this.index = value;
        }
    }

    internal string Text
    {
        get
        {
            return this.text;
        }
        set
        {
            this.text = value;
        }
    }

    internal RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
        set
        {
            this.bounds = value;
        }
    }

    internal float Indent
    {
        get
        {
            return this.indent;
        }
    }

    internal SuperscriptStateEnum Superscript
    {
        get
        {
            return this.superscript;
        }
    }

    internal float Spacing
    {
        get
        {
            return this.spacing;
        }
        set
        {
            this.spacing = value;
        }
    }

    internal string FontName
    {
        get
        {
            return this.fontName;
        }
    }

    internal FontMetrics2 Font
    {
        get
        {
            return this.font;
        }
    }

    internal FontStyle Style
    {
        get
        {
            return this.style;
        }
    }

    internal RectangleF Frame
    {
        get
        {
            return this.frame;
        }
    }

    internal ArgbColor Format
    {
        get
        {
            return this.format;
        }
    }

    public SizeF Size
    {
        get
        {
            return this.size;
        }
        set
        {
            this.size = value;
        }
    }

    /// <summary>
    /// Requires equivalent fonts before asking TextFlow.ContainsWithMargin about the two frames,
    /// with this run's font as the third argument.
    /// </summary>
    internal bool MatchesLayout(TextElement2 other)
    {
        if (TextFlow.AreEquivalent(other.Font, this.Font))
        {
            return TextFlow.ContainsWithMargin(other.Frame, this.Frame, this.Font);
        }
        return false;
    }

    /// <summary>
    /// Returns full-width spaces covering the gap from origin to Indent. A partial space is counted
    /// only when more than 0.6 of it is needed, and the unfilled or overfilled width is carried in
    /// remainder across calls. With a space 10 wide, origin 0, Indent 27 and remainder 0, the ratio
    /// is 2.7, which gives three spaces and a remainder of -3. A following gap of 25 absorbs that
    /// to become 22, which gives two spaces and a remainder of 2.
    /// </summary>
    internal string WrapText(float origin, float limit, ref float remainder)
    {
        StringBuilder sb = new StringBuilder();
        float offset = this.Indent - origin;
        float spaceWidth = this.MeasureWidth();
        // The carried remainder is folded in only when both the raw gap and the adjusted gap
        // exceed 0.6 of a space, so a small gap never consumes it.
        if ((offset / spaceWidth > 0.6f) && ((remainder + offset) / spaceWidth > 0.6f))
        {
            offset += remainder;
            remainder = 0f;
        }
        double ratio = offset / spaceWidth;
        int count = 0;
        // 0.6000000238418579 is 0.6f widened to double, which keeps this test in line with the
        // float test above.
        if (ratio > 0.6000000238418579)
        {
            int whole = (int)Math.Floor(ratio);
            // A limit of -1 means there is no right edge. Otherwise the count rounds up only when
            // the run, placed after whole + 1 spaces from Indent, still ends before limit.
            if (limit != -1f)
            {
                float right = (spaceWidth * (whole + 1)) + this.Indent;
                SizeF textSize = this.Size;
                if (((ratio - whole) > 0.6000000238418579) && ((right + textSize.Width) < limit))
                {
                    count = whole + 1;
                }
                else
                {
                    count = whole;
                }
            }
            else if ((ratio - whole) > 0.6000000238418579)
            {
                count = whole + 1;
            }
            else
            {
                count = whole;
            }
            for (int i = 0; i < count; i++)
            {
                sb.Append(' ');
            }
        }
        // A gap of zero or less emits nothing and leaves remainder unchanged.
        if (offset > 0f)
        {
            remainder = remainder - ((count * spaceWidth) - offset);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Returns the width of one ideographic space in this run's font. It uses the stored font when
    /// present, or else creates one from FontName, with Spacing as the size and the Bold and Italic
    /// bits mapped to System.Drawing styles.
    /// </summary>
    internal float MeasureWidth()
    {
        FontMetrics2 metrics;
        System.Drawing.FontStyle regular = System.Drawing.FontStyle.Regular;
        if (this.font != null)
        {
            metrics = this.font;
        }
        else
        {
            NamedActionCache creator = NamedActionCache.Instance();
            string name = this.FontName;
            float fontSize = this.Spacing;
            if ((this.Style & FontStyle.Bold) == FontStyle.Bold)
            {
                regular |= System.Drawing.FontStyle.Bold;
            }
            if ((this.Style & FontStyle.Italic) == FontStyle.Italic)
            {
                regular |= System.Drawing.FontStyle.Italic;
            }
            metrics = creator.CreateFont(name, fontSize, regular);
        }
        SizeF measured = metrics.MeasureStringSize("　");
        return measured.Width;
    }

    /// <summary>
    /// Orders TextElement2 items by Indent and PageElementBox items by Bounds().X, so the two kinds
    /// can be sorted together. Positions that LayoutGeometry.IsNearlyEqual accepts compare as 0,
    /// and a null or any other type throws ArgumentException.
    /// </summary>
    private class ElementComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            TextElement2 first = x as TextElement2;
            TextElement2 second = y as TextElement2;
            float left = 0f;
            float right = 0f;
            if (first != null)
            {
                left = first.Indent;
            }
            else
            {
                PageElementBox box = x as PageElementBox;
                if (box == null)
                {
                    throw new ArgumentException();
                }
                left = box.Bounds().X;
            }
            if (second != null)
            {
                right = second.Indent;
            }
            else
            {
                PageElementBox box2 = y as PageElementBox;
                if (box2 == null)
                {
                    throw new ArgumentException();
                }
                right = box2.Bounds().X;
            }
            if (LayoutGeometry.IsNearlyEqual(left, right))
            {
                return 0;
            }
            if (left < right)
            {
                return -1;
            }
            return 1;
        }
    }
}
