/*
 * Builds drawing-command text in a StringBuilder through chained Append calls, each returning the
 * same writer. Numbers passed through AppendFormat, AppendNumber and the point, matrix and curve
 * helpers are formatted with one CultureInfo created in the constructor, so output does not follow
 * the thread's culture. A stack of scope names is pushed by AppendStroke and AppendFill, and
 * EndScope re-emits the top name. GetText or ToString returns the accumulated text.
 */
using LanvoDex.Actions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

internal class ContentStreamWriter
{
    /// <summary>
    /// The constructor keeps the passed builder, so text also lands in a builder the caller still
    /// holds.
    /// </summary>
    private StringBuilder builder;
    /// <summary>
    /// Names pushed by BeginScope; nothing here pops them, so EndScope always sees the most recent
    /// one.
    /// </summary>
    private Stack<string> scopes;
    /// <summary>
    /// Used by AppendFormat and AppendNumber for every culture-sensitive value written.
    /// </summary>
    private CultureInfo culture;

    public ContentStreamWriter(StringBuilder builder)
    {
        this.culture = new CultureInfo(PdfNamedAction.b("", 3));
        this.builder = builder;
        this.scopes = new Stack<string>();
    }

    public ContentStreamWriter(string text) : this(new StringBuilder(text))
    {
    }

    public ContentStreamWriter() : this(new StringBuilder())
    {
    }

    public ContentStreamWriter Append(string text)
    {
        this.builder.Append(text);
        return this;
    }

    public ContentStreamWriter AppendFormat(string format, params object[] args)
    {
        this.builder.AppendFormat(this.culture, format, args);
        return this;
    }

    public ContentStreamWriter AppendNumber(float value)
    {
        this.builder.Append(value.ToString(this.culture));
        return this;
    }

    public ContentStreamWriter AppendEscaped(string text)
    {
        int index = 14;
        if (text.Contains(PdfNamedAction.b("", index)))
        {
            text = text.Replace(PdfNamedAction.b("", index), PdfNamedAction.b("", index));
        }
        if (text.Contains(PdfNamedAction.b("", index)))
        {
            text = text.Replace(PdfNamedAction.b("", index), PdfNamedAction.b("", index));
        }
        if (text.Contains(PdfNamedAction.b("", index)))
        {
            text = text.Replace(PdfNamedAction.b("", index), PdfNamedAction.b("", index));
        }
        if (text.Contains(PdfNamedAction.b("", index)))
        {
            text = text.Replace(PdfNamedAction.b("", index), PdfNamedAction.b("", index));
        }
        this.Append(text);
        return this;
    }

    public ContentStreamWriter AppendNewLine() => 
        this.Append(PdfNamedAction.b("", 7));

    /// <summary>
    /// A count of zero or less appends nothing.
    /// </summary>
    public ContentStreamWriter AppendRepeated(int count)
    {
        for (int i = 0; i < count; i++)
        {
            this.Append(PdfNamedAction.b("", 0));
        }
        return this;
    }

    public ContentStreamWriter AppendSpace() => 
        this.Append(PdfNamedAction.b("", 3));

    /// <summary>
    /// With onlyIfNeeded true, nothing is added when the buffer already ends in white space; with
    /// false, the AppendSpace text is always added.
    /// </summary>
    public ContentStreamWriter AppendSeparator(bool onlyIfNeeded)
    {
        if (onlyIfNeeded && this.EndsWithWhiteSpace())
        {
            return this;
        }
        this.AppendSpace();
        return this;
    }

    private bool EndsWithWhiteSpace()
    {
        // An empty buffer counts as not ending in white space, so a separator is still written at
        // the very start.
        if (this.builder.Length == 0)
        {
            return false;
        }
        return char.IsWhiteSpace(this.builder[this.builder.Length - 1]);
    }

    public string GetText() => 
        this.builder.ToString();

    public ContentStreamWriter AppendOperands(string name, float value)
    {
        // Adds a separator only when the previous output did not already end in white space,
        // keeping operands apart without doubling gaps.
        this.AppendSeparator(true);
        this.AppendFormat(PdfNamedAction.b("", 17), new object[] { name, value });
        return this;
    }

    public ContentStreamWriter AppendMatrix(TransformMatrix matrix)
    {
        this.AppendSeparator(true);
        // Format arguments 0 to 5 are M11, M12, M21, M22, OffsetX and OffsetY, in that order.
        this.AppendFormat(PdfNamedAction.b("", 7), new object[] { matrix.M11(), matrix.M12(), matrix.M21(), matrix.M22(), matrix.OffsetX(), matrix.OffsetY() });
        return this;
    }

    public ContentStreamWriter AppendVector(ArgbColor color)
    {
        // Each channel goes through InvariantConvert.FormatIntPatternG before formatting; no
        // separator is added first, unlike AppendMatrix.
        this.AppendFormat(PdfNamedAction.b("", 0), new object[] { InvariantConvert.FormatIntPatternG(color.Red), InvariantConvert.FormatIntPatternG(color.Green), InvariantConvert.FormatIntPatternG(color.Blue) });
        return this;
    }

    public ContentStreamWriter AppendClose()
    {
        this.Append(PdfNamedAction.b("", 7));
        return this;
    }

    public ContentStreamWriter EndScope()
    {
        // Stack.Peek throws InvalidOperationException when empty, so AppendStroke or AppendFill
        // must have been called first.
        this.WriteCurrentScope();
        return this;
    }

    private void BeginScope(string name)
    {
        this.scopes.Push(name);
        this.AppendFormat(PdfNamedAction.b("", 15), new object[] { name });
    }

    private void WriteCurrentScope()
    {
        // Peek leaves the name on the stack, so calling EndScope twice writes the same name twice.
        string name = this.scopes.Peek();
        this.AppendFormat(PdfNamedAction.b("", 15), new object[] { name });
    }

    public ContentStreamWriter AppendStroke()
    {
        this.BeginScope(PdfNamedAction.b("", 19));
        return this;
    }

    public ContentStreamWriter AppendFill()
    {
        this.BeginScope(PdfNamedAction.b("", 3));
        return this;
    }

    public FluentWriter Build() => 
        new FluentWriter(this).EndLine();

    public ContentStreamWriter AppendPoint(PointF point)
    {
        this.AppendFormat(PdfNamedAction.b("", 13), new object[] { point.X, point.Y });
        return this;
    }

    public ContentStreamWriter AppendMoveTo(PointF point)
    {
        this.AppendFormat(PdfNamedAction.b("", 7), new object[] { point.X, point.Y });
        return this;
    }

    public ContentStreamWriter AppendCurve(PointF start, PointF control1, PointF control2, PointF end, bool continuePath)
    {
        // When continuing a path, the start point is taken as the current point and not written
        // again.
        if (!continuePath)
        {
            this.AppendPoint(start);
        }
        // Arguments are control1, control2 and end, as x and y pairs, six values in all.
        this.AppendFormat(PdfNamedAction.b("", 9), new object[] { control1.X, control1.Y, control2.X, control2.Y, end.X, end.Y });
        return this;
    }

    public override string ToString() => 
        this.GetText();
}
