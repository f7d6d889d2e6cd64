/*
 * Reads and writes a record made of a tag byte that must be 2, a numeric value, and a
 * PropertyValue payload built from that value. ReadFrom and WriteTo handle the parts in the same
 * order, so a record that is written reads back into the same three parts.
 */
using System;
using System.IO;

internal class SizedValueRecord : RecordBase
{
    private long numericValue;
    private PropertyValue payload;

    [global::System.Runtime.CompilerServices.SpecialName]
    internal long GetNumericValue()
    {
        return numericValue;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal void SetNumericValue(long value)
    {
        numericValue = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal PropertyValue GetPayload()
    {
        return payload;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal void SetPayload(PropertyValue value)
    {
        payload = value;
    }

    public SizedValueRecord()
    {
        payload = new PropertyValue();
    }

    protected override void ReadFrom(BinaryReader reader)
    {
        int key = 17;
        // Any leading byte other than 2 stops the read with an exception, before the value or the
        // payload is read.
        if (2 != reader.ReadByte())
        {
            throw new Exception(global::LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        SetNumericValue(BinaryHelper.fil(reader));
        // The payload is rebuilt from the value just read, replacing the one made in the
        // constructor, and then fills itself from the bytes that follow.
        SetPayload(new PropertyValue(GetNumericValue()));
        GetPayload().__n19581e27de7ced00ff1ce50b(reader);
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        int key = 10;
        // A null payload can only come from calling SetPayload(null), because both the constructor
        // and ReadFrom set one.
        if (GetPayload() == null)
        {
            throw new Exception(global::LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        writer.Write((byte)2);
        BinaryHelper.fik(writer, GetNumericValue());
        GetPayload().__n19581e27de7ced00ff1ce50b(writer);
    }
}
