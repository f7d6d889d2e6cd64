/*
 * Holds a cell's six border records in one fixed array, reachable by index or by named properties.
 * It builds them either as defaults or from 4-byte slices of a byte block taken from a ByteReader.
 */
using System;

[CLSCompliant(false)]
internal class CellBorders
{
	/// <summary>
	/// Slot order: 0 top, 1 left, 2 bottom, 3 right, 4 diagonal down, 5 diagonal up.
	/// </summary>
	private BorderRecord[] borders = new BorderRecord[6];

	internal BorderRecord this[int index]
	{
		get { return borders[index]; }
		set { borders[index] = value; }
	}

	internal BorderRecord Left
	{
		get { return borders[1]; }
		set { borders[1] = value; }
	}

	internal BorderRecord Right
	{
		get { return borders[3]; }
		set { borders[3] = value; }
	}

	internal BorderRecord Top
	{
		get { return borders[0]; }
		set { borders[0] = value; }
	}

	internal BorderRecord Bottom
	{
		get { return borders[2]; }
		set { borders[2] = value; }
	}

	internal BorderRecord DiagonalDown
	{
		get { return borders[4]; }
		set { borders[4] = value; }
	}

	internal BorderRecord DiagonalUp
	{
		get { return borders[5]; }
		set { borders[5] = value; }
	}


	internal CellBorders()
	{
		Initialize();
	}

	internal CellBorders(ByteReader br)
	{
		int i;
		byte[] array;
		if (br != null)
		{
			array = br.GetBytes(54789);
			i = 0;
		}
		else
		{
			Initialize();
			return;
		}
		while (i < borders.Length)
		{
			// When the reader returns no block, a new 24-byte buffer is used, which is enough for
			// the 6 slots of 4 bytes each.
			if (array == null)
			{
				array = new byte[24];
			}
			// Slot i reads from byte offset i*4, so the last border (i=5) starts at byte 20.
			borders[i] = new BorderRecord(array, i * 4);
			i++;
		}
	}

	private void Initialize()
	{
		int i = 0;
		while (i < 6)
		{
			borders[i] = new BorderRecord();
			i++;
		}
	}
}
