/*
 * Writes the closing part of a ZIP archive: each entry that passes aogq writes its
 * central-directory record, then an end-of-central-directory record follows. The stream offsets
 * before and after the directory give its size and start, taken from the position-tracking wrapper
 * when one is present. A Zip64 end record and its locator come first when Zip64Mode is Always or
 * the entry count, directory size or start offset passes the 16- or 32-bit limits, and
 * Zip64Option.Never then makes this an error. Open accepts only writable streams and wraps them
 * for position tracking.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

using LanvoDex.General.Paper.Base.Zip.Enums;

internal partial class ZipArchive2 : IEnumerable, IDisposable
{
    public void Open(Stream stream)
    {
        if (!stream.CanWrite)
        {
            throw new ArgumentException("Stream cannot be written");
        }
        this.nsc = null;
        // The stream is wrapped so that later offsets come from the wrapper's position tracking.
        this.nrz = new PositionTrackingStream(stream);
        this.nsl = true;
        this.nsj = false;
        this.nvm();
    }

    private void WriteCentralDirectoryFooter(Stream stream)
    {
        long start;
        // A PositionTrackingStream supplies the offset through afrq; any other stream falls back
        // to its Position property.
        PositionTrackingStream tracking = stream as PositionTrackingStream;
        if (tracking != null)
        {
            start = tracking.afrq();
        }
        else
        {
            start = stream.Position;
        }

        // Entries for which aogq is false are skipped here, and CountEntriesToWrite skips the same
        // ones, so the counts written below match the records written.
        foreach (ZipEntry2 entry in this.nsb)
        {
            if (entry.aogq())
            {
                entry.aogl(stream);
            }
        }

        long end;
        if (tracking != null)
        {
            end = tracking.afrq();
        }
        else
        {
            end = stream.Position;
        }
        long directorySize = end - start;

        // Example: 70,000 entries pass the 65535 limit and set nsu, so the Zip64 records are
        // written before the regular end record.
        this.nsu = this.Zip64Mode == Zip64Option.Always || this.CountEntriesToWrite() >= 65535 || directorySize > 4294967295L || start > 4294967295L;
        if (this.nsu)
        {
            // Zip64 output is required here but is forbidden, so the write is stopped instead.
            if (this.Zip64Mode == Zip64Option.Never)
            {
                throw new StoreException("Long Zip64 header (over 64k) and version needed");
            }
            this.WriteZip64EndOfCentralDirectory(stream, start, end);
        }
        this.WriteEndOfCentralDirectory(stream, start, end);
    }

    private int CountEntriesToWrite()
    {
        int count = 0;
        foreach (ZipEntry2 entry in this.nsb)
        {
            if (entry.aogq())
            {
                ++count;
            }
        }
        return count;
    }

    private void WriteZip64EndOfCentralDirectory(Stream stream, long start, long end)
    {
        // The fields below add up to 56 bytes for the Zip64 end record (4 + 8 + 4 + 8 + 8 + 8 + 8
        // + 8) and 20 bytes for the locator (4 + 4 + 8 + 4), which gives 76 in total.
        byte[] buffer = new byte[76];
        int offset = 0;

        byte[] signature = BitConverter.GetBytes(101075792u);
        Array.Copy(signature, 0, buffer, offset, 4);
        offset += 4;

        long recordSize = 44L;
        Array.Copy(BitConverter.GetBytes(recordSize), 0, buffer, offset, 8);
        offset += 8;

        buffer[offset++] = 45;
        buffer[offset++] = 0;
        buffer[offset++] = 45;
        buffer[offset++] = 0;

        // Eight zero bytes follow the two version fields.
        for (int i = 0; i < 8; i++)
        {
            buffer[offset++] = 0;
        }

        long entryCount = this.CountEntriesToWrite();
        Array.Copy(BitConverter.GetBytes(entryCount), 0, buffer, offset, 8);
        offset += 8;
        // The same entry count is written twice, into two consecutive 8-byte fields.
        Array.Copy(BitConverter.GetBytes(entryCount), 0, buffer, offset, 8);
        offset += 8;

        long directorySize = end - start;
        Array.Copy(BitConverter.GetBytes(directorySize), 0, buffer, offset, 8);
        offset += 8;
        Array.Copy(BitConverter.GetBytes(start), 0, buffer, offset, 8);
        offset += 8;

        // The locator is built in the same buffer directly after the record, and its 8-byte offset
        // field gets end, where the Zip64 record itself begins.
        byte[] locatorSignature = BitConverter.GetBytes(117853008u);
        Array.Copy(locatorSignature, 0, buffer, offset, 4);
        offset += 4;
        buffer[offset++] = 0;
        buffer[offset++] = 0;
        buffer[offset++] = 0;
        buffer[offset++] = 0;

        Array.Copy(BitConverter.GetBytes(end), 0, buffer, offset, 8);
        offset += 8;
        buffer[offset++] = 1;
        buffer[offset++] = 0;
        buffer[offset++] = 0;
        buffer[offset++] = 0;
        stream.Write(buffer, 0, offset);
    }

    private void WriteEndOfCentralDirectory(Stream stream, long start, long end)
    {
        int i = 0;
        // The fixed fields written below take 22 bytes, so this length always leaves room for the
        // comment bytes.
        int bufferLength = 24;
        byte[] commentBytes = null;
        short commentLength = 0;
        if (this.nue() != null && this.nue().Length != 0)
        {
            commentBytes = this.nur().GetBytes(this.nue());
            commentLength = (short)commentBytes.Length;
        }
        bufferLength += commentLength;
        byte[] buffer = new byte[bufferLength];
        int offset = 0;

        byte[] signature = BitConverter.GetBytes(101010256u);
        Array.Copy(signature, 0, buffer, offset, 4);
        offset += 4;

        buffer[offset++] = 0;
        buffer[offset++] = 0;
        buffer[offset++] = 0;
        buffer[offset++] = 0;

        // When the count does not fit in 16 bits, or Zip64 is forced, both count fields are filled
        // with 0xff.
        if (this.CountEntriesToWrite() >= 65535 || this.Zip64Mode == Zip64Option.Always)
        {
            for (i = 0; i < 4; i++)
            {
                buffer[offset++] = 0xff;
            }
        }
        else
        {
            int entryCount = this.CountEntriesToWrite();
            // Each count goes out low byte first; for example 300 becomes 0x2C, 0x01, and it is
            // written twice for the two count fields.
            buffer[offset++] = (byte)(entryCount & 0xff);
            buffer[offset++] = (byte)((entryCount & 0xff00) >> 8);
            buffer[offset++] = (byte)(entryCount & 0xff);
            buffer[offset++] = (byte)((entryCount & 0xff00) >> 8);
        }

        long directorySize = end - start;
        // Size and start offset are each written as four little-endian bytes, or all set to 0xff
        // when either value reaches 0xffffffff.
        if (directorySize >= 0xffffffffL || start >= 0xffffffffL)
        {
            for (i = 0; i < 8; i++)
            {
                buffer[offset++] = 0xff;
            }
        }
        else
        {
            buffer[offset++] = (byte)(directorySize & 0xff);
            buffer[offset++] = (byte)((directorySize & 0xff00) >> 8);
            buffer[offset++] = (byte)((directorySize & 0xff0000) >> 16);
            buffer[offset++] = (byte)((directorySize & 0xff000000) >> 24);
            buffer[offset++] = (byte)(start & 0xff);
            buffer[offset++] = (byte)((start & 0xff00) >> 8);
            buffer[offset++] = (byte)((start & 0xff0000) >> 16);
            buffer[offset++] = (byte)((start & 0xff000000) >> 24);
        }

        if (this.nue() == null || this.nue().Length == 0)
        {
            buffer[offset++] = 0;
            buffer[offset++] = 0;
        }
        else
        {
            // If the comment would pass the end of the buffer, its length is clamped so the length
            // field and bytes still fit.
            if (commentLength + offset + 2 > buffer.Length)
            {
                commentLength = (short)(buffer.Length - offset - 2);
            }
            buffer[offset++] = (byte)(commentLength & 0xff);
            buffer[offset++] = (byte)((commentLength & 0xff00) >> 8);

            if (commentLength != 0)
            {
                for (i = 0; i < commentLength && offset + i < buffer.Length; i++)
                {
                    buffer[offset + i] = commentBytes[i];
                }
                offset += i;
            }
        }
        // Only the bytes filled so far are written, which is offset, not the whole buffer.
        stream.Write(buffer, 0, offset);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.nsb.GetEnumerator();
    }

    public IEnumerator GetEntries()
    {
        return this.nsb.GetEnumerator();
    }

    static ZipArchive2()
    {
        // Entry names use code page 437 (IBM437) for encoding.
        NameEncoding = Encoding.GetEncoding("IBM437");
    }
}
