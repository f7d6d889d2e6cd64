/*
 * Holds a font file header read field by field from a BinaryInput, with the uint fields taken by
 * abrp and the ushort fields by abrr in declaration order; Read rejects an unexpected signature,
 * and SetDefaults fills only the signature, version and first count.
 */
using System;


class FontFileHeader
{
	internal uint Signature;

	internal uint Version;

	internal uint Revision;

	internal ushort Flags1;

	internal ushort Flags2;

	internal uint Checksum;

	internal ushort Count1;

	internal ushort Count2;

	internal uint Offset1;

	internal uint Offset2;

	internal uint Length1;

	internal uint Length2;

	internal uint Length3;

	internal void Read(BinaryInput input)
	{
		Signature = input.abrp();
		// The check runs before any other field is read, so on a mismatch the remaining fields
		// keep their earlier values.
		if (Signature != 2001684038u)
		{
			throw new NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("\u03a0\u03b2\u03b7\u03a6\u03b5\u03b1\u03b9\u03ae\u03b9\u03b3\u03b4\u03ac\u03a3\u03af\u03ab\u03af\u03af\u03b4\u03a5\u03a8\u03ab", 11));
		}
		Version = input.abrp();
		Revision = input.abrp();
		Flags1 = input.abrr();
		Flags2 = input.abrr();
		Checksum = input.abrp();
		Count1 = input.abrr();
		Count2 = input.abrr();
		Offset1 = input.abrp();
		Offset2 = input.abrp();
		Length1 = input.abrp();
		Length2 = input.abrp();
		Length3 = input.abrp();
	}

	internal void SetDefaults()
	{
		Signature = 2001684038u;
		Version = 65536u;
		Count1 = 1;
	}
}
