/*
 * Computes an entry's CRC and streams its data into an archive, then patches the entry's header
 * buffer with the results. The data source is chosen by Mode: a write delegate, a caller stream, a
 * stream opened on demand, the archive itself, or a local file. ProcessStream gets the input and
 * its length from ResolveSize, stacks a byte counter, optional encryption, optional compression
 * and a CRC stream over the output, copies the data, and calls CloseStreams to record sizes and
 * checksum. WriteHeader2 then writes the sizes, CRC and Zip64 fields into Buffer, writes Buffer
 * back at HeaderOffset, and may append a trailing record.
 */
using System;
using System.IO;

internal partial class ArchiveEntry
{
    private int ComputeChecksum()
    {
        // IsOpened caches the result, so after the first run Checksum is returned without reading
        // the data again.
        if (IsOpened)
        {
            return Checksum;
        }

        Stream input = null;

        if (Mode == AxisCrossing.WriteDelegate)
        {
            // For a delegate source the data goes into a CRC stream over Stream.Null, so the bytes
            // are only hashed and then discarded.
            ChecksumStream counter = new ChecksumStream(Stream.Null);
            WriteHandler(GetEntryName(), counter);
            Checksum = counter.GetCrc();
        }
        else if (Mode != AxisCrossing.Archive)
        {
            // Archive-mode entries keep their existing Checksum; the other modes read their data
            // and hash it here.
            if (Mode == AxisCrossing.InputStream)
            {
                // SyncStreamPosition either seeks back to a position saved on an earlier read or
                // saves the current one, so the hash here and the later copy read the same bytes.
                SyncStreamPosition();
                input = DataStream;
            }
            else if (Mode == AxisCrossing.JitStream)
            {
                if (DataStream == null)
                {
                    // A JitStream source is opened on first use through StreamOpener and kept in
                    // DataStream, where ResolveSize reuses it.
                    DataStream = StreamOpener(GetEntryName());
                }
                SyncStreamPosition();
                input = DataStream;
            }
            else if (Mode != AxisCrossing.OutputStream)
            {
                // Any other mode reads a local file, and ReadWrite sharing lets it be hashed while
                // other handles have it open.
                input = File.Open(GetLocalPath(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }

            Crc32Calculator calculator = new Crc32Calculator();
            Checksum = calculator.Compute(input);

            // Only a stream opened in this method is disposed; a DataStream stays open for the
            // later copy.
            if (DataStream == null)
            {
                input.Dispose();
            }
        }

        IsOpened = true;
        return Checksum;
    }

    private void SyncStreamPosition()
    {
        // Fails when there is no stream to read.
        if (DataStream == null)
        {
            throw new ReaderException(string.Format("Cannot perform operation", GetEntryName()));
        }

        // A saved position takes priority, so a second read of the same entry starts where the
        // first one began.
        if (SavedPosition.HasValue)
        {
            DataStream.Position = SavedPosition.Value;
            return;
        }

        if (DataStream.CanSeek)
        {
            // The first read of a seekable stream records its start so that later reads can return
            // to it.
            SavedPosition = new long?(DataStream.Position);
            return;
        }

        // A stream that can't seek is still accepted when encryption is not Standard, in Archive
        // mode, or when bit value 8 of Flags is set; in every other case it can't be reread and
        // the call throws.
        if (GetEncryption() != LevelKind.Standard)
        {
            return;
        }

        if (Mode == AxisCrossing.Archive)
        {
            return;
        }

        if ((Flags & 8) == 8)
        {
            return;
        }

        throw new ReaderException("Cannot perform operation");
    }

    internal void CopyFrom(ArchiveEntry source)
    {
        // OpenPackage receives the source's file name instead of a direct field copy, and
        // CompressedSize, Checksum and Buffer are not copied by this method.
        StartPosition = source.StartPosition;
        OpenPackage(source.GetFileName());
        Attributes = source.Attributes;
        UncompressedSize = source.UncompressedSize;
        DataOffset = source.DataOffset;
        Flags = source.Flags;
        Mode = source.Mode;
        CreationTime = source.CreationTime;
        LastWriteTime = source.LastWriteTime;
        LastAccessTime = source.LastAccessTime;
        ChangeTime = source.ChangeTime;
        IsEncrypted = source.IsEncrypted;
        IsDirty = source.IsDirty;
        IsDeleted = source.IsDeleted;
    }

    private void ApplyRange(long processed, long total)
    {
        // With no report source, progress is not reported and HasData keeps its current value.
        if (Context.GetReportSource() == null)
        {
            return;
        }

        // The report source's answer is stored in HasData; once it is true, ProcessStream stops
        // copying and skips the header update.
        HasData = Context.GetReportSource().ReportProgress(this, processed, total);
    }

    private void ProcessStream(Stream output)
    {
        Stream input = null;
        // Holds -1 when the output can't report its position, because any exception from Position
        // is swallowed; this value later becomes StartPosition.
        long start = -1L;

        try
        {
            start = output.Position;
        }
        catch (Exception)
        {
        }

        try
        {
            long length = ResolveSize(ref input);
            SegmentStream counter = new SegmentStream(output);
            Stream encryptor;
            Stream compressor;

            // An empty input of length 0 skips encryption and compression, leaving only the
            // counter over the output. An unknown length of -1 still goes through both layers.
            if (length == 0L)
            {
                encryptor = counter;
                compressor = counter;
            }
            else
            {
                encryptor = ApplyEncryption(counter);
                compressor = ApplyCompression(encryptor, length);
            }

            // The CRC stream sits on top of the stack, so it hashes the bytes before they are
            // compressed or encrypted.
            ChecksumStream crcStream = new ChecksumStream(compressor, true);

            if (Mode == AxisCrossing.WriteDelegate)
            {
                WriteHandler(GetEntryName(), crcStream);
            }
            else
            {
                byte[] buffer = new byte[GetBufferSize()];
                int read;
                // Copies in chunks of GetBufferSize bytes until StreamHelper.Read returns 0, and
                // reports the running total against length after each chunk. For example, a
                // 10000-byte input read in full 4096-byte chunks reports 4096, 8192 and then
                // 10000.
                while ((read = StreamHelper.Read(input, buffer, 0, buffer.Length, GetEntryName())) != 0)
                {
                    crcStream.Write(buffer, 0, read);
                    ApplyRange(crcStream.GetTotalBytes(), length);
                    if (HasData)
                    {
                        break;
                    }
                }
            }

            // CloseStreams runs inside the try block, so sizes and checksum are recorded only when
            // the copy ends without an exception.
            CloseStreams(output, counter, encryptor, compressor, crcStream);
        }
        finally
        {
            // JitStream inputs go back to OnClosing instead of being disposed, and only FileStream
            // inputs are disposed here, so caller streams stay open.
            if (Mode == AxisCrossing.JitStream)
            {
                if (OnClosing != null)
                {
                    OnClosing(GetEntryName(), input);
                }
            }
            else if (input is FileStream)
            {
                input.Dispose();
            }
        }

        // A copy stopped through HasData leaves the header and StartPosition unchanged.
        if (HasData)
        {
            return;
        }

        StartPosition = start;
        WriteHeader2(output);
    }

    private long ResolveSize(ref Stream input)
    {
        // Stays -1 when the length is unknown: the stream doesn't support Length, or the mode is
        // not handled below, as with WriteDelegate or OutputStream, where input also stays null.
        long length = -1L;

        if (Mode == AxisCrossing.InputStream)
        {
            SyncStreamPosition();
            input = DataStream;
            try
            {
                length = DataStream.Length;
            }
            catch (NotSupportedException)
            {
            }
        }
        else if (Mode == AxisCrossing.Archive)
        {
            string name;
            // OpenInput gets a null name when CompressionMethod is None; otherwise it gets
            // FileName, or Context.GetTitle() when FileName is null.
            if (CompressionMethod == LevelKind.None)
            {
                name = null;
            }
            else
            {
                name = FileName ?? Context.GetTitle();
            }

            DataStream = OpenInput(name);
            SyncStreamPosition();
            input = DataStream;
            length = DataStream.Length;
        }
        else if (Mode == AxisCrossing.JitStream)
        {
            if (DataStream == null)
            {
                DataStream = StreamOpener(GetEntryName());
            }
            SyncStreamPosition();
            input = DataStream;
            try
            {
                length = DataStream.Length;
            }
            catch (NotSupportedException)
            {
            }
        }
        else if (Mode == AxisCrossing.FileSystem)
        {
            // Adding Delete sharing lets other handles delete or rename the source file while it
            // is being read.
            FileShare share = FileShare.ReadWrite;
            share |= FileShare.Delete;
            input = File.Open(GetLocalPath(), FileMode.Open, FileAccess.Read, share);
            length = input.Length;
        }

        return length;
    }

    internal void CloseStreams(Stream output, SegmentStream counter, Stream encryptor, Stream compressor, ChecksumStream crcStream)
    {
        // Without a CRC stream no layers exist, so nothing is closed or recorded.
        if (crcStream == null)
        {
            return;
        }

        // Layers close from the top down, so each one flushes into the layer below before that
        // layer closes.
        crcStream.Close();

        // Only compressors of these two types are closed explicitly; when no compression layer was
        // added, compressor is the encryptor or the counter, which is closed below.
        if (compressor is MemoryBackedStream)
        {
            compressor.Close();
        }
        else if (compressor is BorderInfo)
        {
            compressor.Close();
        }

        // The encryptor is the counter itself when the length was 0.
        encryptor.Flush();
        encryptor.Close();

        WrittenBytes = 0;
        // DataOffset takes the CRC stream's byte count and UncompressedSize the counter's, and
        // CompressedSize is set equal to UncompressedSize; WriteHeader2 writes these values into
        // the header.
        DataOffset = crcStream.GetTotalBytes();
        UncompressedSize = counter.GetBytesWritten();
        CompressedSize = UncompressedSize;
        Checksum = crcStream.GetCrc();
        CompleteWrite();
    }

    internal void WriteHeader2(Stream output)
    {
        SegmentStream counter = output as SegmentStream;

        // Zero in both counts means no data was written, so the entry's flush mode and level are
        // reset to None.
        if (DataOffset == 0L && CompressedSize == 0L)
        {
            // An OutputStream entry with no data leaves its header unchanged.
            if (Mode == AxisCrossing.OutputStream)
            {
                return;
            }

            if (FileName != null)
            {
                // When FileName is set, a 12-byte Standard-encryption header is cut from the
                // output by seeking back and truncating. The counter, PendingBytes and
                // StartPosition shrink by the same amount, so a StartPosition of 1000 becomes 988.
                int headerBytes = 0;
                if (GetEncryption() == LevelKind.Standard)
                {
                    headerBytes = 12;
                }

                if (GetEncryption() != LevelKind.None)
                {
                    output.Seek(-1 * headerBytes, SeekOrigin.Current);
                    output.SetLength(output.Position);
                    if (counter != null)
                    {
                        counter.Adjust(headerBytes);
                    }
                    PendingBytes -= headerBytes;
                    StartPosition -= headerBytes;
                }

                // Clears FileName and the lowest bit of Flags, then rewrites the flags
                // little-endian at Buffer offsets 6 and 7.
                FileName = null;
                Flags &= -2;
                int flagsOffset = 6;
                Buffer[flagsOffset++] = (byte)(Flags & 0xFF);
                Buffer[flagsOffset++] = (byte)((Flags & 0xFF00) >> 8);
            }

            SetFlushMode(FlushMode.None);
            SetLevel(LevelKind.None);
        }
        else if (Owner != null && GetEncryption() == LevelKind.Standard)
        {
            // For an entry with data that has an Owner and Standard encryption, the 12 header
            // bytes are counted in CompressedSize.
            CompressedSize += 12L;
        }

        // Version goes to offsets 8–9 and the CRC to offsets 14–17, each little-endian.
        int offset = 8;
        Buffer[offset++] = (byte)(Version & 0xFF);
        Buffer[offset++] = (byte)((Version & 0xFF00) >> 8);
        offset = 14;
        Buffer[offset++] = (byte)(Checksum & 0xFF);
        Buffer[offset++] = (byte)((Checksum & 0xFF00) >> 8);
        Buffer[offset++] = (byte)((Checksum & 0xFF0000) >> 16);
        Buffer[offset++] = (byte)((Checksum & 0xFF000000L) >> 24);

        // UpdateFlags must run here, because it sets the UseZip64 value read below.
        UpdateFlags();

        // The name and extra-field lengths are read back from offsets 26–29 to find the extra
        // field, which starts after the 30-byte fixed part and the name.
        short nameLength = (short)(Buffer[26] + Buffer[27] * 256);
        short extraLength = (short)(Buffer[28] + Buffer[29] * 256);

        // In Zip64 mode the size bytes at offsets 18–25 are all set to 255, and the 8-byte
        // DataOffset and CompressedSize go into the extra field after its 2-byte id of 1 and its
        // 2-byte size.
        if (UseZip64.Value)
        {
            Buffer[4] = 45;
            Buffer[5] = 0;
            for (int i = 0; i < 8; i++)
            {
                Buffer[offset++] = 255;
            }

            offset = 30 + nameLength;
            Buffer[offset++] = 1;
            Buffer[offset++] = 0;
            offset += 2;
            Array.Copy(BitConverter.GetBytes(DataOffset), 0, Buffer, offset, 8);
            offset += 8;
            Array.Copy(BitConverter.GetBytes(CompressedSize), 0, Buffer, offset, 8);
        }
        else
        {
            Buffer[4] = 20;
            Buffer[5] = 0;
            offset = 18;
            Buffer[offset++] = (byte)(CompressedSize & 0xFFL);
            Buffer[offset++] = (byte)((CompressedSize & 0xFF00L) >> 8);
            Buffer[offset++] = (byte)((CompressedSize & 0xFF0000L) >> 16);
            Buffer[offset++] = (byte)((CompressedSize & 0xFF000000L) >> 24);
            Buffer[offset++] = (byte)(DataOffset & 0xFFL);
            Buffer[offset++] = (byte)((DataOffset & 0xFF00L) >> 8);
            Buffer[offset++] = (byte)((DataOffset & 0xFF0000L) >> 16);
            Buffer[offset++] = (byte)((DataOffset & 0xFF000000L) >> 24);

            if (extraLength != 0)
            {
                // When an extra field exists and its size field reads 16, the first two bytes of
                // that field are overwritten.
                offset = 30 + nameLength;
                short extraSize = (short)(Buffer[offset + 2] + Buffer[offset + 3] * 256);
                if (extraSize == 16)
                {
                    Buffer[offset++] = 153;
                    Buffer[offset++] = 153;
                }
            }
        }

        // The header is rewritten in place unless bit value 8 of Flags is set; a seekable
        // OutputStream is rewritten even when the bit is set.
        if ((Flags & 8) != 8 || (Mode == AxisCrossing.OutputStream && output.CanSeek))
        {
            ArchiveState state = output as ArchiveState;
            // When the output is an ArchiveState whose key hash differs from KeyHash, the header
            // goes through a separate stream opened on the archive path instead.
            if (state != null && KeyHash != state.GetKeyHash())
            {
                using (Stream target = ArchiveState.Open(Context.GetReportSource().GetArchivePath(), KeyHash))
                {
                    target.Seek(HeaderOffset, SeekOrigin.Begin);
                    target.Write(Buffer, 0, Buffer.Length);
                }
            }
            else
            {
                output.Seek(HeaderOffset, SeekOrigin.Begin);
                output.Write(Buffer, 0, Buffer.Length);
                if (counter != null)
                {
                    counter.Adjust(Buffer.Length);
                }
                // Moves forward by CompressedSize from the end of the rewritten header, back past
                // the entry's data.
                output.Seek(CompressedSize, SeekOrigin.Current);
            }
        }

        // The trailing record is written only when bit value 8 of Flags is set and the entry is
        // not skipped.
        if ((Flags & 8) != 8)
        {
            return;
        }

        if (IsSkipped())
        {
            return;
        }

        // The record is 16 bytes, or 24 with Zip64: a 4-byte signature, the 4-byte CRC, then
        // CompressedSize and DataOffset in 4 or 8 bytes each.
        byte[] descriptor = new byte[16 + (UseZip64.Value ? 8 : 0)];
        int position = 0;
        Array.Copy(BitConverter.GetBytes(134695760), 0, descriptor, position, 4);
        position += 4;
        Array.Copy(BitConverter.GetBytes(Checksum), 0, descriptor, position, 4);
        position += 4;

        if (UseZip64.Value)
        {
            Array.Copy(BitConverter.GetBytes(CompressedSize), 0, descriptor, position, 8);
            position += 8;
            Array.Copy(BitConverter.GetBytes(DataOffset), 0, descriptor, position, 8);
            position += 8;
        }
        else
        {
            descriptor[position++] = (byte)(CompressedSize & 0xFFL);
            descriptor[position++] = (byte)((CompressedSize & 0xFF00L) >> 8);
            descriptor[position++] = (byte)((CompressedSize & 0xFF0000L) >> 16);
            descriptor[position++] = (byte)((CompressedSize & 0xFF000000L) >> 24);
            descriptor[position++] = (byte)(DataOffset & 0xFFL);
            descriptor[position++] = (byte)((DataOffset & 0xFF00L) >> 8);
            descriptor[position++] = (byte)((DataOffset & 0xFF0000L) >> 16);
            descriptor[position++] = (byte)((DataOffset & 0xFF000000L) >> 24);
        }

        output.Write(descriptor, 0, descriptor.Length);
        // CloseStreams resets WrittenBytes to 0, so here it counts only this record.
        WrittenBytes += descriptor.Length;
    }

    private void UpdateFlags()
    {
        // Zip64 is needed once CompressedSize, DataOffset or HeaderOffset reaches 0xFFFFFFFF; a
        // size of 5000000000 bytes, for example, needs it.
        NeedsZip64 = new bool?(CompressedSize >= 0xFFFFFFFFL || DataOffset >= 0xFFFFFFFFL || HeaderOffset >= 0xFFFFFFFFL);

        // The Never style rejects an entry that needs Zip64, while Always turns Zip64 on even when
        // it is not needed.
        if (Context.GetStyle() == TrendType2.Never && NeedsZip64.Value)
        {
            throw new ReaderException("Cannot perform operation");
        }

        UseZip64 = new bool?(Context.GetStyle() == TrendType2.Always || NeedsZip64.Value);
    }

    internal void CreateWrappers(Stream output, long length, out SegmentStream counter, out Stream encryptor, out Stream compressor, out ChecksumStream crcStream)
    {
        // Builds the same layer stack as ProcessStream without copying any data, returning the
        // four layers in the form CloseStreams takes.
        counter = new SegmentStream(output);

        if (length == 0L)
        {
            encryptor = counter;
            compressor = counter;
        }
        else
        {
            encryptor = ApplyEncryption(counter);
            compressor = ApplyCompression(encryptor, length);
        }

        crcStream = new ChecksumStream(compressor, true);
    }
}
