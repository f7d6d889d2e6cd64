/*
 * Wraps a TIFF decoder object (pwg) built from the input bytes and writes the active frame into a
 * PDF stream. The constructors chain from path to bytes to stream, and the stream is copied into
 * memory before Dispatcher.hyi builds pwg. The tag accessors read the first value of a TIFF tag,
 * and Save uses them to fill the stream's dictionary. The list pwh holds one flag per frame so
 * each frame's stream is built at most once. The finalizer calls pwg.hyw and drops both fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Render.Decode.Tiff;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using System.Drawing.Drawing2D;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Actions;
using LanvoDex.Graphics.Filters;

internal sealed partial class TiffImage : PdfImage {
    internal override Image Thumbnail(){return null;}

    internal Photometric Photometric()
    {
        // Only the first value of the PHOTOMETRIC tag is read, and it is cast directly to the
        // Photometric enum.
        return (Photometric)pwg.hyq(TiffTag.PHOTOMETRIC)[0].agkl();
    }
    internal int BitsPerSample()
    {
        return pwg.hyq(TiffTag.BITSPERSAMPLE)[0].agkl();
    }
    public override int ImageWidth(){return pwg.hyq(TiffTag.IMAGEWIDTH)[0].agkl();}
    public override int ImageLength(){return pwg.hyq(TiffTag.IMAGELENGTH)[0].agkl();}
    public override float XResolution(){return pwg.hyq(TiffTag.XRESOLUTION)[0].agkn();}
    public override float YResolution(){return pwg.hyq(TiffTag.YRESOLUTION)[0].agkn();}
    public override int RowsPerStrip(){return pwg.hzr();}
    public override void SetDecoderOption(int option){pwg.hyk((Int16)option);}
    public override int FrameCount(){return pwg.hzs();}
    public override SizeF PointSize(){return GetPointSize((float)Width, (float)Height, HorizontalResolution, VerticalResolution);}

    public TiffImage(string path) : this(File.ReadAllBytes(path)) { }
    public TiffImage(byte[] data) : this(new MemoryStream(data)) { }
    public TiffImage(Stream stream)
    {
        int l = 2;
        pwg = Dispatcher.hyi(TextUtilities.CopyToMemory(stream), PdfNamedAction.b("", l));
        // There is one flag per frame as counted by pwg.hzs(), and all start false, so every frame
        // begins unsaved.
        bool[] processedFrames = new bool[pwg.hzs()];
        pwh = new List<bool>(processedFrames);
    }

    internal override void Save()
    {
        int l = 2;

        // Once a frame has been saved, later calls return here and keep the existing Stream.
        if (pwh[ActiveFrame])
            return;

        Stream = new PdfStream();
        Stream.kjb(PdfNamedAction.b("", l), new PdfName2(PdfNamedAction.b("", l)));
        Stream.kjb(PdfNamedAction.b("", l), new PdfName2(PdfNamedAction.b("", l)));
        Stream.kjb(PdfNamedAction.b("", l), new PdfNumber(Width));
        Stream.kjb(PdfNamedAction.b("", l), new PdfNumber(Height));
        Stream.kjb(PdfNamedAction.b("", l), new PdfNumber(BitsPerSample()));

        switch (Photometric()) {
            case LanvoDex.General.Render.Decode.Tiff.Enums.Photometric.MINISWHITE:
            case LanvoDex.General.Render.Decode.Tiff.Enums.Photometric.MINISBLACK:
                // MINISWHITE and MINISBLACK share this branch, and only MINISWHITE also gets the
                // array 1, 0 before the shared name entry.
                if (Photometric() == LanvoDex.General.Render.Decode.Tiff.Enums.Photometric.MINISWHITE)
                    Stream.kjb(PdfNamedAction.b("", l), new PdfArray(new[] { 1, 0 }));

                Stream.kjb(PdfNamedAction.b("", l), new PdfName2(PdfNamedAction.b("", l)));
                break;
            default:
                Stream.kjb(PdfNamedAction.b("", l), new PdfName2(PdfNamedAction.b("", l)));
                break;
        }

        using (MemoryStream ms = new MemoryStream()) {
            // Each call to pwg.hyr fills the whole buffer for row y, and all tileByteCount bytes
            // are appended. With a Height of 100 and 300 bytes per row, that gives 30000 bytes
            // before compression. A Height of 0 leaves the buffer empty.
            int tileByteCount = pwg.hzd();
            byte[] tile = new byte[tileByteCount];
            int y = 0;
            while (true) {
                if (y >= Height)
                    break;
                pwg.hyr(tile, y);
                ms.Write(tile, 0, tileByteCount);
                y += 1;
            }

            this.Stream.SetBytes(StreamHelper.Compress(ms.ToArray()));
            // The length is read after SetBytes, so it counts the compressed bytes.
            Stream.kjb(PdfNamedAction.b("", l), new PdfNumber(Stream.GetBytes().Length));
            Stream.kjb(PdfNamedAction.b("", l), new PdfName2(PdfNamedAction.b("", l)));
        }

        Stream.SetIsEmpty(false);
        pwh[ActiveFrame] = true;
    }
    /// <summary>
    /// The frame argument is ignored, so this saves ActiveFrame.
    /// </summary>
    internal override void Save(int frame)
    {
        Save();
    }

    ~TiffImage() {
        if (pwg != null) {
            pwg.hyw();
            pwg = null;
        }

        if (pwh != null) {
            pwh.Clear();
            pwh = null;
        }
    }
}
