/*
 * Holds four integer edges and stores them as four 32-bit integers, 16 bytes in all.
 */
using System.IO;
using LanvoDex.Actions;

internal class QuadIntRecord : BinaryRecord
{
    private int left;
    private int top;
    private int right;
    private int bottom;

    internal int GetLeft()
    {
        return this.left;
    }

    internal void SetLeft(int value)
    {
        this.left = value;
    }

    internal int GetTop()
    {
        return this.top;
    }

    internal void SetTop(int value)
    {
        this.top = value;
    }

    internal int GetRight()
    {
        return this.right;
    }

    internal void SetRight(int value)
    {
        this.right = value;
    }

    internal int GetBottom()
    {
        return this.bottom;
    }

    internal void SetBottom(int value)
    {
        this.bottom = value;
    }

    protected override void ReadFields(BinaryReader reader)
    {
        // The stream order is top, bottom, right, left, not the order the fields are declared;
        // WriteFields uses the same order, and changing one without the other swaps edges on a
        // round trip.
        this.SetTop(reader.ReadInt32());
        this.SetBottom(reader.ReadInt32());
        this.SetRight(reader.ReadInt32());
        this.SetLeft(reader.ReadInt32());
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        writer.Write(this.GetTop());
        writer.Write(this.GetBottom());
        writer.Write(this.GetRight());
        writer.Write(this.GetLeft());
    }
}
