/*
 * Turns control points into a 256-entry byte lookup table by linear interpolation, with the points
 * spread evenly over inputs 0 to 255. GetTable rebuilds the table on every call.
 */
using System;

internal class ToneCurveTable : FunctionBase
{
	public virtual byte[] GetTable()
	{
		this.BuildTable();
		return this.table;
	}

	public ToneCurveTable(int[] points)
	{
		this.points = points;
		this.count = points.Length;
	}

	private void BuildTable()
	{
		this.table = new byte[256];
		for (int i = 0; i <= 255; i++)
		{
			// With 5 points and i = 128, num = 512 / 255 ≈ 2.008, which blends points[2] toward
			// points[3] by 0.008. An empty array throws at i = 0.
			float num = (float)(i * (this.count - 1)) / 255f;
			int num2 = (int)Math.Floor((double)num);
			bool flag = num2 + 1 > this.count - 1;
			int num3;
			if (flag)
			{
				num3 = this.count - 1;
			}
			else
			{
				num3 = num2 + 1;
			}
			int num4 = num3;
			float num5 = num - (float)num2;
			// The & 255 keeps only the low 8 bits, so point values outside 0 to 255 wrap around.
			this.table[i] = (byte)((int)((float)this.points[num2] + num5 * (float)(this.points[num4] - this.points[num2])) & 255);
		}
	}

	private int count;

	public byte[] table;

	public int[] points;
}
