/*
 * Reads one record from a binary stream. It wraps the reader in a LimitedReader, clamps the value
 * from rti() to the bytes left in the stream, chooses a record class from rtm(), and then has that
 * record run exr with both the wrapped reader and the raw reader.
 */
using System.IO;

internal class RecordReader
{
    internal static Record ReadRecord(BinaryReader reader, IReportWriter writer)
    {
        LimitedReader limitedReader = new LimitedReader(reader);
        Stream        stream        = reader.BaseStream;

        // For example, with position 100, length 150 and rti() 80, the sum 180 exceeds 150, so rti
        // is set to 50.
        if (limitedReader.rti() < 0 || stream.Position + limitedReader.rti() > stream.Length)
        {
            limitedReader.rti((int)(stream.Length - stream.Position));
        }

        Record record = CreateRecord(limitedReader, writer);
        record.exr(limitedReader, reader, writer);

        return record;
    }

    private static Record CreateRecord(LimitedReader reader, IReportWriter writer)
    {
        switch (reader.rtm())
        {
            case KeyCode2.BlipStoreEntry:
            {
                return new SubtitleRecord();
            }
            case KeyCode2.BlipEmf:
            case KeyCode2.BlipWmf:
            case KeyCode2.BlipPict:
            {
                return new GenericRecord();
            }
            case KeyCode2.BlipJpeg:
            case KeyCode2.BlipPng:
            case KeyCode2.BlipDib:
            case KeyCode2.BlipJpegCmyk:
            {
                return new ShapeRecord2();
            }
            default:
            {
                // Any other code yields null instead of a record.
                return null;
            }
        }
    }
};
