/*
 * Reads a name, an optional hash and version, and a data block from child positions of a nested
 * encoded element, and Repack builds a packed payload that pairs new content with these stored
 * fields.
 */
using System;

internal class PackageEntry
{
	public string Name()
	{
		return this.name;
	}

	public byte[] Data()
	{
		return this.data;
	}

	public byte[] Hash()
	{
		return this.hash;
	}

	public int Version()
	{
		return this.version;
	}

	public byte[] Repack(byte[] content)
	{
		PackedPayload payload = new PackedPayload(content, this.Name(), this.Hash(), this.Version(), this.Data());
		return payload.puf();
	}

	public PackageEntry(byte[] encoded)
	{
		Asn1Element root = new Asn1Element(encoded);
		Asn1Element header = root.klr(0);
		this.name = header.klr(0).kly();
		// Hash and version are read only when the header has more than one child; otherwise they
		// stay null and 0.
		bool hasDetails = header.klt() > 1L;
		if (hasDetails)
		{
			Asn1Element details = header.klr(1);
			this.hash = details.klr(0).klm();
			this.version = details.klr(1).klz();
		}
		this.data = root.klr(1).klm();
	}

	private string name;

	private byte[] data;

	private byte[] hash;

	private int version;
}
