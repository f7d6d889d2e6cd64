/*
 * Wraps TIFF data as a PDF image object. The constructors copy the input into memory, open a
 * reader on it and create one saved flag per frame counted by that reader. The getters read the
 * first value of a directory field or query the reader. Save builds an XObject image stream for
 * the active frame: it writes the dictionary entries, reads every scanline into a buffer and
 * compresses that buffer into the stream content. The frame's flag then makes later Save calls
 * return early, and the finalizer closes the reader.
 */
using System;
using System.IO;
using System.Collections.Generic;
using LanvoDex.General.Render.Decode.Tiff;
using LanvoDex.General.Render.Decode.Tiff.Enums;

internal sealed partial class TiffImage : LanvoDex.Graphics.PdfImage
{
    [global::System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.Image GetPreview()
    {
        return null;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Render.Decode.Tiff.Enums.Photometric GetPhotometric()
    {
        // Takes the first value of the photometric field as the enum. Save calls this to choose
        // the colour space entries.
        return (LanvoDex.General.Render.Decode.Tiff.Enums.Photometric)this.reader.GetField(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag.PHOTOMETRIC)[0].ToInt();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal int GetBitsPerSample()
    {
        return this.reader.GetField(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag.BITSPERSAMPLE)[0].ToInt();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int GetWidth()
    {
        return this.reader.GetField(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag.IMAGEWIDTH)[0].ToInt();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int GetHeight()
    {
        return this.reader.GetField(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag.IMAGELENGTH)[0].ToInt();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override float GetHorizontalResolution()
    {
        return this.reader.GetField(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag.XRESOLUTION)[0].ToFloat();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override float GetVerticalResolution()
    {
        return this.reader.GetField(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag.YRESOLUTION)[0].ToFloat();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int GetActiveFrame()
    {
        return this.reader.GetRemainingBits();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override void SetActiveFrame(int frame)
    {
        this.reader.SeekToEntry((short)frame);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int GetFrameCount()
    {
        return this.reader.ReadCount();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override System.Drawing.SizeF GetSizeInPoints()
    {
        // Derives the size in points from the pixel dimensions and both resolutions, using the
        // Width, Height and resolution values rather than calling the getters directly.
        return GetPointSize(Width, Height, HorizontalResolution, VerticalResolution);
    }

    /// <summary>
    /// The path constructor reads the whole file into a byte array. The byte-array constructor then
    /// wraps that array in a MemoryStream and hands it to the stream constructor.
    /// </summary>
    public TiffImage(string path) : this(System.IO.File.ReadAllBytes(path)) { }

    public TiffImage(byte[] data) : this(new System.IO.MemoryStream(data)) { }

    public TiffImage(System.IO.Stream stream)
    {
        this.reader = BinaryHelpers.Open(PdfStringHelpers.CopyStreamToMemory(stream), LanvoDex.Actions.PdfNamedAction.b("", 17));
        // Each flag starts false and is indexed by ActiveFrame in Save. If the count is zero the
        // list is empty, and indexing it in Save throws.
        var boolArray = new bool[reader.ReadCount()];
        this.frameFlags = new List<bool>(boolArray);
    }

    internal override void Save()
    {
        // The flag is set only at the end of Save. A frame whose save threw partway through is
        // therefore rebuilt on the next call.
        if (this.frameFlags[this.ActiveFrame])
        {
            return;
        }

        this.Stream = new PdfStream();
        this.Stream.SetValue2("/Subtype", new PdfName("/Image"));
        this.Stream.SetValue2("/Type", new PdfName("/XObject"));
        this.Stream.SetValue2("/Width", new PdfNumber(this.Width));
        this.Stream.SetValue2("/Height", new PdfNumber(this.Height));
        this.Stream.SetValue2("/BitsPerComponent", new PdfNumber(this.GetBitsPerSample()));

        // MINISWHITE and MINISBLACK share one branch. Any other photometric value gets DeviceRGB.
        switch (this.GetPhotometric())
        {
            case Photometric.MINISWHITE:
            case Photometric.MINISBLACK:
                if (this.GetPhotometric() == Photometric.MINISWHITE)
                {
                    this.Stream.SetValue2(LanvoDex.Actions.PdfNamedAction.b("", 7), new PdfArray(new int[] { 1, 0 }));
                }
                this.Stream.SetValue2(LanvoDex.Actions.PdfNamedAction.b("", 7), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 7)));
                break;
            default:
                this.Stream.SetValue2("/ColorSpace", new PdfName("/DeviceRGB"));
                break;
        }

        using (System.IO.MemoryStream buffer = new System.IO.MemoryStream())
        {
            // The same scanline array is reused for every row and written out whole. The raw data
            // is therefore Height × scanlineSize bytes; for example, 100 rows of 300 bytes give
            // 30000 bytes before compression.
            int scanlineSize = this.reader.GetScanlineSize();
            byte[] scanline = new byte[scanlineSize];
            for (int row = 0; row < this.Height; row++)
            {
                this.reader.ReadScanline(scanline, row);
                buffer.Write(scanline, 0, scanlineSize);
            }

            this.Stream.Content = StreamReadUtil.CompressBytes(buffer.ToArray());
            // Length is taken from the compressed content, so it matches the bytes actually
            // stored.
            this.Stream.SetValue2("/Length", new PdfNumber(this.Stream.Content.Length));
            this.Stream.SetValue2("/Filter", new PdfName("/DCTDecode"));
        }

        this.Stream.IsNew = false;
        this.frameFlags[this.ActiveFrame] = true;
    }

    internal override void Save(int index)
    {
        // Ignores the index and saves whatever frame is currently active.
        this.Save();
    }

    ~TiffImage()
    {
        // The null checks cover a reader or flag list that was never assigned or has already been
        // released.
        if (this.reader != null)
        {
            this.reader.Close();
            this.reader = null;
        }

        if (this.frameFlags != null)
        {
            this.frameFlags.Clear();
            this.frameFlags = null;
        }
    }
}
