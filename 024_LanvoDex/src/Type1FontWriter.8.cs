/*
 * Rewrites a Type 1 font file so that its encrypted section keeps only the entries whose leading
 * text names something in the font's amcf() list. The input bytes are copied to abyw until the
 * begin marker. The font data held in the EncodedFontStream is then filtered into a MemoryStream,
 * and the result is stored back with adyk. That stored data is eexec-encrypted and written as a
 * PFB-style binary segment. Finally the original bytes from the put marker onward are appended, so
 * the filtered segment stands in for the data between the two markers.
 */
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class Type1FontWriter : FontWriterBase
{
    public override void __n5feceb66ffc86f38d952786c()
    {
        FontFile _noteMap;
        Stream streamReader;
        byte[] arrEncryptedData;
        BinaryReader binaryReader;
        MemoryStream stream;
        BinaryWriter binaryWriter;

        // Only a FontFile is handled; any other abyv returns before anything is read or written.
        // When aebf reports false for FontKeys.snq, that key is added to the collection, so
        // repeated calls add it at most once.
        if (abyv is FontFile)
        {
            _noteMap = (FontFile)abyv;
            if (!_noteMap.__n6b51d431df5d7f141cbececc().aebf(FontKeys.snq))
            {
                _noteMap.__n6b51d431df5d7f141cbececc().Add(FontKeys.snq);
            }
        }
        else
        {
            return;
        }

        // Reads the whole source stream into memory. The int cast means the stream must be shorter
        // than 2 GB.
        using (streamReader = (abyv).__n5f9c4ab08cac7457e9111a30().ugy()[0].abyo().__nd4735e3a265e16eee03f5971())
        using (binaryReader = new BinaryReader(streamReader))
        {
            arrEncryptedData = binaryReader.ReadBytes((int)streamReader.Length);
        }
        stream = new MemoryStream();

        // Disposing this BinaryWriter also closes abyw, so the caller cannot write to it after
        // this method returns.
        using (binaryWriter = new BinaryWriter(abyw))
        {
            byte[] begin = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 7));
            byte[] fdArray = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 7));
            byte[] fd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 7));
            byte[] charstring = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 7));
            byte[] charstringtype1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 7));
            byte[] charstringendings = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 7));
            byte[] charstringsingleendings = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 7));
            byte[] subrs = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 7));
            byte[] len = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 7));
            byte[] nd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 7));
            byte[] rd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 7));
            byte[] startLenIV = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 7));
            byte[] dup = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 7));
            byte[] put = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 7));
            // These bytes are a PFB ASCII segment header: 0x80 followed by segment type 1. They
            // are compared against the input near the end to find where the tail starts.
            byte[] TempEncryptedData = new byte[] { 0x80, 0x1 };
            int length = 0;
            int k;
            // TempEncryptedDataPlain is sized to the whole font data, so it can hold any single
            // entry staged from it.
            byte[] dataBytes = ((EncodedFontStream)_noteMap.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().adyj();
            byte[] TempEncryptedDataPlain = new byte[dataBytes.Length];
            StringBuilder strHex;
            bool subrNoAccuracyCheck;
            int subrsdefinition;

            // Bytes are passed through one at a time until the begin marker matches at k. If the
            // marker never matches, the input is copied unchanged and nothing else is written.
            for (k = 0; k < arrEncryptedData.Length; k++)
            {
                binaryWriter.Write(arrEncryptedData[k]);
                if ((k == (arrEncryptedData.Length - 1)) ||
                    !ByteSequenceMatcher.ajij(arrEncryptedData, k, begin))
                {
                    continue;
                }

                binaryWriter.Write(arrEncryptedData, k + 1, begin.Length - 1);
                k += begin.Length;
                // Passes on up to two following bytes, each only when it starts the fd or
                // charstring marker.
                for (int separatorCount = 0; separatorCount < 2; separatorCount++)
                {
                    if (ByteSequenceMatcher.ajij(arrEncryptedData, k, fd) ||
                        ByteSequenceMatcher.ajij(arrEncryptedData, k, charstring))
                    {
                        binaryWriter.Write(arrEncryptedData[k]);
                        k++;
                    }
                }

                using (BinaryWriter glyphWriter = new BinaryWriter(stream))
                {
                    int dataIndex;
                    for (dataIndex = 0; dataIndex < dataBytes.Length; dataIndex++)
                    {
                        // Data before the first fdArray marker is copied as is.
                        if (!ByteSequenceMatcher.ajij(dataBytes, dataIndex, fdArray))
                        {
                            glyphWriter.Write(dataBytes[dataIndex]);
                            continue;
                        }

                        while (dataIndex < dataBytes.Length &&
                               !ByteSequenceMatcher.ajij(dataBytes, dataIndex, fd) &&
                               !ByteSequenceMatcher.ajij(dataBytes, dataIndex, charstring))
                        {
                            glyphWriter.Write(dataBytes[dataIndex]);
                            dataIndex++;
                        }

                        for (int skipCount = 0; skipCount < 2; skipCount++)
                        {
                            if (ByteSequenceMatcher.ajij(dataBytes, dataIndex, fd) ||
                                ByteSequenceMatcher.ajij(dataBytes, dataIndex, charstring))
                            {
                                glyphWriter.Write(dataBytes[dataIndex]);
                                dataIndex++;
                            }
                        }

                        // Walks the entries. Bytes that start no entry marker are skipped and
                        // never reach the output.
                        while (dataIndex < dataBytes.Length)
                        {
                            strHex = new StringBuilder();
                            // At either closing marker, everything left is copied verbatim and
                            // filtering ends.
                            if (ByteSequenceMatcher.ajij(dataBytes, dataIndex, charstringtype1) ||
                                ByteSequenceMatcher.ajij(dataBytes, dataIndex, charstringendings))
                            {
                                glyphWriter.Write(dataBytes, dataIndex, dataBytes.Length - dataIndex);
                                dataIndex += dataBytes.Length - dataIndex;
                                break;
                            }

                            if (!ByteSequenceMatcher.ajij(dataBytes, dataIndex, charstringsingleendings))
                            {
                                dataIndex++;
                                continue;
                            }

                            // The entry's leading bytes, up to the subrs or len marker, are always
                            // staged and also gathered as text for the name test.
                            length = 0;
                            while (dataIndex < dataBytes.Length &&
                                   !ByteSequenceMatcher.ajij(dataBytes, dataIndex, subrs) &&
                                   !ByteSequenceMatcher.ajij(dataBytes, dataIndex, len))
                            {
                                TempEncryptedDataPlain[length++] = dataBytes[dataIndex];
                                strHex.Append((char)dataBytes[dataIndex]);
                                dataIndex++;
                            }

                            // Decides whether the entry is kept. Only a kept entry stages its
                            // remaining bytes and is written out at the end.
                            subrNoAccuracyCheck = ContainsAny(strHex.ToString(), _noteMap.amcf());

                            while (dataIndex < dataBytes.Length &&
                                   !ByteSequenceMatcher.ajij(dataBytes, dataIndex, nd) &&
                                   !ByteSequenceMatcher.ajij(dataBytes, dataIndex, rd) &&
                                   !ByteSequenceMatcher.ajij(dataBytes, dataIndex, startLenIV) &&
                                   !ByteSequenceMatcher.ajij(dataBytes, dataIndex, dup))
                            {
                                if (subrNoAccuracyCheck)
                                {
                                    TempEncryptedDataPlain[length++] = dataBytes[dataIndex];
                                }
                                dataIndex++;
                            }

                            // If fewer than three bytes remain past the stop marker, the partly
                            // staged entry is dropped. The outer loop then resumes plain copying
                            // from the next byte.
                            if (dataIndex + 2 >= dataBytes.Length)
                            {
                                break;
                            }

                            // The three bytes at the stop marker belong to the entry. They are
                            // staged when the entry is kept and skipped otherwise.
                            if (subrNoAccuracyCheck)
                            {
                                TempEncryptedDataPlain[length++] = dataBytes[dataIndex];
                                TempEncryptedDataPlain[length++] = dataBytes[dataIndex + 1];
                                TempEncryptedDataPlain[length++] = dataBytes[dataIndex + 2];
                            }
                            dataIndex += 3;

                            for (subrsdefinition = 0; subrsdefinition < 2; subrsdefinition++)
                            {
                                if (ByteSequenceMatcher.ajij(dataBytes, dataIndex, fd) ||
                                    ByteSequenceMatcher.ajij(dataBytes, dataIndex, charstring))
                                {
                                    if (subrNoAccuracyCheck)
                                    {
                                        TempEncryptedDataPlain[length++] = dataBytes[dataIndex];
                                    }
                                    dataIndex++;
                                }
                            }

                            if (subrNoAccuracyCheck)
                            {
                                glyphWriter.Write(TempEncryptedDataPlain, 0, length);
                            }
                        }
                    }
                }

                // MemoryStream.ToArray still works after glyphWriter has closed the stream. The
                // filtered bytes replace the font data, and the encryption below reads them back.
                _noteMap.__n98a3ab7c340e8a033e7b37b6().adyk(stream.ToArray());
                // Each byte goes through the same encryptor in order, so its eexec state carries
                // from one byte to the next.
                Type1Encryptor encryptor = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
                byte[] outputBytes = new byte[_noteMap.__n98a3ab7c340e8a033e7b37b6().adyj().Length];
                int pos = 0;

                while (pos < _noteMap.__n98a3ab7c340e8a033e7b37b6().adyj().Length)
                {
                    outputBytes[pos] = encryptor.ajdv(_noteMap.__n98a3ab7c340e8a033e7b37b6().adyj()[pos]);
                    pos++;
                }

                // Writes a PFB binary segment header: 128, type 2, then the length as four
                // little-endian bytes. For example, 300 encrypted bytes give the length bytes 44,
                // 1, 0, 0.
                binaryWriter.Write((byte)128);
                binaryWriter.Write((byte)2);
                binaryWriter.Write((byte)outputBytes.Length);
                binaryWriter.Write((byte)(outputBytes.Length >> 8));
                binaryWriter.Write((byte)(outputBytes.Length >> 16));
                binaryWriter.Write((byte)(outputBytes.Length >> 24));
                binaryWriter.Write(outputBytes);

                // Skips the original section up to the put marker, or up to the last byte if there
                // is none.
                while ((k != (arrEncryptedData.Length - 1)) &&
                       !ByteSequenceMatcher.ajij(arrEncryptedData, k, put))
                {
                    k++;
                }
                // If a 6-byte ASCII segment header (2 marker bytes plus a 4-byte length) sits just
                // before k, k steps back over it so the header is copied along with the tail.
                if (ByteSequenceMatcher.ajij(arrEncryptedData, k - 6, TempEncryptedData))
                {
                    k -= 6;
                }
                binaryWriter.Write(arrEncryptedData, k, arrEncryptedData.Length - k);
                return;
            }
        }
    }

    /// <summary>
    /// Returns true as soon as any name occurs in text, and false for an empty list.
    /// string.IndexOf(string) compares using the current culture, not ordinal.
    /// </summary>
    private bool ContainsAny(string text, StringList names)
    {
        foreach (string item in names)
        {
            if (text.IndexOf(item) != -1)
            {
                return true;
            }
        }
        return false;
    }
}
