/*
 * Represents a CSS value made of name/value pairs and keeps the token list and pair list exactly
 * as passed in. BuildValue writes the pairs in list order, each in its own brackets.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Dom;

internal class PairSequence : CssValueNode
{
	internal class Pair
	{
		private readonly string name;

		private readonly string value;

		internal Pair(string pairName, string pairValue)
		{
			name = pairName;
			value = pairValue;
		}

		public string Name()
		{
			return name;
		}

		public string Value()
		{
			return value;
		}
	}

	private IList<Pair> pairs;
	private IList<CssToken> tokens;

	internal PairSequence(IList<CssToken> tokenList, IList<Pair> pairList)
		:base(tokenList[0])
	{
		pairs = pairList;
		tokens = tokenList;
	}

	public IList<Pair> Pairs()
	{
		return pairs;
	}

	protected override string BuildValue()
	{
		var builder = new StringBuilder();
		foreach (var pair in Pairs())
		{
			// Name and value are joined with no separator, e.g. pairs (a, =1) and (b, =2) give
			// [a=1][b=2]; an empty list gives an empty string.
			builder.AppendFormat("[{0}{1}]", pair.Name(), pair.Value());
		}
		return builder.ToString();
	}

	public static PairSequence Empty()
	{
		return new PairSequence(new[]
		{
			CssToken.zcy()
		}, new Pair[0]);
	}
}
