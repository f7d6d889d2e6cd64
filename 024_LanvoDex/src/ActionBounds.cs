/*
 * Stores four 32-bit edge values and serializes them through the RecordBase Read and Write
 * overrides as 16 bytes. The byte order is right, top, left, bottom, which is not the order the
 * properties are declared in.
 */
using System.IO;

internal class ActionBounds : RecordBase
{
    #region 属性

    internal int Bottom
    {
        get { return this.bottom; }
        set { this.bottom = value; }
    }

    internal int Right
    {
        get { return this.right; }
        set { this.right = value; }
    }

    internal int Left
    {
        get { return this.left; }
        set { this.left = value; }
    }

    internal int Top
    {
        get { return this.top; }
        set { this.top = value; }
    }
    #endregion

    #region 函数
    /// <summary>
    /// The order of these reads sets the layout of the record, and Write must use the same order.
    /// If only one of the two changes, the edges are silently swapped on a round trip.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader)
    {
        this.Right = reader.ReadInt32();
        this.Top = reader.ReadInt32();
        this.Left = reader.ReadInt32();
        this.Bottom = reader.ReadInt32();
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        writer.Write(this.Right);
        writer.Write(this.Top);
        writer.Write(this.Left);
        writer.Write(this.Bottom);
    }
    #endregion

    #region 字段

    private int bottom;

    private int right;

    private int left;

    private int top;

    #endregion 字段
    public ActionBounds()
    {
    }
}
