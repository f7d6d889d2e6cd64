/*
 * Decodes an EMF+ image object from the shared binary reader into bitmap or metafile data.
 * ReadImage reads a type field and dispatches on it. The offset argument is the stream position
 * where the image data ends, and it bounds the reads that take the rest of the data. Raw pixel
 * bitmaps are rebuilt with any palette and re-encoded as PNG. Compressed bitmaps and metafile
 * bodies are copied as bytes, while placeable metafile bodies lose the two bytes that follow their
 * first 22. The reader's position advances past everything consumed.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class ImageReader
{
    private readonly EmfPlusBinaryReader EmfPlusStream;

    private readonly PlaybackContext RendererRecordOperations;

    public ImageReader(EmfPlusBinaryReader emfPlusStream, PlaybackContext rendererRecordOperations)
    {
        EmfPlusStream = emfPlusStream;
        RendererRecordOperations = rendererRecordOperations;
    }

    public MetafileData ReadImage(long offset)
    {
        // The leading Int32 is skipped. The next one selects bitmap or metafile, and the unknown
        // type yields null.
        EmfPlusStream.ReadInt32();
        var imageDataType = (EmfPlusImageDataType)EmfPlusStream.ReadInt32();
        switch (imageDataType)
        {
            case EmfPlusImageDataType.ImageDataTypeUnknown:
                return null;
            case EmfPlusImageDataType.ImageDataTypeBitmap:
                return ReadBitmap(offset);
            case EmfPlusImageDataType.ImageDataTypeMetafile:
                return ReadMetafile(offset);
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private BitmapImageData ReadBitmap(long offset)
    {
        int width = EmfPlusStream.ReadInt32();
        int height = EmfPlusStream.ReadInt32();
        int stride = EmfPlusStream.ReadInt32();
        PixelFormat pixelFormat = (PixelFormat)EmfPlusStream.ReadInt32();
        var bitmapDataType = (EmfPlusBitmapDataType)EmfPlusStream.ReadInt32();
        // Raw pixel data is rebuilt and re-encoded as PNG before wrapping, while compressed data
        // is passed on unchanged up to offset.
        switch (bitmapDataType)
        {
            case EmfPlusBitmapDataType.BitmapDataTypePixel:
                return new BitmapImageData(ReadPixelData(width, height, stride, pixelFormat));
            case EmfPlusBitmapDataType.BitmapDataTypeCompressed:
                return new BitmapImageData(ReadRemainingBytes(offset));
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private byte[] ReadRemainingBytes(long offset)
    {
        return EmfPlusStream.ReadBytes(GetLengthTo(offset));
    }

    private long RemainingLength()
    {
        return EmfPlusStream.BaseStream.Length - EmfPlusStream.BaseStream.Position;
    }

    private int GetLengthTo(long offset)
    {
        // With Position 100 and offset 160, the length is 60 bytes. A negative length, a length
        // past the stream's end, or one above int.MaxValue throws.
        long length = offset - EmfPlusStream.BaseStream.Position;
        if (length < 0L || length > RemainingLength() || length > int.MaxValue)
        {
            throw new ArgumentOutOfRangeException("offset");
        }

        return (int)length;
    }

    private byte[] ReadPixelData(int width, int height, int stride, PixelFormat pixelFormat)
    {
        ArgbColor[] palette = null;
        // Indexed formats carry a palette ahead of the pixel rows.
        if ((pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed)
        {
            palette = ReadPalette();
        }

        // The product is taken in long so that a large stride times height cannot overflow int.
        // For example, stride 400 and height 300 need 120000 bytes.
        long length = (long)stride * height;
        if (stride < 0 || height < 0 || length > RemainingLength() || length > int.MaxValue)
        {
            throw new ArgumentOutOfRangeException("stride");
        }

        byte[] pixels = EmfPlusStream.ReadBytes((int)length);
        using (var image = new RasterImage(width, height, stride, pixelFormat, pixels, palette))
        {
            using (var memoryStream = new MemoryStream())
            {
                image.SaveAsPng(memoryStream);
                memoryStream.Position = 0L;
                return memoryStream.ToArray();
            }
        }
    }

    private ArgbColor[] ReadPalette()
    {
        EmfPlusStream.ReadInt32();
        int count = EmfPlusStream.ReadInt32();
        // The count is capped at the remaining bytes divided by four, so an oversized count fails
        // before the array is allocated.
        if (count < 0 || count > RemainingLength() / 4L)
        {
            throw new ArgumentOutOfRangeException("count");
        }

        var array = new ArgbColor[count];
        for (int index = 0; index < count; index++)
        {
            array[index] = EmfPlusStream.ReadBgrColor();
        }

        return array;
    }

    private MetafileImageData ReadMetafile(long offset)
    {
        byte[] array;
        var emfPlusMetafileDataType = (EmfPlusMetafileDataType)EmfPlusStream.ReadInt32();
        EmfPlusStream.ReadInt32();
        // Everything from here to offset is the metafile body.
        var num2 = GetLengthTo(offset);
        if (emfPlusMetafileDataType == EmfPlusMetafileDataType.WmfPlaceable)
        {
            array = ReadPlaceableMetafile(num2);
            if (array == null)
            {
                return null;
            }
        }
        else
        {
            array = EmfPlusStream.ReadBytes(num2);
        }

        return new MetafileImageData(array, emfPlusMetafileDataType, RendererRecordOperations);
    }

    private byte[] ReadPlaceableMetafile(int streamLength)
    {
        // A body shorter than 24 bytes makes ReadMetafile return null. Otherwise the result is
        // streamLength minus 2 bytes; for example, 100 bytes in give 98 out.
        if (streamLength < 24)
        {
            return null;
        }

        using (MemoryStream memoryStream = new MemoryStream(streamLength - 2))
        {
            byte[] buffer = EmfPlusStream.ReadBytes(22);
            memoryStream.Write(buffer, 0, buffer.Length);
            EmfPlusStream.ReadBytes(2);
            byte[] buffer2 = EmfPlusStream.ReadBytes(streamLength - 22 - 2);
            memoryStream.Write(buffer2, 0, buffer2.Length);
            return memoryStream.ToArray();
        }
    }
}
