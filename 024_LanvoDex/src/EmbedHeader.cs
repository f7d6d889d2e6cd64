/*
 * Writes Flags, then OffsetX, then OffsetY to the given writer.
 */
using System;

internal class EmbedHeader
{
	public short OffsetX;
	public short OffsetY;
	public ushort Flags;

	public void WriteTo(FontWriter2 writer)
	{
		writer.aayi(Flags);
		writer.aayh(OffsetX);
		writer.aayh(OffsetY);
	}
}
