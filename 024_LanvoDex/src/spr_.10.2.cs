/*
 * Wraps a multi-frame image, read from a path, a byte array or a stream, as a PdfImage whose size,
 * resolution, bit depth and photometric mode come from TIFF tag values held by a decoder. Save
 * builds a new stream for the active frame. It adds entries for width, height and bits per sample,
 * then adds entries chosen by photometric mode. It then appends every row of the frame, passes the
 * bytes through brv.ᜁ and records the resulting length. A list of per-frame flags, sized at
 * construction, keeps each frame from being saved twice, and ᜊ releases both the decoder and the
 * list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.General.Render.Decode.Tiff.Enums;

internal sealed class sprᩘ : PdfImage
{
    internal override System.Drawing.Image ᜁ()
    {
        return null;
    }

    internal Photometric ᜃ()
    {
        // Only the first value of the tag is used, as in the other tag getters.
        return (Photometric)this.jso.ᜃ(TiffTag.PHOTOMETRIC)[0].ᜋ();
    }

    internal int ᜇ()
    {
        return this.jso.ᜃ(TiffTag.BITSPERSAMPLE)[0].ᜋ();
    }

    public override int ᜀ()
    {
        return this.jso.ᜃ(TiffTag.IMAGEWIDTH)[0].ᜋ();
    }

    public override int ᜉ()
    {
        return this.jso.ᜃ(TiffTag.IMAGELENGTH)[0].ᜋ();
    }

    public override float ᜂ()
    {
        return this.jso.ᜃ(TiffTag.XRESOLUTION)[0].ᜇ();
    }

    public override float ᜄ()
    {
        return this.jso.ᜃ(TiffTag.YRESOLUTION)[0].ᜇ();
    }

    public override int ᜈ()
    {
        return this.jso.glt();
    }

    public override void ᜀ(int frame)
    {
        this.jso.ᜂ((short)frame);
    }

    public override int ᜅ()
    {
        return this.jso.ᜦ();
    }

    public override SizeF ᜆ()
    {
        return this.GetPointSize((float)this.Width, (float)this.Height, this.HorizontalResolution, this.VerticalResolution);
    }

    public sprᩘ(string path) : this(File.ReadAllBytes(path))
    {
    }

    public sprᩘ(byte[] data) : this(new MemoryStream(data))
    {
    }

    public sprᩘ(Stream stream)
    {
        this.jso = sprÅ.ᜀ((Stream)tz.ᜀ(stream), PdfNamedAction.b("", 14));
        // Holds one flag per frame, all false at first; a 3-frame image starts with [false, false,
        // false].
        bool[] array = new bool[(int)this.jso.ᜦ()];
        this.jsp = new List<bool>(array);
    }

    internal override void Save()
    {
        // A frame that has already been saved keeps its existing stream.
        if (this.jsp[this.ActiveFrame])
        {
            return;
        }
        this.Stream = new sprᭇ();
        ((sprᶠ)this.Stream).ᜀ(PdfNamedAction.b("", 17), new azy(PdfNamedAction.b("", 17)));
        ((sprᶠ)this.Stream).ᜀ(PdfNamedAction.b("", 17), new azy(PdfNamedAction.b("", 17)));
        ((sprᶠ)this.Stream).ᜀ(PdfNamedAction.b("", 17), new azx(this.Width));
        ((sprᶠ)this.Stream).ᜀ(PdfNamedAction.b("", 17), new azx(this.Height));
        ((sprᶠ)this.Stream).ᜀ(PdfNamedAction.b("", 17), new azx(this.ᜇ()));
        Photometric photometric = this.ᜃ();
        switch (photometric)
        {
        case Photometric.MINISWHITE:
        case Photometric.MINISBLACK:
            // This branch handles both MINISWHITE and MINISBLACK, but only MINISWHITE gets the
            // extra [1, 0] array entry.
            if (this.ᜃ() == Photometric.MINISWHITE)
            {
                ((sprᶠ)this.Stream).ᜀ(PdfNamedAction.b("", 17), new cbf(new int[] { 1, 0 }));
            }
            ((sprᶠ)this.Stream).ᜀ(PdfNamedAction.b("", 17), new azy(PdfNamedAction.b("", 17)));
            break;
        default:
            ((sprᶠ)this.Stream).ᜀ(PdfNamedAction.b("", 17), new azy(PdfNamedAction.b("", 17)));
            break;
        }
        MemoryStream memoryStream = new MemoryStream();
        try
        {
            // Every row reuses one buffer of the decoder's row size, so the output holds rowSize ×
            // Height bytes; for example, 100 × 50 gives 5000.
            int rowSize = this.jso.ᜮ();
            byte[] row = new byte[rowSize];
            for (int i = 0; i < this.Height; i++)
            {
                this.jso.ᜈ(row, i);
                memoryStream.Write(row, 0, rowSize);
            }
            // The length entry added below is measured on the stream's data after brv.ᜁ, not on
            // the raw row bytes.
            this.Stream.ᜁ(brv.ᜁ(memoryStream.ToArray()));
            ((sprᶠ)this.Stream).ᜀ(PdfNamedAction.b("", 17), new azx(this.Stream.ᜄ().Length));
            ((sprᶠ)this.Stream).ᜀ(PdfNamedAction.b("", 17), new azy(PdfNamedAction.b("", 17)));
        }
        finally
        {
            if (memoryStream != null)
            {
                memoryStream.Dispose();
            }
        }
        this.Stream.ᜀ(false);
        // The frame is flagged only after all writes succeed, so an exception leaves it unflagged
        // for a later retry.
        this.jsp[this.ActiveFrame] = true;
    }

    internal override void Save(int index)
    {
        // The index is ignored, so the active frame decides what gets saved.
        this.Save();
    }

    protected override void ᜊ()
    {
        if (this.jso != null)
        {
            // The decoder is released before the field is nulled, so a second call finds null and
            // does nothing.
            this.jso.ᜭ();
            this.jso = null;
        }
        if (this.jsp != null)
        {
            this.jsp.Clear();
            this.jsp = null;
        }
    }
}
