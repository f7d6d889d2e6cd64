/*
 * Text-layout helpers for the paragraph renderer. They choose where a line of text should break,
 * check whether a text range sits in a table cell or runs past a left tab stop, and classify
 * characters. FitTextToWidth does the main work. It measures growing prefixes through the supplied
 * TextMeasurer, finds the first character that overflows doubleMargin, and then moves that split
 * back to a word boundary or returns -1, depending on direction, shape count and whether wide
 * characters are present. ContainsWideChars feeds that choice, and the remaining helpers are
 * independent queries.
 */
using System;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{

	#region Methods
	/// <summary>
	/// Layout the specified range and fits the largest substring into the
	/// specified maximum width, if possible.
	/// </summary>
	internal int FitTextToWidth(string text, TextMeasurer Layout, string spacechar, int shapenum, int startChar, bool format, bool bRTL, double doubleMargin, float pageWidth)
	{
		// When a split position is already known, and the text needs no formatting and is not
		// right-to-left, the caller's position is used unchanged with no measuring.
		if (startChar >= 0 && !format && !bRTL)
		{
			return startChar;
		}
		// Finds the first prefix wider than doubleMargin and keeps the index of its last
		// character, which equals the number of characters that fit. For example, if "ab cdef"
		// fits four characters, the prefix "ab cd" overflows at j = 4. If nothing overflows, the
		// loop ends at text.Length - 1, or at 1 for single-character text. Empty text keeps the
		// incoming startChar.
		for (int j = 0; j < text.Length; j++)
		{
			float width = Layout.MeasureString(this, text.Substring(0, j + 1)).Width;
			if (width > doubleMargin)
			{
				startChar = j;
				break;
			}
			startChar = (text.Length == 1) ? 1 : j;
		}
		// Split removes the spaces, so the word lengths counted below leave out the separators.
		string[] array = text.Split(new char[]
		{
			' '
		});
		// remaining starts at the overflow index and counts down through whole words until it
		// reaches the word that straddles the break.
		int remaining = startChar;
		bool wide = this.ContainsWideChars(text);
		if (bRTL)
		{
			// With at most one shape, or with wide characters and a split past 26, the whole
			// string and the space character are measured against pageWidth rather than walking
			// word by word.
			if (shapenum <= 1 || (wide && startChar > 26))
			{
				float textWidth = Layout.MeasureString(this, text).Width;
				float spaceWidth = Layout.MeasureString(this, spacechar).Width;
				// A zero split is measured as one character so that the prefix is never empty.
				int length = (startChar == 0) ? startChar + 1 : startChar;
				float prefixWidth = Layout.MeasureString(this, text.Substring(0, length)).Width;
				bool spaceFits = wide ? spaceWidth < pageWidth : pageWidth - spaceWidth > 0.5f;
				if (spaceFits)
				{
					return -1;
				}
				if (textWidth > pageWidth && prefixWidth < doubleMargin)
				{
					return startChar;
				}
				if (prefixWidth >= pageWidth || textWidth <= doubleMargin)
				{
					return startChar + 1;
				}
				return (pageWidth >= textWidth) ? -1 : startChar;
			}
			if (wide)
			{
				// Skips words lying entirely before the break. At the straddling word, if it fits
				// within doubleMargin, the split moves back by the leftover count plus one so the
				// word starts the next line.
				for (int i = 0; i < array.Length; i++)
				{
					if (array[i].Length <= remaining)
					{
						remaining -= array[i].Length;
						continue;
					}
					float wordWidth = Layout.MeasureString(this, array[i]).Width;
					if (wordWidth <= doubleMargin)
					{
						startChar -= remaining + 1;
						return startChar;
					}
					if (i == 0 && wordWidth < pageWidth)
					{
						return -1;
					}
					return startChar;
				}
				return startChar;
			}
			// The first shapenum characters are measured here, so shapenum must not exceed
			// text.Length.
			float shapeWidth = Layout.MeasureString(this, text.Substring(0, shapenum)).Width;
			if (shapeWidth < doubleMargin)
			{
				for (int i = 0; i < array.Length; i++)
				{
					if (array[i].Length <= remaining)
					{
						remaining -= array[i].Length;
						continue;
					}
					if (Layout.MeasureString(this, array[i]).Width <= doubleMargin)
					{
						startChar -= remaining + 1;
					}
					return startChar;
				}
				return startChar;
			}
			if (shapeWidth < pageWidth)
			{
				return -1;
			}
			// If not even the first character fits and the page has a positive width, one
			// character is forced onto the line.
			if (startChar == 0 && !string.IsNullOrEmpty(text))
			{
				float firstWidth = Layout.MeasureString(this, text.Substring(0, 1)).Width;
				if (firstWidth > pageWidth && pageWidth > 0f)
				{
					return 1;
				}
			}
			return startChar;
		}
		if (shapenum <= 1 || (wide && startChar > 26))
		{
			float textWidth = Layout.MeasureString(this, text).Width;
			float spaceWidth = Layout.MeasureString(this, spacechar).Width;
			if (textWidth > doubleMargin && textWidth > pageWidth)
			{
				return startChar;
			}
			return (spaceWidth > pageWidth) ? startChar : -1;
		}
		if (wide)
		{
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].Length <= remaining)
				{
					remaining -= array[i].Length;
					continue;
				}
				float wordWidth = Layout.MeasureString(this, array[i]).Width;
				if (wordWidth <= doubleMargin || wordWidth < pageWidth)
				{
					startChar -= remaining + 1;
				}
				return startChar;
			}
			return startChar;
		}
		// Unlike the branches above, a word that fits moves the split back and the walk continues.
		// The first word that does not fit decides between startChar and -1.
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].Length <= remaining)
			{
				remaining -= array[i].Length;
				continue;
			}
			float wordWidth = Layout.MeasureString(this, array[i]).Width;
			if (wordWidth <= doubleMargin)
			{
				startChar -= remaining + 1;
				continue;
			}
			return (wordWidth > pageWidth) ? startChar : -1;
		}
		return startChar;
	}

	/// <summary>
	/// Moves the split position so that punctuation stays with its neighbouring characters.
	/// </summary>
	private int FindSplitPoint(string text, int index)
	{
		int result = index;
		try
		{
			char[] head = text.Substring(0, index).ToCharArray();
			char[] tail = text.Substring(index, text.Length - index).ToCharArray();
			// Scans backwards from the character before the split while it is punctuation that may
			// not end a line.
			for (int i = head.Length - 1; i < head.Length; i--)
			{
				result = text.Length - 1;
				if (!char.IsPunctuation(head[i]) || !CharClassifier.IsLineEndForbidden(head[i]))
				{
					break;
				}
				result--;
			}
			// Advances the split past leading punctuation that may not begin a line.
			for (int j = 0; j < tail.Length; j++)
			{
				if (!char.IsPunctuation(tail[j]) || !CharClassifier.IsLineStartForbidden(tail[j]))
				{
					break;
				}
				result++;
			}
		}
		catch (Exception)
		{
		}
		return result;
	}

	/// <summary>
	/// Judge text range is inner table cell or not.
	/// </summary>
	/// <param name="textRange"></param>
	/// <returns></returns>
	internal bool IsInTableCell(TextRange textRange)
	{
		// Paragraph owners are checked in order: a direct Paragraph owner, then OwnerParagraph,
		// then OwnerEmptyParagraph. A range with none of them counts as outside a cell.
		if (textRange.Owner != null && textRange.Owner is Paragraph)
		{
			return (textRange.Owner as Paragraph).IsInCell;
		}
		if (textRange.OwnerParagraph != null)
		{
			return textRange.OwnerParagraph.IsInCell;
		}
		if (textRange.OwnerEmptyParagraph != null)
		{
			return textRange.OwnerEmptyParagraph.IsInCell;
		}
		return false;
	}

	/// <summary>
	/// Judge text range is longer than current width or not.
	/// </summary>
	/// <param name="textRange"></param>
	/// <param name="NextWordSize"></param>
	/// <param name="headerWidth"></param>
	/// <returns></returns>
	private bool ExceedsRemainingWidth(TextRange textRange, SizeF NextWordSize, float headerWidth)
	{
		if (textRange.PreviousSibling == null)
		{
			return false;
		}
		TextRange previous = textRange.PreviousSibling as TextRange;
		if (previous == null)
		{
			return false;
		}
		TabLayoutInfo tabs = previous.LayoutInfo as TabLayoutInfo;
		// Only a left-justified tab in the preceding text range can cause an overflow. Every other
		// case reports false.
		if (tabs == null || tabs.GetJustification() != TabJustification.Left)
		{
			return false;
		}
		return tabs.GetSpacing() + NextWordSize.Width > headerWidth;
	}

	/// <summary>
	/// Checks whether the text holds a character above code 255.
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	internal bool ContainsWideChars(string text)
	{
		bool result = false;
		char[] array = text.ToCharArray();
		for (int num = 0; num < array.Length; num++)
		{
			if (array[num] > '\u00ff')
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal bool HasMultiByteChars(string text)
	{
		int length = text.Length;
		if (length == 0)
		{
			return false;
		}
		// The text is multi-byte when the default encoding produces more bytes than there are
		// characters. Empty text returns false before any encoding is done.
		int byteCount = Encoding.Default.GetBytes(text).Length;
		if (length == byteCount)
		{
			return false;
		}
		return true;
	}

	internal bool ContainsCharOutsideSetA(string text)
	{
		char[] array = text.ToCharArray();
		// Each character is tested one at a time against the pattern, and the first match returns
		// true.
		Regex regex = new Regex(BookmarkStart.b("", 2));
		for (int i = 0; i < array.Length; i++)
		{
			char c = array[i];
			if (regex.IsMatch(c.ToString()))
			{
				return true;
			}
		}
		return false;
	}

	internal bool ContainsCharOutsideSetB(string text)
	{
		char[] array = text.ToCharArray();
		// Works the same as the check above, using a different pattern.
		Regex regex = new Regex(BookmarkStart.b("", 10));
		for (int i = 0; i < array.Length; i++)
		{
			char c = array[i];
			if (regex.IsMatch(c.ToString()))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Finds the length up to the first space that is followed by a non-space character.
	/// </summary>
	private int FindWordBreak(string text, int start)
	{
		// Returns -1 when start is at or past the end.
		int result = -1;
		if (text.Length - start <= 0)
		{
			return result;
		}
		for (int i = start; i < text.Length; i++)
		{
			// Reaching the last character returns 1, not the remaining length.
			if (i == text.Length - 1)
			{
				result = 1;
				break;
			}
			// Returns the length from start through the space. For "ab cd" with start 0, the space
			// at index 2 gives 3.
			if (text[i] == ' ' && text[i + 1] != ' ')
			{
				result = i - start + 1;
				break;
			}
		}
		return result;
	}
	#endregion
}
