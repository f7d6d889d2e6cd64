/*
 * Stores a glyph point as a signed X, an unsigned Y and a flags byte.
 */
using System;

internal struct GlyphPoint
{
	public short X;
	public ushort Y;
	public byte Flags;
}
