/*
 * Wraps a decoded TIFF image as a PdfImage, built from a file path, a byte array or a stream, with
 * each constructor feeding the next. Size, bit depth, colour model and resolution are read as the
 * first value of the matching TIFF tag from the decoded image held in izf. Save builds a new
 * stream for the active frame from fixed entries plus the frame's rows, and a per-frame flag list
 * in izg stops a frame being built twice.
 */
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Render.Decode.Tiff;
using LanvoDex.General.Render.Decode.Tiff.Enums;

internal sealed class spr᪷ : LanvoDex.Graphics.PdfImage
{
    internal override System.Drawing.Image ᜁ()
    {
        return null;
    }

    /// <summary>
    /// The first PHOTOMETRIC value is cast to the enum; Save uses it to pick which entries to add.
    /// </summary>
    internal Photometric ᜃ()
    {
        return (Photometric)izf.ᜃ(TiffTag.PHOTOMETRIC)[0].ᜋ();
    }

    internal int ᜇ()
    {
        return izf.ᜃ(TiffTag.BITSPERSAMPLE)[0].ᜋ();
    }

    public override int ᜀ()
    {
        return izf.ᜃ(TiffTag.IMAGEWIDTH)[0].ᜋ();
    }

    public override int ᜉ()
    {
        return izf.ᜃ(TiffTag.IMAGELENGTH)[0].ᜋ();
    }

    /// <summary>
    /// The resolution tags are read as floats through ᜇ, unlike the integer tags above.
    /// </summary>
    public override float ᜂ()
    {
        return izf.ᜃ(TiffTag.XRESOLUTION)[0].ᜇ();
    }

    public override float ᜄ()
    {
        return izf.ᜃ(TiffTag.YRESOLUTION)[0].ᜇ();
    }

    public override int ᜈ()
    {
        return izf.frx();
    }

    public override void ᜀ(int A_0)
    {
        izf.ᜂ((short)A_0);
    }

    public override int ᜅ()
    {
        return izf.ᜦ();
    }

    /// <summary>
    /// Point size comes from pixel size and resolution through GetPointSize.
    /// </summary>
    public override SizeF ᜆ()
    {
        return GetPointSize(Width, Height, HorizontalResolution, VerticalResolution);
    }

    public spr᪷(string A_0) : this(File.ReadAllBytes(A_0))
    {
    }

    public spr᪷(byte[] A_0) : this(new MemoryStream(A_0))
    {
    }

    public spr᪷(Stream A_0)
    {
        izf = bm.ᜀ(spr᪕.ᜀ(A_0), Const.WSObjeec.WSObj00107);
        // One false flag is made per count from izf.ᜦ(), the same count ᜅ returns, and Save
        // indexes it by ActiveFrame.
        bool[] a = new bool[izf.ᜦ()];
        izg = new List<bool>(a);
    }

    internal override void Save()
    {
        int b;
        byte[] c;
        int d;
        Photometric photometric;
        const string str1 = Const.WSObjeec.WSObj00107;
        // A frame whose flag is already set is skipped, so repeated Save calls do nothing for it.
        if (!izg[ActiveFrame])
        {
            Stream = new sprᠽ();
            Stream.ᜀ(str1, new aoj(str1));
            Stream.ᜀ(str1, new aoj(str1));
            Stream.ᜀ(str1, new aoi(Width));
            Stream.ᜀ(str1, new aoi(Height));
            Stream.ᜀ(str1, new aoi(ᜇ()));
            photometric = ᜃ();
            switch (photometric)
            {
                case Photometric.MINISWHITE:
                case Photometric.MINISBLACK:
                    // Only MINISWHITE adds the {1, 0} array entry, and MINISBLACK goes on to the
                    // same shared entry.
                    if (ᜃ() == Photometric.MINISWHITE)
                    {
                        Stream.ᜀ(str1, new sprᤳ(new int[] { 1, 0 }));
                    }
                    Stream.ᜀ(str1, new aoj(str1));
                    break;
                default:
                    Stream.ᜀ(str1, new aoj(str1));
                    break;
            }

            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Each of the Height rows is filled by izf.ᜈ into a buffer of b bytes, so b = 100
                // and Height = 50 give 5000 bytes.
                b = izf.ᜮ();
                c = new byte[b];
                d = 0;
                while (d < Height)
                {
                    izf.ᜈ(c, d);
                    memoryStream.Write(c, 0, b);
                    d++;
                }

                Stream.ᜁ(sprᩫ.ᜁ(memoryStream.ToArray()));
                // The recorded length is read after the data is set, so it matches what sprᩫ.ᜁ
                // returned.
                Stream.ᜀ(str1, new aoi(Stream.ᜄ().Length));
                Stream.ᜀ(str1, new aoj(str1));
            }

            Stream.ᜀ(false);
            izg[ActiveFrame] = true;
        }
    }

    /// <summary>
    /// The argument is not used, and Save acts on ActiveFrame.
    /// </summary>
    internal override void Save(int A_0)
    {
        Save();
    }

    /// <summary>
    /// Override the Finalize method. Release unmanaged resources.
    /// </summary>
    protected override void ᜊ()
    {
        try
        {
            // Nulling each field after release makes a second pass skip it.
            if (izf != null)
            {
                izf.ᜭ();
                izf = null;
            }

            if (izg != null)
            {
                izg.Clear();
                izg = null;
            }
        }
        finally
        {
            // The finally block runs the base finalizer even if release throws.
            base.Finalize();
        }
    }
}
