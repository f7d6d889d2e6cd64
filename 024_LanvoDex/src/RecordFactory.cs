/*
 * Picks a record type from the header at the current stream position without consuming it, and
 * builds the matching record instance for a kind code.
 */
using System;
using System.IO;

internal class RecordFactory : ReaderBase
{
    public static ByteBlock2 ReadRecord(BinaryReader reader)
    {
        // The loop body always returns, so at most one header is examined; an empty or fully read
        // stream gives the ByteBlock2 result.
        while (reader.BaseStream.Position != reader.BaseStream.Length)
        {
            RecordHeader2 recordHeader = new RecordHeader2();
            recordHeader.Load(reader);
            // Moves back 8 bytes so that whoever reads next starts where this header began.
            reader.BaseStream.Position -= 8L;
            int num = recordHeader.Offset();
            // Only 61443 and 61444 map to specific types; any other value falls back to
            // ByteBlock2.
            switch (num)
            {
                case 61443:
                    return ItemCollection2.Identifier();
                case 61444:
                    return EmptyRecord.Identifier();
                default:
                    return ByteBlock2.Identifier();
            }
        }
        return ByteBlock2.Identifier();
    }

    protected override void Configure(int kind)
    {
        int num = kind;
        switch (num)
        {
            case 61443:
                SetRecord(new ItemCollection2());
                break;
            case 61444:
                SetRecord(new EmptyRecord());
                break;
            default:
                throw new Exception(LanvoDex.Actions.PdfNamedAction.b("ྌ\u0f99ནྊཱགཟ\u0f9cཱྀ༭ས྘ླྀ\u0f8c", 17));
        }
    }
}
