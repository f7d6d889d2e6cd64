/*
 * Copies a PNG image from a source stream to the output stream and splices in up to two fixed
 * extra chunks plus one chunk carrying the picture bytes given to the constructor. The _state
 * counter tracks how many of these three inserts have been written, and the inserts always go out
 * in that order. ReadChunk places them next to IHDR, bKGD, cMPP or the first IDAT, copying all
 * other chunks unchanged. Once the copy ends, the entry method writes whatever inserts are still
 * pending.
 */
using System;
using System.IO;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

/// <summary>
/// Copies a PNG image to a stream and inserts extra chunks and a chunk with the picture data
/// </summary>
internal class ImageStreamWriter : PngReader
{
    private byte[] _data;

    private Stream _output;

    /// <summary>
    /// Ranges from 0 to 3: 0 means nothing inserted yet, 1 and 2 mean one or two extra chunks
    /// written, 3 means the data chunk is written and everything left is copied unchanged.
    /// </summary>
    private int _state;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="obj">picture data</param>
    /// <param name="stream">output stream</param>
    public ImageStreamWriter(byte[] obj, Stream stream)
    {
        _data = obj;
        _output = stream;
    }

    /// <summary>
    /// Writes the PNG signature, copies the image and writes the chunks that were not written yet
    /// </summary>
    /// <param name="stream">source stream</param>
    public override void __n5feceb66ffc86f38d952786c(Stream stream)
    {
        int key = 1;
        buffer[0] = 137;
        buffer[1] = 80;
        buffer[2] = 78;
        buffer[3] = 71;
        buffer[4] = 13;
        buffer[5] = 10;
        buffer[6] = 26;
        buffer[7] = 10;
        // The signature goes out before any chunk is copied, so the output opens with a valid PNG
        // header.
        _output.Write(buffer, 0, buffer.Length);
        base.__n5feceb66ffc86f38d952786c(stream);

        // Writes only the inserts the copy did not already place, so each is written once and in
        // order: a source without an IDAT ends with state 3 here just the same.
        switch (_state)
        {
            case 0:
                WriteChunk(CellsColor.b("27", key));
                _state++;
                WriteChunk(CellsColor.b("27", key));
                _state++;
                WriteDataChunk();
                _state++;
                break;
            case 1:
                WriteChunk(CellsColor.b("27", key));
                _state++;
                WriteDataChunk();
                _state++;
                break;
            case 2:
                WriteDataChunk();
                _state++;
                break;
        }
    }


    /// <summary>
    /// Handles the chunk whose header is in the buffer
    /// </summary>
    /// <returns>True</returns>
    protected override bool ReadChunk()
    {
        int key = 8;
        // With all inserts written, every further chunk, including later IDAT chunks, is copied
        // unchanged.
        if (_state > 2)
        {
            CopyChunk();
            return true;
        }

        if (IsChunkType("IHDR"))
        {
            CopyChunk();
            WriteChunk(CellsColor.b("27", key));
            _state++;
        }
        else if (IsChunkType("bKGD"))
        {
            CopyChunk();
            switch (_state)
            {
                case 0:
                    WriteChunk(CellsColor.b("27", key));
                    _state++;
                    WriteChunk(CellsColor.b("27", key));
                    _state++;
                    break;
                case 1:
                    WriteChunk(CellsColor.b("27", key));
                    _state++;
                    break;
            }
        }
        else if (IsChunkType("cMPP"))
        {
            // Pending extra chunks are written before the cMPP chunk itself, unlike bKGD, where
            // they follow it.
            switch (_state)
            {
                case 0:
                    WriteChunk(CellsColor.b("27", key));
                    _state++;
                    WriteChunk(CellsColor.b("27", key));
                    _state++;
                    break;
                case 1:
                    WriteChunk(CellsColor.b("27", key));
                    _state++;
                    break;
            }
            CopyChunk();
        }
        else if (IsChunkType("IDAT"))
        {
            // The first IDAT is preceded by any missing extra chunks and followed directly by the
            // data chunk, which moves _state to 3.
            switch (_state)
            {
                case 0:
                    WriteChunk(CellsColor.b("27", key));
                    _state++;
                    WriteChunk(CellsColor.b("27", key));
                    _state++;
                    CopyChunk();
                    WriteDataChunk();
                    _state++;
                    break;
                case 1:
                    WriteChunk(CellsColor.b("27", key));
                    _state++;
                    CopyChunk();
                    WriteDataChunk();
                    _state++;
                    break;
                case 2:
                    CopyChunk();
                    WriteDataChunk();
                    _state++;
                    break;
            }
        }
        else
        {
            CopyChunk();
        }

        return true;
    }

    /// <summary>
    /// Checks the chunk type held in the buffer
    /// </summary>
    /// <param name="type">four letter chunk type</param>
    private bool IsChunkType(string type)
    {
        return buffer[4] == type[0] && buffer[5] == type[1] && buffer[6] == type[2] && buffer[7] == type[3];
    }

    /// <summary>
    /// Copies the current chunk to the output
    /// </summary>
    private void CopyChunk()
    {
        // The buffer holds the chunk header, whose type sits in bytes 4 to 7, so it is written
        // first and the body then follows from the source.
        _output.Write(buffer, 0, buffer.Length);
        int declared = ReadBigEndianInt();
        // Rejecting lengths above int.MaxValue - 4 keeps the +4 for the trailing checksum from
        // overflowing.
        if (declared < 0 || declared > int.MaxValue - 4)
        {
            throw new InvalidDataException();
        }
        // For example, a declared length of 13 means reading 17 bytes: 13 bytes of data and the
        // 4-byte checksum.
        int length = declared + 4;
        MemoryStream content = new MemoryStream();
        // The read block is capped at 81920 bytes, so a large chunk is read in several passes.
        byte[] part = new byte[Math.Min(length, 81920)];
        while (length > 0)
        {
            int located = source.Read(part, 0, Math.Min(length, part.Length));
            if (located <= 0)
            {
                // At the end of the source, the bytes collected for this chunk are dropped and
                // nothing more of it is written.
                return;
            }
            content.Write(part, 0, located);
            length -= located;
        }
        content.WriteTo(_output);
    }


    /// <summary>
    /// Writes an extra chunk
    /// </summary>
    /// <param name="type">type</param>
    private void WriteChunk(string type)
    {
        if (type == null)
        {
            return;
        }

        byte[] rec;
        if (type == CellsColor.b("28_EB", 1))
        {
            rec = new byte[26] { 0, 0, 0, 14, 103, 73, 70, 120, 78, 69, 84, 83, 67, 65, 80, 69,
                50, 46, 48, 1, 0, 0, 36, 78, 152, 80 };
        }
        else if (type == CellsColor.b("29", 1))
        {
            rec = new byte[16] { 0, 0, 0, 4, 103, 73, 70, 103, 2, 0, 0, 14, 209, 61, 225, 193 };
        }
        else
        {
            // Any type other than the two recognised ones writes nothing.
            return;
        }

        _output.Write(rec, 0, rec.Length);
    }

    /// <summary>
    /// Write picture data
    /// </summary>
    private void WriteDataChunk()
    {
        Checksum checksum = new Checksum();
        // The length counts _data plus 11 of the 15 header bytes, so the first four bytes act as
        // the chunk type. For 100 data bytes this writes 111, and the chunk totals 4 + 15 + 100 +
        // 4 = 123 bytes.
        WriteInt(_data.Length + 11, _output);
        byte[] v = new byte[15] { 109, 115, 79, 71, 77, 83, 79, 70, 70, 73, 67, 69, 57, 46, 48 };
        _output.Write(v, 0, v.Length);
        checksum.awfq(v);
        _output.Write(_data, 0, _data.Length);
        checksum.awfq(_data);
        // The checksum covers the 15 header bytes and the data, in the order they are written.
        WriteInt((int)checksum.awfp(), _output);
    }

    private void WriteInt(int v, Stream str)
    {
        byte[] arr = BitConverter.GetBytes(v);
        // Writes the bytes in reverse of BitConverter order, which gives big-endian output on
        // little-endian hosts: 111 becomes 00 00 00 6F.
        for (int i = sizeof(int) - 1; i > -1; i--)
        {
            str.WriteByte(arr[i]);
        }
    }
}
