/*
 * Speak CSS property over the Speak enum; parsing comes from EnumProperty, and the initial value
 * is Normal.
 */
using LanvoDex.General.Paper.Css.Model;

class SpeakProperty : EnumProperty<Speak>
{
	internal SpeakProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
		: base(PropertyType.Speak, token, tokens)
	{
	}

	internal SpeakProperty(Speak value)
		: base(PropertyType.Speak, value)
	{
	}

	private SpeakProperty()
	{
	}

	/// <summary>
	/// Gives the base class a fresh, empty instance of this exact type.
	/// </summary>
	protected override TypedStyleProperty<EnumPropertyValue<Speak>> CreateInstance()
	{
		return new SpeakProperty();
	}

	public static SpeakProperty Initial
	{
		get
		{
			return new SpeakProperty(Speak.Normal);
		}
	}
}
