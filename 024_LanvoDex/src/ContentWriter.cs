/*
 * Builds text in one StringBuilder through chained calls: each Append method writes to it and
 * returns the same writer. Formatted arguments and numbers go through a CultureInfo fixed at
 * construction, so the thread's current culture does not change the output. A stack holds marker
 * strings that PushMarker both records and writes. EndBlock writes the top marker again without
 * removing it. GetText or ToString returns everything written so far.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Globalization;

internal class ContentWriter
{
    /// <summary>
    /// When a StringBuilder is passed to the constructor, this keeps that same object, so the
    /// caller's builder receives every append.
    /// </summary>
    private StringBuilder content;
    /// <summary>
    /// Peek throws InvalidOperationException on an empty stack, so EndBlock needs an earlier
    /// AppendOperatorSix or AppendOperatorTwoArgs. Nothing in this class ever pops.
    /// </summary>
    private Stack<String> markers;
    private CultureInfo culture;

    public ContentWriter(StringBuilder content)
    {
        culture = new CultureInfo(cwt.ᜀ(7345));
        this.content = content;
        markers = new Stack<String>();
    }

    public ContentWriter(String initialContent)
        : this(new StringBuilder(initialContent))
    {
    }

    public ContentWriter()
        : this(new StringBuilder())
    {
    }

    public ContentWriter Append(string text)
    {
        content.Append(text);
        return this;
    }

    public ContentWriter AppendFormat(string format, params object[] args)
    {
        // Uses the stored culture rather than the thread culture, so decimal separators are the
        // same on every machine.
        content.AppendFormat(culture, format, args);
        return this;
    }

    public ContentWriter AppendNumber(float value)
    {
        content.Append(value.ToString(culture));

        return this;
    }

    /// <summary>
    /// Backslashes are doubled before parentheses are escaped, so the backslashes added for
    /// parentheses are not doubled again. For example, a(b\ becomes a\(b\\.
    /// </summary>
    public ContentWriter AppendEscaped(string text)
    {
        // replace \ with \\ and ( with \( and ) with \)
        if (text.Contains("\\"))
            text = text.Replace("\\", "\\\\");

        if (text.Contains("("))
            text = text.Replace("(", "\\(");

        if (text.Contains(")"))
            text = text.Replace(")", "\\)");

        Append(text);
        return this;
    }

    public ContentWriter AppendOperatorThirteen()
    {
        Append(cwt.ᜀ(7361));
        return this;
    }

    public ContentWriter AppendRepeated(int count)
    {
        // A zero or negative count appends nothing.
        for (int index = 0; index < count; ++index)
        {
            Append(cwt.ᜀ(13631));
        }
        return this;
    }

    public ContentWriter AppendOperatorTwo()
    {
        Append(cwt.ᜀ(341));
        return this;
    }

    public ContentWriter AppendFlag(bool onlyIfNeeded)
    {
        // When true, the text is skipped only if the buffer ends in whitespace. An empty buffer
        // does not count as ending in whitespace, so the text is still written.
        if (onlyIfNeeded)
        {
            if (!EndsWithWhitespace())
                AppendOperatorTwo();
        }
        else
        {
            AppendOperatorTwo();
        }
        return this;
    }

    private bool EndsWithWhitespace()
    {
        if (content.Length == 0)
            return false;
        else
            return char.IsWhiteSpace(content[content.Length - 1]);
    }

    public string GetText()
    {
        return content.ToString();
    }

    public ContentWriter AppendNamedValue(string name, float value)
    {
        // Puts AppendOperatorTwo's text first unless the buffer already ends in whitespace.
        AppendFlag(true);
        AppendFormat(cwt.ᜀ(7377), name, value);
        return this;
    }

    public ContentWriter AppendMatrix(TransformMatrix3 matrix)
    {
        AppendFlag(true);
        AppendFormat(cwt.ᜀ(5819),
           matrix.ᜐ(),
           matrix.snt(),
           matrix.snu(),
           matrix.ᜌ(),
           matrix.ᜊ(),
           matrix.ᜍ());
        return this;
    }

    public ContentWriter AppendColor(ColorValue2 color)
    {
        // Each component is pre-formatted by NumberFormatter.FormatDoubleFixedPoint and passed as
        // a string.
        AppendFormat(cwt.ᜀ(7343),
           NumberFormatter.FormatDoubleFixedPoint(color.ᜃ()),
           NumberFormatter.FormatDoubleFixedPoint(color.ᜇ()),
           NumberFormatter.FormatDoubleFixedPoint(color.ᜄ()));
        return this;
    }

    public ContentWriter AppendOperatorNine()
    {
        Append(cwt.ᜀ(9321));
        return this;
    }

    public ContentWriter EndBlock()
    {
        WriteCurrentMarker();
        return this;
    }

    private void PushMarker(string marker)
    {
        markers.Push(marker);
        AppendFormat(cwt.ᜀ(30267), marker);
    }

    private void WriteCurrentMarker()
    {
        // Reads the top marker without popping it, so repeated EndBlock calls write the same
        // marker.
        String marker = markers.Peek();
        AppendFormat(cwt.ᜀ(497), marker);
    }

    public ContentWriter AppendOperatorSix()
    {
        PushMarker(cwt.ᜀ(32211));
        return this;
    }

    public ContentWriter AppendOperatorTwoArgs()
    {
        PushMarker(cwt.ᜀ(9931));
        return this;
    }

    public AttributeSet2 BeginSection()
    {
        // Hands this writer to the new AttributeSet2, so anything it appends lands in the same
        // buffer.
        return new AttributeSet2(this).ᜁ();
    }

    public ContentWriter AppendLineTo(PointF point)
    {
        AppendFormat(cwt.ᜀ(5135), point.X, point.Y);
        return this;
    }

    public ContentWriter AppendMoveTo(PointF point)
    {
        AppendFormat(cwt.ᜀ(12921), point.X, point.Y);
        return this;
    }

    public ContentWriter AppendCurve(PointF start, PointF control1, PointF control2, PointF end, bool skipStart)
    {
        // With skipStart false, start is first written through AppendLineTo, then the two control
        // points and the end follow.
        if (!skipStart)
            AppendLineTo(start);
        AppendFormat(cwt.ᜀ(29459), control1.X, control1.Y, control2.X, control2.Y, end.X, end.Y);
        return this;
    }


    public override string ToString()
    {
        return GetText();
    }

}
