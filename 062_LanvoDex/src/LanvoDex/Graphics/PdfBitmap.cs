/*
 * Wraps a System.Drawing image so it can be written out as a PDF image stream. The constructors
 * prepare the input: metafiles become bitmaps, and CMYK images keep their encoded bytes. They also
 * set up per-frame bookkeeping. Save runs a fixed pipeline. EncodeImage writes either JPEG data or
 * raw samples into the stream buffer and settles the colour space and bit depth. SetMask attaches
 * a colour range or a separately saved mask bitmap, and the remaining steps add colour space, size
 * and decode entries. Each frame index is encoded only on its first Save, which is tracked in
 * processedFrames.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

#region

using LanvoDex.Actions;

#endregion

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Represents a raster image.
    /// </summary>
    public class PdfBitmap : PdfImage, IDisposable
    {
        #region Constants
        /// <summary>
        /// JPEG start of image marker
        /// </summary>
        private const ushort JpegStartMarker = 55551;
        /// <summary>
        /// JPEG application marker, compared after masking out its number
        /// </summary>
        private const ushort JpegApplicationMarker = 57599;
        /// <summary>
        /// JPEG start of scan marker
        /// </summary>
        private const ushort JpegStartOfScanMarker = 56063;
        /// <summary>
        /// JPEG end of image marker
        /// </summary>
        private const ushort JpegEndMarker = 55807;
        /// <summary>
        /// Pixel format of 32 bpp CMYK images
        /// </summary>
        private const PixelFormat Format32bppCmyk = (PixelFormat)8207;
        #endregion

        #region Fields
        /// <summary>
        /// Source image that every encoding step reads; Dispose sets it to null.
        /// </summary>
        private Image internalImage;
        /// <summary>
        /// Zero-based frame index used by Save and by the TIFF and GIF paths, kept within
        /// 0..FrameCount-1 by ActiveFrame.
        /// </summary>
        private int activeFrame;
        /// <summary>
        /// Taken from the first entry of the image's FrameDimensionsList; FrameCount and
        /// SelectActiveFrame both count frames along it.
        /// </summary>
        private FrameDimension frameDimension;
        private PdfMask currentMask;
        /// <summary>
        /// Bits per component written into the stream; set from the pixel format in the constructor
        /// and forced to 8 whenever JPEG data is written.
        /// </summary>
        private int bitsPerComponent;
        /// <summary>
        /// Colour space settled during encoding; SetColorSpaceEntries writes the matching entries,
        /// and GetJpegColorSpace returns it unchanged when it cannot read the JPEG header.
        /// </summary>
        private PdfColorSpace colorSpace;
        /// <summary>
        /// Set by SetMask on a bitmap that serves as another image's mask; it allows
        /// EncodeImageData to write raw samples and keeps sub-byte samples away from
        /// PixelProcessor.
        /// </summary>
        private bool isMask;
        /// <summary>
        /// One slot per frame, holding a saved frame index or -1 for an unused slot.
        /// </summary>
        private int[] processedFrames;
        private bool disposed;
        /// <summary>
        /// Set to 1 by SetImageProperties when the stream already holds a given entry;
        /// SetDecodeParameters then adds its decode dictionary.
        /// </summary>
        private int check;
        /// <summary>
        /// Encoded bytes of a CMYK source in its own raw format, copied into the PDF stream instead
        /// of re-encoding; disposed once copied.
        /// </summary>
        private System.IO.Stream cmykStream;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the check for transparency
        /// </summary>
        internal int Check
        {
            get { return check; }
            set { check = value; }
        }

        /// <summary>
        /// Gets or sets the frame control for custom frame loop.
        /// </summary>
        public int ActiveFrame
        {
            get { return activeFrame; }
            set
            {
                // Valid frames run from 0 to FrameCount - 1, so a single-frame image accepts only
                // 0.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("¦ª«©", 0));
                }
                else if (value >= FrameCount)
                {
                    throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("¦ª«©", 0));
                }
                activeFrame = value;
            }
        }

        /// <summary>
        /// Gets the frames.
        /// </summary>
        public int FrameCount
        {
            get { return internalImage.GetFrameCount(frameDimension); }
        }

        /// <summary>
        /// Gets or sets the mask.
        /// </summary>
        public PdfMask Mask
        {
            get { return currentMask; }
            set
            {
                // Only soft image masks are checked: their bitmap must have exactly this image's
                // pixel size or an ArgumentException is thrown; hard image masks and colour masks
                // are accepted as they are.
                if (value is PdfImageMask)
                {
                    PdfImageMask mask = value as PdfImageMask;
                    if (mask.SoftMask)
                    {
                        Image img = mask.Mask.internalImage;
                        if (internalImage.Size != img.Size)
                        {
                            throw new ArgumentException(PdfNamedAction.DecryptString("غضصظ", 4));
                        }
                    }
                }
                currentMask = value;
            }
        }
        private long _quality = 100;
        /// <summary>
        /// Gets or Sets Quality. Default Quality 100
        /// </summary>
        public long Quality
        {
            get { return _quality; }
            set
            {
                // Accepts 0 to 100 inclusive; anything else throws ArgumentOutOfRangeException
                // carrying the rejected value.
                if (value < 0 || value > 100)
                    throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("ْٰٮٮٲدٴٰ", 7), value, PdfNamedAction.DecryptString("ْٰٮٮٲدٴٰ", 7));
                _quality = value;
            }
        }
        /// <summary>
        /// Gets the Image.
        /// </summary>
        internal override Image InternalImage
        {
            get { return internalImage; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBitmap"/> class.
        /// </summary>
        /// <param name="image">The image.</param>
        public PdfBitmap(Image image)
        {
            if (image == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("ٴ٬ٮٲٰ", 3));
            }

            // Metafiles are rasterised into a Bitmap first, because the raster paths below need
            // LockBits and a real pixel format.
            if (image is Metafile)
            {
                image = new Bitmap(image);
            }

            // A CMYK source is re-saved in its own raw format now, while the original encoding is
            // still available, so EncodeAsJpeg can copy these bytes unchanged instead of
            // re-encoding; the stream is rewound for that later read.
            if (image.PixelFormat == Format32bppCmyk)
            {
                cmykStream = new MemoryStream();
                image.Save(cmykStream, image.RawFormat);
                cmykStream.Position = 0;
                colorSpace = PdfColorSpace.CMYK;
            }

            // Extract Image Properties  
            internalImage = image;
            // Provisional depth; EncodeAsJpeg overrides it with 8 whenever JPEG data is written.
            bitsPerComponent = GetBitsPerComponent(image.PixelFormat);

            Guid[] guid = internalImage.FrameDimensionsList;
            frameDimension = new FrameDimension(guid[0]);

            int totalFrame = FrameCount;
            // Every slot starts at -1, meaning no frame saved yet; IsFrameProcessed fills the
            // slots in order.
            processedFrames = new int[totalFrame];

            for (int i = 0; i < totalFrame; i++)
            {
                processedFrames[i] = -1;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBitmap"/> class.
        /// </summary>
        /// <param name="path">The path.</param>
        public PdfBitmap(string path) : this(new Bitmap(NameUtil.ResolveFilePath(path)))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBitmap"/> class.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public PdfBitmap(System.IO.Stream stream)
            : this(Image.FromStream(PdfImage.PrepareStream(stream)))
        {
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing,
        /// or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed because Dispose(true) has already released the image.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Internals

        /// <summary>
        /// Disposes of unmanaged resources.
        /// </summary>
        /// <param name="disposing"><c>false</c> if called from a destructor.</param>
        private void Dispose(bool disposing)
        {
            // The disposed flag makes repeated calls do nothing; after the first call
            // internalImage is null, so members that read it can no longer be used.
            if (!disposed)
            {
                if (disposing)
                {
                    InternalImage.Dispose();
                }
                internalImage = null;
                disposed = true;
            }
        }

        /// <summary>
        /// Saves current PdfImage object.
        /// </summary>
        /// <remarks>
        /// Is used internally prior to writing PdfImage data into cross reference table.
        /// </remarks>
        internal override void Save()
        {
            // A frame already saved returns without touching the stream, so later Quality or mask
            // changes do not re-encode it. Otherwise order matters: EncodeImage fixes colorSpace
            // and bitsPerComponent and may set Mask before the later steps write them, and
            // SetImageProperties sets Check before SetDecodeParameters reads it.
            if (IsFrameProcessed(ActiveFrame))
            {
                return;
            }

            // A fresh stream is installed first, so every later step writes into empty content.
            base.SetContent(new PdfStream());

            EncodeImage();
            SetMask();
            SetColorSpaceEntries();
            SetImageProperties();
            SetDecodeParameters();
        }

        /// <summary>
        /// Saves the specified compression quality.
        /// </summary>
        /// <param name="compressionQuality">The compression quality.</param>
        internal override void Save(int compressionQuality)
        {
            if (IsFrameProcessed(ActiveFrame))
            {
                return;
            }

            // Runs the same pipeline as Save() after storing the quality; the value bypasses the
            // Quality setter's range check.
            _quality = compressionQuality;

            base.SetContent(new PdfStream());

            EncodeImage();
            SetMask();
            SetColorSpaceEntries();
            SetImageProperties();
            SetDecodeParameters();
        }

        #region Bits Per Pixel

        /// <summary>
        /// Gets the bits per component.
        /// </summary>
        /// <param name="pixelFormat">The pixel format.</param>
        /// <returns></returns>
        private int GetBitsPerComponent(PixelFormat pixelFormat)
        {
            // Maps a pixel format to a per-component depth. 1 bpp indexed and 16 bpp grayscale
            // give 1, and the 48 and 64 bpp formats give 16. Every other format, listed or not,
            // gives 8; for example, Format24bppRgb gives 8 because each of its three components
            // takes one byte.
            switch (pixelFormat)
            {
                case PixelFormat.Format1bppIndexed:
                case PixelFormat.Format16bppGrayScale:
                    return 1;
                case PixelFormat.Format8bppIndexed:
                case PixelFormat.Format16bppRgb555:
                case PixelFormat.Format16bppRgb565:
                case PixelFormat.Format16bppArgb1555:
                case PixelFormat.Format24bppRgb:
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppPArgb:
                    return 8;
                case PixelFormat.Format48bppRgb:
                case PixelFormat.Format64bppArgb:
                case PixelFormat.Format64bppPArgb:
                    return 16;
                default:
                    return 8;
            }
        }

        #endregion

        #region Encoding

        /// <summary>
        /// Writes the image data and collects the filters that apply to it.
        /// </summary>
        private void EncodeImage()
        {
            PdfArray filters = new PdfArray();
            // The branch is chosen by the encoded source format, not the pixel format; a Bitmap
            // built in memory reports MemoryBmp. Only the TIFF branch always writes raw samples
            // and so leaves filters empty.
            ImageFormat format = internalImage.RawFormat;

            if (format.Equals(ImageFormat.Jpeg))
            {
                EncodeImageData(filters);
            }
            else if (format.Equals(ImageFormat.Png))
            {
                // A PNG whose pixel format has alpha gets its alpha values split into a separate 8
                // bpp bitmap, which is set as an image mask before the colour data is written.
                if (Image.IsAlphaPixelFormat(internalImage.PixelFormat))
                {
                    Mask = new PdfImageMask(new PdfBitmap(ExtractAlphaChannel(internalImage)));
                }
                EncodeImageData(filters);
            }
            else if (format.Equals(ImageFormat.Tiff))
            {
                // The frame must be selected before reading pixels, because LockBits in
                // WriteRawImageData reads whichever frame is active.
                internalImage.SelectActiveFrame(frameDimension, activeFrame);
                WriteRawImageData();
            }
            else if (format.Equals(ImageFormat.Bmp))
            {
                EncodeImageData(filters);
            }
            else if (format.Equals(ImageFormat.Gif))
            {
                // For GIF the frame is selected before the alpha test, so the pixel format checked
                // is that of the active frame.
                internalImage.SelectActiveFrame(frameDimension, activeFrame);
                if (Image.IsAlphaPixelFormat(internalImage.PixelFormat))
                {
                    Mask = new PdfImageMask(new PdfBitmap(ExtractAlphaChannel(internalImage)));
                }
                EncodeImageData(filters);
            }
            else if (format.Equals(ImageFormat.MemoryBmp))
            {
                EncodeImageData(filters);
            }
            else
            {
                EncodeImageData(filters);
            }

            // A filter array reaches the stream only when JPEG data was written; raw samples get
            // none.
            if (filters.Count > 0)
            {
                Stream.SetProperty(PdfNamedAction.DecryptString("", 15), filters);
            }
        }

        /// <summary>
        /// Writes the image either as raw samples or as JPEG data.
        /// </summary>
        /// <param name="filters">The filters of the image stream.</param>
        private void EncodeImageData(PdfArray filters)
        {
            // Only a mask bitmap can take the raw path, and only when its horizontal resolution is
            // at most 96 dpi or its pixel format name contains the given text. Every other image
            // is JPEG-encoded and its filter name recorded.
            if (isMask)
            {
                if (internalImage != null)
                {
                    if (internalImage.HorizontalResolution <= 96f
                        || internalImage.PixelFormat.ToString().IndexOf(PdfNamedAction.DecryptString("", 14)) >= 0)
                    {
                        WriteRawImageData();
                        return;
                    }
                }
            }

            EncodeAsJpeg();
            filters.Add(new PdfName(PdfNamedAction.DecryptString("", 14)));
        }

        /// <summary>
        /// Writes the image as JPEG data.
        /// </summary>
        private void EncodeAsJpeg()
        {
            // Writes straight into the PDF stream's buffer, so the JPEG bytes become the stream
            // content.
            MemoryStream ms = Stream.GetBuffer();

            if (cmykStream == null)
            {
                internalImage.Save(ms, ImageFormat.Jpeg);

                // Reads the component count back from the JPEG that GDI+ just produced, keeping
                // colorSpace unchanged if the header cannot be read.
                colorSpace = GetJpegColorSpace(ms);
            }
            else
            {
                // CMYK images keep their original encoded data
                byte[] buffer = new byte[cmykStream.Length];
                // Rewound because the stream was positioned during the constructor's save; a
                // MemoryStream returns all requested bytes in one Read.
                cmykStream.Position = 0;
                cmykStream.Read(buffer, 0, buffer.Length);

                Stream.SetBuffer(new MemoryStream(buffer));
                // Disposed once its bytes are copied, so only this first copy can read it.
                cmykStream.Dispose();
            }
            // JPEG samples are 8-bit, whatever depth the pixel format suggested.
            bitsPerComponent = 8;
        }

        /// <summary>
        /// Writes the uncompressed samples of the image.
        /// </summary>
        private void WriteRawImageData()
        {
            Bitmap bitmap = internalImage as Bitmap;
            int width = internalImage.Width;
            int height = internalImage.Height;
            // Locks the bitmap in its own pixel format, so the bytes follow GDI+ memory layout:
            // blue, green, red (then alpha) order for 24 and 32 bpp.
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, internalImage.PixelFormat);
            int bitsPerPixel = Image.GetPixelFormatSize(bitmap.PixelFormat);
            int bytesPerPixel = bitsPerPixel / 8;
            int bytesPerLine = bytesPerPixel * width;

            // Below 8 bpp the integer division gives 0 bytes per pixel, so the line length is
            // computed from bits and rounded up. Width 10 at 1 bpp is 10 bits: 1 full byte plus 1
            // for the 2 leftover bits, giving 2. Width 5 at 4 bpp is 20 bits: 2 bytes plus 1,
            // giving 3.
            if (bytesPerPixel == 0)
            {
                // Less than a byte per pixel: round each line up to whole bytes
                bytesPerLine = width * bitsPerPixel / 8;
                if (width * bitsPerPixel % 8 != 0)
                {
                    bytesPerLine += 1;
                }
            }
            else if (bytesPerPixel == 1)
            {
                // One byte per pixel means one byte per column, the same value bytesPerPixel times
                // width already gave.
                bytesPerLine = bitmap.Width;
            }

            // Alloc line buffer
            byte[] line = new byte[bytesPerLine];
            byte[] rasterized = null;

            MemoryStream ms = new MemoryStream();

            // Each row is copied without its stride padding, so ms holds tightly packed rows,
            // while scan0 moves by the full stride to reach the next row.
            IntPtr scan0 = data.Scan0;
            int numberoflines = height;
            int stride = data.Stride;
            for (int i = 0; i < numberoflines; i++)
            {
                // Copy from scan lines to line buffer
                Marshal.Copy(scan0, line, 0, line.Length);

                // Increment scan0 to next scan line
                if (IntPtr.Size == 4)
                {
                    // The address is rebuilt through an integer of the process's pointer size, so
                    // it is not truncated in a 64-bit process.
                    scan0 = new IntPtr(stride + scan0.ToInt32());
                }
                else
                {
                    scan0 = new IntPtr(stride + scan0.ToInt64());
                }

                ms.Write(line, 0, line.Length);
            }

            // The packed rows are turned into PDF sample order, and the colour space is chosen by
            // bytes per pixel.
            switch (bytesPerPixel)
            {
                case 0:
                    {
                        colorSpace = PdfColorSpace.GrayScale;
                        rasterized = ms.GetBuffer();
                        // Sub-byte samples of a normal image go through PixelProcessor; a mask
                        // keeps its bits as they are.
                        if (!isMask)
                        {
                            PixelProcessor processor = new PixelProcessor();
                            rasterized = processor.Process(rasterized, width, height);
                        }
                        break;
                    }
                case 1:
                    {
                        // 8 bpp samples are palette indexes; SetColorSpaceEntries builds the
                        // matching palette.
                        colorSpace = PdfColorSpace.Indexed;
                        rasterized = ms.GetBuffer();
                        break;
                    }
                case 2:
                    {
                        colorSpace = PdfColorSpace.RGB;
                        rasterized = ms.GetBuffer();
                        break;
                    }
                case 3:
                    {
                        colorSpace = PdfColorSpace.RGB;
                        rasterized = ms.GetBuffer();

                        // Swap BGR to RGB
                        byte temp = 0;
                        int length = (int)ms.Length;
                        // Swaps the first and third byte of every 3-byte pixel, so stored B, G, R
                        // becomes R, G, B with green staying in the middle. Because rows were
                        // packed without padding, stepping by 3 stays aligned across row ends.
                        for (int rgbBlue = 0; rgbBlue < length; rgbBlue += 3)
                        {
                            temp = rasterized[rgbBlue + 2];
                            rasterized[rgbBlue + 2] = rasterized[rgbBlue];
                            rasterized[rgbBlue] = temp;
                        }
                        break;
                    }
                case 4:
                    {
                        colorSpace = PdfColorSpace.RGB;
                        // 32 bpp pixels are repacked to 3 bytes and the fourth byte is dropped. A
                        // 2 by 1 image has a total of 8 source bytes and gives 6 output bytes,
                        // with B, G, R, A becoming R, G, B.
                        rasterized = new byte[width * height * 3];
                        int total = width * height * 4;
                        byte[] bgra = ms.GetBuffer();

                        int i3 = 0; // i3 is the way for RGB (3 bytes per pixel)  
                        int i4 = 0; // i4 is the way for BGRA (4 bytes per pixel)  
                        while (i4 < total)
                        {
                            rasterized[i3 + 2] = bgra[i4];
                            rasterized[i3 + 1] = bgra[i4 + 1];
                            rasterized[i3] = bgra[i4 + 2];
                            i3 += 3;
                            i4 += 4;
                        }
                        break;
                    }
            }

            // Appends the samples to the PDF stream's buffer, the same buffer EncodeAsJpeg writes
            // to.
            MemoryStream imageData = Stream.GetBuffer();
            imageData.Write(rasterized, 0, rasterized.Length);

            // Unlock all
            bitmap.UnlockBits(data);
            ms.Close();
        }

        /// <summary>
        /// Retrives ColorSpace from the sampleStream.
        /// </summary>
        /// <param name="sampleStream">The sample stream.</param>
        /// <returns></returns>
        private PdfColorSpace GetJpegColorSpace(System.IO.MemoryStream sampleStream)
        {
            int offset = 0;
            int markerLength = 2;
            // Walks the JPEG segment headers in the buffer; markers are read as 16-bit values
            // through BitConverter and compared against constants in that byte order.
            byte[] stream = sampleStream.GetBuffer();

            ushort marker = BitConverter.ToUInt16(stream, offset);
            // Data that does not begin with the start marker, or whose second marker is not an
            // application segment, keeps the current colorSpace.
            if (marker != JpegStartMarker)
            {
                return colorSpace;
            }

            offset += markerLength;
            ushort applicationMarker = BitConverter.ToUInt16(stream, offset);
            applicationMarker &= 61695;
            if (applicationMarker != JpegApplicationMarker)
            {
                return colorSpace;
            }

            while (true)
            {
                // Each step skips the 2 marker bytes and then the segment size from its length
                // field, landing on the next marker.
                offset += markerLength;
                int count = BitConverter.ToUInt16(stream, offset);
                // JPEG segment lengths are big-endian, but BitConverter reads them little-endian
                // on little-endian platforms, so the two bytes are swapped: stored 0x00 0x10 is
                // read as 4096 and becomes 16.
                count = (count >> 8) | ((count << 8) & 65535);
                offset += count;
                marker = BitConverter.ToUInt16(stream, offset);

                if (marker == JpegStartOfScanMarker)
                {
                    // Skips the marker and the 2-byte length so offset lands on the start-of-scan
                    // component count: 1 means gray, 3 RGB, 4 CMYK.
                    offset += markerLength + 2;
                    switch (stream[offset])
                    {
                        case 1:
                            return PdfColorSpace.GrayScale;
                        case 3:
                            return PdfColorSpace.RGB;
                        case 4:
                            return PdfColorSpace.CMYK;
                    }
                }
                else if (marker == JpegEndMarker)
                {
                    // Reaching the end marker without a usable scan header keeps the current
                    // colorSpace.
                    return colorSpace;
                }
            }
        }
        #endregion

        #region Alpha Channel

        /// <summary>
        /// Extracts the alpha channel of a 32 bpp image into an 8 bpp image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns></returns>
        internal static Image ExtractAlphaChannel(Image image)
        {
            // Reads byte 3 of each 4-byte source pixel, which is the alpha byte in GDI+ 32 bpp
            // layout, and writes it as one byte per destination pixel.
            Bitmap source = image as Bitmap;
            int width = image.Width;
            int height = image.Height;
            Bitmap alpha = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            BitmapData sourceData = source.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, image.PixelFormat);
            BitmapData alphaData = alpha.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, alpha.PixelFormat);
            IntPtr alphaScan0 = alphaData.Scan0;
            IntPtr sourceScan0 = sourceData.Scan0;
            int alphaOffset = 0;
            int alphaStride = alphaData.Stride;
            int sourceStride = sourceData.Stride;
            // Bytes at the end of each destination row beyond the image width; for width 5 and a
            // stride of 8, 3 bytes are skipped per row.
            int padding = alphaStride - alpha.Width;
            int sourceOffset = 0;

            for (int y = 0; y < height; y++)
            {
                int lineLength = width * 4;
                for (int x = 0; x < lineLength; x += 4)
                {
                    byte value = Marshal.ReadByte(sourceScan0, sourceOffset + x + 3);
                    // Zero alpha is not written, leaving the destination byte as the new bitmap
                    // allocated it.
                    if (value != 0)
                    {
                        Marshal.WriteByte(alphaScan0, alphaOffset, value);
                    }
                    alphaOffset++;
                }
                if (alphaStride != width)
                {
                    alphaOffset += padding;
                }
                // The source row start advances by its own stride, independent of the destination
                // padding.
                sourceOffset += sourceStride;
            }

            alpha.UnlockBits(alphaData);
            source.UnlockBits(sourceData);
            return alpha;
        }

        /// <summary>
        /// Copies the alpha value of each pixel into an 8 bpp image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns></returns>
        internal static Image CopyAlphaPerPixel(Image image)
        {
            // Does the same job as ExtractAlphaChannel but reads each pixel through GetPixel, so
            // it does not depend on the source byte layout and never locks the source, at the cost
            // of one call per pixel.
            Bitmap source = image as Bitmap;
            int width = image.Width;
            int height = image.Height;
            Bitmap alpha = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            BitmapData alphaData = alpha.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, alpha.PixelFormat);
            IntPtr alphaScan0 = alphaData.Scan0;
            int alphaOffset = 0;
            int alphaStride = alphaData.Stride;
            int padding = alphaStride - alpha.Width;

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color color = source.GetPixel(x, y);
                    byte value = color.A;
                    if (value != 0)
                    {
                        Marshal.WriteByte(alphaScan0, alphaOffset, value);
                    }
                    alphaOffset++;
                }
                if (alphaStride != width)
                {
                    alphaOffset += padding;
                }
            }

            alpha.UnlockBits(alphaData);
            return alpha;
        }
        #endregion

        #region Masked Image

        /// <summary>
        /// Creates the ImageMask.
        /// </summary>
        private void SetMask()
        {
            // Without a mask the stream gets no mask entry.
            if (currentMask == null)
            {
                return;
            }

            if (currentMask is PdfColorMask)
            {
                // A colour mask becomes a six-number array: start red, green and blue, then end
                // red, green and blue, each as a 0-255 byte.
                PdfArray array = new PdfArray();
                PdfColorMask colorMask = currentMask as PdfColorMask;
                PdfRGBColor start = colorMask.StartColor;
                PdfRGBColor end = colorMask.EndColor;
                array.Add(new PdfNumber(start.RedByte));
                array.Add(new PdfNumber(start.GreenByte));
                array.Add(new PdfNumber(start.BlueByte));
                array.Add(new PdfNumber(end.RedByte));
                array.Add(new PdfNumber(end.GreenByte));
                array.Add(new PdfNumber(end.BlueByte));
                Stream.SetProperty(PdfNamedAction.DecryptString("", 15), array);
                return;
            }

            PdfImageMask mask = currentMask as PdfImageMask;
            PdfBitmap maskimg = mask.Mask;
            // Set before Save so the mask bitmap can take EncodeImageData's raw path and keeps its
            // sub-byte samples out of PixelProcessor.
            maskimg.isMask = true;

            if (!mask.SoftMask)
            {
                // The mask is saved before its entries are set, because Save installs a fresh
                // stream on it and earlier entries would be lost. Its own frame tracking makes a
                // second SetMask reuse the mask data already encoded.
                maskimg.Save();
                maskimg.Stream.SetProperty(PdfNamedAction.DecryptString("", 15), new PdfBoolean(true));
                Stream.SetProperty(PdfNamedAction.DecryptString("", 15), new PdfReferenceHolder(maskimg));
            }
            else
            {
                maskimg.Save();
                // A soft mask gets a name entry and an array of three zeros on its own stream, and
                // is then referenced from this image's stream like a hard mask.
                maskimg.Stream.SetProperty(PdfNamedAction.DecryptString("", 15), new PdfName(PdfNamedAction.DecryptString("", 15)));
                maskimg.Stream.SetProperty(PdfNamedAction.DecryptString("", 15), new PdfArray(new int[3]));
                Stream.SetProperty(PdfNamedAction.DecryptString("", 15), new PdfReferenceHolder(maskimg));
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Sets the color space, size and bits per component entries.
        /// </summary>
        private void SetImageProperties()
        {
            PdfStream stream = Stream;
            // The name read here is written back unchanged below; when the entry exists, Check
            // becomes 1, which makes SetDecodeParameters add its decode dictionary.
            PdfName firstEntry = stream.GetName(PdfNamedAction.DecryptString("", 11));

            if (stream.ContainsKey(PdfNamedAction.DecryptString("", 11)))
            {
                Check = 1;
            }

            stream.SetProperty(PdfNamedAction.DecryptString("", 11), firstEntry);
            PdfName secondEntry = stream.GetName(PdfNamedAction.DecryptString("", 11));
            stream.SetProperty(PdfNamedAction.DecryptString("", 11), secondEntry);

            // Set width & height
            stream.SetProperty(PdfNamedAction.DecryptString("", 11), new PdfNumber(internalImage.Width));
            stream.SetProperty(PdfNamedAction.DecryptString("", 11), new PdfNumber(internalImage.Height));

            // Set bits per component
            stream.SetProperty(PdfNamedAction.DecryptString("", 11), new PdfNumber(bitsPerComponent));
        }

        /// <summary>
        /// initializes stream data
        /// </summary>
        private void SetColorSpaceEntries()
        {
            PdfStream stream = Stream;
            // Runs after EncodeImage, which gives colorSpace its final value from the raw-sample
            // case or the JPEG header.
            switch (colorSpace)
            {
                case PdfColorSpace.CMYK:
                {
                    // Each colour space gets an array with one number pair per component, followed
                    // by a name entry that is read from the stream and written back. CMYK gets
                    // four 1,0 pairs, gray one 0,1 pair and RGB three 0,1 pairs.
                    stream.SetProperty(PdfNamedAction.DecryptString("", 6), new PdfArray(new float[] {1, 0, 1, 0, 1, 0, 1, 0}));
                    stream.SetProperty(PdfNamedAction.DecryptString("", 6), stream.GetName(PdfNamedAction.DecryptString("", 6)));
                    break;
                }
                case PdfColorSpace.GrayScale:
                {
                    stream.SetProperty(PdfNamedAction.DecryptString("", 6), new PdfArray(new float[] {0, 1}));
                    stream.SetProperty(PdfNamedAction.DecryptString("", 6), stream.GetName(PdfNamedAction.DecryptString("", 6)));
                    break;
                }
                case PdfColorSpace.Indexed:
                {
                    PdfStream palette = new PdfStream();
                    // The palette is flattened to R, G, B bytes per entry: 256 entries give 768
                    // bytes and a highest index of 255, while an empty palette gives 0 bytes and
                    // -1.
                    Color[] entries = internalImage.Palette.Entries;
                    int paletteCount = entries.Length;
                    byte[] bPalette = new byte[paletteCount*3];
                    for (int i = 0; i < paletteCount; i++)
                    {
                        int j = i*3;
                        bPalette[j] = entries[i].R;
                        bPalette[j + 1] = entries[i].G;
                        bPalette[j + 2] = entries[i].B;
                    }
                    palette.SetBytes(bPalette);
                    // The indexed entry is an array of two names, the highest palette index and a
                    // reference to the palette stream.
                    PdfArray arr = new PdfArray();
                    arr.Add(new PdfName(PdfNamedAction.DecryptString("", 6)));
                    arr.Add(new PdfName(PdfNamedAction.DecryptString("", 6)));
                    arr.Add(new PdfNumber(paletteCount - 1));
                    arr.Add(new PdfReferenceHolder(palette));
                    stream.SetProperty(PdfNamedAction.DecryptString("", 6), arr);
                    break;
                }
                case PdfColorSpace.RGB:
                // Any colour space not handled above is written as RGB.
                default:
                {
                    stream.SetProperty(PdfNamedAction.DecryptString("", 6), new PdfArray(new float[] {0, 1, 0, 1, 0, 1}));
                    stream.SetProperty(PdfNamedAction.DecryptString("", 6), stream.GetName(PdfNamedAction.DecryptString("", 6)));
                    break;
                }
            }
        }

        /// <summary>
        /// Sets the decode parameters of bilevel images.
        /// </summary>
        private void SetDecodeParameters()
        {
            PdfStream tempStream;
            // A 1-bit TIFF, or a stream flagged through Check, gets a name entry and a decode
            // dictionary holding -1, the Width and Height properties, and true. Both blocks set
            // the same entries, so when both apply the second simply rewrites them.
            if (bitsPerComponent == 1 && internalImage.RawFormat.Equals(ImageFormat.Tiff))
            {
                tempStream = Stream;
                tempStream.SetProperty(PdfNamedAction.DecryptString("", 13), new PdfName(PdfNamedAction.DecryptString("", 13)));
                PdfDictionaryObject decodePar = new PdfDictionaryObject();
                decodePar.SetProperty(PdfNamedAction.DecryptString("", 13), new PdfNumber(-1));
                decodePar.SetProperty(PdfNamedAction.DecryptString("", 13), new PdfNumber(Width));
                decodePar.SetProperty(PdfNamedAction.DecryptString("", 13), new PdfNumber(Height));
                decodePar.SetProperty(PdfNamedAction.DecryptString("", 13), new PdfBoolean(true));

                tempStream.SetProperty(PdfNamedAction.DecryptString("", 13), decodePar);
                tempStream.SetEmpty(false);
            }

            if (Check == 1)
            {
                tempStream = Stream;
                tempStream.SetProperty(PdfNamedAction.DecryptString("", 13), new PdfName(PdfNamedAction.DecryptString("", 13)));
                PdfDictionaryObject decodePar = new PdfDictionaryObject();
                decodePar.SetProperty(PdfNamedAction.DecryptString("", 13), new PdfNumber(-1));
                decodePar.SetProperty(PdfNamedAction.DecryptString("", 13), new PdfNumber(Width));
                decodePar.SetProperty(PdfNamedAction.DecryptString("", 13), new PdfNumber(Height));
                decodePar.SetProperty(PdfNamedAction.DecryptString("", 13), new PdfBoolean(true));

                tempStream.SetProperty(PdfNamedAction.DecryptString("", 13), decodePar);
                tempStream.SetEmpty(false);
            }
        }       
        
        /// <summary>
        /// Checks whether the frame was saved already and records it otherwise.
        /// </summary>
        /// <param name="frame">The frame.</param>
        /// <returns></returns>
        private bool IsFrameProcessed(int frame)
        {
            // Previously processed
            int count = FrameCount;
            // First pass: a frame index found in any slot has already been saved.
            for (int i = 0; i < count; i++)
            {
                if (processedFrames[i] == frame)
                    return true;
            }

            // New frame
            for (int i = 0; i < count; i++)
            {
                // The second pass records the frame in the first free slot. ActiveFrame limits
                // indexes to FrameCount values, and there is one slot per frame, so a free slot
                // exists for every new frame.
                if (processedFrames[i] == -1)
                {
                    processedFrames[i] = frame;
                    break;
                }
            }
            // False means the caller must encode the frame now, although it is already marked as
            // saved.
            return false;
        }
        #endregion
        #endregion
    }
}
