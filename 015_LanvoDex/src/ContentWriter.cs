/*
 * Builds a text content stream in a StringBuilder through chainable calls, each returning the same
 * writer. Format arguments and numbers go through one culture-neutral CultureInfo. A stack records
 * each painting state pushed by Stroke or Fill so that Restore can write the latest one again.
 * GetContent and ToString return the accumulated text, and Build hands the writer to an
 * OperatorWriter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

internal class ContentWriter
{
    private StringBuilder builder;
    /// <summary>
    /// Stroke and Fill push states here; Restore only peeks at the top, so entries are never
    /// removed.
    /// </summary>
    private Stack<string> states;
    private CultureInfo culture;

    public ContentWriter(StringBuilder builder)
    {
        // A CultureInfo with an empty name is the invariant culture, so 1.5 is written with a dot
        // whatever the thread's culture is.
        culture = new CultureInfo("");
        this.builder = builder;
        states = new Stack<string>();
    }

    public ContentWriter(string text) : this(new StringBuilder(text))
    {
    }

    public ContentWriter() : this(new StringBuilder())
    {
    }

    public ContentWriter Append(string text)
    {
        builder.Append(text);
        return this;
    }

    public ContentWriter AppendFormat(string format, params object[] args)
    {
        builder.AppendFormat(culture, format, args);
        return this;
    }

    public ContentWriter AppendNumber(float value)
    {
        builder.Append(value.ToString(culture));
        return this;
    }

    public ContentWriter AppendEscaped(string text)
    {
        Append(text.Replace("", ""));
        return this;
    }

    public ContentWriter BeginText()
    {
        Append("");
        return this;
    }

    public ContentWriter AppendRepeated(int count)
    {
        int i = 0;
        while (i < count)
        {
            Append("");
            i++;
        }

        return this;
    }

    public ContentWriter ClosePath()
    {
        Append("");
        return this;
    }

    /// <summary>
    /// With onlyIfNeeded true, the ClosePath text is added only when the buffer does not already
    /// end in white space. An empty buffer counts as not ending in white space, so it still gets
    /// the text. With false, the text is always added.
    /// </summary>
    public ContentWriter ApplyState(bool onlyIfNeeded)
    {
        if (onlyIfNeeded)
        {
            if (EndsWithWhiteSpace())
            {
                return this;
            }
            ClosePath();
        }
        else
        {
            ClosePath();
        }

        return this;
    }

    private bool EndsWithWhiteSpace()
    {
        if (builder.Length == 0)
        {
            return false;
        }
        return char.IsWhiteSpace(builder[builder.Length - 1]);
    }

    public string GetContent()
    {
        return builder.ToString();
    }

    public ContentWriter AppendWithValue(string name, float value)
    {
        ApplyState(true);
        // ApplyState(true) runs first, so the formatted name and value follow either white space
        // or the ClosePath text.
        AppendFormat("", new object[]{name, value});
        return this;
    }

    public ContentWriter AppendMatrix(TransformMatrix matrix)
    {
        ApplyState(true);
        AppendFormat("", new object[]{matrix.M11(), matrix.M12(), matrix.M21(), matrix.M22(), matrix.OffsetX(), matrix.OffsetY()});
        return this;
    }

    public ContentWriter AppendVector(ColorValue color)
    {
        // The channels are formatted by NumberFormatter before AppendFormat runs. The point
        // methods pass raw floats instead, and the invariant culture formats those.
        AppendFormat("", new object[]{NumberFormatter.Format(color.Red()), NumberFormatter.Format(color.Green()), NumberFormatter.Format(color.Blue())});
        return this;
    }

    public ContentWriter Save()
    {
        Append("");
        return this;
    }

    /// <summary>
    /// Restore needs an earlier Stroke or Fill, because Stack.Peek throws InvalidOperationException
    /// on an empty stack.
    /// </summary>
    public ContentWriter Restore()
    {
        WriteState();
        return this;
    }

    private void PushState(string state)
    {
        states.Push(state);
        AppendFormat("", new object[]{state});
    }

    private void WriteState()
    {
        string state = states.Peek();
        AppendFormat("", new object[]{state});
    }

    public ContentWriter Stroke()
    {
        PushState("");
        return this;
    }

    public ContentWriter Fill()
    {
        PushState("");
        return this;
    }

    public OperatorWriter Build()
    {
        // The caller gets the result of AppendLine on a new OperatorWriter that wraps this writer.
        return new OperatorWriter(this).AppendLine();
    }

    public ContentWriter AppendMoveTo(PointF point)
    {
        AppendFormat("", new object[]{point.X, point.Y});
        return this;
    }

    public ContentWriter AppendLineTo(PointF point)
    {
        AppendFormat("", new object[]{point.X, point.Y});
        return this;
    }

    public ContentWriter AppendCurve(PointF start, PointF control1, PointF control2, PointF end, bool continuePath)
    {
        // When continuePath is true, start is not written and only the two control points and the
        // end point are appended.
        if (!continuePath)
        {
            AppendMoveTo(start);
        }

        AppendFormat("", new object[]{control1.X, control1.Y, control2.X, control2.Y, end.X, end.Y});
        return this;
    }

    public override string ToString()
    {
        return GetContent();
    }
}

internal class FallbackShading : ColorBase2
{
    public FallbackShading()
    {
    }
}

internal class FallbackPattern : RenderOptions
{
    public FallbackPattern()
    {
    }
}
