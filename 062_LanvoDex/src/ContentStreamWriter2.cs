using System;
using System.Text;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using LanvoDex.Actions;

/// <summary>
/// A stream implementation designed to help people form strings for content streams.
/// </summary>
internal class ContentStreamWriter2
{
    #region Fields

    private StringBuilder sb;
    private Stack<string> operators;
    private CultureInfo formatProvider;

    #endregion

    #region Constructors

    public ContentStreamWriter2(StringBuilder builder)
    {
        this.formatProvider = new CultureInfo("en-US");
        this.sb = builder;
        this.operators = new Stack<string>();
    }

    /// <summary>
    /// Creates an instance which works with the specified string.
    /// </summary>
    /// <param name="value"></param>
    public ContentStreamWriter2(string value)
        : this(new StringBuilder(value))
    { }

    /// <summary>
    /// Creates an empty instance.
    /// </summary>
    public ContentStreamWriter2()
        : this(new StringBuilder())
    { }

    #endregion

    #region General methods

    /// <summary>
    /// Adds a raw string to the builder.
    /// </summary>
    /// <param name="token"></param>
    /// <returns></returns>
    public ContentStreamWriter2 Write(string token)
    {
        sb.Append(token);

        return this;
    }

    /// <summary>
    /// Adds a formatted string to the builder.
    /// </summary>
    /// <param name="formatString"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    public ContentStreamWriter2 WriteFormat(string formatString, params object[] args)
    {
        sb.AppendFormat(formatProvider, formatString, args);

        return this;
    }

    /// <summary>
    /// Adds a floating point number to the output string.
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    public ContentStreamWriter2 WriteNumber(float number)
    {
        sb.Append(number.ToString(formatProvider));

        return this;
    }

    /// <summary>
    /// Writes an escaped sequence of characters to the output string. 
    /// </summary>
    /// <param name="content"></param>
    public ContentStreamWriter2 WriteEscaped(string content)
    {
        return Write(content.Replace(@"\", @"\\"));
    }

    /// <summary>
    /// Writes a line-feed character to the output string.
    /// </summary>
    /// <returns></returns>
    public ContentStreamWriter2 WriteLineBreak()
    {
        return Write("\n");
    }

    /// <summary>
    /// Writes the given number of spaces to the output string.
    /// </summary>
    /// <returns></returns>
    public ContentStreamWriter2 WriteIndent(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Write(" ");
        }
        return this;
    }

    public ContentStreamWriter2 WriteSpace()
    {
        return Write(" ");
    }

    public ContentStreamWriter2 WriteBlock(bool value)
    {
        if (value)
        {
            if (!EndsWithWhiteSpace)
                WriteSpace();
        }
        else
            WriteSpace();
        return this;
    }

    private bool EndsWithWhiteSpace
    {
        get
        {
            if (sb.Length == 0)
                return false;
            return Char.IsWhiteSpace(sb[sb.Length - 1]);
        }
    }

    /// <summary>
    /// Gets the string that has been built by this builder instance.
    /// </summary>
    public string GetContent
    {
        get { return sb.ToString(); }
    }

    public ContentStreamWriter2 WriteNamedValue(string colorSpace, float value)
    {
        WriteBlock(true);
        WriteFormat("{0} rg {1}", colorSpace, value);

        return this;
    }

    public ContentStreamWriter2 WriteMatrix(TransformMatrix data)
    {
        WriteBlock(true);
        WriteFormat("{0} {1} {2} {3} {4} {5} cm ", data.ᜐ(), data.lvq(), data.lvr(), data.ᜌ(), data.ᜊ(), data.ᜍ());
        return this;
    }
    public ContentStreamWriter2 WriteColor(ArgbColor value)
    {
        WriteFormat("{0} {1} {2} rg ", InvariantConvert.FormatIntWithSignPattern(value.Red), InvariantConvert.FormatIntWithSignPattern(value.Green), InvariantConvert.FormatIntWithSignPattern(value.Blue));
        return this;
    }

    public ContentStreamWriter2 WriteClosePath()
    {
        return this.Write("W");
    }

    public ContentStreamWriter2 CloseBlock()
    {
        this.WriteOperator();

        return this;
    }

    private void Operator(string op)
    {
        operators.Push(op);
        WriteFormat(PdfNamedAction.DecryptString("", 5), op);
    }

    private void WriteOperator()
    {
        string op = operators.Peek();
        WriteFormat(PdfNamedAction.DecryptString("", 3), op);
    }

    public ContentStreamWriter2 WriteFill()
    {
        Operator("f");
        return this;
    }

    public ContentStreamWriter2 WriteNextLine()
    {
        Operator("c");
        return this;
    }

    public ContentBlockWriter BeginScope()
    {
        return new ContentBlockWriter(this).Begin();
    }

    #endregion

    #region Overriden methods

    public ContentStreamWriter2 WriteLineTo(PointF point)
    {
        this.WriteFormat("{0} {1}", point.X, point.Y);

        return this;
    }

    /// <summary>
    /// Moves the current point to the specified point.
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public ContentStreamWriter2 WriteMoveTo(PointF point)
    {
        this.WriteFormat("{0} {1}", point.X, point.Y);

        return this;
    }

    /// <summary>
    /// Appends a curve to the path.
    /// </summary>
    /// <param name="firstPoint"></param>
    /// <param name="secondPoint"></param>
    /// <param name="thirdPoint"></param>
    /// <param name="fourthPoint"></param>
    /// <param name="useCurrentPoint"></param>
    public ContentStreamWriter2 WriteCurveTo(PointF firstPoint, PointF secondPoint, PointF thirdPoint, PointF fourthPoint, bool useCurrentPoint)
    {
        if (useCurrentPoint == false)
            this.WriteMoveTo(firstPoint);

        this.WriteFormat("{0} {1} {2} {3} {4} {5}", secondPoint.X, secondPoint.Y, thirdPoint.X, thirdPoint.Y,
            fourthPoint.X, fourthPoint.Y);

        return this;
    }

    public override string ToString()
    {
        return this.GetContent;
    }
    #endregion
}

internal class ContentBlockWriter
{
    private ContentStreamWriter2 sb;

    public ContentBlockWriter(ContentStreamWriter2 sb)
    {
        this.sb = sb;
    }

    public ContentBlockWriter Append(string value)
    {
        this.sb.Write(value);

        return this;
    }

    public ContentBlockWriter AppendFormat(string formatString, params object[] args)
    {
        this.sb.WriteFormat(formatString, args);

        return this;
    }

    public ContentBlockWriter Begin()
    {
        this.sb.WriteBlock(true);
        this.Append(PdfNamedAction.DecryptString("", 6));

        return this;
    }

    /// <summary>
    /// Writes ET command (ends a text composition block).
    /// </summary>
    /// <returns></returns>
    public ContentStreamWriter2 End()
    {
        this.Append("ET");

        return this.sb;
    }

    public ContentBlockWriter StrokeColor(ArgbColor color)
    {
        this.sb.Write(PdfNamedAction.DecryptString("", 6)).WriteColor(color).Write(PdfNamedAction.DecryptString("", 6));

        return this;
    }

    public ContentBlockWriter FillColor(ArgbColor color)
    {
        this.sb.Write(PdfNamedAction.DecryptString("", 9)).WriteColor(color).Write(PdfNamedAction.DecryptString("", 9));

        return this;
    }

    public ContentBlockWriter SetFont(string fontName)
    {
        this.sb.Write(PdfNamedAction.DecryptString("", 8)).Write(PdfNamedAction.DecryptString("", 8)).Write(PdfNamedAction.DecryptString("", 8));

        return this;
    }

    public ContentBlockWriter LineWidth(float width)
    {
        this.sb.Write(PdfNamedAction.DecryptString("", 9)).WriteNumber(width).Write(PdfNamedAction.DecryptString("", 9));

        return this;
    }

    public ContentBlockWriter Tag(string value)
    {
        this.sb.Write(PdfNamedAction.DecryptString("", 4)).Write(value).Write(PdfNamedAction.DecryptString("", 4));

        return this;
    }

    public ContentBlockWriter Name(string value)
    {
        this.sb.Write(PdfNamedAction.DecryptString("", 1)).Write(value).Write(PdfNamedAction.DecryptString("", 1));

        return this;
    }

    public ContentBlockWriter Label(string value)
    {
        this.sb.Write(PdfNamedAction.DecryptString("", 3)).Write(value).Write(PdfNamedAction.DecryptString("", 3));

        return this;
    }
}
