/// <summary>
/// Expands a list of control points into a 256-entry byte lookup table by linear interpolation,
/// rebuilding Table on every GetTable call, which also backs IBytesProvider.Bytes.
/// </summary>
internal class CurveTable : IBytesProvider {
    private int pointCount;
    public byte[] Table;
    public int[] Points;

    public CurveTable(int[] points)
    {
        Points = points;
        pointCount = points.Length;
    }

    public virtual byte[] GetTable()
    {
        BuildTable();
        return Table;
    }

    byte[] IBytesProvider.Bytes {
        get { return this.GetTable(); }
    }

    private void BuildTable()
    {
        Table = new byte[256];
        for (int count = 0; count <= 255; ++count)
        {
            // Maps 0..255 onto 0..pointCount-1; with 5 points, count 128 gives num about 2.008, so
            // index1 is 2 with fraction 0.008, and count 255 gives num 4 with index2 clamped to 4.
            // One point makes every entry Points[0]; an empty array throws on the index.
            float num = (float)count * (float)((double)(this.pointCount - 1) / (double)byte.MaxValue);
            int index1 = (int)System.Math.Floor((double)num);
            int index2;
            if (index1 + 1 > this.pointCount - 1)
                index2 = this.pointCount - 1;
            else
                index2 = index1 + 1;
            float fraction = num - index1;
            // Interpolated values are truncated and masked to the low byte, so 300 is stored as
            // 44.
            this.Table[count] = (byte)((int)((float)this.Points[index1] + fraction * (float)(this.Points[index2] - this.Points[index1])) & (int)byte.MaxValue);
        }
    }
}
