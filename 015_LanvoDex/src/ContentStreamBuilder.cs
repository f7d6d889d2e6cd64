/*
 * A chainable text builder over a StringBuilder, in which every Append method returns the same
 * instance. Numbers and format arguments go through the invariant culture, so output does not
 * depend on the thread's locale. PushScope records a scope on a stack and writes it.
 * WriteCurrentScope re-emits the scope on top of that stack, so AppendCurrentScope needs an
 * earlier AppendClip or AppendEndPath. Finish passes this builder to a ContentStreamWriter2.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

internal class ContentStreamBuilder
{
	private StringBuilder text;

	private Stack<string> scopes;

	private CultureInfo culture;

	public ContentStreamBuilder(StringBuilder builder)
	{
		// An empty culture name gives the invariant culture, so 1.5f formats as "1.5" and never
		// "1,5".
		culture = new CultureInfo("");
		text = builder;
		scopes = new Stack<string>();
	}

	public ContentStreamBuilder(string value)
		: this(new StringBuilder(value))
	{
	}

	public ContentStreamBuilder()
		: this(new StringBuilder())
	{
	}

	public ContentStreamBuilder Append(string value)
	{
		text.Append(value);
		return this;
	}

	public ContentStreamBuilder AppendFormat(string format, params object[] args)
	{
		// Format arguments such as floats are formatted with the invariant culture, the same as in
		// AppendNumber.
		text.AppendFormat(culture, format, args);
		return this;
	}

	public ContentStreamBuilder AppendNumber(float value)
	{
		text.Append(value.ToString(culture));
		return this;
	}

	public ContentStreamBuilder AppendNormalized(string value)
	{
		Append(value.Replace("", ""));
		return this;
	}

	public ContentStreamBuilder AppendNewLine()
	{
		Append("");
		return this;
	}

	public ContentStreamBuilder AppendIndent(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Append("");
		}
		return this;
	}

	public ContentStreamBuilder AppendSpace()
	{
		Append("");
		return this;
	}

	/// <summary>
	/// With onlyIfNeeded true, a separator is added only when the text does not already end in
	/// whitespace. With false, one is always added.
	/// </summary>
	public ContentStreamBuilder SetWrapped(bool onlyIfNeeded)
	{
		if (onlyIfNeeded)
		{
			if (!EndsWithWhitespace())
			{
				AppendSpace();
			}
		}
		else
		{
			AppendSpace();
		}
		return this;
	}

	[CompilerGenerated]
	private bool EndsWithWhitespace()
	{
		// An empty builder counts as not ending in whitespace, so SetWrapped(true) on fresh text
		// still appends a separator.
		if (text.Length == 0)
		{
			return false;
		}
		return char.IsWhiteSpace(text[text.Length - 1]);
	}

	[CompilerGenerated]
	public string GetText() => text.ToString();

	public ContentStreamBuilder AppendPair(string name, float value)
	{
		SetWrapped(true);
		AppendFormat("", name, value);
		return this;
	}

	public ContentStreamBuilder AppendMatrix(TransformMatrix2 matrix)
	{
		SetWrapped(true);
		// The six matrix values are passed in the order M11, M12, M21, M22, OffsetX, OffsetY.
		AppendFormat("", matrix.M11(), matrix.M12(), matrix.M21(), matrix.M22(), matrix.OffsetX(), matrix.OffsetY());
		return this;
	}

	public ContentStreamBuilder AppendColor(Color2 color)
	{
		AppendFormat("", NumberFormatter.FormatIntPattern7(color.R()), NumberFormatter.FormatIntPattern7(color.G()), NumberFormatter.FormatIntPattern7(color.B()));
		return this;
	}

	public ContentStreamBuilder AppendCloseOperator()
	{
		Append("");
		return this;
	}

	public ContentStreamBuilder AppendCurrentScope()
	{
		WriteCurrentScope();
		return this;
	}

	private void PushScope(string scope)
	{
		scopes.Push(scope);
		AppendFormat("", scope);
	}

	private void WriteCurrentScope()
	{
		// Peek throws InvalidOperationException when no scope has been pushed yet. Scopes are
		// never popped here, so this is always the most recent push.
		string format = scopes.Peek();
		AppendFormat("", format);
	}

	public ContentStreamBuilder AppendClip()
	{
		PushScope("");
		return this;
	}

	public ContentStreamBuilder AppendEndPath()
	{
		PushScope("");
		return this;
	}

	public ContentStreamWriter2 Finish() => new ContentStreamWriter2(this).WriteLine();

	public ContentStreamBuilder AppendMoveTo(PointF point)
	{
		AppendFormat("", point.X, point.Y);
		return this;
	}

	public ContentStreamBuilder AppendLineTo(PointF point)
	{
		AppendFormat("", point.X, point.Y);
		return this;
	}

	public ContentStreamBuilder AppendCurveTo(PointF start, PointF control1, PointF control2, PointF end, bool continuePath)
	{
		// When continuePath is true, start is ignored and the curve continues from the current
		// point. Otherwise a move to start is written first.
		if (!continuePath)
		{
			AppendMoveTo(start);
		}
		AppendFormat("", control1.X, control1.Y, control2.X, control2.Y, end.X, end.Y);
		return this;
	}

	public override string ToString() => GetText();
}
