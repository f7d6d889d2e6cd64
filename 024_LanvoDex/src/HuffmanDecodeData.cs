/*
 * Holds fixed-size arrays of 18, 17 and 256 entries for an owning table.
 */
using System;

internal class HuffmanDecodeData
{
	public HuffmanTable Owner;

	public int[] Codes = new int[18];

	public int[] MaxCodes = new int[17];

	public int[] LookupValues = new int[256];

	public byte[] Flags = new byte[256];
}
