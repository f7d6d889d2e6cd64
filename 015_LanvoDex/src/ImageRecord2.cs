/*
 * Parses a record whose status value must be negative, followed by a chain of components. Each
 * component is a flags word, an index word and an argument block whose size the flags set, and the
 * chain continues while a component reports MoreComponents. ReadExtra re-encodes the components
 * into Body through an OutputWriter. The last component's HasInstructions flag decides whether a
 * length-prefixed Header follows. Write emits the base fields, then Body, then Header with its
 * length, so Body must be filled before Write runs.
 */
using System;
using System.IO;

class ImageRecord2 : Packet
{
    /// <summary>
    /// Flag values checked in each component's flags word; they fix the argument size and whether
    /// the chain and the header continue.
    /// </summary>
    private const ushort ArgumentsAreWords = 1;
    private const ushort HasScale = 8;
    private const ushort MoreComponents = 32;
    private const ushort HasXYScale = 64;
    private const ushort HasTwoByTwo = 128;
    private const ushort HasInstructions = 256;
    public byte[] Header;
    public byte[] Body;
    public bool HasHeader;

    public static ImageRecord2 Read(DataReader reader)
    {
        ImageRecord2 record = new ImageRecord2();
        // A status of zero or more throws InvalidOperationException before any further field is
        // read.
        record.status = reader.yjm();
        if (record.status >= 0)
            throw new InvalidOperationException();
        record.offset = reader.yjm();
        record.mode = reader.yjm();
        record.level = reader.yjm();
        record.extra = reader.yjm();
        record.ReadExtra(reader);
        // HasHeader is set by ReadExtra, so the header can only be read after the whole component
        // chain.
        if (record.HasHeader)
        {
            ushort length = reader.yjn();
            record.Header = reader.yjo((int)length);
        }
        return record;
    }

    public void ReadExtra(DataReader reader)
    {
        ushort flags;
        MemoryStream stream = new MemoryStream();
        try
        {
            OutputWriter writer = new OutputWriter(stream);
            do
            {
                flags = reader.yjn();
                ushort index = reader.yjn();
                byte[] arguments = reader.yjo(GetArgumentsSize(flags));
                writer.yjg((int)flags);
                writer.yjg((int)index);
                writer.yjd(arguments, 0, arguments.Length);
            }
            while (HasMoreComponents(flags));
            // flags still holds the last loop value here, so only the final component's flags
            // decide HasHeader.
            HasHeader = HasInstructionsFlag(flags);
            Body = stream.ToArray();
        }
        finally
        {
            if (stream != null)
                ((IDisposable)stream).Dispose();
        }
    }

    public override void Write(OutputWriter writer)
    {
        base.WriteTo(writer);
        writer.yjd(Body, 0, Body.Length);
        if (HasHeader)
        {
            writer.yjg(Header.Length);
            writer.yjd(Header, 0, Header.Length);
        }
    }

    private static int GetArgumentsSize(ushort flags)
    {
        int size;
        // When yjb reports ArgumentsAreWords and HasXYScale, size is 4 + 4 = 8. The scale checks
        // run in the order HasScale, HasXYScale, HasTwoByTwo, and only the first match adds to the
        // size.
        if (EndianConverter.yjb(flags, ArgumentsAreWords))
            size = 4;
        else
            size = 2;
        if (EndianConverter.yjb(flags, HasScale))
            size += 2;
        else if (EndianConverter.yjb(flags, HasXYScale))
            size += 4;
        else if (EndianConverter.yjb(flags, HasTwoByTwo))
            size += 8;
        return size;
    }

    private static bool HasMoreComponents(ushort flags)
    {
        return EndianConverter.yjb(flags, MoreComponents);
    }

    private static bool HasInstructionsFlag(ushort flags)
    {
        return EndianConverter.yjb(flags, HasInstructions);
    }
}
