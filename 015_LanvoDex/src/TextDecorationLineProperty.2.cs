/*
 * Text-decoration-line CSS property over the TextDecoration enum, built on ListProperty; its
 * initial value is None.
 */
using LanvoDex.General.Paper.Css.Model;

class TextDecorationLineProperty : ListProperty<TextDecoration>
{
	internal TextDecorationLineProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
		: base(PropertyType.TextDecorationLine, token, tokens)
	{
	}

	internal TextDecorationLineProperty(TextDecoration value)
		: base(PropertyType.TextDecorationLine, value)
	{
	}

	private TextDecorationLineProperty()
	{
	}

	/// <summary>
	/// Returns an empty instance of this exact type, typed as the EnumPropertyValue property that
	/// the base works with.
	/// </summary>
	protected override TypedStyleProperty<EnumPropertyValue<TextDecoration>> CreateInstance()
	{
		return new TextDecorationLineProperty();
	}

	public static TextDecorationLineProperty Initial
	{
		get
		{
			return new TextDecorationLineProperty(TextDecoration.None);
		}
	}
}
