using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Abstraction of CSS ColumnRuleWidth property.
/// </summary>
internal class ColumnRuleWidthProperty : CssPropertyBase<BorderWidthValue>
{	

	#region Constructor

	internal ColumnRuleWidthProperty(CssToken2 representative, IList<CssToken2> values)
		: base(PropertyType.ColumnRuleWidth, representative, values)
	{
	

	}

	internal ColumnRuleWidthProperty(BorderWidthValue widthValue)
		: base(PropertyType.ColumnRuleWidth, widthValue)
	{
	}

	private ColumnRuleWidthProperty()
	{
	}

	#endregion

	#region Overrides of CssPropertyBase<BorderWidthValue>

	/// <summary>
	/// Method called to process this property.
	/// </summary>
	/// <param name="values">The tokens of the value.</param>
	/// <returns>The processed property value.</returns>
	/// <exception cref="CssSyntaxException">Thrown when the value is not valid.</exception>
	internal override BorderWidthValue ParseValue(IList<CssToken2> values)
	{
		CssValueParser sequence = new CssValueParser(GetRepresentative(), values);
		sequence.MoveNext();
		SetImportant(sequence.IsImportant());
		CssToken2 token = sequence.GetToken();
		TokenType type = token.GetTokenType();
		// The three width keywords are resolved to a BorderWidth flag; every other token must be a
		// number.
		if (type == TokenType.KeywordThin ||
			type == TokenType.KeywordThick ||
			type == TokenType.KeywordMedium)
		{
			BorderWidth widthFlag;
			// If a width keyword fails to resolve, control falls through to the throw below rather
			// than trying the number path.
			if (new StructResolver<BorderWidth>().IsMatched(token, out widthFlag))
			{
				return new BorderWidthValue(token, widthFlag);
			}
		}
		else
		{
			CssLength3 unit;
			// Numeric widths are accepted without a sign check.
			if (new NumberValueParser().IsMatched(token, out unit))
			{
				return new BorderWidthValue(token, unit);
			}
		}
		throw new CssSyntaxException(token);
	}

	#endregion

	#region Overrides of CssPropertyBase<BorderWidthValue>

	protected override CssPropertyBase<BorderWidthValue> CreateEmpty()
	{
		return new ColumnRuleWidthProperty();
	}
	#endregion

	#region Property
	/// <summary>
	/// Generate a default value of this property,
	/// </summary>
	public static ColumnRuleWidthProperty DefaultColumnRuleWidth()
	{
		// The default rule width is the medium keyword, not a fixed length.
		return new ColumnRuleWidthProperty(BorderWidthValue.Medium());
	}
	#endregion

}
