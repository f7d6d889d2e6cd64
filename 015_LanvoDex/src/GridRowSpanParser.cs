using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class GridRowSpanParser : ValueProperty<PerspectiveValue>
{
	/// <summary>
	/// Initializes a new instance of the <see cref="GridRowSpanParser" /> class.
	/// </summary>
	/// <param name="textTerm">The text term.</param>
	/// <param name="origTerms">The original terms.</param>
	internal GridRowSpanParser(TokenReader textTerm, IList<TokenReader> origTerms)
	:
		base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRowSpan, textTerm, origTerms)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="GridRowSpanParser" /> class.
	/// </summary>
	/// <param name="values">The values.</param>
	private GridRowSpanParser(PerspectiveValue values)
	:
		base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRowSpan, values)
	{
	}

	private GridRowSpanParser()
	{
	}

	/// <summary>
	/// Filters the values.
	/// </summary>
	/// <param name="terms">The terms.</param>
	/// <returns></returns>
	/// <exception cref="ParseException"></exception>
	internal override PerspectiveValue Parse(IList<TokenReader> terms)
	{
		TokenCursor cursor = new TokenCursor(this.GetPropertyType(), terms);
		TokenType tokenType = cursor.GetCurrent().GetTokenType();
		if (tokenType != LanvoDex.General.Paper.Css.Parser.TokenType.Integer)
		{
			throw new ParseException(cursor.GetCurrent());
		}
		return new PerspectiveValue(cursor.GetCurrent());
	}

	protected override ValueProperty<PerspectiveValue> CreateInstance()
	{
		return new GridRowSpanParser();
	}

	internal static GridRowSpanParser CreateDefault()
	{
		return new GridRowSpanParser(PerspectiveValue.CreateDefault());
	}
}
