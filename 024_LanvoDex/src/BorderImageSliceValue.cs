/*
 * Parses and holds a border-image-slice value. The constructor drops one fill keyword from the
 * token list and rejects more than four remaining tokens. It widens the rest to top, right, bottom
 * and left with ExpandToFour and parses each one through LengthParser. The parameterless
 * constructor, reached through Initial, sets every side to 100 percent with fill off. ToString
 * formats the four sides and appends a suffix when Fill is set.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Represents property value consisting of 1-4 widths; plus optional "fill" keyword
/// </summary>
/// <see cref="http://www.w3.org/TR/css3-background/#border-image-slice"/>
internal class BorderImageSliceValue : ValueBase
{
	private readonly CssLength top;
	private readonly CssLength right;
	private readonly CssLength bottom;
	private readonly CssLength left;
	/// <summary>
	/// Not readonly, because both the constructor loop and SetFill assign it.
	/// </summary>
	private bool fill;

	/// <summary>
	/// Requires at least one token, since tokens[0] becomes the source token for the base.
	/// </summary>
	internal BorderImageSliceValue(IList<TokenReader> tokens) : base(tokens[0])
	{

	    IList<TokenReader> list = new List<TokenReader>();
	    foreach (TokenReader token in tokens)
	    {
	        if (token.GetTokenType() == TokenType.KeywordFill)
	        {
	            // The first fill only sets the flag and is kept out of the length list. A second
	            // fill throws at that token.
	            if (!fill)
	            {
	                fill = true;
	                continue;
	            }
	            throw new CssParseException(token);
	        }
	        else
	        {
	            list.Add(token);
	        }
	    }
	    // The error points at the fifth length, which is the first one over the limit.
	    if (list.Count > 4)
	    {
	        throw new CssParseException(list[4]);
	    }
	    list = ExpandToFour(list);
	    ValueParser<CssLength> parser = new LengthParser();
	    top = parser.Parse(list[0]);
	    right = parser.Parse(list[1]);
	    bottom = parser.Parse(list[2]);
	    left = parser.Parse(list[3]);
	}

	internal BorderImageSliceValue() : base(TokenReader.Empty())
	{
		CssLength length = new CssLength(100f, CssUnitType.Percent);
		left = (bottom = (right = (top = length)));
	}

	/// <summary>
	/// Applies the CSS side rule. "a" gives a a a a, "a b" gives a b a b, and "a b c" gives a b c
	/// b. Four tokens stay as copied. More than four would overflow the four-slot CopyTo, so
	/// callers check the count first.
	/// </summary>
	private static IList<TokenReader> ExpandToFour(IList<TokenReader> tokens)
	{
		TokenReader[] array = new TokenReader[4];
		tokens.CopyTo(array, 0);
		switch (tokens.Count)
		{
		case 1:
			array[1] = (array[2] = (array[3] = tokens[0]));
			break;
		case 2:
			array[2] = tokens[0];
			array[3] = tokens[1];
			break;
		case 3:
			array[3] = tokens[1];
			break;
		}
		return array;
	}

	protected override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		builder.AppendFormat(PdfNamedAction.DecodeString("\u0011GbA\u007f4U^sByv^\u001c", 14), new object[]
		{
			Top(),
			Right(),
			Bottom(),
			Left()
		});
		if (Fill())
		{
			builder.Append(PdfNamedAction.DecodeString("", 14));
		}
		return builder.ToString();
	}

	public static BorderImageSliceValue Initial()
	{
		return new BorderImageSliceValue();
	}

	public CssLength Top()
	{
	    return top;
	}

	public CssLength Right()
	{
	    return right;
	}

	public CssLength Bottom()
	{
	    return bottom;
	}

	public CssLength Left()
	{
	    return left;
	}

	public bool Fill()
	{
	    return fill;
	}

	public void SetFill(bool value)
	{
	    fill = value;
	}
}
