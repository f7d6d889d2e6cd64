/*
 * Decides where a run of text breaks when it overflows a line, and provides the character tests
 * used for that choice. FindFitIndex measures growing prefixes of the text with the measurer to
 * find the first character that no longer fits within maxWidth. It then adjusts that index
 * depending on word wrapping, characters above Latin-1 and the prefix length. It either moves the
 * break back by a word, keeps it, or returns -1. The remaining helpers classify characters by
 * table lookups, Latin-1 range, encoding length or regex, and inspect a range's owning paragraph
 * or the tab stop of its previous sibling.
 */
using System;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using Spire.CompoundFile.Doc;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentPainter : DocumentLayouter, IDisposable
{
	internal int FindFitIndex(string text, TextMeasurer measurer, string nextText, int prefixLength, int index, bool rescan, bool wrapWords, double maxWidth, float lineWidth)
	{
		// When the caller already has a non-negative index and neither a rescan nor word wrapping
		// is requested, that index is reused without measuring anything.
		bool flag = index >= 0 && !rescan && !wrapWords;
		if (flag)
		{
			return index;
		}
		// Measures prefixes of length 1, 2, … and stops at the first one wider than maxWidth. If
		// nothing overflows, index ends at Length - 1, or 1 for single-character text. For
		// example, "ab" that fits yields 1. Empty text leaves index as it was passed.
		for (int i = 0; i < text.Length; i++)
		{
			SizeF sizeF = measurer.__n5feceb66ffc86f38d952786c(this, text.Substring(0, i + 1));
			float width = sizeF.Width;
			if (width > maxWidth)
			{
				index = i;
				break;
			}
			index = (text.Length != 1) ? i : 1;
		}
		// Splitting on single spaces keeps empty entries for repeated spaces. offset counts down
		// through word lengths only, not the separating spaces.
		string[] words = text.Split(new char[] { ' ' });
		int offset = index;
		if (wrapWords)
		{
			if (this.HasWideCharacter(text))
			{
				if (prefixLength > 1 && index <= 26)
				{
					for (int j = 0; j < words.Length; j++)
					{
						if (words[j].Length > offset)
						{
							float wordWidth = measurer.__n5feceb66ffc86f38d952786c(this, words[j]).Width;
							if (wordWidth <= maxWidth)
							{
								// The located word fits by itself, so index moves back by offset +
								// 1. Otherwise index is returned unchanged.
								index -= offset + 1;
							}
							return index;
						}
						offset -= words[j].Length;
					}
					return index;
				}
				float nextWidth = measurer.__n5feceb66ffc86f38d952786c(this, nextText).Width;
				float textWidth = measurer.__n5feceb66ffc86f38d952786c(this, text).Width;
				int length = (index == 0) ? (index + 1) : index;
				float fitWidth = measurer.__n5feceb66ffc86f38d952786c(this, text.Substring(0, length)).Width;
				// In this branch a next run narrower than lineWidth gives -1. The non-wide branch
				// below instead needs the gap to exceed 0.5 units.
				if (nextWidth < lineWidth)
				{
					return -1;
				}
				if (textWidth > lineWidth && fitWidth < maxWidth)
				{
					return index;
				}
				if (fitWidth >= lineWidth || textWidth <= maxWidth)
				{
					return index + 1;
				}
				if (lineWidth >= textWidth)
				{
					return -1;
				}
				return index;
			}
			else
			{
				if (prefixLength > 1)
				{
					float prefixWidth = measurer.__n5feceb66ffc86f38d952786c(this, text.Substring(0, prefixLength)).Width;
					if (prefixWidth < maxWidth)
					{
						for (int j = 0; j < words.Length; j++)
						{
							if (words[j].Length > offset)
							{
								SizeF wordSize = measurer.__n5feceb66ffc86f38d952786c(this, words[j]);
								if (wordSize.Width <= maxWidth)
								{
									index -= offset + 1;
								}
								return index;
							}
							offset -= words[j].Length;
						}
						return index;
					}
					if (prefixWidth < lineWidth)
					{
						return -1;
					}
					// Only an index of 0 on non-empty text gets the single-character check that
					// follows.
					if (index != 0 || string.IsNullOrEmpty(text))
					{
						return index;
					}
					float firstWidth = measurer.__n5feceb66ffc86f38d952786c(this, text.Substring(0, 1)).Width;
					// A first character wider than a positive lineWidth returns 1, so at least one
					// character is taken.
					if (firstWidth > lineWidth && lineWidth > 0f)
					{
						return 1;
					}
					return index;
				}
				float textWidth = measurer.__n5feceb66ffc86f38d952786c(this, text).Width;
				float nextWidth = measurer.__n5feceb66ffc86f38d952786c(this, nextText).Width;
				int length = (index == 0) ? (index + 1) : index;
				float fitWidth = measurer.__n5feceb66ffc86f38d952786c(this, text.Substring(0, length)).Width;
				if (lineWidth - nextWidth > 0.5f)
				{
					return -1;
				}
				if (textWidth > lineWidth && fitWidth < maxWidth)
				{
					return index;
				}
				if (fitWidth >= lineWidth || textWidth <= maxWidth)
				{
					return index + 1;
				}
				if (lineWidth >= textWidth)
				{
					return -1;
				}
				return index;
			}
		}
		if (this.HasWideCharacter(text))
		{
			if (prefixLength > 1 && index <= 26)
			{
				for (int j = 0; j < words.Length; j++)
				{
					if (words[j].Length > offset)
					{
						SizeF wordSize = measurer.__n5feceb66ffc86f38d952786c(this, words[j]);
						// Without word wrapping, a word also counts as fitting when it is narrower
						// than lineWidth.
						if (wordSize.Width <= maxWidth || wordSize.Width < lineWidth)
						{
							index -= offset + 1;
						}
						return index;
					}
					offset -= words[j].Length;
				}
				return index;
			}
		}
		else if (prefixLength > 1)
		{
			for (int j = 0; j < words.Length; j++)
			{
				if (words[j].Length <= offset)
				{
					offset -= words[j].Length;
					continue;
				}
				SizeF wordSize = measurer.__n5feceb66ffc86f38d952786c(this, words[j]);
				// A word that fits moves index back and continues the scan. A wider word ends the
				// scan, returning index if it exceeds lineWidth and -1 otherwise.
				if (wordSize.Width <= maxWidth)
				{
					index -= offset + 1;
					continue;
				}
				if (wordSize.Width > lineWidth)
				{
					return index;
				}
				return -1;
			}
			return index;
		}
		SizeF textSize = measurer.__n5feceb66ffc86f38d952786c(this, text);
		SizeF nextSize = measurer.__n5feceb66ffc86f38d952786c(this, nextText);
		// With no prefix handling, index is kept only if the whole text or the next run is wider
		// than lineWidth. Otherwise the result is -1.
		if (textSize.Width > maxWidth && textSize.Width > lineWidth)
		{
			return index;
		}
		if (nextSize.Width > lineWidth)
		{
			return index;
		}
		return -1;
	}

	private int FindSplitPoint(string text, int index)
	{
		int result = index;
		// Any exception from Substring or array indexing is swallowed, and whatever value result
		// holds at that point is returned.
		try
		{
			string head = text.Substring(0, index);
			char[] headChars = head.ToCharArray();
			string tail = text.Substring(index, text.Length - index);
			char[] tailChars = tail.ToCharArray();
			int i = headChars.Length - 1;
			while (i < headChars.Length)
			{
				result = text.Length - 1;
				if (!char.IsPunctuation(headChars[i]) || !this.IsLineBreakChar2(headChars[i]))
				{
					break;
				}
				result--;
				i--;
			}
			int j = 0;
			// Each leading tail character that is punctuation and in KeepTogetherChars moves the
			// split point one further right.
			while (j < tailChars.Length && char.IsPunctuation(tailChars[j]) && this.IsKeepTogetherChar(tailChars[j]))
			{
				result++;
				j++;
			}
		}
		catch (Exception)
		{
		}
		return result;
	}

	internal bool IsInTableCell(TextRange range)
	{
		// The direct Paragraph owner is checked first, then OwnerParagraph, then
		// OwnerEmptyParagraph. The result is false when none is set.
		object owner = range.Owner;
		bool flag = owner != null && owner is Paragraph;
		if (flag)
		{
			return ((Paragraph)owner).IsInCell;
		}
		if (range.OwnerParagraph != null)
		{
			return range.OwnerParagraph.IsInCell;
		}
		if (range.OwnerEmptyParagraph != null)
		{
			return range.OwnerEmptyParagraph.IsInCell;
		}
		return false;
	}

	private bool IsLineBreakChar2(char ch)
	{
		// Linear scan of LineBreakChars. KeepTogetherChars below is scanned the same way.
		foreach (char c in this.LineBreakChars)
		{
			bool flag = c == ch;
			if (flag)
			{
				return true;
			}
		}
		return false;
	}

	private bool IsKeepTogetherChar(char ch)
	{
		foreach (char c in this.KeepTogetherChars)
		{
			bool flag = c == ch;
			if (flag)
			{
				return true;
			}
		}
		return false;
	}

	private bool WouldOverflow(TextRange range, SizeF size, float limit)
	{
		// Only a previous TextRange sibling whose adn is a TabStopLayout with justification value
		// 0 can report an overflow. Every other case returns false.
		TextRange previous = range.PreviousSibling as TextRange;
		if (previous == null)
		{
			return false;
		}
		TabStopLayout layout = previous.adn as TabStopLayout;
		if (layout == null)
		{
			return false;
		}
		if ((int)layout.GetCurrentJustification() != 0)
		{
			return false;
		}
		return layout.GetBaseSpacing() + size.Width > limit;
	}

	internal bool HasWideCharacter(string text)
	{
		char[] array = text.ToCharArray();
		bool flag = false;
		for (int num = 0; num < array.Length; num++)
		{
			// True as soon as a character lies above U+00FF, outside the Latin-1 range.
			bool flag2 = array[num] > 'ÿ';
			if (flag2)
			{
				flag = true;
				break;
			}
		}
		return flag;
	}

	internal bool HasMultiByteChars(string text)
	{
		int length = text.Length;
		if (length != 0)
		{
			// Reports multi-byte content when the Encoding.Default byte count differs from the
			// character count. Empty text returns false.
			int num = Encoding.Default.GetBytes(text).Length;
			if (length != num)
			{
				return true;
			}
		}
		return false;
	}

	internal bool ContainsMatchingChar(string text)
	{
		char[] array = text.ToCharArray();
		// A new Regex is built on every call and applied to each character separately. The first
		// match returns true.
		Regex regex = new Regex(ClipboardData.b("", 14));
		bool flag = false;
		foreach (char c in array)
		{
			bool flag2 = regex.IsMatch(c.ToString());
			if (flag2)
			{
				flag = true;
				break;
			}
		}
		return flag;
	}

	internal bool ContainsMatchingSymbol(string text)
	{
		char[] array = text.ToCharArray();
		Regex regex = new Regex(ClipboardData.b("", 11));
		bool flag = false;
		foreach (char c in array)
		{
			bool flag2 = regex.IsMatch(c.ToString());
			if (flag2)
			{
				flag = true;
				break;
			}
		}
		return flag;
	}

	private int FindLastSpaceIndex(string text, int start)
	{
		int result = -1;
		int remaining = text.Length - start;
		if (remaining > 0)
		{
			for (int i = start; i < text.Length; i++)
			{
				if (i == text.Length - 1)
				{
					result = 1;
					break;
				}
				// Returns the count from start through the first space that is followed by a
				// non-space. For "ab  cd" with start 0 that is 4. The result is -1 when start is
				// at or past the end.
				if (text[i] == ' ' && text[i + 1] != ' ')
				{
					result = i - start + 1;
					break;
				}
			}
		}
		return result;
	}
}
