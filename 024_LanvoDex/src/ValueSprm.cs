/*
 * Reads and writes a property value framed by a type byte of 2 and a 64-bit sequence number, and
 * hands the rest of the stream to PropertyValue. Deserialize builds a fresh PropertyValue from the
 * sequence before reading it.
 */
using System;
using System.IO;
using LanvoDex.Actions;

/// <summary>
/// A property value preceded by a type byte and a sequence number.
/// </summary>
internal class ValueSprm : RecordBase
{
    #region Private Fields
    long sequenceNumber;
    PropertyValue payload;
    #endregion Private Fields

    #region Public Properties
    internal long Sequence
    {
        get { return sequenceNumber; }
        set { sequenceNumber = value; }
    }

    internal PropertyValue Payload
    {
        get { return payload; }
        set { payload = value; }
    }
    #endregion Public Properties

    public ValueSprm()
    {
        payload = new PropertyValue();
    }

    protected override void Deserialize(System.IO.BinaryReader reader)
    {
        // Any type byte other than 2 stops the read with an exception before the sequence number
        // is consumed.
        if (reader.ReadByte() != 2)
        {
            throw new Exception(PdfNamedAction.b("", 16));
        }
        Sequence = BinaryIO.ReadInt64(reader);
        // The payload is recreated with the sequence just read, which replaces the one made by the
        // constructor.
        Payload = new PropertyValue(Sequence);
        Payload.Read(reader);
    }

    protected override void Serialize(System.IO.BinaryWriter writer)
    {
        if (Payload == null)
        {
            // A null payload throws before anything is written, so no header is written without
            // its payload.
            throw new Exception(PdfNamedAction.b("", 17));
        }
        writer.Write((byte)2);
        BinaryIO.WriteInt64(writer, Sequence);
        Payload.Write(writer);
    }
}
