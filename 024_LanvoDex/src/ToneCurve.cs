/*
 * Builds a 256-byte lookup table by linearly interpolating the control points, rebuilding it on
 * every Bytes call.
 */
using System;
internal class ToneCurve : IByteSource {
    private int pointCount;
    public byte[] Table;
    public int[] Points;
    public virtual byte[] Bytes() {
        BuildTable();
        return Table;
    }
    public ToneCurve(int[] points) {
        Points = points;
        pointCount = points.Length;
    }
    private void BuildTable()
    {
        Table=new byte[256];
        for(int index=0; index <= 255; index++) {
            // With 5 points, index 128 maps to about 2.008, so lower is 2.
            float position=((float)index)*((float)(pointCount - 1))/255f;
            int lower=(int)Math.Floor((double)position);
            int next;
            // Clamps next at index 255, where position lands exactly on the last point.
            if(lower + 1 > pointCount - 1) {
                next=pointCount - 1;
            }else {
                next=lower + 1;
            }
            int upper=next;
            float fraction=position - (float)lower;
            // Values outside 0..255 wrap through the mask rather than clamp.
            Table[index]=(byte)(((int)(Points[lower] + fraction*((float)Points[upper] - (float)Points[lower])))&0xFF);
        }
    }
}
