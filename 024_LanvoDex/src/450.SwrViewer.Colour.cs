/*
 * Maps every byte value 0–255 through a piecewise-linear ramp over the sample values. The table is
 * rebuilt on each GetLookupTable call.
 */
using System;

internal class RampLookup : LookupBase
{
	private int sampleCount;

	public byte[] LookupTable;

	public int[] Samples;

	public virtual byte[] GetLookupTable()
	{
		this.BuildTable();
		return this.LookupTable;
	}

	public RampLookup(int[] samples)
	{
		this.Samples = samples;
		this.sampleCount = samples.Length;
	}

	private void BuildTable()
	{
		this.LookupTable = new byte[256];
		for (int i = 0; i < 256; i++)
		{
			// With 3 samples, i=128 gives position 128·2/255 ≈ 1.004, so the entry blends
			// Samples[1] toward Samples[2] by 0.004. Only the low 8 bits are kept.
			float num3 = (float)i * (float)(this.sampleCount - 1) / 255f;
			int num4 = (int)Math.Floor(num3);
			int num5 = ((num4 + 1 <= this.sampleCount - 1) ? (num4 + 1) : (this.sampleCount - 1));
			float num6 = num3 - (float)num4;
			this.LookupTable[i] = (byte)((int)(this.Samples[num4] + num6 * (float)(this.Samples[num5] - this.Samples[num4])) & 0xFF);
		}
	}

}
