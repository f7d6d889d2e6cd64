/*
 * Parses a binary record made of 32-bit offsets followed by 6-byte entries, from either a byte
 * array or a stream, and reports the size those parts occupy. Both ReadBytes overloads take the
 * entry count n from the record size as (size - 4) / 10. The record then holds n + 1 offsets of 4
 * bytes and n entries of 6 bytes. A zero size sets both arrays to null. ComputeSize adds the two
 * parts back up, and the getters hand out the field arrays themselves rather than copies.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class ExtentIndex : BinaryIoHelper
{
    private uint[] rgOffsets;
    private ExtentEntry[] rgFFEC;

    internal ExtentIndex()
        : base()
    {
    }
    internal ExtentIndex(byte[] remainingBytes)
        : base(remainingBytes)
    {
    }
    internal ExtentIndex(byte[] remainingBytes, int pos)
        : base(remainingBytes, pos)
    {
    }
    internal ExtentIndex(byte[] remainingBytes, int pos, int readMaxFontCount)
        : base(remainingBytes, pos, readMaxFontCount)
    {
    }
    internal ExtentIndex(Stream dataStream, int recordSize)
        : base(dataStream, recordSize)
    {
    }
    #region Properties
    internal uint[] GetOffsets()
    {
        return rgOffsets;
    }
    internal ExtentEntry[] GetExtents()
    {
        return rgFFEC;
    }
    #endregion
    #region Overriden methods
    /// <summary>
    /// Populates this record properties from byte array
    /// </summary>
    /// <param name="data">The byte array to read data from</param>
    /// <param name="pos">Position to read from</param>
    /// <param name="recordSize">Size of the record</param>
    internal override void ReadBytes(byte[] data, int pos, int recordSize)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        if ((pos > data.Length - 1) || (pos < 0))
        {
            throw new ArgumentOutOfRangeException("pos", "Parameter name: pos");
        }
        if ((recordSize < 0) || (recordSize + pos) > data.Length)
        {
            throw new ArgumentOutOfRangeException("recordSize");
        }

        if (recordSize != 0)
        {
            // Worked example: a recordSize of 34 gives (34 - 4) / 10 = 3 entries and 4 offsets,
            // that is 16 + 18 = 34 bytes. Any remainder beyond 4 + 10n is ignored by the integer
            // division.
            int count = (recordSize - 4) / 10;
            rgOffsets = new uint[count + 1];
            rgFFEC = new ExtentEntry[count];
            // Copying all offsets to the field
            int len = (count + 1) * 4;
            // Buffer.BlockCopy copies raw bytes into the uint array, so each offset is read in the
            // platform's byte order.
            Buffer.BlockCopy(data, pos, rgOffsets, 0, len);
            pos += len;

            // Read all entries
            for (count = 0; count < rgFFEC.Length; count++)
            {
                // Entries are laid out back to back at a fixed stride of 6 bytes, so pos advances
                // by 6 after each one regardless of what ExtentEntry reads.
                rgFFEC[count] = new ExtentEntry(data, pos);
                pos += 6;
            }
        }
        else
        {
            // An empty record has no offsets and no entries, so ComputeSize returns 0 for it.
            this.rgFFEC = null;
            this.rgOffsets = null;
        }
    }


    /// <summary>
    /// Populates this record properties from a stream
    /// </summary>
    /// <param name="dataStream">Stream of bytes to read data from</param>
    /// <param name="recordSize">Size of the record</param>
    internal override void ReadBytes(Stream dataStream, int recordSize)
    {
        if (dataStream == null)
        {
            throw new ArgumentNullException("dataStream");
        }

        if ((recordSize < 0))
        {
            throw new ArgumentOutOfRangeException("recordSize");
        }

        // Remaining length can only be checked on a seekable stream. For other streams a short
        // record surfaces later as an EndOfStreamException from ReadExactly.
        if (dataStream.CanSeek && recordSize > dataStream.Length - dataStream.Position)
        {
            throw new ArgumentOutOfRangeException("recordSize");
        }

        if (recordSize != 0)
        {
            int count = (recordSize - 4) / 10;
            this.rgOffsets = new uint[count + 1];
            this.rgFFEC = new ExtentEntry[count];
            // From here count holds the byte length of the offsets block rather than the entry
            // count.
            count = (count + 1) * 4;
            byte[] data = new byte[count];
            ReadExactly(dataStream, data, count);
            Buffer.BlockCopy(data, 0, this.rgOffsets, 0, count);
            // The offsets buffer is reused for the entries. It is only too small when there is a
            // single 4-byte offset, so it grows to 6 bytes only then. A larger buffer is read into
            // its first 6 bytes.
            if (count < 6)
            {
                data = new byte[6];
            }
            for (int i = 0; i < rgFFEC.Length; i++)
            {
                ReadExactly(dataStream, data, 6);
                this.rgFFEC[i] = new ExtentEntry(data, 0, 6);
            }
        }
        else
        {
            this.rgFFEC = null;
            this.rgOffsets = null;
        }
    }

    /// <summary>
    /// Stream.Read may return fewer bytes than requested, so this loops until count bytes are
    /// filled. A return of 0 means the stream ended early.
    /// </summary>
    private static void ReadExactly(Stream stream, byte[] buffer, int count)
    {
        int offset = 0;
        while (offset < count)
        {
            int read = stream.Read(buffer, offset, count - offset);
            if (read <= 0)
            {
                throw new EndOfStreamException();
            }
            offset += read;
        }
    }

    /// <summary>
    /// Returns the size of this record's data
    /// </summary>
    internal override int ComputeSize()
    {
        // Mirrors the layout read above: 4 bytes per offset plus 6 per entry. Null arrays
        // contribute nothing.
        int len = 0;
        if (this.rgOffsets != null)
        {
            len += this.rgOffsets.Length * 4;
        }
        if (this.rgFFEC != null)
        {
            len += 6 * this.rgFFEC.Length;
        }
        return len;
    }
    #endregion
}
