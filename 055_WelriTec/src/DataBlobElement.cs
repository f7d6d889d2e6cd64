/*
 * Stores a byte payload as a record body made of a fixed 16-byte identifier, a 32-bit length and
 * the payload bytes, written by WriteBody and read back by ReadBody.
 */
using System;
using System.IO;

/// <summary>
/// Blob storing arbitrary data.
/// </summary>
internal class DataBlobElement : BinaryRecord
{
    #region Private fields

    private byte[] payload;
    private readonly static Guid BlobId = new Guid("62e0f74c0a3b234889c445eef5a693d3");

    #endregion

    #region ctor

    /// <summary>
    /// Leaves payload null until ReadBody fills it.
    /// </summary>
    internal DataBlobElement(int id, int length)
        : base(id, length)
    {
    }

    /// <summary>
    /// The base length is the payload size plus 20, for 16 identifier bytes and a 4-byte length
    /// prefix, so a 100-byte array gives 120.
    /// </summary>
    internal DataBlobElement(int id, byte[] data)
        : base(id, data.Length + 20)
    {
        payload = data;
    }

    #endregion

    #region Overrides

    internal override void ReadBody(BinaryReader reader)
    {
        Guid storedId = new Guid(reader.ReadBytes(16));
        int length = reader.ReadInt32();
        payload = reader.ReadBytes(length);
    }

    internal override void WriteBody(BinaryWriter writer)
    {
        writer.Write(BlobId.ToByteArray());
        writer.Write(payload.Length);
        writer.Write(payload);
    }

    #endregion

    #region Properties

    internal byte[] Payload
    {
        get { return payload; }
    }

    #endregion
}
