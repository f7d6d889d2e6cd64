/*
 * Parses the header of an image stream to get its width, height, bits per component and colour
 * data, then writes that data as entries of a PDF image stream. The constructors turn a path or
 * bytes into a stream, wrap the image in a PdfStreamWriter and call InitBufferImage.
 * InitBufferImage reads big-endian integers through Read and walks boxes through ReadBoxHeader;
 * both share the current box through boxLength and boxType. Two layouts are accepted: one that
 * opens with a 12-byte signature box and one that opens with the CodestreamStart value. Any other
 * opening throws. Save writes the entries once, then drops the parsed data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;

namespace LanvoDex.Graphics
{   
    internal sealed class PdfDctImage : PdfImage
    {
        /// <summary>
        /// Length the first box must declare for the stream to be parsed as a sequence of boxes.
        /// </summary>
        private const int SignatureBoxLength = 12;
        private const int CodestreamStart = -11534511;
        private const int SignatureBox = 1783636000;
        private const int SignatureContent = 218793738;
        private const int FileTypeBox = 1718909296;
        private const int HeaderBox = 1785737832;
        private const int CodestreamBox = 1785737827;
        private const int ImageHeaderBox = 1768449138;
        private const int BitsPerComponentBox = 1651532643;
        private const int ColorSpecBox = 1668246642;

        /// <summary>
        /// Source stream for parsing only; InitBufferImage closes it and sets it to null in its
        /// finally block, whether or not parsing succeeds.
        /// </summary>
        private Stream ImageStr;
        /// <summary>
        /// Length and type of the box header read most recently. ReadBoxHeader overwrites them, and
        /// callers check them right after each call, so the order of calls matters.
        /// </summary>
        private int boxLength;
        private int boxType;
        private byte[] bitsPerComponentData;
        private List<ColorSpec> colorDatas;
        private bool isJp2;
        private int componentCount;
        /// <summary>
        /// Stays -1 unless the codestream branch reads it. Save writes the colour space and
        /// bits-per-component entries only when this is above zero.
        /// </summary>
        private int colorspace;
        private int width;
        private int height;
        private int bpc;
        private bool isSaved;

        /// <summary>
        /// No System.Drawing image is kept; size comes from the parsed header fields.
        /// </summary>
        internal override Image InternalImage
        {
            get
            {
                return null;
            }
        }
        public override int Width
        {
            get
            {
                return width;
            }
        }
        public override int Height
        {
            get
            {
                return height;
            }
        }
        /// <summary>
        /// Resolution comes from PdfUnitConvertor, not from the image data.
        /// </summary>
        public override float HorizontalResolution
        {
            get
            {
                return PdfUnitConvertor.HorizontalResolution;
            }
        }
        public override float VerticalResolution
        {
            get
            {
                return PdfUnitConvertor.VerticalResolution;
            }
        }

        public PdfDctImage(string FilePath)
            : this(File.ReadAllBytes(FilePath))
        {
        }
        public PdfDctImage(byte[] ImageBytes)
            : this(new MemoryStream(ImageBytes))
        {
        }
        public PdfDctImage(Stream ImageStream)
        {
            colorspace = -1;
            // Defaults that hold until a header overwrites them.
            bpc = 1;

            ImageStr = ImageStream;
            // The writer is created from the same stream before the header is parsed.
            Stream = new PdfStreamWriter(XImage.GetImage(ImageStream));
            InitBufferImage();
        }

        /// <summary>
        /// Despite the parameter name, nBits counts bytes, read big-endian: byte i is shifted left
        /// by (nBits-1-i)*8 bits. For example, bytes 00 00 00 0C give 12. With four bytes, a first
        /// byte of 0x80 or more wraps into the sign bit, so negative constants such as
        /// CodestreamStart can still match.
        /// </summary>
        private int Read(int nBits)
        {
            int value = 0;
            int rBits = nBits - 1;
            int i = 0;
            while (i <= rBits)
            {
                value += ImageStr.ReadByte() << ((nBits - 1 - i) << 3);
                i += 1;
            }
            return value;
        }
        /// <summary>
        /// A box header is a 4-byte length and then a 4-byte type. A length of 1 means an extended
        /// length follows: its upper four bytes must be zero, and the lower four become boxLength.
        /// A length of 0 is rejected.
        /// </summary>
        private void ReadBoxHeader()
        {
            string errorMessage = "Can not read image data.";
            boxLength = Read(4);
            boxType = Read(4);
            if (boxLength == 1)
            {
                if (Read(4) != 0)
                {
                    throw new IOException(errorMessage);
                }
                boxLength = Read(4);
                if (boxLength == 0)
                {
                    throw new ArgumentException(errorMessage);
                }
            }
            else if (boxLength == 0)
            {
                throw new IOException(errorMessage);
            }
        }
        private void InitBufferImage()
        {
            string errorMessage = "Can not read image data.";
            try
            {
                boxLength = Read(4);
                if (boxLength == SignatureBoxLength)
                {
                    isJp2 = true;
                    boxType = Read(4);
                    if (boxType != SignatureBox)
                    {
                        throw new IOException(errorMessage);
                    }
                    if (Read(4) != SignatureContent)
                    {
                        throw new IOException(errorMessage);
                    }
                    ReadBoxHeader();
                    if (boxType != FileTypeBox)
                    {
                        throw new IOException(errorMessage);
                    }
                    // boxLength includes the 8 header bytes already read, so only the rest of the
                    // box is skipped.
                    StreamHelper.Skip(ImageStr, boxLength - 8);
                    ReadBoxHeader();
                    // Skips any boxes between the file type box and HeaderBox. Meeting
                    // CodestreamBox first means no header box exists, so parsing fails.
                    while (boxType != HeaderBox)
                    {
                        if (boxType == CodestreamBox)
                        {
                            throw new IOException(errorMessage);
                        }
                        StreamHelper.Skip(ImageStr, boxLength - 8);
                        ReadBoxHeader();
                    }
                    // The first box inside the header box must be the image header.
                    ReadBoxHeader();
                    if (boxType != ImageHeaderBox)
                    {
                        throw new IOException(errorMessage);
                    }
                    // Image header fields in stream order: 4-byte height, 4-byte width, 2-byte
                    // component count, then 1-byte bits per component. The 3 skipped bytes are the
                    // rest of that box.
                    height = Read(4);
                    width = Read(4);
                    componentCount = Read(2);
                    bpc = Read(1);
                    StreamHelper.Skip(ImageStr, 3);
                    ReadBoxHeader();
                    if (boxType == BitsPerComponentBox)
                    {
                        bitsPerComponentData = ReadBoxData(boxLength - 8);
                    }
                    else if (boxType == ColorSpecBox)
                    {
                        // Collects consecutive colour specification boxes. The empty catch keeps a
                        // failed header read from stopping the constructor, and the loop goes on
                        // only while boxType still equals ColorSpecBox.
                        do
                        {
                            if (colorDatas == null)
                            {
                                colorDatas = new List<ColorSpec>();
                            }
                            colorDatas.Add(ReadColorSpec());
                            try
                            {
                                ReadBoxHeader();
                            }
                            catch (Exception)
                            {
                            }
                        }
                        while (boxType == ColorSpecBox);
                    }
                }
                else if (boxLength == CodestreamStart)
                {
                    // Reads four 4-byte values after skipping 4 bytes, then a 2-byte colour space
                    // after 16 more bytes. Size is a difference: right 640 and left 0 give a width
                    // of 640. Bits per component is fixed at 8 here.
                    StreamHelper.Skip(ImageStr, 4);
                    int right = Read(4);
                    int bottom = Read(4);
                    int left = Read(4);
                    int top = Read(4);
                    StreamHelper.Skip(ImageStr, 16);
                    colorspace = Read(2);
                    bpc = 8;
                    height = bottom - top;
                    width = right - left;
                }
                else
                {
                    throw new IOException(errorMessage);
                }
            }
            finally
            {
                // Runs on success and on error, so the stream is never left open after
                // construction. Errors from Close are ignored.
                if (ImageStr != null)
                {
                    try
                    {
                        ImageStr.Close();
                    }
                    catch
                    {
                    }
                    ImageStr = null;
                }
            }
        }
        /// <summary>
        /// dataLen starts at 8 for the box header and adds 1 for each of the three single-byte
        /// fields (method, precedence, approximation). Method 1 adds a 4-byte value. Any other
        /// method stores 0 instead, so GetColorSpace always has an entry. Any bytes left in the box
        /// become the profile. Example: boxLength 100 with method 2 gives dataLen 11 and an 89-byte
        /// profile.
        /// </summary>
        private ColorSpec ReadColorSpec()
        {
            int dataLen = 8;
            ColorSpec currentData = new ColorSpec();
            for (int i = 0; i < 3; i++)
            {
                currentData.Add(new int?(Read(1)));
                dataLen += 1;
            }
            int? data = currentData.GetMethod();
            if (data == 1)
            {
                currentData.Add(new int?(Read(4)));
                dataLen += 4;
            }
            else
            {
                currentData.Add(new int?(0));
            }
            if (boxLength - dataLen > 0)
            {
                byte[] colordata = ReadBoxData(boxLength - dataLen);
                currentData.SetProfile(colordata);
            }
            return currentData;
        }
        private byte[] ReadBoxData(int count)
        {
            // Rejects negative counts and, on seekable streams, counts larger than the bytes that
            // remain.
            if (count < 0 || (ImageStr.CanSeek && count > ImageStr.Length - ImageStr.Position))
            {
                throw new IOException("Can not read image data.");
            }
            // Non-seekable streams are read in 4096-byte chunks. If the stream ends early, the
            // returned array is shorter than count.
            if (!ImageStr.CanSeek)
            {
                MemoryStream buffer = new MemoryStream();
                byte[] chunk = new byte[4096];
                int remaining = count;
                while (remaining > 0)
                {
                    int n = ImageStr.Read(chunk, 0, Math.Min(chunk.Length, remaining));
                    if (n <= 0)
                    {
                        break;
                    }
                    buffer.Write(chunk, 0, n);
                    remaining -= n;
                }
                return buffer.ToArray();
            }
            byte[] data = new byte[count];
            ImageStr.Read(data, 0, count);
            return data;
        }

        private int ComponentCount
        {
            get
            {
                return componentCount;
            }
        }
        private byte[] BitsPerComponentData
        {
            get
            {
                return bitsPerComponentData;
            }
        }
        private List<ColorSpec> ColorSpecs
        {
            get
            {
                return colorDatas;
            }
        }
        private bool IsJp2
        {
            get
            {
                return isJp2;
            }
        }
        private void ReleaseResources()
        {
            if (ImageStr != null)
            {
                ImageStr.Dispose();
                ImageStr = null;
            }
            if (bitsPerComponentData != null)
            {
                bitsPerComponentData = null;
            }
            if (colorDatas != null)
            {
                colorDatas.Clear();
                colorDatas = null;
            }
        }

        internal override void Save()
        {
            int key = 18;
            // isSaved makes repeated calls do nothing. That matters because ReleaseResources has
            // already cleared the parsed data after the first call.
            if (isSaved)
            {
                return;
            }
            // Each entry name comes from PdfNamedAction.b with the same key. Width and Height are
            // written as numbers.
            Stream.Write(PdfNamedAction.b("", key), new PdfName(PdfNamedAction.b("", key)));
            Stream.Write(PdfNamedAction.b("", key), new PdfName(PdfNamedAction.b("", key)));
            Stream.Write(PdfNamedAction.b("", key), new PdfNumber(Width));
            Stream.Write(PdfNamedAction.b("", key), new PdfNumber(Height));
            Stream.Write(PdfNamedAction.b("", key), new PdfName(PdfNamedAction.b("", key)));
            if (colorspace > 0)
            {
                // Cases 2 and default share the same branch, so any colour space value other than
                // 1 or 3 is written the same way as 2.
                switch (colorspace)
                {
                    case 1:
                        Stream.Write(PdfNamedAction.b("", key), new PdfName(PdfNamedAction.b("", key)));
                        break;
                    case 3:
                        Stream.Write(PdfNamedAction.b("", key), new PdfName(PdfNamedAction.b("", key)));
                        break;
                    case 2:
                    default:
                        Stream.Write(PdfNamedAction.b("", key), new PdfName(PdfNamedAction.b("", key)));
                        break;
                }
                Stream.Write(PdfNamedAction.b("", key), new PdfNumber(bpc));
            }
            isSaved = true;
            Stream.SetCompressed(false);
            ReleaseResources();
        }
        /// <summary>
        /// The index is ignored; this behaves like Save().
        /// </summary>
        internal override void Save(int index)
        {
            Save();
        }

        /// <summary>
        /// Holds the colour specification fields by position: 0 method, 1 precedence, 2
        /// approximation, 3 colour space. Each getter returns null when the list is too short for
        /// its position.
        /// </summary>
        internal class ColorSpec : List<int?>
        {
            private byte[] profile;

            public int? GetMethod()
            {
                if (Count > 0)
                {
                    return this[0];
                }
                return null;
            }
            public int? GetPrecedence()
            {
                if (Count > 1)
                {
                    return this[1];
                }
                return null;
            }
            public int? GetApproximation()
            {
                if (Count > 2)
                {
                    return this[2];
                }
                return null;
            }
            public int? GetColorSpace()
            {
                if (Count > 3)
                {
                    return this[3];
                }
                return null;
            }
            public byte[] GetProfile()
            {
                return profile;
            }
            internal void SetProfile(byte[] data)
            {
                profile = data;
            }
        }
    }
}
