using System;
using System.Text;

internal class LimitedTextWriter : IRefreshableStore
{
	private StringBuilder buffer = new StringBuilder();
	private int limit;
	/// <summary>
	/// Changing the limit also empties the buffer.
	/// </summary>
	public void SetLimit(int value)
	{
		limit = value;
		buffer.Length = 0;
	}
	public override string ToText()
	{
		return (buffer.ToString());
	}
	public void AppendCodePoint(int codePoint)
	{
		// Only AppendChars clips to the limit; single chars, high surrogates, and Append(string)
		// can push the length past it.
		if (TextNodeReader.GetCharCount(codePoint) == 1)
		{
			buffer.Append((char)codePoint);
		}
		else
		{
			buffer.Append(TextNodeReader.GetHighSurrogate(codePoint));
			// Once the high surrogate fills the buffer, the low one is dropped, leaving a lone
			// high surrogate.
			if (!GetIsFull())
			{
				buffer.Append(TextNodeReader.GetLowSurrogate(codePoint));
			}
		}
	}
	public void Append(string text)
	{
		buffer.Append(text);
	}
	public void AppendChars(char[] chars, int start, int count)
	{
		// With limit 10 and length 7, a count of 5 becomes 3; if the buffer is already past the
		// limit, the count becomes 0 and nothing is appended.
		count = Math.Max(0, Math.Min(count, limit - buffer.Length));
		buffer.Append(chars, start, count);
	}
	public void AppendNewLine()
	{
		buffer.Append('\r');
		if (GetIsFull())
		{
			return;
		}
		buffer.Append('\n');
	}
	public bool GetIsFull()
	{
		return (buffer.Length >= limit);
	}
}
