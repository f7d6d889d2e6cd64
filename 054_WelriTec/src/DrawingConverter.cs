/// <summary>
/// Provides static helpers for drawing conversion. They test sizes and shape types, map line join
/// and arrow head styles to System.Drawing enums, and prepare picture bytes. GetPictureBytes builds
/// an ImageInfo through GetImageInfo, returns the original bytes when any of its early checks
/// decides no re-encoding is needed, and otherwise writes the image through a DataReader in the
/// format chosen by ToFileFormat. Every enum mapping throws ArgumentOutOfRangeException for a value
/// it does not list.
/// </summary>
internal class DrawingConverter
{
    /// <summary>
    /// Uses exact float comparison, so a size is empty only when a dimension is exactly zero; tiny
    /// or negative dimensions are not empty.
    /// </summary>
    internal static bool IsEmptySize(System.Drawing.SizeF size)
    {
        return size.Width == 0f || size.Height == 0f;
    }

    /// <summary>
    /// Only these three shape types count as embedded; every other type returns false.
    /// </summary>
    internal static bool IsEmbeddedShape(WelriTec.Fields.ShapeObject shape)
    {
        WelriTec.Documents.ShapeType type = shape.ShapeType;
        return type == WelriTec.Documents.ShapeType.OleObject
            || type == WelriTec.Documents.ShapeType.Image
            || type == WelriTec.Documents.ShapeType.OleControl;
    }

    /// <summary>
    /// Callers must pass only Bevel, Miter or Round; any other kind throws without a parameter
    /// name.
    /// </summary>
    internal static System.Drawing.Drawing2D.LineJoin ToLineJoin(LineJoinKind kind)
    {
        switch (kind)
        {
            case LineJoinKind.Bevel:
                return System.Drawing.Drawing2D.LineJoin.Bevel;
            case LineJoinKind.Miter:
                return System.Drawing.Drawing2D.LineJoin.Miter;
            case LineJoinKind.Round:
                return System.Drawing.Drawing2D.LineJoin.Round;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    internal static System.Drawing.Drawing2D.LineCap ToLineCap(ArrowHeadStyle style)
    {
        switch (style)
        {
            case ArrowHeadStyle.Flat:
                return System.Drawing.Drawing2D.LineCap.Flat;
            case ArrowHeadStyle.Round:
                return System.Drawing.Drawing2D.LineCap.Round;
            case ArrowHeadStyle.Square:
                return System.Drawing.Drawing2D.LineCap.Square;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Square shares the Flat result here because only the flat and round dash caps are mapped.
    /// </summary>
    internal static System.Drawing.Drawing2D.DashCap ToDashCap(ArrowHeadStyle style)
    {
        switch (style)
        {
            case ArrowHeadStyle.Flat:
            case ArrowHeadStyle.Square:
                return System.Drawing.Drawing2D.DashCap.Flat;
            case ArrowHeadStyle.Round:
                return System.Drawing.Drawing2D.DashCap.Round;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Returns the unchanged ImageBytes in three cases: the info check passes, the image record
    /// check fails, or the pixel size check on the computed ImageSize is true. Otherwise metafile
    /// and PICT data are first re-rendered at the image size's resolutions and treated as PNG, then
    /// the reader applies the info and writes the result to a memory stream in the chosen format.
    /// </summary>
    internal static byte[] GetPictureBytes(WelriTec.Fields.DocPicture picture)
    {
        byte[] bytes = picture.ImageBytes;
        ImageInfo info = GetImageInfo(picture);
        if (info.__n4e07408562bedb8b60ce05c1())
        {
            return bytes;
        }
        if (!picture.ImageRecord.lrk())
        {
            return bytes;
        }
        System.Drawing.SizeF size = picture.Size;
        // Each dimension is truncated to int before the multiply, so a 10.7 by 5.2 size becomes
        // 127000 by 63500.
        WelriTec.Fields.Shape.ImageSize imageSize = new WelriTec.Fields.Shape.ImageSize((int)size.Width * 12700, (int)size.Height * 12700);
        if (BinaryHelper2.__n5feceb66ffc86f38d952786c(imageSize.WidthPixels, imageSize.HeightPixels))
        {
            return bytes;
        }
        ImageFileType fileType = ImageDecoder.jmd(picture.ImageRecord.lrh());
        BlobKind kind = FormatResolver.ubu(fileType);
        if (kind == BlobKind.Metafile || kind == BlobKind.Pict)
        {
            bytes = ImageScaler.__n5feceb66ffc86f38d952786c(bytes, new System.Drawing.SizeF((float)imageSize.HorizontalResolution, (float)imageSize.VerticalResolution));
            // The bytes now hold PNG data, so the file type is updated to make ToFileFormat pick
            // the PNG branch.
            fileType = ImageFileType.Png;
        }
        using (DataReader reader = new DataReader(bytes))
        {
            reader.__nef2d127de37b942baad06145(info);
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                reader.__nef2d127de37b942baad06145(stream, ToFileFormat(fileType));
                bytes = HyperlinkValidator.__n5feceb66ffc86f38d952786c(stream);
            }
        }
        return bytes;
    }

    /// <summary>
    /// Jpeg, Png and Gif each get their own format value, and every other file type falls through
    /// to the default value.
    /// </summary>
    private static LanvoDex.General.Paper.Base.FileFormat ToFileFormat(ImageFileType fileType)
    {
        switch (fileType)
        {
            case ImageFileType.Jpeg:
                return (LanvoDex.General.Paper.Base.FileFormat)5;
            case ImageFileType.Png:
                return (LanvoDex.General.Paper.Base.FileFormat)6;
            case ImageFileType.Gif:
                return (LanvoDex.General.Paper.Base.FileFormat)8;
            default:
                return (LanvoDex.General.Paper.Base.FileFormat)7;
        }
    }

    /// <summary>
    /// Builds the color mode and the two float values that GetPictureBytes hands to the reader.
    /// </summary>
    private static ImageInfo GetImageInfo(WelriTec.Fields.DocPicture picture)
    {
        LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore colorMode = (LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore)0;
        // BiLevel is checked first, so it wins when both BiLevel and GrayScale are set; with
        // neither set the mode stays 0.
        if (picture.BiLevel)
        {
            colorMode = (LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore)2;
        }
        else if (picture.GrayScale)
        {
            colorMode = (LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore)1;
        }
        // Horizontal and vertical values come from different picture properties and pass through
        // different NumberConverter methods, so the two are not interchangeable.
        float horizontal = (float)NumberConverter.__n4e07408562bedb8b60ce05c1((double)UnitConverter2.abor((int)picture.__nd4735e3a265e16eee03f5971(265)));
        float vertical = (float)NumberConverter.__n6b86b273ff34fce19d6b804e((double)UnitConverter2.abor((int)picture.__nd4735e3a265e16eee03f5971(264)));
        return new ImageInfo(colorMode, horizontal, vertical);
    }
}
