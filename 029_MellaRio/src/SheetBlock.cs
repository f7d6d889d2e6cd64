/*
 * Keeps a block's row and column bounds, two offsets, an eight-byte reserved area and a sheet
 * name, and ParseBlock fills them from a provider. ParseBlock reads a leading size and checks it
 * against the remaining length. It then reads six 32-bit values and the reserved bytes, jumps past
 * the sized region, and reads two equal-length byte arrays guarded by a second size check.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
internal class SheetBlock
{
    private uint rowStart;
    private uint rowEnd;
    private uint colStart;
    private uint colEnd;
    private uint offsetX;
    private uint offsetY;
    private string sheetName;
    private byte[] firstBlock;
    private byte[] secondBlock;
    private byte[] trailer;
    private byte[] reserved = new byte[8];
    public SheetBlock()
    {
    }

    public uint RowStart
    {
        get { return rowStart; }
        set { rowStart = value; }
    }

    public uint RowEnd
    {
        get { return rowEnd; }
        set { rowEnd = value; }
    }

    public uint ColStart
    {
        get { return colStart; }
        set { colStart = value; }
    }

    public uint ColEnd
    {
        get { return colEnd; }
        set { colEnd = value; }
    }

    public uint OffsetX
    {
        get { return offsetX; }
        set { offsetX = value; }
    }

    public uint OffsetY
    {
        get { return offsetY; }
        set { offsetY = value; }
    }

    public byte[] Reserved => reserved;

    public string SheetName
    {
        get { return sheetName; }
        set { sheetName = value; }
    }

    public byte[] Trailer => trailer;

    public int ParseBlock(DataProvider provider, int offset, int length)
    {
        if (provider == null)
        {
            throw new ArgumentNullException("");
        }
        // Widened to long so that offset plus length cannot overflow int in the bound checks.
        long end = (long)offset + length;
        rowStart = provider.ReadUInt32(offset);
        offset += 4;
        uint size = provider.ReadUInt32(offset);
        // Four is added because start points at the size field itself; with offset 0, length 100
        // and a stored 40, size becomes 44, start is 4, and 44 against 96 passes.
        size += 4;
        int start = offset;
        if ((long)size > end - start)
        {
            throw new ArgumentOutOfRangeException("length");
        }
        rowStart = provider.ReadUInt32(offset);
        offset += 4;
        rowEnd = provider.ReadUInt32(offset);
        offset += 4;
        colStart = provider.ReadUInt32(offset);
        offset += 4;
        colEnd = provider.ReadUInt32(offset);
        offset += 4;
        offsetX = provider.ReadUInt32(offset);
        offset += 4;
        offsetY = provider.ReadUInt32(offset);
        offset += 4;
        offset = provider.ReadArray(offset, reserved);
        // Jumping to start plus size skips whatever the sized region holds beyond the reserved
        // bytes; in the example, offset becomes 48.
        offset = start + (int)size;
        size = provider.ReadUInt32(offset);
        size += 4;
        // Both arrays take size bytes each, hence the doubled check; a stored 10 gives 14, needing
        // 28 of the 52 bytes left.
        if ((long)size * 2 > end - offset)
        {
            throw new ArgumentOutOfRangeException("length");
        }
        firstBlock = new byte[(long)size];
        secondBlock = new byte[(long)size];
        offset = provider.ReadArray(offset, firstBlock);
        offset = provider.ReadArray(offset, secondBlock);
        size = provider.ReadUInt32(offset);
        size += 4;
        throw new NotSupportedException("");
    }
}
