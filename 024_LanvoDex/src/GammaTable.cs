/*
 * Maps every input byte 0 to 255 through a curve, scale times (i/255) to the power gamma plus
 * offset, and returns the 256-entry table. The public fields are read on each Bytes call, so
 * changes after construction take effect.
 */
using System;

internal class GammaTable : IByteSource
{
    public float Gamma;
    public byte[] Table;
    public float Scale;
    public float Offset;

    public GammaTable(float scale, float gamma, float offset)
    {
        Scale = scale;
        Gamma = gamma;
        Offset = offset;
    }

    public virtual byte[] Bytes()
    {
        // The table is rebuilt from scratch on each call, replacing any earlier array.
        BuildTable();
        return Table;
    }

    private void BuildTable()
    {
        int num = 0;
        Table = new byte[256];
        for (int i = 0; i <= 255; i++)
        {
            // With Scale 1, Gamma 2 and Offset 0, i = 128 gives 255 × 0.50196² ≈ 64.25, rounded to
            // 64; results are then clamped into 0 to 255.
            num = (int) Math.Round((double) (255.0 * (Scale * Math.Pow((double) (i / 255f), (double) Gamma) + Offset)));
            if (num > 0xff)
            {
                num = 0xff;
            }
            if (num < 0)
            {
                num = 0;
            }
            Table[i] = (byte) (num & 0xff);
        }
    }
}
