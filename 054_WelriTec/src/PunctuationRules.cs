/*
 * Classifies single characters as opening or closing punctuation by looking them up in two static
 * lists, which the static constructor fills once. GetLineBreakPunctuation maps a character to a
 * LineBreaksPunctuation value, and FindLineBreakIndex uses that mapping to count closing
 * punctuation from a position in a string. The lists are mutable shared state, so any change to
 * them affects every caller.
 */
using System.Collections.Generic;
using WelriTec;

internal static class PunctuationRules
{
	internal static List<char> OpeningPunctuation;

	internal static List<char> ClosingPunctuation;

	/// <summary>
	/// Opening is checked first, so '·' and '．', which appear in both lists, map to
	/// LineBreaksAfter. A character in neither list gives None.
	/// </summary>
	internal static LineBreaksPunctuation GetLineBreakPunctuation(char c)
	{
		LineBreaksPunctuation result = LineBreaksPunctuation.None;
		if (OpeningPunctuation.Contains(c))
		{
			result = LineBreaksPunctuation.LineBreaksAfter;
		}
		else if (ClosingPunctuation.Contains(c))
		{
			result = LineBreaksPunctuation.LineBreaksBefore;
		}
		return result;
	}

	internal static bool IsPunctuation(char c)
	{
		if (!ClosingPunctuation.Contains(c))
		{
			return OpeningPunctuation.Contains(c);
		}
		return true;
	}

	internal static bool IsOpeningPunctuation(char c)
	{
		return OpeningPunctuation.Contains(c);
	}

	internal static bool IsClosingPunctuation(char c)
	{
		return ClosingPunctuation.Contains(c);
	}

	/// <summary>
	/// Returns 0 for null text or for an index at or past the end. Otherwise the forward loop
	/// counts characters that map to LineBreaksBefore from index on, and stops at the first None or
	/// default value. For "ab),c" and index 2 it counts ')' and ',', stops at 'c', and returns 2.
	/// </summary>
	internal static int FindLineBreakIndex(string text, int index)
	{
		if (text == null)
		{
			return 0;
		}
		if (text.Length <= index)
		{
			return 0;
		}
		char[] array = text.ToCharArray();
		int offset = 0;
		int position = index;
		// Walks back while the preceding character maps to neither None nor LineBreaksBefore. For
		// "ab),c" at index 2 it stops at once on 'b'.
		while (position > 0)
		{
			LineBreaksPunctuation previous = GetLineBreakPunctuation(array[position - 1]);
			if (previous == LineBreaksPunctuation.None || previous == LineBreaksPunctuation.LineBreaksBefore)
			{
				break;
			}
			if (previous == default(LineBreaksPunctuation) && offset + index > 1)
			{
				offset--;
			}
			position--;
		}
		for (int i = index; i < array.Length; i++)
		{
			LineBreaksPunctuation next = GetLineBreakPunctuation(array[i]);
			if (next == LineBreaksPunctuation.None || next == default(LineBreaksPunctuation))
			{
				return offset;
			}
			if (next == LineBreaksPunctuation.LineBreaksBefore)
			{
				offset++;
			}
		}
		return offset;
	}

	static PunctuationRules()
	{
		OpeningPunctuation = new List<char>
		{
			'$',
			'(',
			'[',
			'{',
			'£',
			'¥',
			'«',
			'·',
			'‘',
			'“',
			'〈',
			'《',
			'「',
			'『',
			'【',
			'〔',
			'〖',
			'〝',
			'﹙',
			'﹛',
			'﹝',
			'＄',
			'（',
			'．',
			'［',
			'｛',
			'￡',
			'￥'
		};
		ClosingPunctuation = new List<char>
		{
			'!',
			'%',
			')',
			',',
			'.',
			':',
			';',
			'>',
			';',
			'?',
			']',
			'}',
			'¢',
			'¨',
			'°',
			'·',
			'»',
			'ˇ',
			'ˉ',
			'―',
			'‖',
			'’',
			'”',
			'…',
			'‰',
			'′',
			'″',
			'›',
			'℃',
			'∶',
			'、',
			'。',
			'〃',
			'〉',
			'》',
			'」',
			'』',
			'】',
			'〕',
			'〗',
			'〞',
			'︶',
			'︺',
			'︾',
			'﹀',
			'﹄',
			'﹚',
			'﹜',
			'﹞',
			'！',
			'＂',
			'％',
			'＇',
			'）',
			'，',
			'．',
			'：',
			'；',
			'？',
			'］',
			'｀',
			'｜',
			'｝',
			'～',
			'￠'
		};
	}
}
