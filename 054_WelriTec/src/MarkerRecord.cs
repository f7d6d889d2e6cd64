/*
 * Keeps a record's payload as raw bytes, filled by reading Size() bytes from a stream and written
 * back unchanged.
 */
using System.IO;

internal class MarkerRecord : SizedRecord
{
    private byte[] data;

    /// <summary>
    /// Leaves data null until Read fills it.
    /// </summary>
    internal MarkerRecord(int A_0, int A_1) :
        base(A_0, A_1)
    {
    }

    internal MarkerRecord(int A_0, byte[] A_1) :
        base(A_0, A_1.Length)
    {
        data = A_1;
    }

    internal override void Read(BinaryReader A_0)
    {
        // ReadBytes returns a shorter array if the stream ends early.
        data = A_0.ReadBytes(Size());
    }

    internal override void Write(BinaryWriter A_0)
    {
        A_0.Write(data);
    }

    internal byte[] Data
    {
        get
        {
            return data;
        }
    }
}
