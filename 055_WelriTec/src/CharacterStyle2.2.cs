/*
 * Character style that reports its kind as CharacterStyle. It exposes its base style only when
 * that base is also a character style, and null otherwise. Both public and interface cloning go
 * through CloneImpl.
 */
using System.Runtime.CompilerServices;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal class CharacterStyle2 : Style, IStyle
{
	[SpecialName]
	public CharacterStyle2 ParentCharacterStyle()
	{
		return base.BaseStyle as CharacterStyle2;
	}

	[SpecialName]
	public override StyleType StyleKind()
	{
		return StyleType.CharacterStyle;
	}

	internal CharacterStyle2(Document document)
		: base(document)
	{
	}

	public override IStyle Clone()
	{
		return (IStyle)this.CloneImpl();
	}

	IStyle IStyle.Clone()
	{
		return this.Clone();
	}
}
