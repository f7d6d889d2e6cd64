using System.Collections.Generic;
using System.Collections;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Holds a justify-content setting as one enum value. It is built from parsed tokens or from an
/// enum value directly, and CreateEmpty hands the base class a blank instance.
/// </summary>
class JustifyContentProperty : CssProperty2<JustifyContent>
{

	internal JustifyContentProperty(CssTerm start, IList<CssTerm> tokens)
		: base(PropertyType.JustifyContent, start, tokens)
	{
	}

	internal JustifyContentProperty(JustifyContent value)
		: base(PropertyType.JustifyContent, value)
	{
	}

	private JustifyContentProperty()
	{ }

	/// <summary>
	/// The return type is the base's generic wrapper over the enum, not this class.
	/// </summary>
	protected override CssProperty3<CssValue2<JustifyContent>> CreateEmpty()
	{
		return new JustifyContentProperty();
	}

	/// <summary>
	/// Default value : flex-start
	/// </summary>
	public static JustifyContentProperty CreateDefault
	{
		// Each access builds a new property, so callers never share an instance.
		get
		{
			return new JustifyContentProperty(JustifyContent.FlexStart);
		}
	}
}
