using System;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// A class to write PDF content.
/// </summary>
/// <remarks>
/// Provide methods for common PDF operations.
/// This is basically a wrapper around a StringBuilder.
/// </remarks>
internal class ContentWriter4
{
	private StringBuilder builder;
	private Stack<string> pushTags;
	private CultureInfo invariantCulture;

	/// <summary>
	/// Initializes a new instance of the ContentWriter4 class.
	/// </summary>
	/// <param name="builder">A string builder to append data to. Good for creating cached sections.</param>
	public ContentWriter4(StringBuilder builder)
	{
		this.invariantCulture = new CultureInfo("en-US");
		this.builder = builder;
		this.pushTags = new Stack<string>();
	}

	/// <summary>
	/// Initializes a new instance of the ContentWriter4 class.
	/// </summary>
	/// <param name="contents">A string to append data to. Good for creating cached sections.</param>
	public ContentWriter4(string contents)
		: this(new StringBuilder(contents))
	{
	}

	/// <summary>
	/// Initializes a new instance of the ContentWriter4 class.
	/// </summary>
	public ContentWriter4()
		: this(new StringBuilder())
	{
	}

	/// <summary>
	/// Appends a string to the output without any kind of formatting. Use this if you already built a string with the relevant operators.
	/// </summary>
	/// <param name="str">The str.</param>
	public ContentWriter4 Write(string str)
	{
		builder.Append(str);
		return this;
	}

	/// <summary>
	/// Formats the string and appends the results to the output. Use this when you already know the right operators to use in the right context.
	/// </summary>
	/// <param name="format">The format.</param>
	/// <param name="parameters">The parameters.</param>
	public ContentWriter4 WriteFormat(string format, params object[] parameters)
	{
		builder.AppendFormat(this.invariantCulture, format, parameters);
		return this;
	}

	/// <summary>
	/// Appends the number to the output.
	/// </summary>
	/// <param name="number">The number.</param>
	public ContentWriter4 WriteNumber(float number)
	{
		builder.Append(number.ToString(this.invariantCulture));
		return this;
	}

	/// <summary>
	/// Escapes the specified string.
	/// </summary>
	/// <param name="str">The str.</param>
	public ContentWriter4 WriteSanitized(string str)
	{
		Write(str.Replace("\\", "\\\\"));
		return this;
	}

	/// <summary>
	/// Appends a separator token to the output.
	/// </summary>
	public ContentWriter4 WriteSeparator()
	{
		Write("/XObject ");
		return this;
	}

	/// <summary>
	/// Draws an indentation.
	/// </summary>
	/// <param name="count">The count.</param>
	public ContentWriter4 WriteSequence(int count)
	{
		for (int i = 0; i < count; i++)
			Write("\t");

		return this;
	}

	/// <summary>
	/// Appends the characters needed to start a new line to the output.
	/// </summary>
	public ContentWriter4 WriteLine()
	{
		Write("\n");
		return this;
	}

	/// <summary>
	/// Starts a new line before an operator.
	/// </summary>
	/// <param name="skipIfWhiteSpace">if set to <c>true</c>, no new line is started when the output already ends with white space.</param>
	public ContentWriter4 StartOperator(bool skipIfWhiteSpace)
	{
		if (skipIfWhiteSpace)
		{
			if (!EndsWithWhiteSpace())
				WriteLine();
		}
		else
			WriteLine();
		return this;
	}

	/// <summary>
	/// Returns true if the last character in the buffer was white space.
	/// </summary>
	private bool EndsWithWhiteSpace()
	{
		if (builder.Length == 0)
			return false;
		else
			return char.IsWhiteSpace(builder[builder.Length - 1]);
	}

	/// <summary>
	/// Returns the string built by the writer.
	/// </summary>
	public string GetText()
	{
		return builder.ToString();
	}

	/// <summary>
	/// Appends a tag followed by a number.
	/// </summary>
	/// <param name="tag">The tag.</param>
	/// <param name="parameter">The parameter.</param>
	public ContentWriter4 WriteNamedNumber(string tag, float parameter)
	{
		StartOperator(true);
		WriteFormat("{0} {1} ", tag, parameter);
		return this;
	}

	/// <summary>
	/// Appends the specified transformation matrix.
	/// </summary>
	/// <param name="parameter">The parameter.</param>
	public ContentWriter4 WriteMatrix(TransformMatrix parameter)
	{
		StartOperator(true);
		WriteFormat("{0} {1} {2} {3} {4} {5} cm", parameter.alho(), parameter.alhp(), parameter.alhq(), parameter.alhr(), parameter.alhs(), parameter.alht());
		return this;
	}

	/// <summary>
	/// Appends the components of the specified color.
	/// </summary>
	/// <param name="parameter">The parameter.</param>
	public ContentWriter4 WriteColor(ColorValue parameter)
	{
		WriteFormat("{0} {1} {2}", NumberFormatter3.atgf(
			parameter.abhi()), NumberFormatter3.atgf(parameter.abhj()), NumberFormatter3.atgf(parameter.abhk()));
		return this;
	}

	/// <summary>
	/// Appends the 'S' stroke operator.
	/// </summary>
	public ContentWriter4 WriteStroke()
	{
		Write("S");
		return this;
	}

	/// <summary>
	/// Reissues the tag on top of the stack.
	/// </summary>
	public ContentWriter4 EndScope()
	{
		ReissueTag();
		return this;
	}

	private void PushTag(string tag)
	{
		pushTags.Push(tag);
		WriteFormat("{0}\n", tag);
	}

	/// <summary>
	/// Reissues the tag on top of the stack without removing it.
	/// </summary>
	private void ReissueTag()
	{
		string tag = pushTags.Peek();
		WriteFormat("{0}\n", tag);
	}

	/// <summary>
	/// Pushes a tag onto the stack and appends it to the output.
	/// </summary>
	public ContentWriter4 WriteSave()
	{
		PushTag("f");
		return this;
	}

	/// <summary>
	/// Pushes a tag onto the stack and appends it to the output.
	/// </summary>
	public ContentWriter4 WriteRestore()
	{
		PushTag("ET");
		return this;
	}

	/// <summary>
	/// Returns a chain writer that appends to this writer.
	/// </summary>
	public ContentWriterChain BeginChain()
	{
		return new ContentWriterChain(this).BeginText();
	}

	/// <summary>
	/// Appends the co-ordinate to the output.
	/// </summary>
	/// <param name="point">The point.</param>
	public ContentWriter4 WriteMoveTo(PointF point)
	{
		WriteFormat("{0} {1}", point.X, point.Y);
		return this;
	}

	/// <summary>
	/// Appends the 'm' operator, indicating the start of a figure,
	/// and moves the conceptual drawing cursor to the specified co-ordinate.
	/// </summary>
	/// <param name="point">The point.</param>
	public ContentWriter4 WriteLineTo(PointF point)
	{
		WriteFormat("{0} {1} m", point.X, point.Y);
		return this;
	}

	/// <summary>
	/// Appends the 'c' operator, indicating a curve between four specified co-ordinates.
	/// </summary>
	/// <param name="start">The start.</param>
	/// <param name="pt1">The PT1.</param>
	/// <param name="pt2">The PT2.</param>
	/// <param name="end">The end.</param>
	/// <param name="omitBeginCursor">Use the current conceptual drawing cursor as the starting point?</param>
	public ContentWriter4 WriteCurveTo(PointF start, PointF pt1, PointF pt2, PointF end, bool omitBeginCursor)
	{
		if (!omitBeginCursor)
			WriteMoveTo(start);
		WriteFormat("{0} {1} {2} {3} {4} {5} c", pt1.X, pt1.Y, pt2.X, pt2.Y, end.X, end.Y);
		return this;
	}

	/// <summary>
	/// Returns the string built by the writer.
	/// </summary>
	public override string ToString()
	{
		return GetText();
	}
}
