/*
 * Loads an image through PdfDecoder and writes it into its own PDF stream dictionary when saved.
 * Every constructor ends in the Stream overload, which decodes the input once and keeps the
 * decoded image in _dicttm. The size properties read from _dicttm, which Save clears, so they only
 * work before the first Save. Save writes the dictionary entries, the pixel data and an optional
 * nested stream, then releases the decoder and the image.
 */
using System;
using System.IO;
using System.Drawing;

using LanvoDex.Objects;

using LanvoDex.General;
using LanvoDex.Collections;
using LanvoDex.Interactive;
using LanvoDex.Actions;
using LanvoDex.Fonts;
using LanvoDex.Rendering;
using LanvoDex.Utils;
using LanvoDex.ASFile;

namespace LanvoDex.Graphics
{
    internal sealed partial class PdfImageCs : PdfImage
    {
        //******************************** По картинке *******************************************
        public override int WidthCs { get { return _dicttm.Width; } }
        public override int HeightCs { get { return _dicttm.Height; } }
        internal override Image ImageCs { get { return null; } }
        /// <summary>
        /// Point sizes come from the pixel sizes, with separate X and Y conversions in
        /// PdfUnitConvertor.
        /// </summary>
        public override float WidthInPointsCs { get { return PdfUnitConvertor.PixelsToPointsX(WidthCs); } }
        public override float HeightInPointsCs { get { return PdfUnitConvertor.PixelsToPointsY(HeightCs); } }
        public PdfImageCs(String filename) : this(File.ReadAllBytes(filename)) { }
        public PdfImageCs(Byte[] data) : this(new MemoryStream(data)) { }
        public PdfImageCs(Stream sr)
        {
            // DecodeStream has to run on the decoder before DecodeImage(1) asks it for the image.
            _decoder = new PdfDecoder(FilterDecoder.ImageToStream(sr));
            _decoder.DecodeStream();
            _dicttm = _decoder.DecodeImage(1);
        }
        //**************************** сохрание в поток ******************************************   
        internal override void Save(Int32 posi)
        {
            // The position argument is ignored; this only calls the parameterless Save.
            Save();
        }
        internal override void Save()
        {
            Byte[] pomdata = null;
            Int32 postep = 15;
            // privbdw is set at the end of a Save, so later calls return at once and never touch
            // the decoder that was already released.
            if (privbdw) { return; }
            PdfDictionary pdfiRead = (PdfDictionary)Stream;
            pdfiRead.Write(PdfNamedAction.GetString("", postep), new PdfName(PdfNamedAction.GetString("", postep)));
            pdfiRead.Write(PdfNamedAction.GetString("", postep), new PdfName(PdfNamedAction.GetString("", postep)));
            pdfiRead.Write(PdfNamedAction.GetString("", postep), new PdfNumber(Width));
            pdfiRead.Write(PdfNamedAction.GetString("", postep), new PdfNumber(Height));
            pdfiRead.Write(PdfNamedAction.GetString("", postep), new PdfNumber(1));
            pdfiRead.Write(PdfNamedAction.GetString("", postep), new PdfName(PdfNamedAction.GetString("", postep)));
            pdfiRead.Write(PdfNamedAction.GetString("", postep), new PdfName(PdfNamedAction.GetString("", postep)));
            Stream.SetData(_dicttm.DecodeStreamTo3(true));
            // This line follows SetData, so the length entry records the byte count of the data
            // just stored.
            pdfiRead.Write(PdfNamedAction.GetString("", postep), new PdfNumber(Stream.Data.Length));
            pomdata = _decoder.DecodeStreamTo3(true);
            // When the decoder returns null there is no extra data, and no nested dictionary is
            // added.
            if (pomdata != null)
            {
                PdfStream pdfiSmask = new PdfStream(new MemoryStream(pomdata));
                PdfDictionary pdfiMask = new PdfDictionary();
                pdfiMask.Write(PdfNamedAction.GetString("", postep), new PdfReferenceHolder(pdfiSmask));
                pdfiRead.Write(PdfNamedAction.GetString("", postep), pdfiMask);
            }
            // Released only after both results have been copied into streams; FlushCs nulls
            // _decoder and _dicttm.
            FlushCs();
            privbdw = true;
            Stream.Compress = false;
        }
        private void FlushCs()
        {
            if (_decoder != null)
            {
                _decoder.FlushCs();
                _decoder = null;
            }
            if (_dicttm != null)
            {
                _dicttm = null;
            }
        }
    }
}
