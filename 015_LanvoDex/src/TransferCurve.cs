/// <summary>
/// Builds a 256-byte lookup that maps i to Scale*i + Threshold*255 + 0.5, truncated and clamped to
/// 0..255, and rebuilds it on every GetTable call. With Scale 1 and Threshold 0.1 the offset is 26,
/// so 10 maps to 36 and 240 clamps to 255.
/// </summary>
internal class TransferCurve : FunctionBase
{
    public float Threshold;
    public byte[] LookupTable;

    public float Scale;

    public TransferCurve(float scale, float threshold)
    {
        Scale = scale;
        Threshold = threshold;
    }

    public TransferCurve()
    {
    }

    private void BuildTable()
    {
        LookupTable = new byte[256];
        var offset = Threshold * 255f + 0.5f;
        for (var i = 0; i <= 255; i++)
        {
            var value = (int)(Scale * i + offset);
            if (value < 0)
            {
                value = 0;
            }
            else if (value > 255)
            {
                value = 255;
            }

            LookupTable[i] = (byte)(255 & value);
        }
    }

    public virtual byte[] GetTable()
    {
        BuildTable();
        return LookupTable;
    }
}
