using System;
using System.IO;

/// <summary>
/// The base class for binary records that consist of a header and a body.
/// </summary>
internal abstract class SerializableRecord
{
    #region fields
    private RecordHeader3 header;
    #endregion

    #region properties
    /// <summary>
    /// Get the record header.
    /// </summary>
    internal RecordHeader3 GetHeader()
    {
        return header;
    }
    private byte[] body;
    #endregion

    #region others
    internal static bool SkipPayload = false;

    public override string ToString()
    {
        return string.Format("{0} [Header:{1} Body:{2}]", GetType().Name, header.ToString(), ArrayComparer.ddi(body));
    }

    /// <summary>
    /// Reads the record body.
    /// </summary>
    /// <param name="reader">Stream reader.</param>
    protected abstract void ReadFields(BinaryReader reader);

    /// <summary>
    /// Initialize a new instance of SerializableRecord.
    /// </summary>
    internal SerializableRecord()
    {
        header = new RecordHeader3();
    }

    /// <summary>
    /// Initializes a new instance of SerializableRecord with specified type and recordId.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="recordId">RecordId.</param>
    internal SerializableRecord(ElementKind2 type, int recordId)
        : this()
    {
        header.thb(type);
        header.thd(recordId);
    }

    /// <summary>
    /// Reads record.
    /// </summary>
    /// <param name="reader">Stream reader.</param>
    internal void Read(BinaryReader reader)
    {
        ReadRecord(new RecordHeader3(reader), reader);
    }

    internal void ReadRecord(RecordHeader3 header, BinaryReader reader)
    {
        this.header = header;
        int pos = (int)reader.BaseStream.Position;
        ReadFields(reader);
        if (SerializableRecord.SkipPayload)
        {
            reader.BaseStream.Position = pos;
            body = reader.ReadBytes(this.header.thb());
        }
    }

    /// <summary>
    /// Save object into Stream.
    /// </summary>
    /// <param name="writer">Writer of the saved object stream.</param>
    internal int Write(BinaryWriter writer)
    {
        int sizePos = (int)writer.BaseStream.Position;
        GetHeader().thb(writer); // Save default header for future update.
        int bodyStart = (int)writer.BaseStream.Position;
        WriteFields(writer); // Save record body.
        int bodyEnd = (int)writer.BaseStream.Position;
        GetHeader().thb(bodyEnd - bodyStart);
        writer.BaseStream.Seek(sizePos, SeekOrigin.Begin);
        GetHeader().thb(writer); // Update size in record header.

        writer.BaseStream.Seek(bodyEnd, SeekOrigin.Begin);
        return bodyEnd - sizePos;
    }

    /// <summary>
    /// Save record body into stream.
    /// </summary>
    /// <param name="stream">Stream to save.</param>
    protected abstract void WriteFields(BinaryWriter stream);
    #endregion
}
