/*
 * Holds a record type code and a payload object picked from it, then hands reading and writing to
 * that payload. Setting RecordType to 1–4 creates a new empty payload of the matching type. So
 * RecordType must be set before Read, or nothing is read.
 */
using System.IO;

class RecordContainer : SerializableBase
{
    // Fields
    private ushort recordType;
    private SerializableBase payload;

    // Properties
    internal ushort RecordType
    {
        get { return recordType; }
        set
        {
            recordType = value;
            // Clearing the payload first means any code other than 1–4 leaves it null, and Read
            // and Write then skip it.
            payload = null;
            switch (recordType)
            {
                case 1:
                    payload = new CompositeRecord4();
                    break;
                case 2:
                    payload = new SimplePayload();
                    break;
                case 3:
                    payload = new VersionedPayload();
                    break;
                case 4:
                    payload = new SizedRecord2();
                    break;
            }
        }
    }

    internal SerializableBase Payload
    {
        get { return payload; }
    }

    // Constructors
    public RecordContainer()
    {
    }

    // Methods
    protected override void Read(BinaryReader binaryReader)
    {
        // The type test is false for null, so an unknown record type consumes no bytes.
        if (Payload is SerializableBase)
        {
            Payload.__n5feceb66ffc86f38d952786c(binaryReader);
        }
    }

    protected override void Write27(BinaryWriter binaryWriter)
    {
        if (Payload is SerializableBase)
        {
            Payload.Write(binaryWriter);
        }
    }
}
