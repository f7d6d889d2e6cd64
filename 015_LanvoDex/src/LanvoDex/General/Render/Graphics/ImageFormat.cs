/*
 * Defines a fixed set of image format values, each wrapping one GUID. Equality and hashing use
 * that GUID alone. The constructor is private, so the six static fields hold the only instances,
 * and the public properties return those same shared objects.
 */
using System;

namespace LanvoDex.General.Render.Graphics
{
    public sealed class ImageFormat
    {
        /// <summary>
        /// Every constructor call overwrites this with its argument, so the Empty default is never
        /// seen on a built instance.
        /// </summary>
        Guid guid = Guid.Empty;

        internal Guid Guid
        { get { return guid; } }

        private ImageFormat(Guid guid)
        {
            this.guid = guid;
        }

        public override bool Equals(object obj)
        {
            // The as-cast yields null for a null argument or any other type, so both cases return
            // false rather than throwing.
            ImageFormat cf2 = obj as ImageFormat;
            if (cf2 == null)
            {
                return false;
            }
            else
            {
                return this.guid == cf2.guid;
            }
        }

        public override int GetHashCode()
        {
            return guid.GetHashCode();
        }

        public static ImageFormat Png
        {
            get { return pngImageFormat; }
        }
        public static ImageFormat Gif
        {
            get { return gifImageFormat; }
        }
        public static ImageFormat Jpeg
        {
            get { return jpegImageFormat; }
        }
        public static ImageFormat Tiff
        {
            get { return tiffImageFormat; }
        }
        public static ImageFormat Pdf
        {
            get { return pdfImageFormat; }
        }
        public static ImageFormat Icon
        {
            get { return iconImageFormat; }
        }

        /// <summary>
        /// Field initializers run before these fields are first read, so the properties never
        /// return null.
        /// </summary>
        private static ImageFormat pngImageFormat = new ImageFormat(new Guid("B96B3CAF-0728-11D3-9D7B-0000F81EF32E"));
        private static ImageFormat gifImageFormat = new ImageFormat(new Guid("B96B3CB0-0728-11D3-9D7B-0000F81EF32E"));
        private static ImageFormat jpegImageFormat = new ImageFormat(new Guid("B96B3CAE-0728-11D3-9D7B-0000F81EF32E"));
        private static ImageFormat tiffImageFormat = new ImageFormat(new Guid("B96B3CB1-0728-11D3-9D7B-0000F81EF32E"));
        /// <summary>
        /// Guid parsing ignores letter case, so this lowercase string parses the same as the
        /// uppercase ones.
        /// </summary>
        private static ImageFormat iconImageFormat = new ImageFormat(new Guid("b96b3cb5-0728-11d3-9d7b-0000f81ef32e"));
        private static ImageFormat pdfImageFormat = new ImageFormat(new Guid("B96B3CB3-0728-11D3-9D7B-0000F81EF32E"));
    } 

}
