/*
 * Decodes a table of strings spread over consecutive byte chunks and stores each one, with its
 * index, into workbook.rbd. The total count sits at offset 4 of the first chunk, and entries start
 * at offset 8. One offset and chunk index carry across entries, so an entry's text, run bytes or
 * extra bytes may continue in the next chunk. Any exception while reading, such as running past
 * the last chunk or a bad cast, becomes a RecordException with ErrorCode.InvalidData.
 */
using System;
using System.Collections;
using System.Text;

internal class SharedStringReader {
    internal SharedStringReader() {
    }

    internal static void ReadSharedStrings(ArrayList chunks, Workbook2 workbook) {
        try {
            byte[] chunk = (byte[])chunks[0];
            int count = BitConverter.ToInt32(chunk, 4);
            int chunkIndex = 0;
            int offset = 8;
            ChunkSource strings = workbook.rbd;
            for (int index = 0; index < count; index++) {
                // An entry that begins exactly at a chunk's end starts at offset 0 of the next
                // chunk.
                if (offset >= chunk.Length) {
                    chunkIndex++;
                    offset = 0;
                    chunk = (byte[])chunks[chunkIndex];
                }
                int charCount = BitConverter.ToUInt16(chunk, offset);
                // Only option bits 1, 4 and 8 are kept. Bit 1 clear means one byte per char, bit 8
                // adds a run count of 4 bytes per run, and bit 4 adds a 32-bit extra size.
                int options = chunk[offset + 2] & 13;
                offset += 3;
                bool compressed = (options & 1) == 0;
                int extSize = 0;
                int runSize = 0;
                if ((options & 8) != 0) {
                    runSize = BitConverter.ToUInt16(chunk, offset) * 4;
                    offset += 2;
                }
                if ((options & 4) != 0) {
                    extSize = BitConverter.ToInt32(chunk, offset);
                    offset += 4;
                }
                if (charCount == 0) {
                    AnchorTag empty = new AnchorTag("", 0);
                    strings.aqbb(empty, index);
                    offset += extSize + runSize;
                    continue;
                }

                // The buffer is UTF-16 sized, so compressed chars land on even positions and the
                // zeroed odd bytes complete each code unit; for example, 61 62 63 becomes 61 00 62
                // 00 63 00, "abc".
                byte[] text = new byte[charCount * 2];
                int position = 0;
                while (charCount > 0) {
                    int available = chunk.Length - offset;
                    if (compressed) {
                        if (available < charCount) {
                            for (int k = 0; k < available; k++) {
                                text[position + 2 * k] = chunk[k + offset];
                            }
                            // When text crosses a chunk, the next chunk's first byte sets the
                            // encoding of the rest, so reading resumes at offset 1. Five
                            // compressed chars with 2 bytes left copy 2 chars, then 3 more from
                            // the next chunk.
                            charCount -= available;
                            position += available * 2;
                            chunkIndex++;
                            chunk = (byte[])chunks[chunkIndex];
                            compressed = (chunk[0] & 1) == 0;
                            offset = 1;
                        } else {
                            for (int k = 0; k < charCount; k++) {
                                text[position + 2 * k] = chunk[k + offset];
                            }
                            offset += charCount;
                            charCount = 0;
                        }
                    } else {
                        int byteCount = charCount + charCount;
                        if (available < byteCount) {
                            Array.Copy(chunk, offset, text, position, available);
                            charCount -= available / 2;
                            position += available;
                            chunkIndex++;
                            chunk = (byte[])chunks[chunkIndex];
                            compressed = (chunk[0] & 1) == 0;
                            offset = 1;
                        } else {
                            Array.Copy(chunk, offset, text, position, byteCount);
                            offset += byteCount;
                            charCount = 0;
                        }
                    }
                }

                string value = Encoding.Unicode.GetString(text);
                // Entries with run bytes go through the three-argument aqbb together with those
                // raw bytes.
                if (runSize <= 0) {
                    AnchorTag tag = new AnchorTag(value, 0);
                    strings.aqbb(tag, index);
                } else {
                    byte[] runData = new byte[runSize];
                    position = 0;
                    while (runSize > 0) {
                        int available = chunk.Length - offset;
                        if (available < runSize) {
                            Array.Copy(chunk, offset, runData, position, available);
                            runSize -= available;
                            position += available;
                            chunkIndex++;
                            chunk = (byte[])chunks[chunkIndex];
                            // Run and extra bytes carry no flag byte, so their continuation starts
                            // at offset 0.
                            offset = 0;
                        } else {
                            Array.Copy(chunk, offset, runData, position, runSize);
                            offset += runSize;
                            runSize = 0;
                        }
                    }
                    strings.aqbb(value, index, runData);
                }

                // Extra bytes are skipped rather than kept, possibly across several chunks.
                while (extSize > 0) {
                    int available = chunk.Length - offset;
                    if (available < extSize) {
                        extSize -= available;
                        chunkIndex++;
                        chunk = (byte[])chunks[chunkIndex];
                        offset = 0;
                    } else {
                        offset += extSize;
                        extSize = 0;
                    }
                }
            }
        } catch {
            throw new RecordException(ErrorCode.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }
    }
}
