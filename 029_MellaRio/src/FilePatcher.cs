using System;
using System.IO;

internal class FilePatcher
{
    /// <summary>
    /// Read by DecryptSection and assigned only in SetCipher, so it stays null until
    /// PatchCipherSections has run.
    /// </summary>
    private RecordCipher cipher;

    #region Methods
    /// <summary>
    /// A null argument falls back to the cipher built by SpreadsheetUtilities.CreateEncryptionInfo;
    /// otherwise the caller's instance is stored as given.
    /// </summary>
    private void SetCipher(RecordCipher recordCipher)
    {
        if (recordCipher == null)
            cipher = SpreadsheetUtilities.CreateEncryptionInfo();
        else
            cipher = recordCipher;
    }

    internal void PatchCipherSections(Stream stream, RecordCipher recordCipher)
    {
        // Has to run before the loop, because DecryptSection reads the field this sets.
        SetCipher(recordCipher);

        stream.Seek(0, SeekOrigin.Begin);


        while (stream.Position < stream.Length)
        {
            // Read marker of the block
            byte[] block = new byte[2];
            stream.Read(block, 0, 2);
            UInt16 recordType = BitConverter.ToUInt16(block, 0);

            // These two types are passed over by a fixed count with no length field read: 4 bytes
            // after this marker, 18 after the next one.
            if (recordType == 0x00E1)
                stream.Seek(4, SeekOrigin.Current);
            else
                if (recordType == 0x0809)
                {
                    // BOF
                    stream.Seek(18, SeekOrigin.Current);
                }
                else
                    if (recordType == 0x0085)
                    {
                        Int16 len;
                        // Block with data
                        len = ReadRecordLength(stream, block, 4);
                        // The length must be at least 4 because the first 4 body bytes are skipped
                        // and left as stored, and only the remaining len - 4 are decrypted.
                        // Seeking by 4 - len then returns to the start of those bytes: for len 10,
                        // 6 bytes are read and the seek is -6.
                        stream.Seek(4, SeekOrigin.Current);
                        block = new byte[len - 4];
                        stream.Read(block, 0, len - 4);

                        block = DecryptSection(stream, block);

                        stream.Seek(4 - len, SeekOrigin.Current);
                        stream.Write(block, 0, len - 4);
                    }
                    else
                    {
                        Int16 len;
                        // The 2-byte marker buffer is reused to read the length.
                        len = ReadRecordLength(stream, block, 0);

                        // Records of this type are skipped whole and left unchanged; any other
                        // record with a non-zero length has its entire body decrypted and written
                        // over itself.
                        if (recordType == 0x002F)
                            stream.Seek(len, SeekOrigin.Current);
                        else
                            if (len != 0)
                            {
                                block = new byte[len];
                                stream.Read(block, 0, len);

                                block = DecryptSection(stream, block);

                                // Seeking back by the body length returns to the body start, so
                                // the write covers exactly the bytes just read and leaves the
                                // position at the next record header.
                                stream.Seek(-len, SeekOrigin.Current);
                                stream.Write(block, 0, len);
                            }
                    }
        }
    }

    /// <summary>
    /// Runs the same record walk as PatchCipherSections but decrypts with the given PasswordCipher,
    /// and it gives one more type its own handling; the RecordCipher field is not touched.
    /// </summary>
    internal void PatchChunks(Stream stream, PasswordCipher passwordCipher)
    {
        byte[] block = null;
        uint offset;

        stream.Seek(0, SeekOrigin.Begin);


        while (stream.Position < stream.Length)
        {
            // Read marker of the block
            block = new byte[2];
            stream.Read(block, 0, 2);
            UInt16 recordType = BitConverter.ToUInt16(block, 0);

            if (recordType == 0x00E1)
                stream.Seek(4, SeekOrigin.Current);
            else
                if (recordType == 0x0809)
                {
                    // BOF
                    stream.Seek(18, SeekOrigin.Current);
                }
                else
                    if (recordType == 0x0085)
                    {
                        Int16 len;
                        // Block with data
                        len = ReadRecordLength(stream, block, 4);
                        stream.Seek(4, SeekOrigin.Current);
                        block = new byte[len - 4];
                        stream.Read(block, 0, len - 4);

                        block = DecryptChunk(stream, block, passwordCipher);

                        stream.Seek(4 - len, SeekOrigin.Current);
                        stream.Write(block, 0, len - 4);
                    }
                    else
                    {
                        Int16 len;
                        len = ReadRecordLength(stream, block, 0);
                        // For this type, the decrypted body is written back first. The cipher then
                        // gets PrepareBlock(0) and EncryptAt with that body and its start offset;
                        // no write follows, so the stream keeps the decrypted bytes.
                        if (recordType == 0x005c)
                        {
                            block = new byte[len];
                            stream.Read(block, 0, len);


                            block = DecryptChunk(stream, block, passwordCipher);
                            stream.Seek(-len, SeekOrigin.Current);
                            stream.Write(block, 0, len);
                            passwordCipher.PrepareBlock(0);
                            // After the write, the position is at the body end, so subtracting len
                            // gives the body start.
                            offset = (uint)(stream.Position - len);
                            passwordCipher.EncryptAt((byte[])block, (uint)offset);
                        }
                        else
                        {

                            if (recordType == 0x002F)
                                stream.Seek(len, SeekOrigin.Current);
                            else
                                if (len != 0)
                                {
                                    block = new byte[len];
                                    stream.Read(block, 0, len);

                                    block = DecryptChunk(stream, block, passwordCipher);
                                    stream.Seek(-len, SeekOrigin.Current);
                                    stream.Write(block, 0, len);
                                }

                        }
                    }
        }
    }
    #endregion

    /// <summary>
    /// Called right after a full read, so Position minus the data length is the absolute offset
    /// where the data begins: 8 bytes ending at position 108 give offset 100. The cipher's result
    /// replaces the buffer for the caller to write.
    /// </summary>
    private byte[] DecryptChunk(Stream stream, byte[] data, PasswordCipher passwordCipher)
    {

        uint num = (uint)(stream.Position - data.Length);
        return passwordCipher.DecryptAt(data, num);
    }



    /// <summary>
    /// Uses the same offset rule as DecryptChunk, but goes through the cipher field and decrypts
    /// the whole array from index 0, with the length narrowed to UInt16.
    /// </summary>
    private byte[] DecryptSection(Stream stream, byte[] data)
    {

        uint offSet = (uint)(stream.Position - data.Length);
        return cipher.DecryptRange(data, 0, (UInt16)data.Length, offSet);
    }

    /// <summary>
    /// Leaves the stream just past the 2-byte length. The value is signed, so a stored length above
    /// 32767 reads as negative and fails the minLength check. A length larger than the bytes left
    /// also throws: at position 10 of a 20-byte stream, 12 is rejected.
    /// </summary>
    private static Int16 ReadRecordLength(Stream stream, byte[] buffer, int minLength)
    {
        if (stream.Read(buffer, 0, 2) != 2)
            throw new InvalidDataException("Unexpected end of record header.");
        Int16 len = BitConverter.ToInt16(buffer, 0);
        if (len < minLength || len > stream.Length - stream.Position)
            throw new InvalidDataException("Invalid record length.");
        return len;
    }

    /// <summary>
    /// Encode counterpart of DecodeBlock; both compute the start offset as an int and pass the
    /// length as a short.
    /// </summary>
    private byte[] EncodeBlock(Stream stream, byte[] data, XorObfuscator obfuscator)
    {

        int num = (int)(stream.Position - data.Length);
        return obfuscator.Encode(data, num, (short)data.Length);
    }

    private byte[] DecodeBlock(Stream stream, byte[] data, XorObfuscator obfuscator)
    {

        int offSet = (int)(stream.Position - data.Length);
        return obfuscator.Decode(data, offSet, (short)data.Length);
    }

    internal void PatchBlocks(Stream stream, XorObfuscator obfuscator)
    {
        stream.Seek(0, SeekOrigin.Begin);


        while (stream.Position < stream.Length)
        {
            // Read marker of the block
            byte[] block = new byte[2];
            stream.Read(block, 0, 2);
            UInt16 recordType = BitConverter.ToUInt16(block, 0);

            if (recordType == 0x00E1)
                stream.Seek(4, SeekOrigin.Current);
            else
                if (recordType == 0x0809)
                {
                    // BOF
                    stream.Seek(18, SeekOrigin.Current);
                }
                else
                    if (recordType == 0x002F)
                    {
                        stream.Seek(8, SeekOrigin.Current);
                    }
                    else
                        if (recordType == 0x0085)
                        {
                            Int16 len;
                            // Block with data
                            len = ReadRecordLength(stream, block, 4);
                            // Here the whole body, first 4 bytes included, goes to DecodeBlock, so
                            // the offset is the full body start. Only bytes 4 onward are written
                            // back, and the seek to 4 - len lands on that spot.
                            block = new byte[len];
                            stream.Read(block, 0, len);
                            block = DecodeBlock(stream, block, obfuscator);
                            stream.Seek(4 - len, SeekOrigin.Current);
                            stream.Write(block, 4, len - 4);
                        }
                        else
                        {
                            Int16 len;
                            len = ReadRecordLength(stream, block, 0);

                            if (len != 0)
                            {
                                block = new byte[len];
                                stream.Read(block, 0, len);

                                block = DecodeBlock(stream, block, obfuscator);
                                stream.Seek(-len, SeekOrigin.Current);
                                stream.Write(block, 0, len);
                            }
                        }
        }
    }



    internal void PatchSections(Stream stream, XorObfuscator obfuscator)
    {
        stream.Seek(0, SeekOrigin.Begin);


        while (stream.Position < stream.Length)
        {
            // Read marker of the block
            byte[] block = new byte[2];
            stream.Read(block, 0, 2);
            UInt16 recordType = BitConverter.ToUInt16(block, 0);

            if (recordType == 0x00E1)
                stream.Seek(4, SeekOrigin.Current);
            else
                if (recordType == 0x0809)
                {
                    // BOF
                    stream.Seek(18, SeekOrigin.Current);
                }
                else
                    if (recordType == 0x002F)
                    {
                        stream.Seek(8, SeekOrigin.Current);
                    }
                    else
                        if (recordType == 0x0085)
                        {
                            Int16 len;
                            // Block with data
                            len = ReadRecordLength(stream, block, 4);
                            block = new byte[len];
                            stream.Read(block, 0, len);
                            block = EncodeBlock(stream, block, obfuscator);
                            stream.Seek(4 - len, SeekOrigin.Current);
                            stream.Write(block, 4, len - 4);
                        }
                        else
                        {
                            Int16 len;
                            len = ReadRecordLength(stream, block, 0);
                            if (len != 0)
                            {
                                block = new byte[len];
                                stream.Read(block, 0, len);
                                block = EncodeBlock(stream, block, obfuscator);
                                stream.Seek(-len, SeekOrigin.Current);
                                stream.Write(block, 0, len);
                            }
                        }
        }
    }
}
