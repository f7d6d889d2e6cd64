/*
 * Builds a 256-entry byte lookup table that maps each level i to round(255 * (scale *
 * (i/255)^gamma + offset)), clamped to 0..255.
 */
using System;

internal class GammaTransferCurve : TransferFunctionBase
{
    public float gamma;
    public byte[] table;
    public float scale;
    public float offset;

    public GammaTransferCurve(float A_0, float A_1, float A_2)
    {
        this.scale = A_0;
        this.gamma = A_1;
        this.offset = A_2;
    }

    /// <summary>
    /// Rebuilds a new table on every call.
    /// </summary>
    public virtual byte[] GetTable()
    {
        this.BuildTable();
        return this.table;
    }

    private void BuildTable()
    {
        this.table = new byte[0x100];
        for (int i = 0; i <= 0xff; i++)
        {
            // For example, with scale 1, gamma 2 and offset 0, i = 128 gives 255 * 0.252 ≈ 64.25,
            // which rounds to 64.
            int value = (int) Math.Round((double) (255.0 * (((this.scale * Math.Pow((double) (((float) i) / 255f), (double) this.gamma)) + this.offset))));
            if (value > 0xff)
            {
                value = 0xff;
            }
            else if (value < 0)
            {
                value = 0;
            }
            this.table[i] = (byte) (value & 0xff);
        }
    }
}
