/*
 * Builds a 256-entry byte lookup table by linear interpolation between evenly spaced integer
 * stops, rebuilding it on every Buffer read and keeping only the low eight bits of each value.
 */
using System;

internal class ByteRamp : IRawData
{
	private int stopCount;

	public byte[] LookupTable;

	public int[] Stops;

	public virtual byte[] Buffer
	{
		get
		{
			BuildTable();
			return LookupTable;
		}
	}

	public ByteRamp(int[] stops)
	{
		Stops = stops;
		stopCount = stops.Length;
	}

	private void BuildTable()
	{
		LookupTable = new byte[256];
		for (int i = 0; i <= 255; i++)
		{
			// With stops {0,100,255}, i=128 gives position about 1.004, so the value is about 100.
			float position = i * (stopCount - 1) / 255f;
			int lower = (int)Math.Floor((double)position);
			int upper = (lower + 1 > stopCount - 1) ? (stopCount - 1) : (lower + 1);
			float fraction = position - lower;
			LookupTable[i] = (byte)((int)(Stops[lower] + fraction * (Stops[upper] - Stops[lower])) & 0xFF);
		}
	}
}
