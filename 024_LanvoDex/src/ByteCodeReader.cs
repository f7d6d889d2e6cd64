/*
 * Reads a byte array forward one byte at a time and gathers int and double operands into a list,
 * which EndBlock files under an integer key in Blocks.
 */
using System;
using System.Collections;

internal class ByteCodeReader
{
	private readonly byte[] data;

	private int position;

	private readonly Hashtable blocks = new Hashtable();

	private ArrayList operands = new ArrayList();

	public Hashtable Blocks => blocks;

	public bool AtEnd => position >= data.Length;

	public ByteCodeReader(byte[] data)
	{
		this.data = data;
	}

	public byte ReadByte()
	{
		// Reading past the last byte throws instead of returning a value.
		if (position >= data.Length)
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("㐨捱㜺ᨼ戾ᜀ挂ᨄ⠆㠈砊㈌渎", 14));
		}
		byte[] array = data;
		int num = position++;
		return array[num];
	}

	public void AddInt(int value)
	{
		operands.Add(value);
	}

	public void AddDouble(double value)
	{
		operands.Add(value);
	}

	public void EndBlock(int key)
	{
		// Hashtable.Add throws on a repeated key, so each block key can be used only once.
		blocks.Add(key, operands);
		// The stored list is replaced rather than cleared so that the filed block keeps its
		// operands.
		operands = new ArrayList();
	}
}
