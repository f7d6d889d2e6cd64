/*
 * Serializes a presence flag byte followed by an optional SignedRecord, which is read only when
 * its signature comes next in the stream.
 */
using System.IO;

internal class FlaggedRecord2 : SerializableBase
{
    #region Variables

    #region private
    private bool isPresent;
    private SignedRecord payload;
    #endregion
    #endregion

    #region Properties
    internal bool IsPresent
    {
        get
        {
            return isPresent;
        }
        set
        {
            isPresent = value;
        }
    }

    internal SignedRecord Payload
    {
        get
        {
            return payload;
        }
        set
        {
            payload = value;
        }
    }
    #endregion

    protected override void SerializeBody(BinaryReader reader)
    {
        // Only the byte value 1 means true; any other value reads as false.
        IsPresent = reader.ReadByte() == 1 ? true : false;

        if (ValueStore.ReadAndMatch(SignedRecord.CreateSignature(), reader))
        {
            Payload = new SignedRecord();
            Payload.Read(reader);
        }
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        writer.Write((byte)(IsPresent ? 1 : 0));
        // A null Payload writes nothing, which matches the read path, where an absent signature
        // leaves Payload unset.
        if (Payload != null)
        {
            Payload.Write(writer);
        }
    }
}
