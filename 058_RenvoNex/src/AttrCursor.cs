/*
 * AttrCursor is a lightweight value-type view over a Codec. It reads and edits the attribute entry
 * at codec.CurrentAttribute, and it copies nothing out of that entry. Every member looks up the
 * entry at the moment it is called, so the results follow wherever the codec's current index
 * points. The flag queries test bits of the entry's Major and Minor values.
 */
using System.Runtime.CompilerServices;

internal struct AttrCursor
{
	private Codec codec;

	internal AttrCursor(Codec codec)
	{
		this.codec = codec;
	}

	/// <summary>
	/// IsEmpty is true only for a cursor built with a null codec or left at the struct default.
	/// Every other member dereferences codec, so callers check this first.
	/// </summary>
	[SpecialName]
	internal bool IsEmpty()
	{
		return codec == null;
	}

	[SpecialName]
	internal int Position()
	{
		return codec.CurrentAttribute;
	}

	[SpecialName]
	internal Codec.AttrPartMajor Major()
	{
		return codec.AttributeList[codec.CurrentAttribute].Major;
	}

	[SpecialName]
	internal Codec.AttrPartMinor Minor()
	{
		return codec.AttributeList[codec.CurrentAttribute].Minor;
	}

	[SpecialName]
	internal bool IsHidden()
	{
		// This test needs Major to equal Complete exactly, not just to contain its bits. A Major
		// value that holds Complete plus any extra bit returns false.
		return codec.AttributeList[codec.CurrentAttribute].Major == Codec.AttrPartMajor.Complete;
	}

	[SpecialName]
	internal bool IsReadOnly()
	{
		// This is a bit test, so it is true whenever all of Begin's bits are set, whatever other
		// bits Major also carries.
		return (codec.AttributeList[codec.CurrentAttribute].Major & Codec.AttrPartMajor.Begin) == Codec.AttrPartMajor.Begin;
	}

	[SpecialName]
	internal bool IsSystem()
	{
		return (codec.AttributeList[codec.CurrentAttribute].Major & Codec.AttrPartMajor.End) == Codec.AttrPartMajor.End;
	}

	[SpecialName]
	internal bool IsArchive()
	{
		return (codec.AttributeList[codec.CurrentAttribute].Minor & Codec.AttrPartMinor.BeginName) == Codec.AttrPartMinor.BeginName;
	}

	[SpecialName]
	internal bool IsCompressed()
	{
		return (codec.AttributeList[codec.CurrentAttribute].Minor & Codec.AttrPartMinor.BeginValue) == Codec.AttrPartMinor.BeginValue;
	}

	[SpecialName]
	internal bool IsEncrypted()
	{
		return (codec.AttributeList[codec.CurrentAttribute].Minor & Codec.AttrPartMinor.EndValue) == Codec.AttrPartMinor.EndValue;
	}

	[SpecialName]
	internal ContentType2 Payload()
	{
		return codec.AttributeList[codec.CurrentAttribute].NameIndex;
	}

	[SpecialName]
	internal char Symbol()
	{
		return codec.AttributeList[codec.CurrentAttribute].Quote;
	}

	/// <summary>
	/// True when the entry's value range is not empty.
	/// </summary>
	[SpecialName]
	internal bool HasData()
	{
		return !codec.AttributeList[codec.CurrentAttribute].Value.IsEmpty;
	}

	[SpecialName]
	internal Codec.NameHandle Minors()
	{
		// The handle is given the codec itself rather than the current index.
		return new Codec.NameHandle(codec);
	}

	/// <summary>
	/// True when the entry's name range is not empty.
	/// </summary>
	[SpecialName]
	internal bool HasName()
	{
		return !codec.AttributeList[codec.CurrentAttribute].Name.IsEmpty;
	}

	[SpecialName]
	internal Codec.AttributeHandle Parts()
	{
		return new Codec.AttributeHandle(codec);
	}

	/// <summary>
	/// This replaces the whole Minor value, so any bit not present in minor is cleared. IsArchive,
	/// IsCompressed and IsEncrypted read the new value from then on.
	/// </summary>
	internal void SetMinor(Codec.AttrPartMinor minor)
	{
		codec.AttributeList[codec.CurrentAttribute].Minor = minor;
	}
}
