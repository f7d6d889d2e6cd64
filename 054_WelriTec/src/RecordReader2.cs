/*
 * Passes the reader, the header byte and this object as the sink to TextRangeReader. On each sink
 * call it reads a one-byte offset, builds a CharacterPropertyBlock and hands it with the two ints
 * to the bound target.
 */
using System.IO;

internal class RecordReader2 : RecordHeaderBase,
    IRecordSink
{
    private xj target;

    internal static bool isInitialized;

    internal RecordReader2(BinaryReader A_0)
        : base(A_0)
    {
    }

    internal void Bind(xj A_0)
    {
        // The target is stored before the read starts because every sink call forwards its result
        // to it.
        target = A_0;

        TextRangeReader.ᜀ(GetReader(), GetHeaderByte(), (IRecordSink)this);
    }

    void IRecordSink.ᜀ(BinaryReader A_0, int A_1, int A_2)
    {
        int num = A_0.ReadByte();
        long position = A_0.BaseStream.Position;

        CharacterPropertyBlock aT;

        try
        {
            // An offset of zero gets a default block, and nothing further is read.
            if (num == 0)
            {
                aT = new CharacterPropertyBlock();
            }
            else
            {
                // The offset counts 2-byte units from the record start; for example, an offset of
                // 3 at start 1024 seeks to 1030.
                long num2 = GetStartPosition() + num * 2;
                A_0.BaseStream.Seek(num2, SeekOrigin.Begin);

                aT = new CharacterPropertyBlock(A_0, true);
            }
        }
        finally
        {
            // Returns to just after the offset byte, even if decoding throws, so the caller's next
            // read is unaffected.
            A_0.BaseStream.Seek(position, SeekOrigin.Begin);
        }

        target.ᜁ(A_1, A_2, aT);
    }

}
