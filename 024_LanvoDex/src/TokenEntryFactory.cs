/*
 * Turns a space-separated name into a NameMatch. The text is split on spaces and only tokens
 * accepted by AlignmentHelper.ablu are kept. The first kept token then picks one of 17 kinds from
 * a lazily built keyword table. Each kind wraps all kept tokens with a distinct cursor or comparer
 * in a SequentialEntry, KeyedEntry or BoundedEntry. Unknown keywords and names with no kept tokens
 * raise ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;

using LanvoDex.Annotations;

internal class TokenEntryFactory : INameLookup
{
	public NameMatch __n5feceb66ffc86f38d952786c(string name)
	{
		string[] tokens = SplitTokens(name);
		// tokens[0] exists because SplitTokens throws on an empty result; the null check keeps a
		// null key away from TryGetValue, which would throw ArgumentNullException.
		string key = tokens[0];
		if (key == null)
		{
			throw new ArgumentOutOfRangeException(Pdf3DActivation.b("", 1), string.Format(Pdf3DActivation.b("", 1), (object)key));
		}
		// The table is built on first use and kept in the static OperatorTable.afhw for later
		// calls; keys match case-sensitively and each maps to one case below.
		if (OperatorTable.afhw == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(17);
			dictionary.Add("group", 0);
			dictionary.Add("line", 1);
			dictionary.Add("curve", 2);
			dictionary.Add("point", 3);
			dictionary.Add("distantLight", 4);
			dictionary.Add("spotLight", 5);
			dictionary.Add("goldDust", 6);
			dictionary.Add("haloStar", 7);
			dictionary.Add("bbox", 8);
			dictionary.Add("box", 9);
			dictionary.Add("universalMaterial", 10);
			dictionary.Add("material", 11);
			dictionary.Add("barStar", 12);
			dictionary.Add("transform", 13);
			dictionary.Add("sphere", 14);
			dictionary.Add("cylinder", 15);
			dictionary.Add("soundEvent", 16);
			OperatorTable.afhw = dictionary;
		}
		int index;
		if (!OperatorTable.afhw.TryGetValue(key, out index))
		{
			throw new ArgumentOutOfRangeException(Pdf3DActivation.b("", 1), string.Format(Pdf3DActivation.b("", 1), (object)key));
		}
		NameMatch result;
		// For example, "transform a b" maps to 13 and, if all three tokens pass the filter, yields
		// a KeyedEntry over them with an OffsetCursor.
		switch (index)
		{
		case 0:
			result = new SequentialEntry(tokens, new SequentialIndexCursor());
			break;
		case 1:
			result = new SequentialEntry(tokens, new LabeledEntry());
			break;
		case 2:
			result = new SequentialEntry(tokens, new IndexedCursor());
			break;
		case 3:
			result = new SequentialEntry(tokens, new LabeledCursor());
			break;
		case 4:
			result = new BoundedEntry(tokens, new EmptyCursor());
			break;
		case 5:
			result = new KeyedEntry(tokens, new RangeCursor());
			break;
		case 6:
			result = new SequentialEntry(tokens, new SequentialKeyCursor());
			break;
		case 7:
			result = new KeyedEntry(tokens, new KeyedCursor());
			break;
		case 8:
			result = new KeyedEntry(tokens, new DoubleComparer());
			break;
		case 9:
			result = new KeyedEntry(tokens, new OffsetEntry());
			break;
		case 10:
			result = new SequentialEntry(tokens, new ReverseCursor());
			break;
		case 11:
			result = new SequentialEntry(tokens, new ForwardCursor());
			break;
		case 12:
			result = new SequentialEntry(tokens, new LastCursor());
			break;
		case 13:
			result = new KeyedEntry(tokens, new OffsetCursor());
			break;
		case 14:
			result = new BoundedEntry(tokens, new BoundedCursor());
			break;
		case 15:
			result = new KeyedEntry(tokens, new KeyedIndexCursor());
			break;
		case 16:
			result = new BoundedEntry(tokens, new BoundedKeyCursor());
			break;
		default:
			throw new ArgumentOutOfRangeException(Pdf3DActivation.b("", 1), string.Format(Pdf3DActivation.b("", 1), (object)key));
		}
		return result;
	}

	/// <summary>
	/// Splitting on single spaces yields empty strings between repeated spaces; whether they remain
	/// depends on FilterTokens.
	/// </summary>
	private static string[] SplitTokens(string text)
	{
		string[] tokens = text.Split(new char[] { ' ' });
		tokens = FilterTokens(tokens);
		if (tokens.Length == 0)
		{
			throw new ArgumentOutOfRangeException(Pdf3DActivation.b("", 3), string.Format(Pdf3DActivation.b("", 3), (object)text));
		}
		return tokens;
	}

	/// <summary>
	/// The first pass counts the tokens ablu accepts, to size the result exactly. The second copies
	/// those tokens in their original order, so both passes must apply the same test.
	/// </summary>
	private static string[] FilterTokens(string[] tokens)
	{
		int count = 0;
		for (int i = 0; i < tokens.Length; i++)
		{
			if (AlignmentHelper.ablu(tokens[i]))
			{
				count++;
			}
		}
		string[] result = new string[count];
		int index = 0;
		for (int i = 0; i < tokens.Length; i++)
		{
			string token = tokens[i];
			if (AlignmentHelper.ablu(token))
			{
				result[index++] = token;
			}
		}
		return result;
	}
}
