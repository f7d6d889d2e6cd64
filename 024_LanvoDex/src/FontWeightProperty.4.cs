/*
 * Parses font-weight into a FontWeightValue holding either a keyword or a numeric weight. The
 * single term read is first tried as a FontWeight keyword. Failing that, it must be a Number token
 * whose text parses as an int and is one of the nine hundreds from 100 to 900. Anything else
 * throws UnexpectedTokenException.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class FontWeightProperty : PropertyBase<FontWeightValue>
{
	internal FontWeightProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.FontWeight, term, terms)
	{
	}

	internal FontWeightProperty(FontWeightValue value) : base(PropertyType.FontWeight, value)
	{
	}

	private FontWeightProperty()
	{
	}

	internal override FontWeightValue ParseValue(IList<CssTerm> terms)
	{
		ComponentValueReader reader = new ComponentValueReader(this.GetSourceTerm(), terms);
		reader.ReadNext();
		FontWeight keyword;
		// The keyword parse is tried first; on success the keyword form is returned and the
		// numeric checks are skipped.
		if (new BorderWidthParser<FontWeight>().TryParse(reader.GetCurrent(), out keyword))
		{
			this.SetInitial(reader.IsInitial());
			return new FontWeightValue(reader.GetCurrent(), keyword);
		}
		// A non-keyword term must be a Number token, otherwise it is rejected here.
		if (reader.GetCurrent().GetTokenType() != TokenType.Number)
		{
			throw new UnexpectedTokenException(reader.GetCurrent());
		}
		int weight;
		// int.TryParse rejects fractional text, for example "1.5", so such numbers fail even
		// though the token is a Number.
		if (!int.TryParse(reader.GetCurrent().GetValue(), out weight))
		{
			throw new UnexpectedTokenException(reader.GetCurrent());
		}
		this.SetInitial(reader.IsInitial());
		// Only exact multiples of 100 from 100 to 900 pass: "700" yields weight 700, while "750"
		// or "1000" throw.
		switch (weight)
		{
		case 100:
		case 200:
		case 300:
		case 400:
		case 500:
		case 600:
		case 700:
		case 800:
		case 900:
			return new FontWeightValue(reader.GetCurrent(), weight);
		default:
			throw new UnexpectedTokenException(reader.GetCurrent());
		}
	}

	protected override PropertyBase<FontWeightValue> CreateEmpty()
	{
		return new FontWeightProperty();
	}

	[SpecialName]
	public static FontWeightProperty CreateFontWeight()
	{
		return new FontWeightProperty(FontWeightValue.CreateDefault());
	}
}
