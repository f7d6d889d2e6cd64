using System.Drawing;

// The record-reader member names the 015/024 callers use (they name this class MetafileReader).
internal partial class MetafileBinaryReader
{
    public void DisposeStreams() { ReleaseResources(); }

    internal int[] ReadInt32Array() { return ReadPrefixedInt32Array(); }

    internal float[] ReadSingleArray() { return ReadPrefixedSingleArray(); }

    internal PointF ReadPointFromInts() { return ReadIntPointF(); }

    internal PointF ReadPointF() { return ReadSinglePointF(); }

    internal SizeF ReadSizeFromInts() { return ReadSizeF(); }

    internal RectangleF ReadRectangleFromInts() { return ReadRectangleFromLTRB(); }

    internal ArgbColor ReadArgbColor() { return ReadBgrColor(); }

    internal PointF[] ReadPointFArray(int count) { return ReadSinglePointArray(count); }

    internal PointF[] ReadPointsInt32() { return ReadPrefixedInt32PointArray(); }

    internal PointF[] ReadPointsInt32(int count) { return ReadInt32PointArray(count); }

    internal PointF[] ReadPointsInt16() { return ReadPrefixedInt16PointArray(); }

    internal PointF[] ReadPointsInt16(int count) { return ReadInt16PointArray(count); }

    internal PointF[][] ReadPointGroupsInt32() { return ReadPointArrayJagged32(); }

    internal PointF[][] ReadPointGroupsInt16() { return ReadPointArrayJagged16(); }
}
