using System.IO;
using WelriTec.Documents.Converters.BinaryDoc.Shapes;

/// <summary>
/// Keeps a record's payload as an opaque byte array: Read takes Size() bytes and Write emits them
/// unchanged, without interpreting them.
/// </summary>
internal class RawBytesRecord : SizedRecord
{
    #region Constructors
    internal RawBytesRecord(int sprmId, int opType)
        : base(sprmId, opType)
    {
    }

    internal RawBytesRecord(int sprmId, byte[] data)
        : base(sprmId, data.Length)
    {
        this.data = data;
    }
    #endregion

    internal override void Read(BinaryReader reader)
    {
        // ReadBytes returns fewer bytes at end of stream, so data can be shorter than Size().
        data = reader.ReadBytes(Size());
    }

    internal override void Write(BinaryWriter writer)
    {
        writer.Write(data);
    }

    #region Properties
    internal byte[] Data
    {
        get
        {
            return data;
        }
    }
    #endregion

    #region Fields
    private byte[] data;
    #endregion
}
