/*
 * Describes a list item found in a text paragraph: either a bullet item with a nesting level, or a
 * numbered item with its parsed number sequence, such as 2.3.1. Callers compare two items to
 * decide whether one continues the other's list or starts a list nested beneath it. Numbered items
 * are matched by their number sequences, and bullet items by symbol length or horizontal offset.
 * TryParseNumbers builds the sequence passed to the numbered constructor, and SetSpacing must run
 * before Spacing is read.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ListItemInfo {
	private const string NumberSeparatorPattern = "[\\(]|[\\.]|[\\)]";

	private const string AlphanumericPattern = "[0-9a-zA-Z]";

	private readonly ArrayList numbers;

	private readonly int bulletLevel;

	private readonly ListType kind;

	private readonly TextParagraph paragraph;

	/// <summary>
	/// A value of -1 marks the spacing as not yet measured, and Spacing throws while it stays -1.
	/// </summary>
	private float spacing = -1f;

	internal ListItemInfo(TextParagraph A_0, int A_1)
	{
		kind = ListType.BulletList;
		paragraph = A_0;
		bulletLevel = A_1;
		numbers = null;
	}

	internal ListItemInfo(TextParagraph A_0, ArrayList A_1)
	{
		kind = ListType.NumberedList;
		paragraph = A_0;
		numbers = A_1;
		bulletLevel = -1;
	}

	/// <summary>
	/// Checks three number relations in turn, each giving a position, and then requires all numbers
	/// before that position to match. For example, with other 1.2 and this 1.3, IsNextSibling gives
	/// index 1 and the prefix [1] matches, so the result is true.
	/// </summary>
	internal bool IsContinuationOf(ListItemInfo other)
	{
		if (kind != other.kind)
		{
			return false;
		}
		if (HasSameBullet(other))
		{
			return true;
		}
		int index = -1;
		bool result = IsNextSibling(other, ref index);
		if (!result)
		{
			result = IsFirstChild(other, ref index);
		}
		if (!result)
		{
			result = IsNextAfterChildren(other, ref index);
		}
		if (!result)
		{
			return false;
		}
		return PrefixEquals(other, index);
	}

	internal bool IsNestedUnder(ListItemInfo other)
	{
		if (kind != other.kind)
		{
			return false;
		}
		if (kind == ListType.BulletList)
		{
			// A bullet counts as nested when its left edge lies further right than the other
			// bullet's by more than its own indent.
			return Paragraph.GetBounds().X - other.Paragraph.GetBounds().X > Paragraph.GetIndent();
		}
		int index = -1;
		if (!IsFirstChild(other, ref index))
		{
			return false;
		}
		return PrefixEquals(other, index);
	}

	private bool HasSameBullet(ListItemInfo other)
	{
		if (kind == ListType.BulletList)
		{
			return paragraph.GetSymbol().Length == other.paragraph.GetSymbol().Length;
		}
		return false;
	}

	private bool IsNextSibling(ListItemInfo other, ref int index)
	{
		if (numbers.Count != other.numbers.Count)
		{
			return false;
		}
		index = numbers.Count - 1;
		return (int)numbers[index] - 1 == (int)other.numbers[index];
	}

	private bool IsFirstChild(ListItemInfo other, ref int index)
	{
		if (other.numbers.Count >= numbers.Count)
		{
			return false;
		}
		index = other.numbers.Count;
		// The index is the other item's depth, so this item's number one level deeper must be 1,
		// as with other 2 and this 2.1.
		return (int)numbers[index] == 1;
	}

	private bool IsNextAfterChildren(ListItemInfo other, ref int index)
	{
		index = -1;
		if (other.numbers.Count <= numbers.Count)
		{
			return false;
		}
		index = numbers.Count - 1;
		// Here this item is shallower: with other 1.2.4 and this 1.3, the index is 1, 3 - 1 equals
		// 2, and the prefix [1] then matches.
		return (int)numbers[index] - 1 == (int)other.numbers[index];
	}

	private bool PrefixEquals(ListItemInfo other, int count)
	{
		for (int i = 0; i < count; i++)
		{
			if ((int)numbers[i] != (int)other.numbers[i])
			{
				return false;
			}
		}
		return true;
	}

	internal static bool IsBulletText(string text)
	{
		Regex regex = new Regex(PdfNamedAction.b("", 3));
		if (text == PdfNamedAction.b("", 3))
		{
			return true;
		}
		if (text == PdfNamedAction.b("", 3))
		{
			return true;
		}
		if (regex.IsMatch(text))
		{
			return false;
		}
		// Apart from the two exact strings, text is a bullet only if the regex does not match and
		// it is two characters ending in a newline.
		if (text.Length != 2)
		{
			return false;
		}
		return text[1] == '\n';
	}

	internal static bool TryParseNumbers(string text, out ArrayList result)
	{
		bool success = false;
		result = new ArrayList();
		Regex separator = new Regex(PdfNamedAction.b("", 19));
		string[] parts = separator.Split(text);
		for (int i = 0; i < parts.Length; i++)
		{
			// Split returns empty strings around leading or trailing separators, so these are
			// skipped.
			if (parts[i] == "")
			{
				continue;
			}
			try
			{
				result.Add(int.Parse(parts[i]));
				success = true;
			}
			catch (OverflowException)
			{
				// An overflow rejects the whole text. A part that is not a number stops parsing
				// but keeps the numbers read so far.
				return false;
			}
			catch (FormatException)
			{
				return success;
			}
		}
		return success;
	}

	internal ListType Kind
	{
		get
		{
			return kind;
		}
	}

	internal TextParagraph Paragraph
	{
		get
		{
			return paragraph;
		}
	}

	internal ArrayList Numbers
	{
		get
		{
			return numbers;
		}
	}

	internal int Level
	{
		get
		{
			if (kind != ListType.BulletList)
			{
				// For numbered items the level is the depth minus one, so 1.2.3 gives 2.
				return numbers.Count - 1;
			}
			return bulletLevel;
		}
	}

	internal void SetSpacing(TextElement next)
	{
		// Measures the gap from this paragraph's right edge to the next element's left edge.
		// Overlap is clamped to zero.
		spacing = next.GetBounds().Left - Paragraph.GetBounds().Right;
		if (spacing < 0f)
		{
			spacing = 0f;
		}
	}

	internal float Spacing
	{
		get
		{
			if (spacing == -1f)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 2));
			}
			return spacing;
		}
	}
}
