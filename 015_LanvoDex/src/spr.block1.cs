/*
 * Abstract reader holding a base stream, its data as byte blocks, and a block count.
 */
using System.IO;

internal abstract class BlockStream
{
    public Stream BaseStream;
    public byte[][] Blocks;
    public int BlockCount;
    public abstract void ReadData();
    public abstract void ReadData(int count);
    public abstract void Close();
}
