/*
 * Static helpers for layout and rendering: they test sizes and shape types, translate stroke join
 * and cap settings into System.Drawing.Drawing2D values, and produce a picture's image bytes with
 * its color adjustments applied. GetImageBytes builds its settings through GetColorSettings and
 * returns the stored bytes untouched whenever no adjustment is needed or possible; otherwise it
 * decodes, adjusts and re-encodes the image.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using LanvoDex.General.Paper.Drawing.Images;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal class LayoutHelpers
{
    internal static bool IsEmptySize(SizeF size)
    {
        // Only an exact zero counts as empty, so a negative width or height returns false.
        return ((size.Width == 0f) || (size.Height == 0f));
    }

    internal static bool IsEmbeddedObject(ShapeObject shape)
    {
        // Images, OLE objects and OLE controls return true, and every other shape type returns
        // false.
        switch (shape.ShapeType)
        {
            case ShapeType.Image:
            case ShapeType.OleObject:
            case ShapeType.OleControl:
                return true;
        }
        return false;
    }

    internal static LineJoin ToLineJoin(StrokeJoinStyle style)
    {
        switch (style)
        {
            case StrokeJoinStyle.Miter:
                return LineJoin.Miter;

            case StrokeJoinStyle.Bevel:
                return LineJoin.Bevel;

            case StrokeJoinStyle.Round:
                return LineJoin.Round;
        }
        // Any join style without a mapping throws rather than falling back to a default.
        throw new ArgumentOutOfRangeException();
    }

    internal static LineCap ToLineCap(StrokeEndCap cap)
    {
        switch (cap)
        {
            case StrokeEndCap.Flat:
                return LineCap.Flat;

            case StrokeEndCap.Square:
                return LineCap.Square;

            case StrokeEndCap.Round:
                return LineCap.Round;
        }
        throw new ArgumentOutOfRangeException();
    }

    internal static DashCap ToDashCap(StrokeEndCap cap)
    {
        switch (cap)
        {
            case StrokeEndCap.Flat:
            // DashCap has no Square member, so square ends are drawn flat on dashes.
            case StrokeEndCap.Square:
                return DashCap.Flat;

            case StrokeEndCap.Round:
                return DashCap.Round;
        }
        throw new ArgumentOutOfRangeException();
    }

    internal static byte[] GetImageBytes(DocPicture picture)
    {
        byte[] imageBytes = picture.ImageBytes;
        ImageColorSettings settings = GetColorSettings(picture);
        // The stored bytes are returned as they are when the settings change nothing, the image
        // record is not loaded, or the scaled size is too large.
        if (settings.IsIdentity())
        {
            return imageBytes;
        }
        if (!picture.ImageRecord.IsLoaded())
        {
            return imageBytes;
        }
        SizeF size = picture.Size;
        // Each dimension is truncated to an integer and then multiplied by 12700, so a width of
        // 100.7 becomes 100 * 12700 = 1270000.
        WelriTec.Fields.Shape.ImageSize size2 = new WelriTec.Fields.Shape.ImageSize(((int) size.Width) * 12700, ((int) size.Height) * 12700);
        if (ImageSizeValidator.IsTooLarge(size2.WidthPixels, size2.HeightPixels))
        {
            return imageBytes;
        }
        // The format is detected from the image record's data, not from the ImageBytes value.
        WelriTec.Documents.ImageFormat format = ImageDecoder.DetectFormat(picture.ImageRecord.GetData());
        BlipImageType type = ImageFormatMapper.ToBlipType(format);
        // EMF and WMF images are rasterized at the size's resolution and then re-encoded as PNG.
        if ((type == BlipImageType.Emf) || (type == BlipImageType.Wmf))
        {
            imageBytes = MetadorraRener.ToBitmap(imageBytes, new SizeF((float) size2.HorizontalResolution, (float) size2.VerticalResolution));
            format = WelriTec.Documents.ImageFormat.Png;
        }
        using (ImageEncoder encoder = new ImageEncoder(imageBytes))
        {
            encoder.Apply(settings);
            using (MemoryStream stream = new MemoryStream())
            {
                // The encoder writes the adjusted image in the detected format, or in PNG for
                // metafiles, and the stream's bytes become the result.
                encoder.Save(stream, format);
                imageBytes = Guard.ReadBytes(stream);
            }
        }
        return imageBytes;
    }

    private static ImageColorSettings GetColorSettings(DocPicture picture)
    {
        ImageColorModeCore grayScale = new ImageColorModeCore();
        // BiLevel takes precedence over GrayScale; if neither is set, the default color mode is
        // used.
        if (picture.BiLevel)
        {
            grayScale = ImageColorModeCore.BiLevel;
        }
        else if (picture.GrayScale)
        {
            grayScale = ImageColorModeCore.GrayScale;
        }
        float brightness = (float) MathHelper.ToBrightness((double) picture.Brightness);
        // Contrast comes from shape attribute 0x108, read as an integer and converted from fixed
        // point before MathHelper maps it.
        float contrast = (float) MathHelper.ToContrast((double) FixedPointConverter.ToDouble((int) picture.GetShapeAttribute(0x108)));
        return new ImageColorSettings(grayScale, brightness, contrast);
    }
}
