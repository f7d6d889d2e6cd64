using System.Runtime.CompilerServices;

/// <summary>
/// Reads fields of the entry at the codec's current position; every accessor except IsEmpty needs a
/// non-null codec and a valid position.
/// </summary>
internal struct AttrCursor
{
	private Codec codec;

	internal AttrCursor(Codec codec)
	{
		this.codec = codec;
	}

	/// <summary>
	/// A default-constructed cursor has no codec, so check this before calling any other member.
	/// </summary>
	[SpecialName]
	internal bool IsEmpty()
	{
		return codec == null;
	}

	[SpecialName]
	internal int Position()
	{
		return codec.ots;
	}

	[SpecialName]
	internal Codec.AttrPartMajor Major()
	{
		return codec.oto[codec.ots].ovl();
	}

	[SpecialName]
	internal Codec.AttrPartMinor Minor()
	{
		return codec.oto[codec.ots].ovm();
	}

	[SpecialName]
	internal bool IsHidden()
	{
		return codec.oto[codec.ots].ovg();
	}

	[SpecialName]
	internal bool IsReadOnly()
	{
		return codec.oto[codec.ots].ovh();
	}

	[SpecialName]
	internal bool IsSystem()
	{
		return codec.oto[codec.ots].ovi();
	}

	[SpecialName]
	internal bool IsArchive()
	{
		return codec.oto[codec.ots].ovj();
	}

	[SpecialName]
	internal bool IsCompressed()
	{
		return codec.oto[codec.ots].ovo();
	}

	[SpecialName]
	internal bool IsEncrypted()
	{
		return codec.oto[codec.ots].ovn();
	}

	[SpecialName]
	internal ContentType2 Payload()
	{
		return codec.oto[codec.ots].ova;
	}

	[SpecialName]
	internal char Symbol()
	{
		return (char)codec.oto[codec.ots].ovb;
	}

	/// <summary>
	/// True when the entry's data field is not empty by jzt.
	/// </summary>
	[SpecialName]
	internal bool HasData()
	{
		return !codec.oto[codec.ots].ove.jzt();
	}

	[SpecialName]
	internal Codec.hj Minors()
	{
		return new Codec.hj(codec);
	}

	/// <summary>
	/// True when the entry's name field is not empty by jzt.
	/// </summary>
	[SpecialName]
	internal bool HasName()
	{
		return !codec.oto[codec.ots].ovf.jzt();
	}

	[SpecialName]
	internal Codec.AttributeHandle Parts()
	{
		return new Codec.AttributeHandle(codec);
	}

	/// <summary>
	/// Writes through to the codec's entry, so the change is seen by every cursor sharing that
	/// codec.
	/// </summary>
	internal void SetMinor(Codec.AttrPartMinor minor)
	{
		codec.oto[codec.ots].ovn(minor);
	}
}
