/*
 * Wraps raw bytes in an Asn1Node and, at construction, pulls two byte arrays out of it by two
 * generated names, exposing them through FirstKey and SecondKey.
 */
using System;
using System.Runtime.CompilerServices;

internal class Asn1KeyNode : Asn1Node
{
	[SpecialName]
	public byte[] FirstKey()
	{
		return this.firstKey;
	}

	[SpecialName]
	public byte[] SecondKey()
	{
		return this.secondKey;
	}

	public Asn1KeyNode(byte[] data) : base(data)
	{
		int seed = 3;
		this.firstKeyName = LanvoDex.Actions.PdfNamedAction.b("žŰᜌ", seed);
		this.secondKeyName = LanvoDex.Actions.PdfNamedAction.b("ŸůᜌẂż", seed);
		// The first key drops the value's leading byte, so a 5-byte value gives a 4-byte key; an
		// empty value makes length -1 and the allocation throws.
		int length = this.ᜂ(this.firstKeyName).ᜎ().Length - 1;
		this.firstKey = new byte[length];
		Array.Copy(this.ᜂ(this.firstKeyName).ᜎ(), 1, this.firstKey, 0, length);
		this.secondKey = this.ᜂ(this.secondKeyName).ᜎ();
	}

	private string firstKeyName;

	private string secondKeyName;

	private byte[] firstKey;

	private byte[] secondKey;
}
