/*
 * Holds a parsed display value in one of two forms: a keyword, or a GridTemplateValue built from
 * all terms when the first term is a string; isString selects which form GetCssText prints.
 */
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class DisplayValue : ValueBase
{
	private readonly LanvoDex.General.Paper.Css.Model.Display display;

	private readonly GridTemplateValue stringValue;

	private readonly bool isString;

	internal DisplayValue(IList<TokenReader> terms)
		: base(terms[0])
	{
		// Only the first term decides the form, and in the keyword branch any later terms are
		// ignored.
		if (terms[0].ᜅ() == TokenType.String)
		{
			stringValue = new GridTemplateValue(terms);
			isString = true;
		}
		else
		{
			display = EnumParser.ᜁ<LanvoDex.General.Paper.Css.Model.Display>().ᜀ(terms[0]);
			isString = false;
		}
	}

	/// <summary>
	/// The default instance is the inline keyword, with stringValue left null.
	/// </summary>
	internal DisplayValue()
		: base(TokenReader.ᜀ())
	{
		display = LanvoDex.General.Paper.Css.Model.Display.Inline;
		isString = false;
	}

	public LanvoDex.General.Paper.Css.Model.Display GetDisplay()
	{
		return display;
	}

	protected override string GetCssText()
	{
		if (IsString())
		{
			return stringValue.ToString();
		}
		return EnumParser.ᜁ<LanvoDex.General.Paper.Css.Model.Display>().ᜆ(GetDisplay());
	}

	public static DisplayValue CreateInline()
	{
		return new DisplayValue();
	}

	public GridTemplateValue GetStringValue()
	{
		return stringValue;
	}

	public bool IsString()
	{
		return isString;
	}
}
