/*
 * Builds a fixed expected header and checks incoming streams against it; each CreateHeader call
 * returns a new BinaryRecord, so ReadHeader and CreateEntry never share one instance.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class HeaderRecord : ElementFactoryBase2
{
    public static BinaryRecord CreateHeader()
    {
        BinaryRecord header = new BinaryRecord();
        header.vll(15);
        header.vlj((short)0);
        header.vlj(61443);
        return header;
    }

    protected override void ReadHeader(BinaryReader reader)
    {
        // Throws as soon as BinaryRecord.vli reports that the reader does not match the expected
        // header.
        if (!BinaryRecord.vli(HeaderRecord.CreateHeader(), reader))
        {
            throw new Exception(PdfNamedAction.b("", 9));
        }
    }
    protected override PreambleRecord CreateEntry()
    {
        return HeaderRecord.CreateHeader().vlj();
    }

    protected override RecordBase CreateBlock()
    {
        return new EmptyRecord();
    }
}
