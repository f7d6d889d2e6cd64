using System.IO;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class ImageStreamWriter
{
    private MemoryStream stream;
    private BinaryDataBlock header = new BinaryDataBlock();
    internal ImageStreamWriter(MemoryStream output)
    {
        stream = output;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal MemoryStream GetStream() { return stream; }
    [System.Runtime.CompilerServices.SpecialName]
    internal BinaryDataBlock GetHeader() { return header; }
    internal int WritePicture(DocPicture picture, int height, int width)
    {
        if (!picture.PictureShape.vmw().pzr().nnl())
        {
            header = picture.PictureShape.vmw().pzu();
        }
        header.pzs(height, width, picture.HeightScale, picture.WidthScale);
        header.pzl = 0;
        header.pyg = 100;
        header.pyk = 8;
        ShapeRecordBuilder seriesRepr = new ShapeRecordBuilder(picture.Document);
        seriesRepr.ApplyPicture(picture);
        long start = stream.Position;
        stream.Position += 68;
        seriesRepr.WriteTo((Stream)stream);
        int end = (int)stream.Position;
        header.pye = (int)(end - start);
        header.pyf = 68;
        stream.Position = start;
        header.pzs((Stream)stream);
        stream.Position = end;
        return end;
    }

    internal int WriteShape(ImageLocator shape)
    {
        ShapeRecordBuilder builder = shape.vmy();
        if (builder != null)
        {
            if (shape.vmw().pyf != 68)
            {
                shape.vmw().pzs((Stream)stream);
                builder.WriteTo((Stream)stream);
            }
            else
            {
                long seriesLen = stream.Position;
                stream.Position += 68;
                builder.WriteTo((Stream)stream);
                int checkPosition = (int)stream.Position;
                shape.vmw().pye = (int)(checkPosition - seriesLen);
                shape.vmw().pyf = 68;
                stream.Position = seriesLen;
                shape.vmw().pzs((Stream)stream);
                stream.Position = checkPosition;
            }
        }
        else if (shape.vmw() != null && shape.vnb() != null)
        {
            long start = stream.Position;
            stream.Position += 68;

            BinaryWriter logger = new BinaryWriter(stream);
            logger.Write(shape.vnb());

            int end = (int)stream.Position;
            shape.vmw().pye = (int)(end - start);
            shape.vmw().pyf = 68;
            stream.Position = start;
            shape.vmw().pzs((Stream)stream);
            stream.Position = end;
        }
        return (int)stream.Position;
    }

    internal int WriteTextBox(TextBoxFormat textBox)
    {
        ShapeRecordBuilder builder = new ShapeRecordBuilder(textBox.Document);
        builder.CreatePictureShape();
        new BinaryDataBlock();
        int height = (int)System.Math.Round((double)(textBox.Height * 20));
        int width = (int)System.Math.Round((double)(textBox.Width * 20));
        header.pzs(height, width, 100, 100);
        long start = (int)stream.Position;
        stream.Position += 68;
        builder.WriteTo((Stream)stream);
        long end = (int)stream.Position;
        header.pye = (int)(end - start);
        header.pyf = 68;
        header.pyg = 100;
        header.pyk = 2;
        stream.Position = start;
        header.pzs((Stream)stream);
        stream.Position = end;
        return (int)stream.Position;
    }
}
