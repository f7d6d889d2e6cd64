/*
 * Line-breaking helpers for a text renderer. The main routine measures ever-longer prefixes of a
 * string through a measurer to find where the text first overflows the available width. It then
 * shifts that index back to a word boundary, or returns -1, depending on the hyphen's width, the
 * line width and whether the text holds characters above U+00FF. Smaller helpers check whether a
 * text range sits in a table cell, test tab spacing against a limit, and classify strings by code
 * range, by default-encoding byte count or by regex. Others scan for punctuation and word starts
 * around a position.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

internal partial class spr᪺ : RendererBase, System.IDisposable
{
	internal int ᜀ(string text, sprᶋ measurer, string hyphen, int prefixLength, int breakIndex, bool recalculate, bool hyphenate, double availableWidth, float lineWidth)
	{
		List<int> punctuationIndexes = new List<int>();
		// A known break index is reused unless recalculation or hyphenation is requested.
		if (breakIndex >= 0 && !recalculate && !hyphenate)
		{
			return breakIndex;
		}
		// Each step measures the prefix up to i. For example, with widths 5, 10 and 15 for "abc"
		// and 12 available, breakIndex goes 0, 1, then stops at 2. If nothing overflows,
		// breakIndex ends on the last index, or 1 for a one-character string.
		for (int i = 0; i < text.Length; i++)
		{
			SizeF sizeF = measurer.ᜀ(this, text.Substring(0, i + 1));
			float width = sizeF.Width;
			if (char.IsPunctuation(text[i]))
			{
				punctuationIndexes.Add(i);
			}
			if (width > availableWidth)
			{
				breakIndex = i;
				break;
			}
			breakIndex = (text.Length == 1) ? 1 : i;
		}
		string[] words = text.Split(new char[]
		{
			' '
		});
		// offset counts down through word lengths, without the spaces, to find the word that holds
		// the break.
		int offset = breakIndex;
		bool hasWideChars = this.ᜅ(text);
		if (hyphenate)
		{
			if (hasWideChars)
			{
				if (prefixLength <= 1 || breakIndex > 26)
				{
					float hyphenWidth = measurer.ᜀ(this, hyphen).Width;
					float textWidth = measurer.ᜀ(this, text).Width;
					// A zero break still measures one character, so the prefix is never empty.
					int end = (breakIndex == 0) ? (breakIndex + 1) : breakIndex;
					float prefixWidth = measurer.ᜀ(this, text.Substring(0, end)).Width;
					// Here a hyphen narrower than the line gives -1, while the non-wide branch
					// below returns -1 only when the line exceeds the hyphen by more than half a
					// unit.
					if (hyphenWidth < lineWidth)
					{
						return -1;
					}
					if (textWidth > lineWidth && prefixWidth < availableWidth)
					{
						return breakIndex;
					}
					if (prefixWidth >= lineWidth || textWidth <= availableWidth)
					{
						return breakIndex + 1;
					}
					if (lineWidth >= textWidth)
					{
						return -1;
					}
					return breakIndex;
				}
				for (int add = 0; add < words.Length; add++)
				{
					if (words[add].Length > offset)
					{
						float wordWidth = measurer.ᜀ(this, words[add]).Width;
						if (wordWidth <= availableWidth)
						{
							// When the holding word fits, the break moves back before it. For "ab
							// cdef" with breakIndex 4, offset drops to 2 after "ab", and 4 - 3
							// gives 1.
							breakIndex -= offset + 1;
							return breakIndex;
						}
						if (add == 0 && wordWidth > availableWidth && wordWidth < lineWidth)
						{
							return -1;
						}
						return breakIndex;
					}
					offset -= words[add].Length;
				}
				return breakIndex;
			}
			if (prefixLength <= 1)
			{
				float textWidth = measurer.ᜀ(this, text).Width;
				float hyphenWidth = measurer.ᜀ(this, hyphen).Width;
				int end = (breakIndex == 0) ? (breakIndex + 1) : breakIndex;
				float prefixWidth = measurer.ᜀ(this, text.Substring(0, end)).Width;
				if (lineWidth - hyphenWidth > 0.5f)
				{
					return -1;
				}
				if (textWidth > lineWidth && prefixWidth < availableWidth)
				{
					return breakIndex;
				}
				if (prefixWidth >= lineWidth || textWidth <= availableWidth)
				{
					return breakIndex + 1;
				}
				if (lineWidth >= textWidth)
				{
					return -1;
				}
				return breakIndex;
			}
			// With a longer prefix, the first prefixLength characters are measured first to decide
			// between a word-boundary break and -1.
			float leadingWidth = measurer.ᜀ(this, text.Substring(0, prefixLength)).Width;
			if (leadingWidth < availableWidth)
			{
				for (int index = 0; index < words.Length; index++)
				{
					if (words[index].Length > offset)
					{
						SizeF sizeF = measurer.ᜀ(this, words[index]);
						if (sizeF.Width <= availableWidth)
						{
							breakIndex -= offset + 1;
						}
						return breakIndex;
					}
					offset -= words[index].Length;
				}
				return breakIndex;
			}
			if (leadingWidth < lineWidth)
			{
				return -1;
			}
			if (breakIndex != 0 || string.IsNullOrEmpty(text))
			{
				return breakIndex;
			}
			// A break at zero becomes 1 when even the first character is wider than a positive
			// line width, so at least one character is placed.
			float firstCharWidth = measurer.ᜀ(this, text.Substring(0, 1)).Width;
			if (firstCharWidth > lineWidth && lineWidth > 0f)
			{
				return 1;
			}
			return breakIndex;
		}
		// Without hyphenation, -1 is returned whenever the text or the holding word neither
		// overflows both widths nor is covered by the rules above.
		if (hasWideChars)
		{
			if (prefixLength <= 1 || breakIndex > 26)
			{
				SizeF textSize = measurer.ᜀ(this, text);
				SizeF hyphenSize = measurer.ᜀ(this, hyphen);
				if (textSize.Width > availableWidth && textSize.Width > lineWidth)
				{
					return breakIndex;
				}
				if (hyphenSize.Width > lineWidth)
				{
					return breakIndex;
				}
				return -1;
			}
			for (int dc = 0; dc < words.Length; dc++)
			{
				if (words[dc].Length > offset)
				{
					SizeF wordSize = measurer.ᜀ(this, words[dc]);
					if (wordSize.Width <= availableWidth || wordSize.Width < lineWidth)
					{
						breakIndex -= offset + 1;
					}
					return breakIndex;
				}
				offset -= words[dc].Length;
			}
			return breakIndex;
		}
		if (prefixLength <= 1)
		{
			SizeF textSize = measurer.ᜀ(this, text);
			SizeF hyphenSize = measurer.ᜀ(this, hyphen);
			if (textSize.Width > availableWidth && textSize.Width > lineWidth)
			{
				return breakIndex;
			}
			if (hyphenSize.Width > lineWidth)
			{
				return breakIndex;
			}
			return -1;
		}
		for (int p = 0; p < words.Length; p++)
		{
			if (words[p].Length <= offset)
			{
				offset -= words[p].Length;
				continue;
			}
			SizeF wordSize = measurer.ᜀ(this, words[p]);
			if (wordSize.Width <= availableWidth)
			{
				breakIndex -= offset + 1;
				return breakIndex;
			}
			if (wordSize.Width > lineWidth)
			{
				return breakIndex;
			}
			return -1;
		}
		return breakIndex;
	}

	private int ᜁ(string text, int position)
	{
		int num = position;
		try
		{
			// The text is split at position. Opening punctuation before it and closing punctuation
			// after it are examined, and each closing mark raises the result by one.
			string prefix = text.Substring(0, position);
			char[] array = prefix.ToCharArray();
			string suffix = text.Substring(position, text.Length - position);
			char[] array2 = suffix.ToCharArray();
			int num2 = array.Length - 1;
			while (num2 < array.Length)
			{
				num = text.Length - 1;
				if (!char.IsPunctuation(array[num2]) || !PunctuationRules.IsOpeningPunctuation(array[num2]))
				{
					break;
				}
				num--;
				num2--;
			}
			for (int i = 0; i < array2.Length; i++)
			{
				if (!char.IsPunctuation(array2[i]) || !PunctuationRules.IsClosingPunctuation(array2[i]))
				{
					break;
				}
				num++;
			}
		}
		catch (Exception)
		{
		}
		return num;
	}

	internal bool ᜅ(TextRange textRange)
	{
		// Owners are tried in order: a Paragraph owner, then OwnerParagraph, then
		// OwnerEmptyParagraph. False is returned when none is set.
		Paragraph owner = textRange.Owner as Paragraph;
		if (owner != null)
		{
			return owner.IsInCell;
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

	private bool ᜀ(TextRange textRange, SizeF size, float limit)
	{
		TextRange previous = textRange.PreviousSibling as TextRange;
		if (previous == null)
		{
			return false;
		}
		// True is returned only for a TextRange predecessor whose TabLayoutInfo has justification
		// 0, and only when its spacing plus the given width exceeds the limit.
		TabLayoutInfo layout = ((WelriTec.DocumentObject)previous).LayoutInfo as TabLayoutInfo;
		if (layout == null || (int)layout.GetJustification() != 0)
		{
			return false;
		}
		return layout.GetSpacing() + size.Width > limit;
	}

	internal bool ᜅ(string A_0)
	{
		bool result = false;
		char[] array = A_0.ToCharArray();
		for (int i = 0; i < array.Length; i++)
		{
			// Any character beyond the Latin-1 range makes the result true. The main routine uses
			// this as its wide-character test.
			if (array[i] > '\u00ff')
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal bool ᜄ(string A_0)
	{
		int num = A_0.Length;
		if (num == 0)
		{
			return false;
		}
		// A string is flagged when its Encoding.Default byte count differs from its character
		// count, so a string of one-byte characters gives false.
		int num2 = Encoding.Default.GetBytes(A_0).Length;
		return num != num2;
	}

	internal bool ᜃ(string A_0)
	{
		char[] array = A_0.ToCharArray();
		// A new Regex is built on each call and tested against each character singly, stopping at
		// the first match.
		Regex regex = new Regex(BookmarkStart.b("", 14));
		char[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			char c = array2[i];
			if (regex.IsMatch(c.ToString()))
			{
				return true;
			}
		}
		return false;
	}

	internal bool ᜂ(string A_0)
	{
		bool result = false;
		char[] array = A_0.ToCharArray();
		Regex regex = new Regex(BookmarkStart.b("", 3));
		char[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			char c = array2[i];
			if (regex.IsMatch(c.ToString()))
			{
				result = true;
				break;
			}
		}
		return result;
	}

	private int ᜀ(string A_0, int A_1)
	{
		int num = -1;
		// -1 is returned when A_1 is at or past the end. Reaching the last character returns 1
		// before the space test runs. For "ab cd" with A_1 = 0, the space at 2 followed by 'c'
		// gives 2 - 0 + 1 = 3.
		int num2 = A_0.Length - A_1;
		if (num2 > 0)
		{
			int i = A_1;
			int length = A_0.Length;
			while (i < length)
			{
				if (i == length - 1)
				{
					num = 1;
					break;
				}
				if (A_0[i] == ' ' && A_0[i + 1] != ' ')
				{
					num = i - A_1 + 1;
					break;
				}
				i++;
			}
		}
		return num;
	}
}
