/*
 * Reads and writes a byte layout with four parts in a fixed order: a length-prefixed primary
 * payload, a header block, an integer record count, and every byte left in the stream as trailing
 * data. Load fills the fields in that order and Save writes them back in the same order, so a
 * loaded instance written unchanged gives back the same layout. Both integer values go through
 * cryptoHelper.mca: the read overload takes a 4-byte array and the write overload takes the value.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Spire.CompoundFile.Doc;

[CLSCompliant(false)]
internal class BinaryPayload2
{
    private byte[] primaryPayload;
    private byte[] trailingData;
    private int recordCount;

    internal byte[] PrimaryPayload
    {
        get
        {
            return primaryPayload;
        }
        set
        {
            primaryPayload = value;
        }
    }

    internal byte[] HeaderBytes
    {
        get
        {
            return headerBytes;
        }
        set
        {
            headerBytes = value;
        }
    }

    internal byte[] TrailingData
    {
        get
        {
            return trailingData;
        }
        set
        {
            trailingData = value;
        }
    }

    internal int RecordCount
    {
        get
        {
            return recordCount;
        }
        set
        {
            recordCount = value;
        }
    }

    /// <summary>
    /// Starts as 16 zero bytes, so an instance whose header is never set writes a zeroed 16-byte
    /// block.
    /// </summary>
    private byte[] headerBytes = new byte[0x10];

    private CryptoHelper cryptoHelper = new CryptoHelper();

    internal BinaryPayload2()
    {
    }

    internal BinaryPayload2(Stream s)
    {
        Load(s);
    }

    internal void Load(Stream s)
    {
        if (s == null)
        {
            throw new ArgumentNullException(ClipboardData.b("\uea89\ue489\uef8b\ub82d\uf7df\ue531\uf231\ue7fb\uee43", 10));
        }

        byte[] b = new byte[4];
        int i = cryptoHelper.mca(s, b);
        // The length must fit in what is left of the stream, so a negative value or one larger
        // than the unread bytes throws before any array is made. Stream.Length and Position
        // require a seekable stream.
        if (i < 0 || i > s.Length - s.Position)
        {
            throw new InvalidDataException();
        }
        primaryPayload = new byte[i];
        s.Read(primaryPayload, 0, i);

        // The request is the header array's current length, which is 16 unless HeaderBytes was
        // replaced.
        s.Read(headerBytes, 0, headerBytes.Length);

        recordCount = cryptoHelper.mca(s, b);
        // Everything after the record count, up to the end of the stream, becomes trailingData;
        // with nothing left it is a zero-length array.
        int length = (int)(s.Length - s.Position);
        trailingData = new byte[length];
        s.Read(trailingData, 0, length);
    }

    /// <summary>
    /// Save reads primaryPayload.Length and trailingData.Length, so an instance from the
    /// parameterless constructor must have both set before Save is called.
    /// </summary>
    internal void Save(Stream s)
    {
        cryptoHelper.mca(s, primaryPayload.Length);
        s.Write(primaryPayload, 0, primaryPayload.Length);
        s.Write(headerBytes, 0, headerBytes.Length);

        cryptoHelper.mca(s, recordCount);
        int length = trailingData.Length;
        s.Write(trailingData, 0, length);
    }
}
