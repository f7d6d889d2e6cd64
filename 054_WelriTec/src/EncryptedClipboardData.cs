/*
 * Holds a span of text with its offsets and narrows it to the part between the first and last
 * occurrence of a delimiter from ClipboardData.b. It also parses "key:value" strings into trimmed
 * pairs, giving null when a side is blank or the colon is missing.
 */
using System;

using Spire.CompoundFile.Doc;

#region TextSegment2
internal struct TextSegment2
{
	public int StartIndex;
	public int EndIndex;
	public string Text;

	public bool IsEmpty { get { return EndIndex == 0 && StartIndex == 0 && string.IsNullOrEmpty(Text); } }

	public TextSegment2 ExtractBetweenDelimiters()
	{
		if (IsEmpty)
		{
			return new TextSegment2();
		}
		int y = 19;
		// If the delimiter is absent, IndexOf gives -1, so q is 0.
		int q = Text.IndexOf(ClipboardData.b("", y)) + 1;
		int end = Text.LastIndexOf(ClipboardData.b("", y));
		if (end < 0)
		{
			// Reached only when no delimiter exists, so q is 0 and the whole text is kept.
			end = q + Text.Length;
		}
		// With a single delimiter, end is q-1, so the length clamps to 0.
		int num = (end - q < 0) ? 0 : (end - q);
		TextSegment2 result = new TextSegment2();
		result.Text = Text.Substring(q, num);
		result.StartIndex = StartIndex + q;
		result.EndIndex = result.StartIndex + result.Text.Length;
		return result;
	}
}
#endregion

#region SplitPair
internal class SplitPair
{
	private readonly string Center;
	private readonly string Right;

	internal SplitPair(string Center , string Right)
	{
		this.Center = Center;
		this.Right = Right;
	}

	internal string Key
	{
		get
		{
			return Center;
		}
	}

	internal string Value
	{
		get
		{
			return Right;
		}
	}

	internal static SplitPair Parse(string value)
	{
		// Only the first two pieces are used, so "a:b:c" yields key "a" and value "b".
		string[] lght = value.Split(new char[] { ':' });
		if (lght.Length < 2)
		{
			return null;
		}
		string Center = lght[0].Trim();
		string Right2 = lght[1].Trim();
		if (!StringUtil.HasText(Center))
		{
			return null;
		}
		if (!StringUtil.HasText(Right2))
		{
			return null;
		}
		return new SplitPair(Center, Right2);
	}
}
#endregion

internal class Placeholder
{
	public Placeholder()
	{
	}
}
