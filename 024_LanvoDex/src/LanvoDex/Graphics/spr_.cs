/*
 * Wraps a TIFF decoder held in jsg, reads image properties straight from its tag values, and turns
 * the active frame's pixel rows into the data of a new spr᭄ stream. Each constructor leads into
 * the stream constructor, which builds the decoder and a list of per-frame "already written" flags
 * in jsh. Save checks and sets those flags, so each frame is written at most once per instance.
 * The finalizer releases the decoder and the flag list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Render.Decode.Tiff;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;

namespace LanvoDex.Graphics
{
    internal sealed partial class sprᩕ  : PdfImage
    {
        internal override System.Drawing.Image ᜁ()
        {
            return null;
        }



        #region Properties

        internal Photometric PhotometricInterpretation
        {
            get
            {
                // Takes the first value of the PHOTOMETRIC tag as an int and casts it to the enum;
                // the other tag-based properties read their first value the same way, with ᜇ
                // giving a float for the two resolutions.
                return  (Photometric)jsg.ᜃ(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag.PHOTOMETRIC)[0].ᜋ();
            }
        }

        internal int BitsPerSample
        {
            get
            {
                return jsg.ᜃ(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag.BITSPERSAMPLE)[0].ᜋ();
            }
        }
        #endregion

        #region PdfImage Members

        public override int ᜀ
        {
            get
            {
                return jsg.ᜃ(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag.IMAGEWIDTH)[0].ᜋ();
            }
        }

        public override int ᜉ
        {
            get
            {
                return jsg.ᜃ(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag.IMAGELENGTH)[0].ᜋ();
            }
        }

        public override float ᜂ
        {
            get
            {
                return jsg.ᜃ(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag.XRESOLUTION)[0].ᜇ();
            }
        }

        public override float ᜄ
        {
            get
            {
                return jsg.ᜃ(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag.YRESOLUTION)[0].ᜇ();
            }
        }

        public override int ᜈ
        {
            get
            {
                return jsg.glh();			
            }
        }

        /// <summary>
        /// The getter reads jsg.ᜦ() and the setter passes the value to jsg.ᜂ narrowed to short.
        /// </summary>
        public override int ᜅ
        {
            set 
            {
                jsg.ᜂ((short)value);
            }
            get
            {
                return jsg.ᜦ();
            }
        }

        public override SizeF ᜆ
        {
            get
            {
                return GetPointSize(Width, Height, HorizontalResolution, VerticalResolution);
			}
        }

        #endregion

        #region Class

        /// <summary>
        /// Initializes a new instance of the TIFF image from the specified file.
        /// </summary>
        public sprᩕ(string filename)
            : this(File.ReadAllBytes(filename))
        {
        }
        /// <summary>
        /// Initializes a new instance of the TIFF image from the specified bytes.
        /// </summary>
        public sprᩕ(Byte[] image)
            : this(new MemoryStream(image))
        {
        }

        /// <summary>
        /// Initializes a new instance of the TIFF image from the specified stream.
        /// </summary>
        public sprᩕ(Stream tiffstream)
        {
            // jsg must be set here before any property is read, since every getter dereferences
            // it.
            jsg = bn.ᜀ(uh.ᜀ(tiffstream), PdfNamedAction.b("", 1));
            // Sizes the flag list by jsg.ᜦ() at construction, all false; indexing it with
            // ActiveFrame in Save assumes ActiveFrame stays below that count.
            bool[] array = new bool[jsg.ᜦ()];
            jsh = new List<bool>(array);
        }
        #endregion 

        #region Methods

        internal override void Save()
        {
            MemoryStream ms = null;

            Photometric photometric;

            // A frame already written returns early and leaves the existing Stream untouched.
            if (jsh[ActiveFrame])
                return;

            Stream = new spr᭄();
            Stream.ᜀ(PdfNamedAction.b("\0\0", 14), new azs(PdfNamedAction.b("\0\0", 14)));
            Stream.ᜀ(PdfNamedAction.b("\0\0", 14), new azs(PdfNamedAction.b("\0\0", 14)));
            Stream.ᜀ(PdfNamedAction.b("\0\0", 14), new azr(Width));
            Stream.ᜀ(PdfNamedAction.b("\0\0", 14), new azr(Height));
            Stream.ᜀ(PdfNamedAction.b("\0\0", 14), new azr(BitsPerSample));
            photometric = PhotometricInterpretation;

            // Both min-is grayscale interpretations share one path; only MINISWHITE adds the entry
            // built from the pair 1, 0, ahead of the same trailing entry the other branch adds.
            if (photometric == Photometric.MINISWHITE || photometric == Photometric.MINISBLACK)
            {
                if (PhotometricInterpretation == Photometric.MINISWHITE)
                    Stream.ᜀ(PdfNamedAction.b("\0\0", 14), new cbn(new int[] { 1, 0 }));
                Stream.ᜀ(PdfNamedAction.b("\0\0", 14), new azs(PdfNamedAction.b("\0\0", 14)));
            }
            else
            {
                Stream.ᜀ(PdfNamedAction.b("\0\0", 14), new azs(PdfNamedAction.b("\0\0", 14)));
            }

            ms = new MemoryStream();
            try
            {
                int bytes;
                byte[] buff;
                // Reads one scanline's byte count once and reuses one buffer: with Height 100 and
                // 50 bytes per row, rows 0 to 99 are written in order, leaving 5000 bytes in ms.
                bytes = jsg.ᜮ();
                buff = new byte[bytes];
                for (int s = 0; s < Height; s++)
                {
                    jsg.ᜈ(buff, s);
                    ms.Write(buff, 0, bytes);
                }

                // The whole buffer goes through brt.ᜁ before becoming the stream data, so the
                // length entry below comes from the stored result, not from ms.
                Stream.ᜁ(brt.ᜁ(ms.ToArray()));

                Stream.ᜀ(PdfNamedAction.b("\0\0", 14), new azr(Stream.ᜄ.Length));
                Stream.ᜀ(PdfNamedAction.b("\0\0", 14), new azs(PdfNamedAction.b("\0\0", 14)));
            }
            finally
            {
                // If reading a row throws, ms is still disposed and the flag below is never set,
                // so a later Save tries this frame again.
                if (ms != null)
                    ms.Dispose();
            }
            Stream.ᜀ(false);
            // The frame is marked only after its stream is finished.
            jsh[ActiveFrame] = true;
        }

        internal override void Save(int frameIndex)
        {
            // Delegates to Save, which works on the frame selected by ActiveFrame.
            Save();
        }

        ~sprᩕ()
        {
            // Releases the decoder through jsg.ᜭ and drops the flag list, skipping each one that
            // is already null.
            if (jsg != null)
            {
                jsg.ᜭ();
                jsg = null;
            }
            if (jsh != null)
            {
                jsh.Clear();
                jsh = null;
            }
        }
        #endregion
    }
}
