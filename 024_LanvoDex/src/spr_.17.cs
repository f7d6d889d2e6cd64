/*
 * An image built from TIFF data reads width, length, resolution, bit depth and photometric value
 * from the first value of each tag in jtv. The constructor also makes one false flag per entry
 * counted by jtv.ᜦ(), indexed by ActiveFrame. Save writes the active frame's dictionary entries
 * and raw rows into a new stream object, then sets that frame's flag so later calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using LanvoDex.Graphics;

internal sealed partial class sprᩕ : PdfImage
{
    internal override Image ᜁ()
    {
        return null;
    }

    internal Photometric GetPhotometric()
    {
        // Index 0 assumes the tag exists and holds at least one value.
        return (Photometric)jtv.ᜃ(TiffTag.PHOTOMETRIC)[0].ᜋ();
    }

    internal int GetBitsPerSample()
    {
        return jtv.ᜃ(TiffTag.BITSPERSAMPLE)[0].ᜋ();
    }

    public override int ᜀ()
    {
        return jtv.ᜃ(TiffTag.IMAGEWIDTH)[0].ᜋ();
    }

    public override int ᜉ()
    {
        return jtv.ᜃ(TiffTag.IMAGELENGTH)[0].ᜋ();
    }

    public override float ᜂ()
    {
        return jtv.ᜃ(TiffTag.XRESOLUTION)[0].ᜇ();
    }

    public override float ᜄ()
    {
        return jtv.ᜃ(TiffTag.YRESOLUTION)[0].ᜇ();
    }

    public override int ᜈ()
    {
        return jtv.gmx();
    }

    public override void ᜀ(int frame)
    {
        jtv.ᜂ((short)frame);
    }

    public override int ᜅ()
    {
        return jtv.ᜦ();
    }

    public override SizeF ᜆ()
    {
        // Point size is derived from the pixel size and both resolutions.
        return GetPointSize(Width, Height, HorizontalResolution, VerticalResolution);
    }

    /// <summary>
    /// The whole file is read into memory before the byte-array and stream constructors run.
    /// </summary>
    public sprᩕ(string path)
        : this(File.ReadAllBytes(path))
    {
    }

    public sprᩕ(byte[] data)
        : this(new MemoryStream(data))
    {
    }

    public sprᩕ(Stream stream)
    {
        int keyIndex = 19;
        jtv = bp.ᜀ(uf.ᜀ(stream), PdfNamedAction.b("", keyIndex));
        // All flags start false, so every frame is written on its first Save.
        bool[] savedFrames = new bool[jtv.ᜦ()];
        jtw = new List<bool>(savedFrames);
    }

    internal override void Save()
    {
        int keyIndex = 14;

        // This guard writes each frame at most once.
        if (jtw[ActiveFrame])
        {
            return;
        }

        Stream = new spr᭄();
        ((sprᶜ)Stream).ᜀ(PdfNamedAction.b("", keyIndex), new azl(PdfNamedAction.b("", keyIndex)));
        ((sprᶜ)Stream).ᜀ(PdfNamedAction.b("", keyIndex), new azl(PdfNamedAction.b("", keyIndex)));
        ((sprᶜ)Stream).ᜀ(PdfNamedAction.b("", keyIndex), new azk(Width));
        ((sprᶜ)Stream).ᜀ(PdfNamedAction.b("", keyIndex), new azk(Height));
        ((sprᶜ)Stream).ᜀ(PdfNamedAction.b("", keyIndex), new azk(GetBitsPerSample()));

        Photometric photometric = GetPhotometric();
        if (photometric == Photometric.MINISWHITE || photometric == Photometric.MINISBLACK)
        {
            // This reads the photometric value again; it matches the local value.
            if (GetPhotometric() == Photometric.MINISWHITE)
            {
                spr᭄ imageStream = Stream;
                string decodeKey = PdfNamedAction.b("", keyIndex);
                // The array holds {1, 0}, the reversed pair, which is written only for MINISWHITE,
                // where zero samples mean white.
                int[] decode = new int[2];
                decode[0] = 1;
                ((sprᶜ)imageStream).ᜀ(decodeKey, new cbr(decode));
            }

            ((sprᶜ)Stream).ᜀ(PdfNamedAction.b("", keyIndex), new azl(PdfNamedAction.b("", keyIndex)));
        }
        else
        {
            ((sprᶜ)Stream).ᜀ(PdfNamedAction.b("", keyIndex), new azl(PdfNamedAction.b("", keyIndex)));
        }

        MemoryStream pixels = new MemoryStream();
        try
        {
            // One buffer is reused for every row, so pixels ends with Height times rowSize bytes,
            // e.g. 100 rows of 300 bytes give 30000.
            int rowSize = jtv.ᜮ();
            byte[] row = new byte[rowSize];
            for (int rowIndex = 0; rowIndex < Height; rowIndex++)
            {
                jtv.ᜈ(row, rowIndex);
                pixels.Write(row, 0, rowSize);
            }

            // The length entry is read back from the stored data after this call, not from the
            // pixels buffer.
            Stream.ᜁ(brw.ᜁ(pixels.ToArray()));
            ((sprᶜ)Stream).ᜀ(PdfNamedAction.b("", keyIndex), new azk(Stream.ᜄ().Length));
            ((sprᶜ)Stream).ᜀ(PdfNamedAction.b("", keyIndex), new azl(PdfNamedAction.b("", keyIndex)));
        }
        finally
        {
            if (pixels != null)
            {
                ((IDisposable)pixels).Dispose();
            }
        }

        Stream.ᜀ(false);
        // The flag is set only after writing succeeds, so a thrown exception leaves the frame to
        // be retried.
        jtw[ActiveFrame] = true;
    }

    internal override void Save(int genMipMaps)
    {
        // genMipMaps is ignored.
        Save();
    }

    ~sprᩕ()
    {
        // The null checks let cleanup run once and tolerate fields that were never set.
        if (jtv != null)
        {
            jtv.ᜭ();
            jtv = null;
        }

        if (jtw != null)
        {
            jtw.Clear();
            jtw = null;
        }
    }
}
