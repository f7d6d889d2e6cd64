/*
 * Parses space-separated text into a ScalarFunction. The text is split on spaces and the pieces
 * are filtered; the first token then selects one of seventeen cases through a lazily built static
 * table. Each case wraps the whole token array, name included, together with a new operation
 * object in one of three wrapper types. Text that leaves no tokens, or a name missing from the
 * table, ends in ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class ScalarFunctionParser : wa
{
	private static Dictionary<string, int> functionIndices;

	public ScalarFunction Parse(string text)
	{
		string[] tokens = Tokenize(text);
		string name = tokens[0];
		if (name != null)
		{
			// The table is filled once, on the first Parse call, and is then shared by all
			// instances.
			if (functionIndices == null)
			{
				// The capacity of 17 equals the number of entries added below.
				Dictionary<string, int> indices = new Dictionary<string, int>(17);
				indices.Add(PdfNamedAction.b("", 2), 0);
				indices.Add(PdfNamedAction.b("", 2), 1);
				indices.Add(PdfNamedAction.b("", 2), 2);
				indices.Add(PdfNamedAction.b("", 2), 3);
				indices.Add(PdfNamedAction.b("", 2), 4);
				indices.Add(PdfNamedAction.b("", 2), 5);
				indices.Add(PdfNamedAction.b("", 2), 6);
				indices.Add(PdfNamedAction.b("", 2), 7);
				indices.Add(PdfNamedAction.b("", 2), 8);
				indices.Add(PdfNamedAction.b("", 2), 9);
				indices.Add(PdfNamedAction.b("", 2), 10);
				indices.Add(PdfNamedAction.b("", 2), 11);
				indices.Add(PdfNamedAction.b("", 2), 12);
				indices.Add(PdfNamedAction.b("", 2), 13);
				indices.Add(PdfNamedAction.b("", 2), 14);
				indices.Add(PdfNamedAction.b("", 2), 15);
				indices.Add(PdfNamedAction.b("", 2), 16);
				functionIndices = indices;
			}

			int index;
			if (functionIndices.TryGetValue(name, out index))
			{
				// Indices 4, 14 and 16 use bvs; indices 5, 7, 8, 9, 13 and 15 use wb; the rest use
				// sprṫ.
				switch (index)
				{
					case 0:
						return new sprṫ(tokens, new ld());
					case 1:
						return new sprṫ(tokens, new abk());
					case 2:
						return new sprṫ(tokens, new sprắ());
					case 3:
						return new sprṫ(tokens, new qo());
					case 4:
						return new bvs(tokens, new sprẍ());
					case 5:
						return new wb(tokens, new sprᶠ());
					case 6:
						return new sprṫ(tokens, new ek());
					case 7:
						return new wb(tokens, new abj());
					case 8:
						return new wb(tokens, new bbp());
					case 9:
						return new wb(tokens, new MinimumOperation());
					case 10:
						return new sprṫ(tokens, new sprᩬ());
					case 11:
						return new sprṫ(tokens, new sprᱮ());
					case 12:
						return new sprṫ(tokens, new sprᤣ());
					case 13:
						return new wb(tokens, new qn());
					case 14:
						return new bvs(tokens, new SqrtAbsScaler());
					case 15:
						return new wb(tokens, new sprឮ());
					case 16:
						return new bvs(tokens, new sprᴇ());
				}
			}
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 2), string.Format(PdfNamedAction.b("", 2), name));
	}

	ScalarFunction wa.ᜀ(string text)
	{
		return this.Parse(text);
	}

	private static string[] Tokenize(string text)
	{
		// Splitting on single spaces leaves an empty piece between adjacent spaces; for example,
		// "a  b" gives "a", "", "b", and each piece then goes through the filter.
		string[] tokens = text.Split(new char[] { ' ' });
		tokens = RemoveEmptyTokens(tokens);
		// This check runs after filtering, so text whose pieces are all rejected by the filter is
		// refused here.
		if (tokens.Length == 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 12), string.Format(PdfNamedAction.b("", 12), text));
		}
		return tokens;
	}

	/// <summary>
	/// Makes two passes with the same test: the first counts the kept tokens to size the result
	/// exactly, and the second copies them in their original order.
	/// </summary>
	private static string[] RemoveEmptyTokens(string[] tokens)
	{
		int count = 0;
		foreach (string token in tokens)
		{
			if (StreamHelper.ᜋ(token))
			{
				count++;
			}
		}

		string[] result = new string[count];
		int position = 0;
		foreach (string token in tokens)
		{
			if (StreamHelper.ᜋ(token))
			{
				result[position++] = token;
			}
		}
		return result;
	}
}
