/*
 * Reads and writes a glyph record made of components, using big-endian streams. Read2 reads a tag
 * and four header values, then ReadData copies every component's flags, index and arguments into
 * ComponentData without changing them. When the last component's flags ask for it, a
 * length-prefixed Body follows. Write emits the base record, then the copied component bytes, then
 * the optional Body, in the same order as Read2.
 */
using System;
using System.IO;

internal class FlaggedRecord : Record
{
    private const ushort ArgumentsAreWords = 1;
    private const ushort HasScale = 8;
    private const ushort MoreComponents = 32;
    private const ushort HasXAndYScale = 64;
    private const ushort HasTwoByTwo = 128;
    private const ushort HasInstructionsFlag = 256;
    public byte[] Body;
    public byte[] ComponentData;
    public bool IsCompressed;
    public static FlaggedRecord Read2(BigEndianReader3 reader)
    {
        FlaggedRecord result = new FlaggedRecord();
        result.tag = reader.ReadBigEndianInt16();
        // Only a negative tag is handled here; any other value throws.
        if (result.tag < 0)
        {
            result.headA = reader.ReadBigEndianInt16();
            result.headB = reader.ReadBigEndianInt16();
            result.tailB = reader.ReadBigEndianInt16();
            result.tailA = reader.ReadBigEndianInt16();
            // ReadData must run after the four header values, because it consumes the stream
            // directly after them.
            result.ReadData(reader);
        }
        else
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("戨堪瀲憮殴栰栢翴丶", 5));
        }
        if (result.IsCompressed)
        {
            // Body is prefixed with its 16-bit unsigned length, so it can hold at most 65535
            // bytes.
            ushort count = reader.ReadBigEndianUInt16();
            result.Body = reader.ReadBytes(count);
        }
        return result;
    }
    public void ReadData(BigEndianReader3 reader)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            BigEndianWriter2 writer = new BigEndianWriter2(memoryStream);
            ushort flags;
            do
            {
                flags = reader.ReadBigEndianUInt16();
                ushort glyphIndex = reader.ReadBigEndianUInt16();
                // The size of the arguments depends on this component's flags, so each loop pass
                // reads exactly one component and leaves the stream at the next one.
                byte[] arguments = reader.ReadBytes(FlaggedRecord.GetArgumentsSize(flags));
                writer.WriteBigEndianUInt16(flags);
                writer.WriteBigEndianUInt16(glyphIndex);
                writer.WriteBytes(arguments, 0, arguments.Length);
            }
            while (FlaggedRecord.HasMoreComponents(flags));
            // Only the flags of the final component decide whether a Body follows.
            this.IsCompressed = FlaggedRecord.HasInstructions(flags);
            this.ComponentData = memoryStream.ToArray();
        }
    }
    /// <summary>
    /// The output mirrors the read order, with Body written only when IsCompressed is set, so a
    /// read-then-write keeps the component bytes identical.
    /// </summary>
    public override void Write(BigEndianWriter2 writer)
    {
        base.Write(writer);
        writer.WriteBytes(this.ComponentData, 0, this.ComponentData.Length);
        if (this.IsCompressed)
        {
            writer.WriteBigEndianUInt16(this.Body.Length);
            writer.WriteBytes(this.Body, 0, this.Body.Length);
        }
    }
    /// <summary>
    /// The base is 4 bytes when flag 1 is set and 2 otherwise. At most one transform size is added,
    /// with flags 8, 64 and 128 checked in that order. For example, flags 1|8 give 4 + 2 = 6 bytes,
    /// and flags 64|128 give 2 + 4 = 8 bytes, because the 128 check is skipped.
    /// </summary>
    private static int GetArgumentsSize(ushort flags)
    {
        int size;
        if (BitUtilities.AnyBitSet(flags, ArgumentsAreWords))
        {
            size = 4;
        }
        else
        {
            size = 2;
        }
        if (BitUtilities.AnyBitSet(flags, HasScale))
        {
            size += 2;
        }
        else if (BitUtilities.AnyBitSet(flags, HasXAndYScale))
        {
            size += 4;
        }
        else if (BitUtilities.AnyBitSet(flags, HasTwoByTwo))
        {
            size += 8;
        }
        return size;
    }
    private static bool HasMoreComponents(ushort flags)
    {
        return BitUtilities.AnyBitSet(flags, MoreComponents);
    }
    private static bool HasInstructions(ushort flags)
    {
        return BitUtilities.AnyBitSet(flags, HasInstructionsFlag);
    }
}
