/*
 * A character-kind style that reports StyleType.CharacterStyle, returns its base style only when
 * that base is also a CharacterStyleImpl (otherwise null), and clones through the shared Style
 * cloning.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal class CharacterStyleImpl : Style, IStyle
{
	[System.Runtime.CompilerServices.SpecialName]
	public CharacterStyleImpl BaseCharacterStyle()
	{
		return base.BaseStyle as CharacterStyleImpl;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override StyleType GetStyleType()
	{
		return StyleType.CharacterStyle;
	}
	internal CharacterStyleImpl(WelriTec.Document A_0)
		: base(A_0)
	{
	}
	public override IStyle Clone()
	{
		return (IStyle)base.CloneImpl();
	}
}
