/*
 * Reads, writes and subsets a PostScript table whose version is a 16.16 fixed-point number: 65536
 * is 1.0, 131072 is 2.0 and 196608 is 3.0. Versions 1.0 and 3.0 carry only the fixed header.
 * Version 2.0 adds a per-glyph name-index array, plus length-prefixed ASCII names for indices at
 * or above the 258 standard names. Every other version throws. WriteContent emits the fields in
 * the same order the constructor consumed them.
 */
using System;
using System.Collections;
using System.Text;
using LanvoDex.Actions;

internal class PostScriptTable : ContentSerializer
{
	internal const int Version10 = 65536;
	internal const int Version20 = 131072;
	internal const int Version25 = 151552;
	internal const int Version30 = 196608;
	private const int StandardGlyphCount = 258;
	internal int[] GlyphNameIndices;
	internal int IsFixedPitch;
	internal int ItalicAngle;
	internal int MaxMemType1;
	internal int MaxMemType42;
	internal int MinMemType1;
	internal int MinMemType42;
	internal ArrayList GlyphNames;
	internal int GlyphCount;
	internal short UnderlinePosition;
	internal short UnderlineThickness;
	internal int Version;

	internal PostScriptTable(BigEndianReader2 reader)
	{
		Version = reader.ReadInt32();
		ItalicAngle = reader.ReadInt32();
		UnderlinePosition = reader.ReadInt16();
		UnderlineThickness = reader.ReadInt16();
		IsFixedPitch = reader.ReadInt32();
		MinMemType42 = reader.ReadInt32();
		MaxMemType42 = reader.ReadInt32();
		MinMemType1 = reader.ReadInt32();
		MaxMemType1 = reader.ReadInt32();
		int version = Version;
		if (version == 65536 || version == Version30)
		{
			return;
		}
		if (version != 131072)
		{
			throw new InvalidOperationException(PdfNamedAction.DecryptString("\u1742\u174f\u1752\u1736", 13));
		}
		// Only version 2.0 reaches here; for 1.0 and 3.0, GlyphNameIndices and GlyphNames stay
		// null.
		GlyphCount = reader.ReadUInt16();
		GlyphNameIndices = new int[GlyphCount];
		int maxIndex = 0;
		for (int i = 0; i < GlyphNameIndices.Length; i++)
		{
			ushort index = reader.ReadUInt16();
			GlyphNameIndices[i] = index;
			// Indices above 32767 are reserved and kept out of the maximum. The name count is
			// maxIndex minus 257, so a largest index of 260 means three names. A table using only
			// standard indices gives a negative count, which is clamped to zero.
			if (index <= 32767)
			{
				maxIndex = Math.Max(index, maxIndex);
			}
		}
		int nameCount = maxIndex - StandardGlyphCount + 1;
		if (nameCount < 0)
		{
			nameCount = 0;
		}
		GlyphNames = new ArrayList(nameCount);
		for (int i = 0; i < nameCount; i++)
		{
			GlyphNames.Add(ReadName(reader));
		}
	}

	internal override void WriteContent(BigEndianWriter2 writer)
	{
		writer.WriteInt32(Version);
		writer.WriteInt32(ItalicAngle);
		writer.WriteInt16(UnderlinePosition);
		writer.WriteInt16(UnderlineThickness);
		writer.WriteInt32(IsFixedPitch);
		writer.WriteInt32(MinMemType42);
		writer.WriteInt32(MaxMemType42);
		writer.WriteInt32(MinMemType1);
		writer.WriteInt32(MaxMemType1);
		int version = Version;
		if (version == 65536 || version == Version30)
		{
			return;
		}
		if (version != 131072)
		{
			throw new InvalidOperationException(PdfNamedAction.DecryptString("", 13));
		}
		// The name count itself is not written, because a reader derives it from the largest
		// index; GlyphNames must therefore stay in step with GlyphNameIndices.
		writer.WriteInt16(GlyphCount);
		int[] indices = GlyphNameIndices;
		for (int i = 0; i < indices.Length; i++)
		{
			writer.WriteInt16(indices[i]);
		}
		for (int i = 0; i < GlyphNames.Count; i++)
		{
			WriteName((string)GlyphNames[i], writer);
		}
	}

	/// <summary>
	/// Clears the four memory-usage hints, then, for version 2.0 only, rebuilds the name data for
	/// the subset; 1.0 and 3.0 keep just the header.
	/// </summary>
	internal void Read(GlyphSubset subset)
	{
		MinMemType42 = (MaxMemType42 = (MinMemType1 = (MaxMemType1 = 0)));
		int version = Version;
		if (version == 65536 || version == Version30)
		{
			return;
		}
		if (version == 131072)
		{
			this.RemapGlyphNames(subset);
			return;
		}
		throw new InvalidOperationException(PdfNamedAction.DecryptString("\u1751\u174f\u1754\u1754\u1740\u1759\u1755\u1754\u1754\u174e\u1753\u1751\u174f\u1754\u1742\u174e\u1746\u1740\u1745\u1740\u174e\u174e", 12));
	}

	/// <summary>
	/// Copies each source glyph's name index into its target slot. A custom name is appended to a
	/// fresh list and renumbered from 258 in subset order, so source index 260 becomes 258 if its
	/// name comes first. Repeated names are appended again rather than shared, and a target glyph
	/// at or beyond subset.Count throws.
	/// </summary>
	private void RemapGlyphNames(GlyphSubset subset)
	{
		int[] indices = new int[subset.Count];
		ArrayList names = new ArrayList();
		for (int i = 0; i < subset.Count; i++)
		{
			int sourceGlyph = subset.GetSourceGlyph(i);
			int targetGlyph = (int)subset.GetTargetGlyph(i);
			int index = GlyphNameIndices[sourceGlyph];
			if (index >= StandardGlyphCount && index <= 32767)
			{
				string name = (string)GlyphNames[index - StandardGlyphCount];
				int added = names.Add(name);
				indices[targetGlyph] = (ushort)(added + StandardGlyphCount);
			}
			else
			{
				indices[targetGlyph] = (ushort)index;
			}
		}
		GlyphCount = (ushort)subset.Count;
		GlyphNameIndices = indices;
		GlyphNames = names;
	}

	/// <summary>
	/// Each name is a Pascal string: one length byte, then that many ASCII bytes.
	/// </summary>
	private static string ReadName(BigEndianReader2 reader)
	{
		int count = reader.ReadByteValue();
		byte[] bytes = reader.ReadByteArray(count);
		Encoding aSCII = Encoding.ASCII;
		return aSCII.GetString(bytes);
	}

	private static void WriteName(string name, BigEndianWriter2 writer)
	{
		if (name.Length > 255)
		{
			throw new InvalidOperationException(PdfNamedAction.DecryptString("\u1760\u1759\u1742\u175e\u1765\u1753\u1733\u0e39\u0e36\u0e41\u0e41\u0e39\u0e36\u0e41\u0e41٠\u0e53\u0e44\u0e57\u0e54\u0e47\u0e42٠٠\u0e36\u0e3f", 12));
		}
		// ASCII encoding yields one byte per character, so the length byte equals name.Length,
		// which the check above keeps at 255 or less.
		Encoding aSCII = Encoding.ASCII;
		byte[] bytes = aSCII.GetBytes(name);
		writer.WriteByte((byte)bytes.Length);
		writer.WriteBytes(bytes, 0, bytes.Length);
	}
}
