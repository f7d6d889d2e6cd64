/*
 * Normalises a string in three passes over a StringBuilder. First, each character is expanded
 * through CharClassifier. Next, runs of combining marks are sorted by combining class. Last, pairs
 * of starter and mark are folded back into single characters where CharClassifier has a
 * composition. Null and empty input return an empty string before any pass runs, and the later
 * passes rely on that.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Annotations.Appearance;
using LanvoDex.Barcode;
using LanvoDex.Bookmarks;
using LanvoDex.Conversion;
using LanvoDex.Conversion.OFD;
using LanvoDex.Conversion.OFD.Exceptions;
using LanvoDex.Conversion.OFD.Fields;
using LanvoDex.Conversion.OFD.Fields.Annotations;
using LanvoDex.Conversion.OFD.Fields.Content;
using LanvoDex.Conversion.OFD.Fields.Outline;
using LanvoDex.Conversion.OFD.Templates;
using LanvoDex.Conversion.PDF.Descriptor;
using LanvoDex.Conversion.PDF.General.PageLayout;
using LanvoDex.Conversion.PDF.General.PageMode;
using LanvoDex.Exporting.Text;
using LanvoDex.Exporting.XML;
using LanvoDex.Fdf;
using LanvoDex.Fields;
using LanvoDex.Forms;
using LanvoDex.General.Render.Graphics;
using LanvoDex.Generic;

internal class TextTransformer
{
	public static string Normalize(string text)
	{
		if (text == null)
		{
			return string.Empty;
		}
		if (text.Length == 0)
		{
			return string.Empty;
		}
		StringBuilder builder = new StringBuilder(text);
		builder = DecomposeChars(builder);
		builder = ReorderMarks(builder);
		builder = ComposeChars(builder);
		return builder.ToString();
	}

	private static StringBuilder DecomposeChars(StringBuilder source)
	{
		StringBuilder stringBuilder = new StringBuilder();
		int index = 0;
		char current = '\0';
		while (index < source.Length)
		{
			current = source[index];
			// Special characters use a separate decomposition table, and either result may be
			// longer than one character.
			if (!CharClassifier.IsSpecial(current))
			{
				stringBuilder.Append(CharClassifier.Decompose(current));
			}
			else
			{
				stringBuilder.Append(CharClassifier.DecomposeSpecial(current));
			}
			index++;
		}
		return stringBuilder;
	}

	private static StringBuilder ReorderMarks(StringBuilder source)
	{
		bool sorted = false;
		// Passes repeat until one makes no swap.
		while (!sorted)
		{
			// source[0] is read without a length check, so this depends on the decomposed text
			// being non-empty.
			int previousClass = CharClassifier.GetCombiningClass(source[0]);
			sorted = true;
			for (int index = 0; index < source.Length - 1; index++)
			{
				int currentClass = CharClassifier.GetCombiningClass(source[index + 1]);
				// A mark whose nonzero class is lower than its predecessor's is bubbled left. It
				// moves until the character before it has a class no greater than its own, so it
				// never crosses a starter of class 0. For example, a, 230, 220 becomes a, 220,
				// 230.
				if (currentClass != 0 && previousClass > currentClass)
				{
					for (int position = index + 1; position > 0; position--)
					{
						if (CharClassifier.GetCombiningClass(source[position - 1]) <= currentClass)
						{
							break;
						}
						char swap = source[position];
						source[position] = source[position - 1];
						source[position - 1] = swap;
						sorted = false;
					}
					// After the shift, the slot at index + 1 holds the larger class, so the next
					// comparison uses that class.
					currentClass = previousClass;
				}
				previousClass = currentClass;
			}
		}
		return source;
	}

	private static StringBuilder ComposeChars(StringBuilder source)
	{
		int lastClass = 0;
		int starterIndex = 0;
		for (int index = 0; index < source.Length; index++)
		{
			int currentClass = CharClassifier.GetCombiningClass(source[index]);
			// A character is tried against the last starter when the character before it was a
			// starter or had a different class. The first character is never tried. A leading mark
			// still serves as the starter, because starterIndex begins at 0.
			if (index > 0 && (lastClass == 0 || lastClass != currentClass))
			{
				char starter = source[starterIndex];
				char current = source[index];
				int composed = CharClassifier.Compose(starter, current);
				// A result of -1 means no pair, so the special table is tried next.
				if (composed == -1)
				{
					composed = CharClassifier.ComposeSpecial(starter, current);
				}
				if (composed != -1)
				{
					source[starterIndex] = (char)composed;
					source.Remove(index, 1);
					// Stepping back makes the loop revisit the slot that now holds the next
					// character. For example, e followed by one composing mark leaves index at 0
					// with lastClass 0, and the next check starts at 1.
					index--;
					if (index != starterIndex)
					{
						lastClass = CharClassifier.GetCombiningClass(source[index - 1]);
					}
					else
					{
						lastClass = 0;
					}
					continue;
				}
			}
			if (currentClass == 0)
			{
				starterIndex = index;
			}
			lastClass = currentClass;
		}
		return source;
	}
}
