/*
 * Writes pictures, embedded shapes and text boxes into one shared memory stream, each as a 68-byte
 * descriptor followed by its body. Each path reserves the 68 bytes first, writes the body, then
 * seeks back to write the descriptor with the measured total size and returns to the end. The
 * header field persists across calls, so values set by one call, such as MetafileHandle, carry
 * into the next unless that call overwrites them. Every write method returns the stream position
 * after its write.
 */
using System.IO;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class ImageStreamWriter
{
    private MemoryStream stream;
    private PictureDescriptor header = new PictureDescriptor();
    internal ImageStreamWriter(MemoryStream output)
    {
        stream = output;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal MemoryStream GetStream() { return stream; }
    [System.Runtime.CompilerServices.SpecialName]
    internal PictureDescriptor GetHeader() { return header; }
    internal int WritePicture(DocPicture picture, int height, int width)
    {
        // When the shape's descriptor carries a size, the header is replaced by a clone of it;
        // otherwise the header left by an earlier call, or the initial one, is reused.
        if (picture.PictureShape.GetDescriptor().HasSize)
        {
            header = picture.PictureShape.GetDescriptor().Clone();
        }
        header.SetDimensions(height, width, picture.HeightScale, picture.WidthScale);
        header.MetafileHandle = 0;
        header.MappingMode = 100;
        header.PictureKind = 8;
        ShapeRecordBuilder seriesRepr = new ShapeRecordBuilder(picture.Document);
        seriesRepr.ApplyPicture(picture);
        long start = stream.Position;
        // This reserves room for the descriptor. For example, if start is 100 and the body takes
        // 400 bytes, end is 568 and TotalSize is 468, which counts the descriptor itself.
        stream.Position += 68;
        seriesRepr.WriteTo(stream);
        int end = (int)stream.Position;
        header.TotalSize = (int)(end - start);
        header.HeaderSize = 68;
        stream.Position = start;
        header.Write(stream);
        stream.Position = end;
        return end;
    }

    internal int WriteShape(IPictureShape shape)
    {
        ShapeRecordBuilder builder = shape.GetContainer();
        if (builder != null)
        {
            // A descriptor whose header size is not 68 is written as it stands, before the body,
            // and its TotalSize is not recalculated.
            if (shape.GetDescriptor().HeaderSize != 68)
            {
                shape.GetDescriptor().Write(stream);
                builder.WriteTo(stream);
            }
            else
            {
                long seriesLen = stream.Position;
                stream.Position += 68;
                builder.WriteTo(stream);
                int checkPosition = (int)stream.Position;
                shape.GetDescriptor().TotalSize = (int)(checkPosition - seriesLen);
                shape.GetDescriptor().HeaderSize = 68;
                stream.Position = seriesLen;
                shape.GetDescriptor().Write(stream);
                stream.Position = checkPosition;
            }
        }
        else if (shape.GetDescriptor() != null && shape.GetImageBytes() != null)
        {
            // With no container, the raw image bytes become the body, framed the same way as
            // above.
            long start = stream.Position;
            stream.Position += 68;

            // The writer is never disposed; disposing a BinaryWriter closes its stream by default,
            // which would close the shared stream.
            BinaryWriter logger = new BinaryWriter(stream);
            logger.Write(shape.GetImageBytes());

            int end = (int)stream.Position;
            shape.GetDescriptor().TotalSize = (int)(end - start);
            shape.GetDescriptor().HeaderSize = 68;
            stream.Position = start;
            shape.GetDescriptor().Write(stream);
            stream.Position = end;
        }
        return (int)stream.Position;
    }

    internal int WriteTextBox(TextBoxFormat textBox)
    {
        ShapeRecordBuilder builder = new ShapeRecordBuilder(textBox.Document);
        builder.CreatePictureShape();
        new PictureDescriptor();
        // The box size is multiplied by 20 and rounded, so a height of 10.5 becomes 210.
        int height = (int)System.Math.Round((double)(textBox.Height * 20));
        int width = (int)System.Math.Round((double)(textBox.Width * 20));
        // Both scale values are fixed at 100 for text boxes.
        header.SetDimensions(height, width, 100, 100);
        long start = (int)stream.Position;
        stream.Position += 68;
        builder.WriteTo(stream);
        long end = (int)stream.Position;
        header.TotalSize = (int)(end - start);
        header.HeaderSize = 68;
        header.MappingMode = 100;
        header.PictureKind = 2;
        stream.Position = start;
        header.Write(stream);
        stream.Position = end;
        return (int)stream.Position;
    }
}
