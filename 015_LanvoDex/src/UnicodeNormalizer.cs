/*
 * Canonicalizes text in three passes over one StringBuilder: it expands each character through
 * spr640, reorders characters that have a nonzero nqb class, then merges pairs back onto the last
 * class-0 starter. Null or empty input returns an empty string before any pass runs, which Reorder
 * needs because it reads text[0].
 */
using System.Text;

internal class UnicodeNormalizer
{
	public static string Canonicalize(string text)
	{
		if (text == null)
		{
			return string.Empty;
		}
		if (text.Length == 0)
		{
			return string.Empty;
		}
		StringBuilder stringBuilder = new StringBuilder(text);
		stringBuilder = Decompose(stringBuilder);
		stringBuilder = Reorder(stringBuilder);
		stringBuilder = Compose(stringBuilder);
		return stringBuilder.ToString();
	}

	private static StringBuilder Decompose(StringBuilder text)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (!spr640.nqe(c))
			{
				stringBuilder.Append(spr640.nqa(c));
			}
			else
			{
				stringBuilder.Append(spr640.nqd(c));
			}
		}
		return stringBuilder;
	}

	private static StringBuilder Reorder(StringBuilder text)
	{
		bool sorted = false;
		while (!sorted)
		{
			int previousClass = spr640.nqb(text[0]);
			sorted = true;
			for (int i = 0; i < text.Length - 1; i++)
			{
				int currentClass = spr640.nqb(text[i + 1]);
				// An out-of-order character is shifted left past each neighbour with a higher
				// class, stopping at class 0, so classes 0,230,220 become 0,220,230; passes repeat
				// until one makes no swap.
				if (currentClass != 0 && previousClass > currentClass)
				{
					for (int j = i + 1; j > 0 && spr640.nqb(text[j - 1]) > currentClass; j--)
					{
						char c = text[j];
						text[j] = text[j - 1];
						text[j - 1] = c;
						sorted = false;
					}
					// After the shift, position i+1 holds the character that has previousClass, so
					// that value carries forward to the next comparison.
					currentClass = previousClass;
				}
				previousClass = currentClass;
			}
		}
		return text;
	}

	private static StringBuilder Compose(StringBuilder text)
	{
		int lastClass = 0;
		int starter = 0;
		for (int i = 0; i < text.Length; i++)
		{
			int currentClass = spr640.nqb(text[i]);
			if (i > 0 && (lastClass == 0 || lastClass != currentClass))
			{
				char first = text[starter];
				char second = text[i];
				// A result of -1 means there is no composed form, and nqd is the fallback lookup.
				int composed = spr640.nqe(first, second);
				if (composed == -1)
				{
					composed = spr640.nqd(first, second);
				}
				if (composed != -1)
				{
					text[starter] = (char)composed;
					text.Remove(i, 1);
					i--;
					// The loop revisits the same slot; lastClass comes from the new left
					// neighbour, or is 0 when that neighbour is the starter.
					lastClass = (i != starter) ? spr640.nqb(text[i - 1]) : 0;
					continue;
				}
			}
			if (currentClass == 0)
			{
				starter = i;
			}
			lastClass = currentClass;
		}
		return text;
	}
}
