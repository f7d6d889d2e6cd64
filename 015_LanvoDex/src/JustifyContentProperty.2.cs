/*
 * CSS justify-content property that holds a JustifyContent enum value, built from tokens or from a
 * given value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class JustifyContentProperty : CssEnumProperty<JustifyContent>
{
	internal JustifyContentProperty(TokenReader token, IList<TokenReader> tokens) : base(PropertyType.JustifyContent, token, tokens)
	{
	}

	internal JustifyContentProperty(JustifyContent value) : base(PropertyType.JustifyContent, value)
	{
	}

	private JustifyContentProperty()
	{
	}

	/// <summary>
	/// The private constructor supplies the blank instance that the base type asks for.
	/// </summary>
	protected override ValueProperty<CssValue3<JustifyContent>> CreateEmpty()
	{
		return new JustifyContentProperty();
	}

	[SpecialName]
	public static JustifyContentProperty CreateDefault()
	{
		// FlexStart is the default value.
		return new JustifyContentProperty(JustifyContent.FlexStart);
	}
}
