#region Namespaces

using System;


#endregion

namespace Spire.DorveLioer.Wpf.Graphics
{
    /// <summary>
    /// Specifies the file format of the image.
    /// </summary>
    public sealed class ImageFormat
    {
        #region Field

        /// <summary>
        /// The GUID of this image format.
        /// </summary>
        private Guid guid;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ImageFormat class with the specified GUID.
        /// </summary>
        /// <param name="guid">An System.Guid structure that specifies a particular image format.</param>
        private ImageFormat(Guid guid)
        {
            this.guid = guid;
        }

        #endregion

        #region Propertys

        /// <summary>
        /// Gets the System.Guid structure that represents this ImageFormat object.
        /// </summary>
        internal Guid Guid
        {
            get { return guid; }
        }

        #endregion

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj"> The object  to compare with the current object. </param>
        /// <returns> ture if the specified object is equal to the current object; otherwise, false. </returns>
        public override bool Equals(object obj)
        {
            ImageFormat format = obj as ImageFormat;
            if (format == null)
            {
                return false;
            }

            return guid == format.guid;
        }
        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override int GetHashCode()
        {
            return guid.GetHashCode();
        }


        #region ImageFormat

        /// <summary>
        /// Gets the Png image format.
        /// </summary>
        public static ImageFormat Png
        {
            get { return png; }
        }

        /// <summary>
        /// Gets the Gif image format.
        /// </summary>
        public static ImageFormat Gif
        {
            get { return gif; }
        }

        /// <summary>
        /// Gets the Jpeg image format.
        /// </summary>
        public static ImageFormat Jpeg
        {
            get { return jpeg; }
        }

        /// <summary>
        /// Gets the Tiff image format.
        /// </summary>
        public static ImageFormat Tiff
        {
            get { return tiff; }
        }

        /// <summary>
        /// Gets the Pdf document format.
        /// </summary>
        public static ImageFormat Pdf
        {
            get { return pdf; }
        }

        /// <summary>
        /// Gets the image format of the icon.
        /// </summary>
        public static ImageFormat Icon
        {
            get { return icon; }
        }

        /// <summary>
        /// Gets the memory BMP image format.
        /// </summary>
        public static ImageFormat MemoryBMP
        {
            get { return memoryBmp; }
        }

        /// <summary>
        /// Gets the enhanced metafile image format.
        /// </summary>
        public static ImageFormat Emf
        {
            get { return emf; }
        }

        /// <summary>
        /// Gets the Window metafile(WMF) image format.
        /// </summary>
        public static ImageFormat Wmf
        {
            get { return wmf; }
        }

        /// <summary>
        /// Gets the bitmap image format.
        /// </summary>
        public static ImageFormat Bmp
        {
            get { return bmp; }
        }

        #endregion

        static ImageFormat()
        {
            memoryBmp = new ImageFormat(new Guid("b96b3caa-0728-11d3-9d7b-0000f81ef32e"));
            bmp = new ImageFormat(new Guid("b96b3cab-0728-11d3-9d7b-0000f81ef32e"));
            emf = new ImageFormat(new Guid("b96b3cac-0728-11d3-9d7b-0000f81ef32e"));
            wmf = new ImageFormat(new Guid("b96b3cad-0728-11d3-9d7b-0000f81ef32e"));
            png = new ImageFormat(new Guid("557cf400-1a04-11d3-9a73-0000f81ef32e"));
            gif = new ImageFormat(new Guid("557cf401-1a04-11d3-9a73-0000f81ef32e"));
            jpeg = new ImageFormat(new Guid("3ae3c50e-f546-4720-9ddc-2ef96e37af9b"));
            tiff = new ImageFormat(new Guid("af856a4c-92a2-42f8-a2c3-3cce0516caf2"));
            icon = new ImageFormat(new Guid("ecc0b3d9-704a-479b-8d21-6c120710b5cc"));
            pdf = new ImageFormat(new Guid("83a9b5b4-1b89-41a2-80f0-1db4586cbf87"));

        }

        /// <summary>
        /// ImageFormat colleciton
        /// 1. To avoid filling GARBAGE collector memory of .NET Runtime
        /// 2. There is no need to create the instance, When new instance needed just retrun the precreated instance
        /// </summary>
        private static ImageFormat memoryBmp;
        private static ImageFormat bmp;
        private static ImageFormat emf;
        private static ImageFormat wmf;
        private static ImageFormat png;
        private static ImageFormat gif;
        private static ImageFormat jpeg;
        private static ImageFormat tiff;
        private static ImageFormat icon;
        private static ImageFormat pdf;
    }
}
