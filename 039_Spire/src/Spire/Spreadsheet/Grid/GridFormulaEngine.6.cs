/*
 * Rewrites formula text by swapping three markers for replacements, then finds or removes 'b'
 * characters that sit at depth zero. Each of the three passes in RewriteTokens changes a marker
 * only when digits or argument separators come right before it and digits come right after it.
 * StripMarkerChars and FindTokenIndex track depth the same way: closeParen lowers it and
 * apostropheChar raises it.
 */
namespace Spire.Spreadsheet.Grid
{
	internal partial class GridFormulaEngine : FormulaEngineBase
	{
		private string RewriteTokens(string text)
		{
			int index = 0;
			// The loop stops at the first match that IsBetweenDelimiters reports, so later matches
			// are not visited.
			while (index > -1 && (index = text.IndexOf(absoluteMarker, index)) > -1 && !IsBetweenDelimiters(index, text))
			{
				int start = index;
				while (start > 0 && (char.IsDigit(text[start - 1]) || text[start - 1] == ArgumentSeparator))
				{
					start--;
				}
				// The marker needs at least one digit or separator in front of it, and no
				// uppercase letter before that run. So "12" plus the marker qualifies, while "A1"
				// plus the marker does not.
				if (start != index && (start == 0 || !char.IsUpper(text[start - 1])))
				{
					int end = index + absoluteMarker.Length;
					while (end < text.Length && char.IsDigit(text[end]))
					{
						end++;
					}
					// The replacement happens only if at least one digit follows the marker.
					if (end != index + absoluteMarker.Length)
					{
						text = text.Substring(0, index) + crossSheetMarker + text.Substring(index + absoluteMarker.Length);
					}
				}
				// Moving one step past the match start makes the next IndexOf search find the
				// following occurrence.
				index++;
			}

			index = 0;
			while (index > -1 && (index = text.IndexOf(columnMarker, index)) > -1 && !IsBetweenDelimiters(index, text))
			{
				int start = index;
				while (start > 0 && (char.IsDigit(text[start - 1]) || text[start - 1] == ArgumentSeparator))
				{
					start--;
				}
				if (start != index && (start == 0 || !char.IsUpper(text[start - 1])))
				{
					int end = index + columnMarker.Length;
					while (end < text.Length && char.IsDigit(text[end]))
					{
						end++;
					}
					if (end != index + columnMarker.Length)
					{
						text = text.Substring(0, index) + rangeMarker + text.Substring(index + columnMarker.Length);
					}
				}
				index++;
			}

			index = 0;
			while (index > -1 && (index = text.IndexOf(previousTokenText, index)) > -1 && !IsBetweenDelimiters(index, text))
			{
				int start = index;
				while (start > 0 && (char.IsDigit(text[start - 1]) || text[start - 1] == ArgumentSeparator))
				{
					start--;
				}
				if (start != index && (start == 0 || !char.IsUpper(text[start - 1])))
				{
					int end = index + previousTokenText.Length;
					while (end < text.Length && char.IsDigit(text[end]))
					{
						end++;
					}
					if (end != index + previousTokenText.Length)
					{
						text = text.Substring(0, index) + crossSheetMarker + text.Substring(index + previousTokenText.Length);
					}
				}
				index++;
			}
			return text;
		}

		private string StripMarkerChars(string text)
		{
			if (text.IndexOf('b') > -1)
			{
				int depth = 0;
				// Scanning from the end means each Remove shifts only positions that have already
				// been checked.
				for (int i = text.Length - 1; i >= 0; i--)
				{
					if (text[i] == closeParen)
					{
						depth--;
					}
					else if (text[i] == apostropheChar)
					{
						depth++;
					}
					else if (text[i] == 'b' && depth == 0)
					{
						text = text.Remove(i, 1);
					}
				}
			}
			return text;
		}

		private int FindTokenIndex(string text)
		{
			int index = -1;
			if (text.IndexOf('b') > -1)
			{
				int depth = 0;
				for (int i = 0; i < text.Length; i++)
				{
					if (text[i] == closeParen)
					{
						depth--;
					}
					else if (text[i] == apostropheChar)
					{
						depth++;
					}
					else if (text[i] == 'b' && depth == 0)
					{
						// This gives the first depth-zero 'b'. The method returns -1 if there is
						// none or if the text has no 'b' at all.
						index = i;
						break;
					}
				}
			}
			return index;
		}
	}
}
