/*
 * Splits a blob into glyph, push and code sections after checking a ten-byte header, passes each
 * section through BufferUtil.abig and hands all three to TableAssembler.almf.
 */
using System;
using System.IO;
internal class BlobDecoder {
    public static byte[] DecodeBytes(byte[] data) {
        using (MemoryStream stream = new MemoryStream(data)) {
            BigEndianReader reader = new BigEndianReader(stream);
            if (reader.ReadByte() != 3) {
                throw new InvalidOperationException("Invalid font collection table.");
            }
            reader.ReadUInt24();
            // The 24-bit field before this one is read only to skip it; both offsets are absolute
            // positions in data, so with length 100 and offsets 40 and 70 the sections are bytes
            // 10 to 39, 40 to 69 and 70 to 99.
            int pushOffset = (int)reader.ReadUInt24();
            int codeOffset = (int)reader.ReadUInt24();
            if (pushOffset > codeOffset) {
                throw new InvalidOperationException("Invalid font collection table.");
            }
            if (codeOffset >= data.Length) {
                throw new InvalidOperationException("Invalid font collection table.");
            }
            byte[] glyphData = BufferUtil.abig(reader.ReadBytes(pushOffset - (int)stream.Position));
            byte[] pushData = BufferUtil.abig(reader.ReadBytes(codeOffset - (int)stream.Position));
            byte[] codeData = BufferUtil.abig(reader.ReadBytes(data.Length - (int)stream.Position));
            return TableAssembler.almf(glyphData, pushData, codeData);
        }
    }
}
