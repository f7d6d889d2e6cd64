/*
 * Expands a list of control values into a 256-entry byte table by linear interpolation; GetTable
 * rebuilds Lookup on every call.
 */
using System;


internal class GradientTable : FunctionBase
{
    private int count;
    public byte[] Lookup;
    public int[] ControlPoints;

    public GradientTable(int[] controlPoints)
    {
        ControlPoints = controlPoints;
        count = controlPoints.Length;
    }

    private void BuildTable()
    {
        Lookup = new byte[256];

        for (int i = 0; i < 256; i = i + 1)
        {
            // With three control points, i = 128 gives index 256 / 255 ≈ 1.004, so the entry lies
            // just past ControlPoints[1] toward ControlPoints[2].
            float index = i * (count - 1) / 255f;
            int indexFloor = (int)Math.Floor(index);
            int indexCeil;

            if (indexFloor + 1 <= count - 1)
                indexCeil = indexFloor + 1;
            else
                indexCeil = count - 1;

            float indexFrac = index - indexFloor;
            // Masking with 0xff keeps the low eight bits, so values outside 0–255 wrap.
            Lookup[i] = (byte)((int)(ControlPoints[indexFloor] + indexFrac * (ControlPoints[indexCeil] - ControlPoints[indexFloor])) & 0xff);
        }
    }

    public virtual byte[] GetTable()
    {
        this.BuildTable();
        return Lookup;
    }
}
