/*
 * Keeps one sprῳ and two sprᬒ values, which a clone copies, and combines them into a sprឋ whose
 * ᜁ() result is returned on evaluation.
 */
using ibn;
using iba;
using System.Runtime.CompilerServices;

internal class spr᩻ : sprἧ
{
	[SpecialName]
	public sprᬒ ᜃ() => imn;

	[SpecialName]
	public void ᜁ(sprᬒ value) => imn = value;

	[SpecialName]
	public sprᬒ ᜂ() => imm;

	[SpecialName]
	public void ᜀ(sprᬒ value) => imm = value;

	[SpecialName]
	public sprῳ ᜀ() => iml;

	[SpecialName]
	public void ᜀ(sprῳ value) => iml = value;

	public override ib ᜏ()
	{
		var clone = new spr᩻();
		clone.ᜁ(ᜃ());
		clone.ᜀ(ᜂ());
		clone.ᜀ(ᜀ());
		// The inherited ᜀ receives the clone only after its three values are set.
		ᜀ((sprἧ)clone);
		return clone;
	}

	protected override sprṼ ᜀ(sprᯢ context)
	{
		// The sprῳ value is divided by 360.0 first, so 180 becomes 0.5.
		sprឋ color = new sprឋ(ᜀ().ᜂ() / 360.0, ᜃ().ᜁ(), ᜂ().ᜁ());
		return color.ᜁ();
	}

	public spr᩻()
	{
		iml = new sprῳ();
		imm = new sprᬒ(0.0);
		imn = new sprᬒ(0.0);
	}
}
