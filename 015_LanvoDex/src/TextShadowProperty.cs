/*
 * Stores a TextShadow declaration as a CssBorderValue over all of its tokens. Only an empty token
 * list is rejected, with an UnexpectedTokenException built from Reader(). The default comes from
 * CssBorderValue.Default.
 */
using LanvoDex.General.Paper.Css.Model;

internal class TextShadowProperty : CssPropertyValue<CssBorderValue>
{
	internal TextShadowProperty(Token token, System.Collections.Generic.IList<Token> values) : base(PropertyType.TextShadow, token, values)
	{
	}

	internal TextShadowProperty(CssBorderValue value) : base(PropertyType.TextShadow, value)
	{
	}

	private TextShadowProperty()
	{
	}

	internal override CssBorderValue ParseValue(System.Collections.Generic.IList<Token> values)
	{
		if (values.Count == 0)
		{
			throw new UnexpectedTokenException(this.Reader());
		}
		return new CssBorderValue(values);
	}

	protected override CssPropertyValue<CssBorderValue> CreateInstance()
	{
		return new TextShadowProperty();
	}

	public static TextShadowProperty CreateDefault()
	{
		return new TextShadowProperty(CssBorderValue.Default());
	}
}
