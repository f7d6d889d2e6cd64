/*
 * Picks the record to expect from a type code. ReadContainer peeks at the next header and returns
 * a matching ValueStore template, while Dispatch adds the matching child record and throws for any
 * other code.
 */
using System;
using System.IO;

internal class ObjectFactory : CommandBase
{
    public static ValueStore ReadContainer(BinaryReader reader)
    {
        // At the end of the stream there is nothing to peek at, so the sentinel store is returned.
        if (reader.BaseStream.Position == reader.BaseStream.Length)
        {
            return ValueStore.CreateSentinel();
        }
        else
        {
            PackedHeader header;
            header = new PackedHeader();
            header.Read(reader);
            // Stepping back 8 bytes turns the read into a lookahead and leaves the position at the
            // header's start when the header is 8 bytes long.
            reader.BaseStream.Position -= 8;
            Int32 recordType;
            recordType = header.Length();
            switch (recordType)
            {
                case 0xF003:
                    return ResourceRecord2.CreateContainer();
                case 0xF004:
                    return TaggedObjectList.CreateDefault();
                default:
                    return ValueStore.CreateSentinel();
            }
        }
    }

    protected override void Dispatch(Int32 code)
    {
        Int32 recordType;
        recordType = code;
        switch (recordType)
        {
            case 0xF003:
                AddChild(new ResourceRecord2());
                break;
            case 0xF004:
                AddChild(new TaggedObjectList());
                break;
            default:
                throw new Exception("用于字体表的分析的数据为必须为一个SST表");
        }
    }
}
