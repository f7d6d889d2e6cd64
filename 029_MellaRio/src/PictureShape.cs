/*
 * Represents a picture drawing object whose image data lives in the sheet's shared chunk store,
 * referenced through an integer property (key 16644) that holds the part's index plus one.
 * LastImagePart turns that value back into a store entry, and the size, format and data accessors
 * read through it. ImageData(byte[]) removes the old picture and loads the new bytes into the
 * store. Another integer property (key 262) holds bit flags, and a string property (key 49413)
 * holds a path. When no embedded data exists, Image() uses that path to load from a file or over
 * the network.
 */
using System;

using System.Drawing;

using System.Drawing.Imaging;

using System.IO;

using System.Net;

using MellaRio.Core.Spreadsheet.Collections;



internal class PictureShape : DrawingObject

{

    /// <summary>
    /// Kept only in this object and starts at 1; it is not written to the property store.
    /// </summary>
    private byte opacity = 1;



    internal PictureShape(ShapeCollection shapes) : base(shapes, ShapeKind.Picture, shapes)

    {

    }



    /// <summary>
    /// Reference equality of the column info decides whether link records and image parts may be
    /// shared; otherwise the link records are cleared unless the options mark the copy as detached.
    /// </summary>
    internal void CopyFrom(PictureShape source, PropertyBag options)

    {

        bool sameColumnInfo = (object)source.GetColumnInfo() == (object)this.GetColumnInfo();

        if (source.Offset != null)

        {

            // A fresh SheetInfo is built so the copy does not share the source's Offset object;
            // only Name, SheetTitle and StartIndex are carried over.
            this.Offset = new SheetInfo();

            this.Offset.Name = source.Offset.Name;

            this.Offset.SheetTitle = source.Offset.SheetTitle;

            this.Offset.StartIndex = source.Offset.StartIndex;

        }

        this.Caption2(source.Caption2());

        this.Context.CopyChunksFrom(source.Context);

        if (source.Link != null)

        {

            this.Link.CopyFrom(source.Link);

        }

        if (!sameColumnInfo && !options.IsDetached)

        {

            this.Link.Records = null;

        }

        if (source.LastImagePart() != null)

        {

            // Whatever FindOrAdd returns is stored directly as this shape's part count.
            this.PartCount(this.Sheet.Chunks.EnsureStore().FindOrAdd(source.LastImagePart(), source.PartCount(), sameColumnInfo));

        }

    }



    public void SetIdAndLevel(int id, int level)

    {

        // Values outside 0 to 65535 for id or 0 to 255 for level are silently ignored.
        if (id >= 0 && id <= 0xffff && level >= 0 && level <= 0xff)

            this.ApplyAnchor(id, 0, level, 0);

    }



    public void SetGeometry(int size, int index)

    {

        // The scale mode is switched to Absolute only while the anchor is rewritten and restored
        // at the end. Span is read back after being set, so the cell range uses the value the
        // anchor actually holds.
        ScaleMode previousState = this.State();

        this.State(ScaleMode.Absolute);

        this.Context.Anchor().Padding(0);

        this.Context.Anchor().Span(size);

        int offset = this.Context.Anchor().Span();

        int[] range = this.ComputeCellRange(index + 1, 0, offset);

        this.Context.Anchor().Margin(range[0]);

        this.Context.Anchor().Index(range[1]);

        this.State(previousState);

    }



    /// <summary>
    /// The count is one-based, so a value of 4 reads store entry 3, and 0 or less means no image.
    /// </summary>
    internal Picture2 LastImagePart()

    {

        if (this.PartCount() >= 1)

        {

            return this.Sheet.Chunks.EnsureStore()[this.PartCount() - 1];

        }

        return null;

    }



    internal PictureRecord LastImageHeader()

    {

        return this.LastImagePart().GetRecord();

    }



    public int LastPartWidth()

    {

        return this.LastImagePart().GetHeight();

    }



    public int LastPartHeight()

    {

        return this.LastImagePart().GetWidth();

    }



    internal int PartCount()

    {

        return this.Context.Properties().GetInt(16644, 0);

    }



    internal void PartCount(int count)

    {

        this.Context.Properties().SetValue(16644, PropertyKind.Integer, count);

    }



    public Color BorderColor()

    {

        return this.Borders().LineColor();

    }



    public void BorderColor(Color color)

    {

        this.Borders().LineColor(color);

    }



    public double BorderWidth()

    {

        return this.Borders().LineWidth();

    }



    public void BorderWidth(double width)

    {

        this.Borders().LineWidth(width);

    }



    public byte[] ImageData()

    {

        if (this.PartCount() > 0)

        {

            Picture2 part = this.LastImagePart();

            return part.ExportData();

        }

        return null;

    }



    public void ImageData(byte[] data)

    {

        // The stored index is offset by one to match LastImagePart. Example: LoadFromStream
        // returning 3 stores 4, which later reads entry 3.
        if (this.PartCount() != -1)

        {

            int previous = this.PartCount();

            this.PartCount(0);

            this.Sheet.RemovePicture(previous);

        }

        if (data != null)

        {

            MemoryStream stream = new MemoryStream(data);

            this.PartCount(this.Sheet.Chunks.EnsureStore().LoadFromStream(stream) + 1);

        }

    }



    /// <summary>
    /// Only returns the string when flag bit 2 or bit 8 is set, so the value written by
    /// AlternativeText3, which sets 14, is readable.
    /// </summary>
    public string AlternativeText2()

    {

        if ((this.Flags() & 10) != 0)

        {

            return this.Context.Properties().GetString(49413);

        }

        return null;

    }



    public void AlternativeText3(string path)

    {

        this.Context.Properties().SetValue(49413, PropertyKind.String, path);

        // The value 14 sets bits 2, 4 and 8 and clears bit 1, so afterwards IsLocked4, IsFlipped
        // and IsHidden4 are true and IsVisible4 is false.
        this.Flags(14);

        // An embedded image is marked revised and its index property removed, so the path replaces
        // the stored data as the image source.
        if (this.Context.Properties().GetEntry(16644) != null)

        {

            this.LastImagePart().MarkRevised();

            this.Context.Properties().Remove(16644);

        }

    }



    internal int Flags()

    {

        return this.Context.Properties().GetInt(262, 0);

    }



    internal void Flags(int flags)

    {

        this.Context.Properties().SetValue(262, PropertyKind.Integer, flags);

    }



    internal bool IsLocked4()

    {

        return (this.Flags() & 2) != 0;

    }



    internal bool IsHidden4()

    {

        return (this.Flags() & 8) != 0;

    }



    internal bool IsFlipped()

    {

        return (this.Flags() & 4) != 0;

    }



    internal bool IsVisible4()

    {

        return (this.Flags() & 1) != 0;

    }



    internal bool IsDefault()

    {

        return this.Flags() == 0;

    }



    /// <summary>
    /// Embedded data wins and an empty buffer yields null. Without data, bit 8 must be set; that
    /// also passes the flag test in AlternativeText2, so the path is read. A path without the
    /// marker string is read from disk if the file exists; otherwise it is fetched with WebClient,
    /// and any exception returns null.
    /// </summary>
    internal Image Image()

    {

        if (this.ImageData() != null)

        {

            MemoryStream stream = new MemoryStream(this.ImageData());

            if (stream.Length == 0L)

            {

                return null;

            }

            return System.Drawing.Image.FromStream(stream);

        }

        if (!this.IsHidden4())

        {

            return null;

        }

        string path = this.AlternativeText2();

        if (path.IndexOf(RecordTableEnumerator.Decode("\u0010YB[˃\uf9df͍\uf1f4", 12)) < 0)

        {

            if (!File.Exists(path))

            {

                return null;

            }

            return System.Drawing.Image.FromFile(path);

        }

        try

        {

            Stream response = new WebClient().OpenRead(path);

            if (response == null)

            {

                return null;

            }

            return System.Drawing.Image.FromStream(response);

        }

        catch

        {

            return null;

        }

    }



    internal byte Opacity()

    {

        return this.opacity;

    }



    internal void Opacity(byte value)

    {

        this.opacity = value;

    }



    /// <summary>
    /// Bmp is returned whenever the part, its record or the record's image bytes are missing.
    /// </summary>
    public ImageFormat ImageFormat()

    {

        Picture2 part = this.LastImagePart();

        if (part == null || part.GetRecord() == null || part.GetRecord().ImageBytes() == null)

        {

            return System.Drawing.Imaging.ImageFormat.Bmp;

        }

        return part.GetFormat();

    }



    public double Width()

    {

        return this.ToInchesFromUnits(this.LastPartWidth());

    }



    public double Height()

    {

        return this.ToInchesFromUnits(this.LastPartHeight());

    }



    public double WidthPoints()

    {

        return this.FromDeviceUnits(this.LastPartWidth());

    }



    public double HeightPoints()

    {

        return this.FromDeviceUnits(this.LastPartHeight());

    }

}
