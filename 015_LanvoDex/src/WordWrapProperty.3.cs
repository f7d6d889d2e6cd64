/*
 * Declares the word-wrap property as an enumeration-valued property, built from tokens or a
 * WordWrap value. Its token parsing is inherited.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class WordWrapProperty : EnumPropertyBase<WordWrap>
{
	internal WordWrapProperty(CssToken token, IList<CssToken> values)
		: base(PropertyType.WordWrap, token, values)
	{
	}

	internal WordWrapProperty(WordWrap value)
		: base(PropertyType.WordWrap, value)
	{
	}

	private WordWrapProperty()
	{
	}

	/// <summary>
	/// Provides the base class with a blank instance.
	/// </summary>
	protected override PropertyBase<StructValueNode<WordWrap>> CreateInstance()
	{
		return new WordWrapProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static WordWrapProperty InitialValue()
	{
		// Returns a new instance holding WordWrap.Normal on each call.
		return new WordWrapProperty(WordWrap.Normal);
	}
}
