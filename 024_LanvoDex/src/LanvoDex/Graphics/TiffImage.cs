/*
 * Wraps a TIFF decoded by a TiffReader, exposing its tags (size, resolution, bits per sample,
 * photometric) as image properties and turning the active frame into a PDF stream. The constructor
 * reads the whole input into memory, opens the reader and sizes one flag per frame from the frame
 * count. Save fills a stream dictionary from those tag values, copies each row of the frame,
 * deflates the bytes and sets that frame's flag. Later Save calls for the same frame then return
 * at once.
 */
using System.Collections.Generic;
using System.IO;
using LanvoDex.General.Render.Decode.Tiff;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using LanvoDex.Graphics.Filters;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// PDF image for TIFF file support.
    /// </summary>
    internal sealed class TiffImage : PdfImage
    {
        /// <summary>
        /// Source of every tag value and pixel row; it is disposed and cleared by the finalizer.
        /// </summary>
        private TiffReader tiffReader;
        /// <summary>
        /// One flag per frame, indexed by ActiveFrame, set to true once Save has built that frame's
        /// stream.
        /// </summary>
        private List<bool> states;

        internal override System.Drawing.Image Image
        {
            get
            {
                return null;
            }
        }

        internal Photometric Photometric
        {
            get
            {
                // Takes the first entry of the tag's value array, converts it to an int and casts
                // it to the enum; the other tag properties read their first entry the same way.
                return (Photometric)tiffReader.GetExifProperty(TiffTag.PHOTOMETRIC)[0].ToInt();
            }
        }

        internal int Bpc
        {
            get
            {
                return tiffReader.GetExifProperty(TiffTag.BITSPERSAMPLE)[0].ToInt();
            }
        }

        /// <summary>
        /// Gets the image width in pixels.
        /// </summary>
        public override int Width
        {
            get
            {
                return tiffReader.GetExifProperty(TiffTag.IMAGEWIDTH)[0].ToInt();
            }
        }

        /// <summary>
        /// Gets the image height in pixels.
        /// </summary>
        public override int Height
        {
            get
            {
                return tiffReader.GetExifProperty(TiffTag.IMAGELENGTH)[0].ToInt();
            }
        }

        /// <summary>
        /// Gets the image's horizontal resolution.
        /// </summary>
        public override float HorizontalResolution
        {
            get
            {
                return tiffReader.GetExifProperty(TiffTag.XRESOLUTION)[0].ToFloat();
            }
        }

        /// <summary>
        /// Gets the image's vertical resolution.
        /// </summary>
        public override float VerticalResolution
        {
            get
            {
                return tiffReader.GetExifProperty(TiffTag.YRESOLUTION)[0].ToFloat();
            }
        }

        public override int ColorComponents
        {
            get
            {
                return tiffReader.GetColorComponents();
            }
        }

        public override void SetCurrentFrame(int index)
        {
            tiffReader.SelectFrame((short)index);
        }

        public override int FrameCount
        {
            get
            {
                return tiffReader.CountFrames();
            }
        }

        public override System.Drawing.SizeF SizeInPoint
        {
            get
            {
                // Passes the pixel size together with both resolutions, so the point size depends
                // on the tagged dpi as well as the pixel count.
                return GetPointSize(Width, Height, HorizontalResolution, VerticalResolution);
            }
        }

        #region constructos
        /// <summary>
        /// Constructors chain from file to byte array to MemoryStream, so all three end in the
        /// stream constructor.
        /// </summary>
        public TiffImage(string fileName)
            : this(File.ReadAllBytes(fileName))
        {

        }

        public TiffImage(byte[] bytes)
            : this(new MemoryStream(bytes))
        {

        }

        public TiffImage(Stream stream)
        {
            // The stream is copied into memory before the reader opens it.
            this.tiffReader = TiffReader.Open(ReadUtil.ReadToMemory(stream), LanvoDex.Actions.PdfNamedAction.b("", 7));
            // A new bool array is all false, so every frame starts unsaved; a 3-frame TIFF gives
            // [false, false, false].
            bool[] _states = new bool[(int)this.tiffReader.CountFrames()];
            states = new List<bool>(_states);
        }

        ~TiffImage()
        {
            if (tiffReader != null)
            {
                tiffReader.Dispose();
                tiffReader = null;
            }
            if (states != null)
            {
                states.Clear();
                states = null;
            }
        }
        #endregion

        #region implement from PdfImage
        internal override void Save()
        {
            // An already saved frame keeps its existing Stream; otherwise Stream is replaced
            // below.
            if (states[ActiveFrame])
            {
                return;
            }

            Stream = new PdfStream();
            Stream.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 4)));
            Stream.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 4)));
            Stream.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), new PdfNumber(Width));
            Stream.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), new PdfNumber(Height));
            Stream.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), new PdfNumber(Bpc));

            Photometric photometric = Photometric;
            // Only the two grey-scale photometric values take this branch, and MINISWHITE also
            // gets the array {1, 0}; every other value gets one name entry instead.
            if (photometric == Photometric.MINISWHITE || photometric == Photometric.MINISBLACK)
            {
                if (Photometric == Photometric.MINISWHITE)
                {
                    Stream.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), new PdfArray(new int[] { 1, 0 }));
                }
                Stream.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 4)));
            }
            else
            {
                Stream.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 4)));
            }

            using (MemoryStream ms = new MemoryStream())
            {
                // Rows are read into one reused buffer and appended unpadded, so 100 rows of 25
                // bytes give 2500 bytes before deflate.
                int rowBytes = tiffReader.GetRowBytesUnpadded();
                byte[] buffer = new byte[rowBytes];
                for (int y = 0; y < Height; y++)
                {
                    tiffReader.GetNextRow(buffer, y);
                    ms.Write(buffer, 0, rowBytes);
                }
                Stream.RawData = DeflateDecode.Compress(ms.ToArray());
                // The length entry records the compressed size, because RawData already holds
                // deflate output.
                Stream.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), new PdfNumber(Stream.RawData.Length));
                Stream.Add(PdfName.Filter, PdfName.FlateDecode);
            }
            // Turned off because RawData is already deflated and the Filter entry already names
            // FlateDecode.
            Stream.FlateCompress = false;
            states[ActiveFrame] = true;
        }

        /// <summary>
        /// Saves whichever frame ActiveFrame selects, by calling Save().
        /// </summary>
        internal override void Save(int index)
        {
            this.Save();
        }
        #endregion
    }
}
