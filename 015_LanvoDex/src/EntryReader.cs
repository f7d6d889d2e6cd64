/*
 * When the source is an Archive, makes sure its char codes include CharCode.Default. It then reads
 * the header and body ranges of the first entry's data into a memory buffer and runs decompression
 * and extraction on what follows. Finally it copies the first entry's whole stream to Output
 * through a big-endian writer.
 */
using System.IO;

internal class EntryReader : EmbeddedFontWriterBase
{
    public override void Write()
    {
        Archive archive = Source as Archive;
        // Any source that is not an Archive produces no output.
        if (archive == null)
        {
            return;
        }
        using (BigEndianWriter2 writer = new BigEndianWriter2(Output, false))
        {
            Archive target = (Archive)Source;
            CustomEncoding encoding = (CustomEncoding)archive.GetEncoding();
            // The contains check adds Default at most once, so repeated writes do not duplicate
            // it.
            if (!target.GetCharCodes().Contains(CharCode.Default))
            {
                target.GetCharCodes().Add(CharCode.Default);
            }
            using (MemoryStream buffer = new MemoryStream())
            {
                using (ByteSource2 source = new ByteSource2(Source.GetEntries().GetItems()[0].GetData(), 0L))
                {
                    TextLayoutCounters counters = new TextLayoutCounters();
                    // Header and body are read one after the other, so the decompressor starts
                    // just past the body range.
                    byte[] bytes = source.ReadBytes(encoding.GetLayout().GetHeaderRange().GetLength());
                    buffer.Write(bytes, 0, bytes.Length);
                    // The body range is inclusive: a start of 10 and an end of 19 reads 10 bytes.
                    bytes = source.ReadBytes((int)(encoding.GetLayout().GetBodyRange().GetEnd() - encoding.GetLayout().GetBodyRange().GetStart() + 1L));
                    buffer.Write(bytes, 0, bytes.Length);
                    Decompressor decompressor = new Decompressor(source);
                    EntryData entry = new EntryData();
                    decompressor.Decompress(entry);
                    Extractor extractor = new Extractor();
                    extractor.Extract(counters, entry);
                }
            }
            byte[] data;
            // Disposing this BinaryReader also closes the stream it wraps.
            using (BinaryReader reader = new BinaryReader(Source.GetEntries().GetItems()[0].GetData().GetStream()))
            {
                data = reader.ReadBytes((int)Source.GetEntries().GetItems()[0].GetData().GetStream().Length);
            }
            writer.WriteBytes(data);
        }
    }

    public EntryReader()
    {
    }
}
