/*
 * A string list that checks whether a value equals one of its items after each item is lowercased
 * and, optionally, stripped of a fixed substring.
 */
using System.Collections.Generic;
using WelriTec;

internal class NormalizedStringList : List<string>
{
	public bool ContainsText(string value, bool normalize)
	{
		string text = default(string);
		using (Enumerator enumerator = GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				text = enumerator.Current;
				string b = ((!normalize) ? text.ToLower() : text.ToLower().Replace(BookmarkStart.b("", 19), string.Empty));
				// The search value itself is not lowercased, so it must already be lowercase to
				// match.
				if (string.Equals(value, b))
				{
					return true;
				}
			}
		}
		return false;
	}
}
