/*
 * Wraps a GDI+ image and turns its active frame into a PDF image XObject stream. Save creates a
 * fresh stream and runs Cook, which picks an encoding by source format: JPEG with DCTDecode,
 * unpadded raw rows for TIFF and low-resolution masks, or raw palette indices for indexed images.
 * Later steps add the mask, color space, image dictionary and fax parameters, reading the color
 * space and bits per component that Cook left in fields. Alpha in PNG and GIF sources can become a
 * separate PdfBitmap mask, saved as its own stream and referenced from this one. m_frameAlphas
 * records which frames were written so each is encoded once, and static helpers move pixel rows
 * and alpha bytes through locked bitmap memory.
 */
using System;
using System.IO;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Drawing;
namespace LanvoDex.Graphics
{
    /// <summary>
    /// Represents an image that is used within the PDF document. The
    /// <see cref="PdfBitmap"/> class encapsulates a GDI+ <see cref=" Image"/>
    /// object. </summary>
    public class PdfBitmap : PdfImage, IDisposable
    {
        #region Constants

        // JPEG markers as read in little-endian order.
        private const ushort m_magicJPEG1 = 0xd8ff;
        /// <summary>
        /// Compared after masking with 0xf0ff, so this value matches any of the sixteen APPn
        /// markers (FFE0 to FFEF), not only APP0.
        /// </summary>
        private const ushort m_magicJPEG2 = 0xe0ff;
        /// <summary>
        /// Start-of-scan marker; DetectImageReader reads the component count that follows it.
        /// </summary>
        private const ushort m_magicJPEG3 = 0xdaff;
        /// <summary>
        /// End-of-image marker; reaching it ends the scan without a result.
        /// </summary>
        private const ushort m_magicJPEG4 = 0xd9ff;

        #endregion

        #region Fields

        private float[] m_transparencyKey;
        private Image m_innerImage;
        private int m_currentFrame;
        /// <summary>
        /// Dimension used to count and select frames; the constructor takes the first entry of the
        /// image's FrameDimensionsList.
        /// </summary>
        private FrameDimension m_frameDimensions;
        private bool[] m_savedFrames;
        private PdfMask m_mask;
        /// <summary>
        /// PDF BitsPerComponent, first derived from the pixel format and forced to 8 whenever the
        /// JPEG path runs.
        /// </summary>
        private int m_imageBitsPerComponent;
        /// <summary>
        /// Color space later written by SetColorSpace; set to CMYK by the constructor for CMYK
        /// sources, otherwise by whichever encoding path Cook takes.
        /// </summary>
        private PdfColorSpace pdfColorSpace;
        private string m_imageFormat;
        /// <summary>
        /// True while this bitmap is saved as another image's mask; it steers EncodeImage toward
        /// raw rows and skips the monochrome conversion for sub-byte pixels.
        /// </summary>
        private bool m_isMask;
        private byte m_imageAlpha;
        /// <summary>
        /// Despite the name, holds the indices of frames already saved, in save order, with -1
        /// marking free slots; see IsFrameSaved.
        /// </summary>
        private int[] m_frameAlphas;
        private bool m_isCooked;
        private bool m_isDisposed;
        private int m_Check;
        /// <summary>
        /// Holds a CMYK image re-encoded in its raw format; when set, SaveJPEGImage copies these
        /// bytes instead of encoding the image again.
        /// </summary>
        private Stream disposeStream;
        private string m_imageName;
        /// <summary>
        /// Set only through the internal stream constructor; when true the JPEG path always passes
        /// the quality encoder parameter, whatever the image size.
        /// </summary>
        private bool fromPdf;
        /// <summary>
        /// JPEG quality handed to the encoder; at 75 or below it also forces the parameterized
        /// encoder for very large images.
        /// </summary>
        private long m_quality = 100;

        #endregion

        /// <summary>
        /// Set to 1 by FillProperties when the stream dictionary already held a Type entry.
        /// </summary>
        internal int Check
        {
            get
            {
                return m_Check;
            }
            set
            {
                m_Check = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBitmap"/> class from the specified existing image.
        /// </summary>
        /// <param name="image"><see cref="Image"/> object.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public PdfBitmap(Image image)
        {
            if (image == null)
                throw new ArgumentNullException("image");
            // Metafiles are drawn into a new Bitmap, since the pixel paths below cast the image to
            // Bitmap and lock its bits.
            if (image is Metafile)
            {
                image = new Bitmap(image);
            }
            if ((image.Flags & (int)ImageFlags.ColorSpaceCmyk) != 0)
            {
                // CMYK images are kept in their original encoding.
                disposeStream = new MemoryStream();
                image.Save(disposeStream, image.RawFormat);
                // Rewinds the copy so it can be read from its start.
                disposeStream.Position = 0;
                pdfColorSpace = PdfColorSpace.CMYK;
            }
            m_innerImage = image;
            m_imageBitsPerComponent = GetImageBitsPerComponent(image.PixelFormat);
            // Only the first frame dimension is used, so FrameCount and ActiveFrame count frames
            // along that one dimension.
            Guid[] frameDims = m_innerImage.FrameDimensionsList;
            m_frameDimensions = new FrameDimension(frameDims[0]);
            int frames = FrameCount;
            // One slot per frame, all -1, so IsFrameSaved starts with every frame unsaved; the
            // array is sized once, from the frame count at construction.
            m_frameAlphas = new int[frames];
            for (int i = 0; i < frames; i++)
                m_frameAlphas[i] = -1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBitmap"/> class from the specified file.
        /// </summary>
        /// <param name="path">Path to the image file.</param>
        public PdfBitmap(string path)
            : this(new Bitmap(PathHelper.ResolveFilePath(path))) { }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBitmap"/> class from the specified stream.
        /// </summary>
        /// <param name="stream">Data stream containing the image data.</param>
        public PdfBitmap(Stream stream)
            : this(Image.FromStream(GetLiveStream(stream))) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBitmap"/> class from the stream of image
        /// </summary>
        /// <param name="stream">stream for loading</param>
        /// <param name="fromPdf">PDF?</param>
        internal PdfBitmap(Stream stream, bool fromPdf)
            : this(Image.FromStream(GetLiveStream(stream)))
        { 
            // Runs after the chained constructor has loaded the image, so the flag only affects
            // later Save calls.
            this.fromPdf = fromPdf;
        }

        #region Public & protected members

        /// <summary>
        /// Releases all resources used by this <see cref="PdfBitmap"/>.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) releases the image and any kept CMYK copy, then finalization is
            // suppressed as in the usual dispose pattern.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool disposing)
        {
            // The flag makes every Dispose call after the first do nothing.
            if (m_isDisposed == false)
            {
                if (disposing)
                {
                    // Release managed resources.
                    InternalImage.Dispose();
                    if (disposeStream != null)
                    {
                        disposeStream.Close();
                        disposeStream = null;
                    }
                }
                
                // Release unmanaged resources.
                m_innerImage = null;
                m_isDisposed = true;
            }
        }

        /// <summary>
        /// Prepares the object to be saved as an element of the document.
        /// </summary>
        internal override void Save()
        {
            // IsFrameSaved records the frame as a side effect, so a second Save of the same active
            // frame does nothing and keeps the stream built the first time. The steps run in this
            // order because SetColorSpace and FillProperties read pdfColorSpace and
            // m_imageBitsPerComponent as Cook leaves them, and Cook may assign the Mask that
            // AddMaskStream then writes.
            if (IsFrameSaved(ActiveFrame) == false)
            {
                SetStream(new PdfStream());
                Cook();
                AddMaskStream();
                SetColorSpace();
                FillProperties();
                AddDecodeParameters();
            }
        }

        internal override void Save(int compressionQuality)
        {
            // Stores the value without the 0 to 100 check of the Quality setter, and has no effect
            // if the active frame was already saved.
            m_quality = compressionQuality;
            Save();
        }
        /// <summary>
        /// Maps .NET image pixel format to PDF bits per component.
        /// </summary>
        /// <param name="format">Image pixel format.</param>
        /// <returns>Bits per component.</returns>
        int GetImageBitsPerComponent(PixelFormat format)
        {
            // Only these formats are mapped specially; every other pixel format, including 8bpp
            // indexed and 24 or 32bpp RGB, yields 8. Example: Format48bppRgb gives 16,
            // Format4bppIndexed gives 4.
            switch (format)
            {
                case PixelFormat.Format48bppRgb:
                case PixelFormat.Format64bppArgb:
                case PixelFormat.Format64bppPArgb:
                    return 16;
                case PixelFormat.Format1bppIndexed:
                    return 1;
                case PixelFormat.Format4bppIndexed:
                    return 4;
                case PixelFormat.Format16bppGrayScale:
                    return 1;
            }
            return 8;
        }

        /// <summary>
        /// Linear search over the installed GDI+ encoders by MIME type; returns null when none
        /// matches.
        /// </summary>
        ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (int j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        /// <summary>
        /// Same search keyed on the encoder's FormatID GUID instead of its MIME type.
        /// </summary>
        ImageCodecInfo GetEncoderInfo(Guid id)
        {
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (int j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].FormatID == id)
                    return encoders[j];
            }
            return null;
        }
        /// <summary>
        /// Saves the JPEG image.
        /// </summary>
        void SaveJPEGImage()
        {
            // Output goes into the image stream's buffer as returned by Stream.Buffer(), not into
            // a local stream.
            MemoryStream stream = Stream.Buffer();

            // A CMYK source kept by the constructor is copied byte for byte into a new buffer and
            // the copy source is disposed; pdfColorSpace stays CMYK and no re-encoding happens.
            if (disposeStream != null)
            {
                byte[] data = new byte[disposeStream.Length];
                disposeStream.Position = 0;
                disposeStream.Read(data, 0, data.Length);
                Stream.Buffer(new MemoryStream(data));
                disposeStream.Dispose();
            }
            else
            {
                // 10 * 1024 * 1024 is 10,485,760 pixels. Example: a 4000 x 3000 image (12,000,000
                // pixels) at quality 100, not from a PDF, takes the plain Save below; the same
                // image at quality 75, or any image from a PDF, gets the explicit quality
                // parameter.
                if (m_innerImage.Width * m_innerImage.Height <= 1024 * 1024 * 10 || m_quality <= 75 || fromPdf)
                {
                    ImageCodecInfo info = GetEncoderInfo("image/jpeg");
                    System.Drawing.Imaging.EncoderParameters encParams = new System.Drawing.Imaging.EncoderParameters(1);
                    encParams.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, m_quality);
                    m_innerImage.Save(stream, info, encParams);
                }
                else
                {
                    // For very big images don't try to re-save the image with encoder parameters as you may get OutOfMemory exception.
                    m_innerImage.Save(stream, ImageFormat.Jpeg);
                }
                // The color space is read back from the encoded JPEG's scan header rather than
                // from the GDI+ pixel format; if the header cannot be read the previous value is
                // kept.
                pdfColorSpace = DetectImageReader(stream);
            }
            // JPEG samples are 8 bits, whatever the source pixel depth was.
            m_imageBitsPerComponent = 8;
        }

        /// <summary>
        /// Converts whatever is in bmpData.Scan0 to raw byte stream as expected by PDF.
        /// </summary>
        void SaveImageWithRightAlign()
        {
            // Bits are locked in the image's own pixel format, so the bytes keep GDI+ layout (BGR
            // or BGRA order, packed sub-byte pixels) until the switch below reorders them.
            Bitmap targetBmp = m_innerImage as Bitmap;
            int width = m_innerImage.Width;
            int height = m_innerImage.Height;

            //lock the image bits and obtain its pointer
            BitmapData bitmapData = targetBmp.LockBits(
                new Rectangle(0, 0, width, height),
                ImageLockMode.ReadWrite, m_innerImage.PixelFormat);

            // Example: 24 bpp at width 10 gives 3 bytes per pixel and 30 bytes per row, while GDI+
            // pads the Stride to 32.
            int sourceBitsPerPixel = Image.GetPixelFormatSize(targetBmp.PixelFormat);
            
            //align the number of bytes per column to whole byte
            int sourceBytePerColumn = sourceBitsPerPixel / 8;

            //calculate the number of bytes in a row
            int sourceBytePerRow = sourceBytePerColumn * width;
            // Formats under 8 bits give zero whole bytes per pixel, so the row length is computed
            // from bits and rounded up. Example: width 10 at 1 bpp is 10 bits, one full byte plus
            // a remainder, so 2 bytes.
            if (sourceBytePerColumn == 0)
            {
                // less than one byte per pixel, round the row up to whole bytes
                sourceBytePerRow = width * sourceBitsPerPixel / 8;
                if (width * sourceBitsPerPixel % 8 != 0)
                    sourceBytePerRow++;
            }

            //a temporary buffer to hold a single row, pre-allocated
            byte[] bitmapBuffer = new byte[sourceBytePerRow];
            byte[] data = null;
            MemoryStream newStream = new MemoryStream();
            IntPtr bitmapScan0 = bitmapData.Scan0;
            int rowStride = bitmapData.Stride;

            //the bytes per row may be slightly longer than the actual bytes per rows the
            //represent the image because each row is aligned to a 32 bit boundary. this alignment
            //has to be removed when writing to PDF
            for (int y = 0; y < height; ++y)
            {
                // Only the meaningful bytes of each row are copied, then the pointer jumps a whole
                // stride, dropping the padding. ToInt32 is used in 32-bit processes and ToInt64 in
                // 64-bit ones so the address is not truncated.
                Marshal.Copy(bitmapScan0, bitmapBuffer, 0, bitmapBuffer.Length);
                if (IntPtr.Size == 4)
                {
                    bitmapScan0 = new IntPtr(rowStride + bitmapScan0.ToInt32());
                }
                else
                {
                    bitmapScan0 = new IntPtr(rowStride + bitmapScan0.ToInt64());
                }
                newStream.Write(bitmapBuffer, 0, bitmapBuffer.Length);
            }

            // Bytes per pixel chooses the PDF color space: 0 covers 1 and 4 bpp, 1 is 8 bpp
            // palette data, 2 is 16 bpp, 3 is 24 bpp and 4 is 32 bpp.
            switch (sourceBytePerColumn)
            {
                case 0:
                    pdfColorSpace = PdfColorSpace.GrayScale;
                    data = newStream.GetBuffer();
                    // Mask bitmaps keep their packed bits; other sub-byte images go through
                    // MonochromeConverter with the width and height.
                    if (m_isMask == false)
                    {
                        MonochromeConverter converter = new MonochromeConverter();
                        data = converter.Convert(data, width, height);
                    }
                    break;
                case 1:
                    // Indexed makes SetColorSpace emit the image palette as a lookup table for
                    // these byte indices.
                    pdfColorSpace = PdfColorSpace.Indexed;
                    data = newStream.GetBuffer();
                    break;
                case 2:
                    pdfColorSpace = PdfColorSpace.RGB;
                    data = newStream.GetBuffer();
                    break;
                case 3:
                    {
                        // GDI+ stores BGR, PDF expects RGB
                        pdfColorSpace = PdfColorSpace.RGB;
                        data = newStream.GetBuffer();
                        int length = (int)newStream.Length;
                        // Swaps the first and third byte of each 3-byte pixel; green stays in
                        // place.
                        for (int i = 0; i < length; i += 3)
                        {
                            byte temp = data[i + 2];
                            data[i + 2] = data[i];
                            data[i] = temp;
                        }
                    }
                    break;
                case 4:
                    {
                        // drop the alpha byte and swap BGR to RGB
                        pdfColorSpace = PdfColorSpace.RGB;
                        // The output is packed at 3 bytes per pixel. Example: a 2 x 1 image reads
                        // B0 G0 R0 A0 B1 G1 R1 A1 and writes R0 G0 B0 R1 G1 B1.
                        data = new byte[width * height * 3];
                        int sourceLength = width * height * 4;
                        byte[] source = newStream.GetBuffer();
                        for (int s = 0, t = 0; s < sourceLength; s += 4, t += 3)
                        {
                            data[t + 2] = source[s];
                            data[t + 1] = source[s + 1];
                            data[t] = source[s + 2];
                        }
                    }
                    break;
            }

            // The converted bytes are appended to the image stream's buffer before the bitmap is
            // unlocked and the temporary row stream closed.
            MemoryStream newStream2 = Stream.Buffer();
            newStream2.Write(data, 0, data.Length);
            //unlock the image from memory locking
            targetBmp.UnlockBits(bitmapData);
            newStream.Close();
        }

        /// <summary>
        /// Only 1, 4 and 8 bpp indexed bitmaps count; EncodeImage saves these as raw palette
        /// indices rather than JPEG.
        /// </summary>
        bool IsStencil()
        {
            Bitmap bitmap = m_innerImage as Bitmap;
            if ((bitmap.PixelFormat == PixelFormat.Format1bppIndexed) || (bitmap.PixelFormat == PixelFormat.Format4bppIndexed) || (bitmap.PixelFormat == PixelFormat.Format8bppIndexed))
            {
                return true;
            }
            return false;
        }

        void SaveStencil()
        {
            // Callers are expected to check IsStencil first; any other pixel format throws a plain
            // Exception.
            if (IsStencil() == false)
            {
                throw new Exception();
            }
            Bitmap bitmap = m_innerImage as Bitmap;
            int bitsPerPixel = Image.GetPixelFormatSize(bitmap.PixelFormat);
            int width = bitmap.Width;
            int height = bitmap.Height;
            // Equals ceil(width * bitsPerPixel / 8). Example: width 10 at 1 bpp gives ceil(20 /
            // 16) = 2 bytes; at 8 bpp it gives 10 bytes.
            int bytesPerRow = (int)Math.Ceiling((2f * width) * bitsPerPixel / 16.0f);
            System.IO.MemoryStream stencilStream = new System.IO.MemoryStream();
            try
            {
                byte[] bitmapBuffer = new byte[bytesPerRow];
                BitmapData bmpData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, m_innerImage.PixelFormat);
                int rowStride = bmpData.Stride;
                IntPtr scan0 = bmpData.Scan0;
                // As in SaveImageWithRightAlign, only the meaningful bytes of each row are copied
                // and the pointer steps by Stride to skip padding; the bytes stay palette indices
                // with no conversion.
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(scan0, bitmapBuffer, 0, bitmapBuffer.Length);
                    if (IntPtr.Size == 4)
                    {
                        scan0 = new IntPtr(rowStride + scan0.ToInt32());
                    }
                    else
                    {
                        scan0 = new IntPtr(rowStride + scan0.ToInt64());
                    }
                    stencilStream.Write(bitmapBuffer, 0, bitmapBuffer.Length);
                }
                bitmap.UnlockBits(bmpData);
                MemoryStream tempStream = Stream.Buffer();
                byte[] data = stencilStream.GetBuffer();
                tempStream.Write(data, 0, data.Length);
                // Indexed makes SetColorSpace emit the palette; bits per component stays as the
                // constructor derived it from the pixel format.
                pdfColorSpace = PdfColorSpace.Indexed;
            }
            finally
            {
                // The finally disposes only the temporary stream; the bitmap bits are unlocked
                // inside the try.
                stencilStream.Dispose();
            }
        }

        /// <summary>
        /// Adds the image mask to the internal PDF data structures.
        /// </summary>
        void AddMaskStream()
        {
            // Without a mask nothing is added to the dictionary.
            if (m_mask == null)
            {
                return;
            }
            // A color mask becomes an inline Mask array of six numbers: the start red, green and
            // blue bytes, then the end red, green and blue bytes.
            PdfColorMask colorMask = this.m_mask as PdfColorMask;
            if (colorMask != null)
            {
                PdfArray2 array1 = new PdfArray2();
                PdfRGBColor startColor = colorMask.StartColor;
                PdfRGBColor endColor = colorMask.EndColor;
                array1.Add(new PdfNumber(startColor.RedByte));
                array1.Add(new PdfNumber(startColor.GreenByte));
                array1.Add(new PdfNumber(startColor.BlueByte));
                array1.Add(new PdfNumber(endColor.RedByte));
                array1.Add(new PdfNumber(endColor.GreenByte));
                array1.Add(new PdfNumber(endColor.BlueByte));
                Stream.SetProperty("Mask", array1);
                return;
            }
            PdfImageMask mask = this.m_mask as PdfImageMask;
            // Any mask that is not a PdfColorMask is handled as a PdfImageMask, whose Mask is
            // itself a PdfBitmap saved into its own stream.
            PdfBitmap bitmapForSaving = mask.Mask;
            // Set before Save so the mask's EncodeImage takes the raw-row path when it is
            // low-resolution or indexed, and so its sub-byte rows skip the monochrome conversion.
            bitmapForSaving.m_isMask = true;
            if (mask.SoftMask)
            {
                bitmapForSaving.Save();
                // Set after Save, so it overrides the ColorSpace the mask's own SetColorSpace
                // wrote. Example: an alpha mask from ExtractAlphaChannel is 8bpp indexed, gets an
                // Indexed palette color space, and that is then replaced by DeviceGray.
                bitmapForSaving.Stream.SetProperty("ColorSpace", new PdfName("DeviceGray"));
                if (PdfNewDocument.UseSoftMaskMatte)
                {
                    // Matte of three zeros, one per color component.
                    bitmapForSaving.Stream.SetProperty("Matte", new PdfArray2(new int[3]));
                }
                // The soft mask is referenced as an indirect object under SMask; the hard-mask
                // branch below uses Mask, with ImageMask true on the mask stream.
                Stream.SetProperty("SMask", new IndirectObjectEntry(bitmapForSaving));
            }
            else
            {
                bitmapForSaving.Save();
                bitmapForSaving.Stream.SetProperty("ImageMask", new PdfActionState(true));
                Stream.SetProperty("Mask", new IndirectObjectEntry(bitmapForSaving));
            }
        }

        /// <summary>
        /// Fills the dictionary of the image.
        /// </summary>
        void FillProperties()
        {
            // Uses the stream created in Save; it runs after Cook so BitsPerComponent reflects the
            // 8 forced by the JPEG path.
            PdfStream stream = Stream;
            PdfName pdfName = stream.CreateName("XObject");
            // Check records that a Type entry was already present before it is overwritten.
            if (stream.ContainsName("Type"))
            {
                Check = 1;
            }
            stream.SetProperty("Type", pdfName);

            PdfName pdfSubtype = stream.CreateName("Image");
            stream.SetProperty("Subtype", pdfSubtype);

            // Width and height are the GDI+ image's pixel dimensions.
            stream.SetProperty("Width", new PdfNumber(m_innerImage.Width));
            stream.SetProperty("Height", new PdfNumber(m_innerImage.Height));
            stream.SetProperty("BitsPerComponent", new PdfNumber(m_imageBitsPerComponent));
        }

        /// <summary>
        /// Writes the color space and decode array of the image.
        /// </summary>
        void SetColorSpace()
        {
            PdfStream stream = Stream;
            // pdfColorSpace, set by the constructor or Cook, decides the entries; any value not
            // listed, RGB included, falls to DeviceRGB.
            switch (pdfColorSpace)
            {
                case PdfColorSpace.CMYK:
                    // Decode [1 0] for each component inverts all four CMYK channels, while the
                    // gray and RGB cases use the identity [0 1] ranges.
                    stream.SetProperty("Decode", new PdfArray2(new float[] { 1f, 0f, 1f, 0f, 1f, 0f, 1f, 0f }));
                    stream.SetProperty("ColorSpace", stream.CreateName("DeviceCMYK"));
                    break;
                case PdfColorSpace.GrayScale:
                    stream.SetProperty("Decode", new PdfArray2(new float[] { 0f, 1f }));
                    stream.SetProperty("ColorSpace", stream.CreateName("DeviceGray"));
                    break;
                case PdfColorSpace.Indexed:
                    {
                        // The palette is written as packed RGB triplets with a high index of count
                        // - 1, and no Decode array. Example: a 256-entry palette gives 768 bytes
                        // and a high value of 255.
                        PdfStream paletteStream = new PdfStream();
                        Color[] entries = m_innerImage.Palette.Entries;
                        int count = entries.Length;
                        byte[] palette = new byte[count * 3];
                        for (int i = 0; i < count; i++)
                        {
                            int offset = i * 3;
                            palette[offset] = entries[i].R;
                            palette[offset + 1] = entries[i].G;
                            palette[offset + 2] = entries[i].B;
                        }
                        paletteStream.Bytes(palette);
                        PdfArray2 colorSpace = new PdfArray2();
                        colorSpace.Add(new PdfName("Indexed"));
                        colorSpace.Add(new PdfName("DeviceRGB"));
                        colorSpace.Add(new PdfNumber(count - 1));
                        // The palette stream is a separate indirect object referenced from the
                        // color space array.
                        colorSpace.Add(new IndirectObjectEntry(paletteStream));
                        stream.SetProperty("ColorSpace", colorSpace);
                    }
                    break;
                default:
                    stream.SetProperty("Decode", new PdfArray2(new float[] { 0f, 1f, 0f, 1f, 0f, 1f }));
                    stream.SetProperty("ColorSpace", stream.CreateName("DeviceRGB"));
                    break;
            }
        }

        /// <summary>
        /// Adds the fax decode parameters for one bit TIFF images.
        /// </summary>
        void AddDecodeParameters()
        {
            // Only 1-bit images whose raw format is TIFF get fax parameters; every other image
            // returns early.
            if (m_imageBitsPerComponent != 1)
            {
                return;
            }
            if (m_innerImage.RawFormat.Equals(ImageFormat.Tiff) == false)
            {
                return;
            }
            PdfStream stream = Stream;
            stream.SetProperty("Filter", new PdfName("CCITTFaxDecode"));
            PdfObjectDictionary decodeParms = new PdfObjectDictionary();
            // K of -1 selects pure two-dimensional (Group 4) coding for CCITTFaxDecode; Columns
            // and Rows take the image Width and Height.
            decodeParms.SetProperty("K", new PdfNumber(-1));
            decodeParms.SetProperty("Columns", new PdfNumber(Width));
            decodeParms.SetProperty("Rows", new PdfNumber(Height));
            decodeParms.SetProperty("BlackIs1", new PdfActionState(true));
            stream.SetProperty("DecodeParms", decodeParms);
            stream.IsDirty(false);
        }

        /// <summary>
        /// Encodes the image and adds the used filter to the list.
        /// </summary>
        /// <param name="filters">The filters of the image stream.</param>
        void EncodeImage(PdfArray2 filters)
        {
            // Three paths: a mask bitmap with horizontal resolution of at most 96 dpi or an
            // indexed pixel format gets unpadded raw rows; any other 1, 4 or 8 bpp indexed image
            // gets raw palette rows; everything else is JPEG encoded. Only the JPEG path adds a
            // filter.
            if (m_isMask && m_innerImage != null
                && (m_innerImage.HorizontalResolution <= 96f
                    || m_innerImage.PixelFormat.ToString().IndexOf("Indexed") >= 0))
            {
                this.SaveImageWithRightAlign();
                return;
            }
            if (IsStencil())
            {
                this.SaveStencil();
                return;
            }
            this.SaveJPEGImage();
            // DCTDecode marks the stream data as JPEG; Cook writes the collected filters into the
            // dictionary.
            filters.Add(new PdfName("DCTDecode"));
        }

        /// <summary>
        /// Saves the original image in the stream in the format most similar to the original.
        /// </summary>
        /// <remarks>This is a main method of bitmap class here detected what color space the image would
        /// have.</remarks>
        void Cook()
        {
            // Collects filters from EncodeImage; it stays empty for the raw-row paths.
            PdfArray2 filters = new PdfArray2();

            //Check the image format.
            ImageFormat format = m_innerImage.RawFormat;
            // Dispatch is on the decoded file format, not on the pixel format.
            if (format.Equals(ImageFormat.Jpeg))
            {
                EncodeImage(filters);
            }
            else if (format.Equals(ImageFormat.Png))
            {
                // PngDirectToJpeg skips all alpha handling and sends the PNG straight to
                // EncodeImage.
                if (Image.IsAlphaPixelFormat(m_innerImage.PixelFormat) && PngDirectToJpeg == false)
                {
                    // When the conformance level restricts transparency, fully transparent pixels
                    // are painted opaque white in place; otherwise the alpha bytes become a
                    // separate 8bpp bitmap assigned to Mask, which AddMaskStream writes later in
                    // the same Save.
                    if (MatrixHelper.IsTransparencyRestricted(PdfNewDocument.ConformanceLevel))
                    {
                        FillTransparentPixels(m_innerImage as Bitmap);
                    }
                    else
                    {
                        //Convert image with Alpha into Mask.
                        Mask = new PdfImageMask(new PdfBitmap(ExtractAlphaChannel(m_innerImage)));
                    }
                }
                EncodeImage(filters);
            }
            else if (format.Equals(ImageFormat.Tiff))
            {
                // Only TIFF and GIF select ActiveFrame here; other formats save whichever frame
                // the image currently has selected.
                m_innerImage.SelectActiveFrame(m_frameDimensions, m_currentFrame);
                // TIFF always takes unpadded raw rows with no filter from Cook;
                // AddDecodeParameters may later add a CCITT filter for 1-bit pages.
                SaveImageWithRightAlign();
            }
            else if (format.Equals(ImageFormat.Gif))
            {
                m_innerImage.SelectActiveFrame(m_frameDimensions, m_currentFrame);
                // GIF alpha always produces a mask; unlike PNG there is no conformance check and
                // no white fill.
                if (Image.IsAlphaPixelFormat(m_innerImage.PixelFormat))
                {
                    Mask = new PdfImageMask(new PdfBitmap(ExtractAlphaChannel(m_innerImage)));
                }
                EncodeImage(filters);
            }
            else
            {
                EncodeImage(filters);
            }

            // An empty array is not written, so raw-row streams get no Filter entry from this
            // step.
            if (filters.ItemCount() > 0)
            {
                Stream.SetProperty("Filter", filters);
            }
        }

        /// <summary>
        /// Detect pixel data format
        /// </summary>
        /// <param name="currentStream">current data stream</param>
        /// <returns>Colorspace</returns>
        private PdfColorSpace DetectImageReader(MemoryStream currentStream)
        {
            // Walks the JPEG segment chain in the encoded buffer to the start-of-scan header and
            // maps its component count to a color space; an unexpected marker, a short buffer or
            // end-of-image returns the current pdfColorSpace.
            byte[] buffer = currentStream.GetBuffer();
            int pos = 0, step = 2, length;
            // GetBuffer can be longer than the written data, so reads stop at the smaller of the
            // two lengths.
            int limit = (int)Math.Min(currentStream.Length, buffer.Length);
            if (limit < 2 * step)
            {
                return pdfColorSpace;
            }

            ushort fileType = BitConverter.ToUInt16(buffer, pos);
            if (fileType != m_magicJPEG1)
            {
                return pdfColorSpace;
            }
            pos += step;
            // Masking the high nibble of the second byte lets any APP0 to APP15 marker pass.
            ushort marker = (ushort)(BitConverter.ToUInt16(buffer, pos) & 0xf0ff);
            if (marker != m_magicJPEG2)
            {
                return pdfColorSpace;
            }
            while (true)
            {
                // skip the current segment using its big-endian length
                pos += step;
                if (pos > limit - 2)
                {
                    return pdfColorSpace;
                }
                length = BitConverter.ToUInt16(buffer, pos);
                // Segment lengths are big-endian and count their own two bytes, so the value is
                // byte-swapped and added to pos, which sits on the length field, to land on the
                // next marker. Example: FF D8 FF E0 00 10 puts pos at 4, length 0x0010 = 16, next
                // marker at 20.
                length = (length >> 8) | ((length << 8) & 0xffff);
                // Rejects lengths below 2 and any segment that would leave no room for the next
                // 2-byte marker inside limit.
                if (length < 2 || length > limit - 2 - pos)
                {
                    return pdfColorSpace;
                }
                pos += length;
                marker = BitConverter.ToUInt16(buffer, pos);
                if (marker == m_magicJPEG3)
                {
                    // Skips the marker and the scan header's length field to reach the component
                    // count byte: 1 maps to gray, 3 to RGB, 4 to CMYK, and any other value
                    // continues the loop.
                    pos += step + 2;
                    if (pos >= limit)
                    {
                        return pdfColorSpace;
                    }
                    byte componentType = buffer[pos];
                    if (componentType == 1)
                    {
                        return PdfColorSpace.GrayScale;
                    }
                    else if (componentType == 3)
                    {
                        return PdfColorSpace.RGB;
                    }
                    else if (componentType == 4)
                    {
                        return PdfColorSpace.CMYK;
                    }
                }
                else if (marker == m_magicJPEG4)
                {
                    return pdfColorSpace;
                }
            }
        }

        /// <summary>
        /// Converts Bitmap with Alpha to Stencil Image as ImageMask.
        /// </summary>
        /// <param name="sourceImage">Source image.</param>
        /// <returns>Stencil Image</returns>
        static System.Drawing.Image ConvertARGBToStencil(System.Drawing.Image sourceImage)
        {
            // Packs each pixel's alpha into one bit of a 1bpp bitmap, most significant bit first:
            // alpha 0 sets the bit and any other alpha clears it. The source is read as a Bitmap
            // with 4 bytes per pixel and alpha in the fourth byte.
            Bitmap tmp1 = sourceImage as System.Drawing.Bitmap;
            int width = sourceImage.Width;
            int height = sourceImage.Height;
            Bitmap res = new Bitmap(width, height, PixelFormat.Format1bppIndexed);
            BitmapData d1 = res.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, res.PixelFormat);
            BitmapData data1 = tmp1.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, sourceImage.PixelFormat);
            IntPtr resPointer = d1.Scan0;
            IntPtr src = data1.Scan0;
            int resOffset = 0;
            int srcStride = data1.Stride;
            // Bytes each output row uses, rounded up. Example: width 10 needs 2 bytes, and
            // resOffsetDelta then skips the rest of the stride.
            int bytesPerRowRes = (width % 8 != 0) ? width / 8 + 1 : width / 8;
            int resOffsetDelta = d1.Stride - bytesPerRowRes;
            int srcRowOffset = 0;

            for (int linesCount = 0; linesCount < height; linesCount++)
            {
                byte currentByte = 0x00;
                int alphaBit = 1;
                int bytesPerRowSrc = width * 4;
                for (int srcOffset = 0; srcOffset < bytesPerRowSrc; srcOffset += 4)
                {
                    // A finished byte is written only when a ninth pixel arrives; currentByte is
                    // not cleared because all eight of its bits are rewritten before its next
                    // write.
                    if (alphaBit > 8)
                    {
                        alphaBit = 1;
                        Marshal.WriteByte(resPointer, resOffset, currentByte);
                        resOffset++;
                    }
                    //Get Alpha byte
                    byte alpha = Marshal.ReadByte(src, srcRowOffset + srcOffset + 3);
                    //If the pixel is transparent, fill the buffer with masked data.
                    if (alpha != 0)
                    {
                        // Bit offset 9 - alphaBit maps pixel 1 to bit 8 (mask 128) and pixel 8 to
                        // bit 1 (mask 1). Example: alphas 255 then 0 give bits 0 then 1, so 0x40
                        // from the first two pixels.
                        currentByte = ZBitwiseOrNot(currentByte, 9 - alphaBit, false);
                    }
                    else
                    {
                        currentByte = ZBitwiseOrNot(currentByte, 9 - alphaBit, true);
                    }
                    alphaBit++;
                }
                // Flushes the row's last byte, full or partial; with width 8 this is the only
                // write for the row.
                if (alphaBit > 1)
                {
                    Marshal.WriteByte(resPointer, resOffset, currentByte);
                    resOffset++;
                }
                resOffset += resOffsetDelta;
                srcRowOffset += srcStride;
            }
            // Unlock the images
            res.UnlockBits(d1);
            tmp1.UnlockBits(data1);
            return res;
        }

        /// <summary>
        /// Sets or clears a single bit of a byte.
        /// </summary>
        /// <param name="currentByte">The byte to change.</param>
        /// <param name="bitOffset">The bit position, from 1 (lowest) to 8 (highest).</param>
        /// <param name="value">True to set the bit, false to clear it.</param>
        /// <returns>The changed byte.</returns>
        static byte ZBitwiseOrNot(byte currentByte, int bitOffset, bool value)
        {
            // The mask equals 1 << (bitOffset - 1): offset 1 gives 1, 2 gives 2, 8 gives 2 << 6 =
            // 128. Offsets outside 1 to 8 throw ArgumentOutOfRangeException.
            int mask = 0;         // this is a bit mask, to get a value of a specific bit
            switch (bitOffset)
            {
                case 1:
                    mask = 1;
                    break;
                case 2:
                    mask = (2 << (bitOffset - 2));
                    break;
                default:
                    if (bitOffset > 2 && bitOffset <= 8)
                    {
                        mask = (2 << (bitOffset - 2));
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("bitOffset");
                    }
                    break;
            }
            if (value == false)
            {
                return (byte)(currentByte & ~mask);
            }
            else
            {
                return (byte)(currentByte | mask);
            }
        }

        /// <summary>
        /// Saves alpha channel for the specified image.
        /// </summary>
        /// <param name="sourceImage">Source image.</param>
        /// <returns>Image holding the alpha values.</returns>
        internal static System.Drawing.Image ExtractAlphaChannel(System.Drawing.Image sourceImage)
        {
            // Copies each pixel's alpha into one byte of a new 8bpp indexed bitmap; zero alpha is
            // not written, leaving that byte as the new bitmap holds it. The source is read with 4
            // bytes per pixel and alpha at offset 3.
            Bitmap sourceBMP = sourceImage as System.Drawing.Bitmap;
            int width = sourceImage.Width;
            int height = sourceImage.Height;
            Bitmap res = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            BitmapData data = sourceBMP.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, sourceImage.PixelFormat);
            BitmapData resData = res.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, res.PixelFormat);
            IntPtr resPointer = resData.Scan0;
            IntPtr src = data.Scan0;
            int resOffset = 0;
            int resStride = resData.Stride;
            int srcStride = data.Stride;
            // Padding skipped at the end of each output row. Example: width 10 gives a stride of
            // 12, so 2 bytes.
            int resOffsetDelta = resStride - res.Width;
            int srcRowOffset = 0;
            for (int linesCount = 0; linesCount < height; linesCount++)
            {
                int bytesPerRowSrc = width * 4;
                for (int srcOffset = 0; srcOffset < bytesPerRowSrc; srcOffset += 4)
                {
                    byte currentAlpha = Marshal.ReadByte(src, srcRowOffset + srcOffset + 3);
                    if (currentAlpha != 0)
                    {
                        Marshal.WriteByte(resPointer, resOffset, currentAlpha);
                    }
                    resOffset++;
                }
                if (resStride != width)
                {
                    resOffset += resOffsetDelta;
                }
                srcRowOffset += srcStride;
            }
            res.UnlockBits(resData);
            sourceBMP.UnlockBits(data);
            return res;
        }

        /// <summary>
        /// Saves alpha channel for the specified image reading each pixel.
        /// </summary>
        /// <param name="sourceImage">Source image.</param>
        /// <returns>Image holding the alpha values.</returns>
        internal static System.Drawing.Image ExtractAlphaFromPixels(System.Drawing.Image sourceImage)
        {
            // Gives the same kind of result as ExtractAlphaChannel, but reads alpha through
            // GetPixel, so the source is never locked and its byte layout does not matter.
            Bitmap tmp1 = sourceImage as System.Drawing.Bitmap;
            int width = sourceImage.Width;
            int height = sourceImage.Height;
            Bitmap res = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            BitmapData d1 = res.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, res.PixelFormat);
            IntPtr resPointer = d1.Scan0;
            int resOffset = 0;
            int resStride = d1.Stride;
            int resOffsetDelta = resStride - res.Width;
            for (int linesCount = 0; linesCount < height; linesCount++)
            {
                for (int srcOffset = 0; srcOffset < width; srcOffset++)
                {
                    Color zcolor = tmp1.GetPixel(srcOffset, linesCount);
                    byte currentAlpha = zcolor.A;
                    if (currentAlpha != 0)
                    {
                        Marshal.WriteByte(resPointer, resOffset, currentAlpha);
                    }
                    resOffset++;
                }
                if (resStride != width)
                {
                    resOffset += resOffsetDelta;
                }
            }
            res.UnlockBits(d1);
            return res;
        }

        /// <summary>
        /// Checks whether the frame was already saved and remembers it otherwise.
        /// </summary>
        /// <param name="frame">The frame index.</param>
        /// <returns>True if the frame was saved before.</returns>
        bool IsFrameSaved(int frame)
        {
            // Scans the recorded list in order: a match before the first -1 slot returns true;
            // otherwise the frame is written into that slot and false returned. Example with 3
            // frames: frame 2 gives [2,-1,-1] and false, frame 2 again gives true, frame 0 gives
            // [2,0,-1] and false. A full list with no match returns false without recording.
            int frames = FrameCount;
            for (int i = 0; i < frames; i++)
            {
                if (m_frameAlphas[i] == -1)
                {
                    m_frameAlphas[i] = frame;
                    return false;
                }
                if (m_frameAlphas[i] == frame)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns fully transparent pixels into opaque white pixels.
        /// </summary>
        /// <param name="bitmap">The 32 bits per pixel bitmap to change.</param>
        unsafe void FillTransparentPixels(Bitmap bitmap)
        {
            // Reads 4 bytes per pixel with alpha in the fourth; only alpha 0 pixels change, so
            // partly transparent pixels keep their color and alpha.
            Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData bmpData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            int width = bmpData.Width;
            int height = bmpData.Height;
            byte* pixel = (byte*)bmpData.Scan0.ToPointer();
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (pixel[3] == 0)
                    {
                        pixel[0] = pixel[1] = pixel[2] = pixel[3] = 255;
                    }
                    pixel += 4;
                }
                // Skips any bytes between the row's last pixel and the start of the next stride.
                pixel += bmpData.Stride - bmpData.Width * 4;
            }
            bitmap.UnlockBits(bmpData);
        }

        /// <summary>
        /// Gets the active frame.
        /// </summary>
        public int ActiveFrame
        {
            get { return m_currentFrame; }
            set
            {
                // Valid range is 0 to FrameCount - 1; the value is used by IsFrameSaved and by
                // Cook, which selects it only for TIFF and GIF sources.
                if (value < 0 || value >= FrameCount)
                    throw new ArgumentOutOfRangeException();
                m_currentFrame = value;
            }
        }

        /// <summary>
        /// Gets number of frames in the image.
        /// </summary>
        /// <value>The frame count.</value>
        public int FrameCount { get { return m_innerImage.GetFrameCount(m_frameDimensions); } }

        /// <summary>
        /// Gets or sets a mask (stencil, transparency) for the <see cref="PdfBitmap"/>.
        /// </summary>
        /// <value>Mask.</value>
        public PdfMask Mask
        {
            get { return m_mask; }
            set
            {
                // Only soft image masks are checked for equal size; hard image masks, color masks
                // and null are stored as given.
                if (value is PdfImageMask)
                {
                    PdfImageMask imageMask = value as PdfImageMask;
                    if (imageMask.SoftMask)
                    {
                        if (m_innerImage.Size != imageMask.Mask.m_innerImage.Size)
                        {
                            throw new ArgumentException("Source and mask images must have equal sizes.");
                        }
                    }
                }
                m_mask = value;
            }
        }

        /// <summary>
        /// Gets or sets image encoder quality.
        /// </summary>
        public long Quality
        {
            get { return m_quality; }
            set
            {
                // Values outside 0 to 100 throw here; the stored value becomes the JPEG encoder's
                // Quality parameter in SaveJPEGImage.
                if (value < 0 || value > 100)
                    throw new ArgumentOutOfRangeException("quality", value, "Quality should be from 0 to 100.");
                m_quality = value;
            }
        }
        #endregion

        #region Internals
        /// <summary>
        /// Gets the inner image.
        /// </summary>
        /// <value>The inner image.</value>
        internal override Image InternalImage
        {
            // Returns null after Dispose, which clears the field.
            get { return m_innerImage; }
        }
        #endregion
    }
}
