/*
 * Wraps JPEG 2000 data so that it can be written as a PDF image object. The constructor gives the
 * source bytes to the PDF stream writer, then Decode reads header fields from the same source
 * stream and closes it. Decode accepts two layouts, chosen by the first 4-byte word: the value 12
 * leads to a box-by-box walk, and one other value leads to a fixed-offset header. Save later
 * writes the image dictionary from the decoded fields and then drops the parsed data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using System.Security.Cryptography;
using System.Drawing.Imaging;
using LanvoDex.Utilities;
using LanvoDex.General;
using LanvoDex.IO;

namespace LanvoDex.Graphics
{
    internal sealed class PdfJpegImage : PdfImage
    {
        /// <summary>
        /// Source stream, valid only during construction, because Decode closes it and sets it to
        /// null.
        /// </summary>
        private Stream m_data;
        private int m_boxLength;
        private int m_boxType;
        private byte[] m_image;
        /// <summary>
        /// Stays -1 unless the fixed-offset layout is decoded, and Save writes the colour space
        /// only when this is positive.
        /// </summary>
        private int m_colorComponents;
        private int m_width;
        private int m_height;
        private int m_components;
        private int m_bitsPerComponent;
        private bool m_isSaved;
        private bool m_isJp2File;
        private List<IntList> m_pLTE;

        public PdfJpegImage(string filepath)
            : this(File.ReadAllBytes(filepath))
        {

        }

        public PdfJpegImage(byte[] source)
            : this(new MemoryStream(source))
        {

        }


        public PdfJpegImage(Stream source)
        {
            m_colorComponents = -1;
            m_bitsPerComponent = 1;

            m_data = source;
            // The stream writer receives the bytes before Decode runs, so the PDF stream content
            // is the untouched source data.
            Stream = new PdfStreamWriter(ImageDecoder.GetBytes(source));
            Decode();


        }

        public override int Height
        {
            get
            {
                return m_height;

            }
        }

        public override int Width
        {
            get
            {
                return m_width;

            }
        }

        public override float VerticalResolution
        {
            get
            {
                // Resolution is never read from the file; both axes report fixed defaults.
                return PdfUnitConvertor.DefaultVerticalResolution;
            }
        }

        public override float HorizontalResolution
        {
            get
            {
                return PdfUnitConvertor.DefaultHorizontalResolution;
            }
        }

        internal override Image InternalImage
        {
            get
            {
                // No System.Drawing image is produced for this type.
                return null;
            }
        }

        /// <summary>
        /// Reads the given number of bytes as a big-endian integer, shifting each byte by 8 bits
        /// times its remaining position. For example, the bytes 00 00 00 0C give 12.
        /// </summary>
        private int ReadWord(int bytesNumber)
        {
            int result = 0;
            int shiftCounter = bytesNumber - 1;
            for (int i = 0; i < bytesNumber; ++i)
            {
                result += m_data.ReadByte() << (shiftCounter << 3);
                shiftCounter--;

            }
            return result;
        }

        /// <summary>
        /// Reads a box header made of a 4-byte length and a 4-byte type. A length of 1 means an
        /// 8-byte length follows, whose high four bytes must be zero and whose low four bytes
        /// become the length. A length of 0 is rejected in both cases.
        /// </summary>
        private void ReadRowBlock()
        {
            m_boxLength = ReadWord(4);
            m_boxType = ReadWord(4);
            if (m_boxLength == 1)
            {
                if (ReadWord(4) != 0)
                {
                    throw new IOException(Constants.ErrorMessage);
                }
                m_boxLength = ReadWord(4);
                if (m_boxLength == 0)
                {
                    throw new ArgumentException(Constants.ErrorMessage);
                }
            }
            else if (m_boxLength == 0)
            {
                throw new IOException(Constants.ErrorMessage);
            }
        }

        private void Decode()
        {
            const int errorNumber = 16;
            try
            {
                m_boxLength = ReadWord(4);
                // A leading length of 12 selects the box walk. Each following check compares the
                // box type against a fixed constant and aborts on any mismatch.
                if (m_boxLength == 12)
                {
                    m_isJp2File = true;
                    m_boxType = ReadWord(4);
                    if (1783636000 != m_boxType)
                    {
                        throw new IOException(Constants.ErrorMessage);
                    }
                    if (218793738 != ReadWord(4))
                    {
                        throw new IOException(Constants.ErrorMessage);
                    }
                    ReadRowBlock();
                    if (1718909296 != m_boxType)
                    {
                        throw new IOException(Constants.ErrorMessage);
                    }
                    // Box lengths include the 8-byte header, so skipping length minus 8 moves to
                    // the next box.
                    StreamHelper.Skip(m_data, m_boxLength - 8);
                    ReadRowBlock();
                    // Boxes are skipped until the expected container type appears. One other type
                    // found first aborts the decode.
                    while (1785737832 != m_boxType)
                    {
                        if (1785737827 == m_boxType)
                        {
                            throw new IOException(Constants.ErrorMessage);
                        }
                        StreamHelper.Skip(m_data, m_boxLength - 8);
                        ReadRowBlock();
                    }
                    ReadRowBlock();
                    if (1768449138 != m_boxType)
                    {
                        throw new IOException(Constants.ErrorMessage);
                    }
                    // Height comes before width in this header, and both are read as 4-byte words.
                    m_height = ReadWord(4);
                    m_width = ReadWord(4);
                    m_components = ReadWord(2);
                    m_bitsPerComponent = -1;
                    m_bitsPerComponent = ReadWord(1);
                    StreamHelper.Skip(m_data, 3);
                    ReadRowBlock();
                    // One box type supplies raw bytes, which are checked against the remaining
                    // stream length before being allocated and read. Otherwise, each consecutive
                    // box of a second type becomes one palette row.
                    if (1651532643 == m_boxType)
                    {
                        CheckBoxDataLength(m_boxLength - 8);
                        m_image = new byte[m_boxLength - 8];
                        m_data.Read(m_image, 0, m_boxLength - 8);
                    }
                    else
                    {
                        while (1668246642 == m_boxType)
                        {
                            if (m_pLTE == null)
                            {
                                m_pLTE = new List<IntList>();
                            }
                            m_pLTE.Add(ReadPaletteRow());
                            try
                            {
                                ReadRowBlock();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                else if (-11534511 == m_boxLength)
                {
                    StreamHelper.Skip(m_data, 4);
                    int num = ReadWord(4);
                    int num2 = ReadWord(4);
                    int num3 = ReadWord(4);
                    int num4 = ReadWord(4);
                    StreamHelper.Skip(m_data, errorNumber);
                    m_colorComponents = ReadWord(2);
                    // Only this layout sets the colour component count, and it fixes bits per
                    // component at 8.
                    m_bitsPerComponent = 8;
                    m_height = num2 - num4;
                    m_width = num - num3;
                }
                else
                {
                    throw new IOException(Constants.ErrorMessage);
                }
            }
            finally
            {
                // The source stream is closed and cleared even when decoding throws, and any error
                // from Close is ignored.
                if (m_data != null)
                {
                    try
                    {
                        m_data.Close();
                    }
                    catch
                    {
                    }
                    m_data = null;
                }
            }
        }

        private IntList ReadPaletteRow()
        {
            // Starts at 8 to count the box header, and is then increased by each field read, so
            // that the leftover payload size can be found.
            int n = 8;
            IntList Result = new IntList();
            for (int len = 0; len < 3; len++)
            {
                Result.Add(ReadWord(1));
                n++;
            }
            // When the first byte read equals 1, a 4-byte word follows; otherwise 0 is stored in
            // the fourth slot. For example, a box length of 20 with a first byte of 1 gives n = 15
            // and a 5-byte payload.
            int? num = Result.ReadWordByte();
            if (num == 1)
            {
                Result.Add(ReadWord(4));
                n += 4;
            }
            else
            {
                Result.Add(0);
            }
            // The leftover bytes of the box are stored as the row's form data, after the same
            // length check used for image data.
            if (m_boxLength - n > 0)
            {
                CheckBoxDataLength(m_boxLength - n);
                byte[] buffer = new byte[m_boxLength - n];
                m_data.Read(buffer, 0, m_boxLength - n);
                Result.Set(buffer);
            }
            return Result;
        }

        private void CheckBoxDataLength(int length)
        {
            // Negative lengths are always rejected. Lengths beyond the remaining bytes are
            // rejected only when the stream can seek, because Length and Position are read only in
            // that case.
            if (length < 0 || (m_data.CanSeek && length > m_data.Length - m_data.Position))
            {
                throw new IOException(Constants.ErrorMessage);
            }
        }

        private int GetComponentCount()
        {
            return m_components;
        }

        private byte[] GetImage()
        {
            return m_image;
        }

        private List<IntList> GetPaletteImg()
        {
            return m_pLTE;
        }

        private bool IsJp2File()
        {
            return m_isJp2File;
        }

        /// <summary>
        /// Called at the end of Save, so the decoded image bytes and palette rows are gone after
        /// the first save.
        /// </summary>
        private void ReleaseResources()
        {
            if (m_data != null)
            {
                m_data.Dispose();
                m_data = null;
            }
            if (m_image != null)
            {
                m_image = null;
            }
            if (m_pLTE != null)
            {
                m_pLTE.Clear();
                m_pLTE = null;
            }
        }

        internal override void Save()
        {
            // Later calls do nothing, so the dictionary entries are written once.
            if (m_isSaved)
            {
                return;
            }
            Stream.Write4Bytes(Constants.Type,
                                   new PdfName(Constants.XObject));
            Stream.Write4Bytes(Constants.Subtype,
                                   new PdfName(Constants.ImageB));
            Stream.Write4Bytes(Constants.Width,
                                   new PdfNumber(Width));
            Stream.Write4Bytes(Constants.Height,
                                   new PdfNumber(Height));
            Stream.Write4Bytes(Constants.Filter,
                                   new PdfName(Constants.JPXDecode));
            // ColorSpace and BitsPerComponent are written only when the component count is
            // positive. A count of 1 maps to gray, 3 maps to RGB, and any other positive count,
            // such as 2 or 4, maps to CMYK.
            if (m_colorComponents > 0)
            {
                switch (m_colorComponents)
                {
                    case 1:
                        Stream.Write4Bytes(Constants.ColorSpace,
                                               new PdfName(Constants.DeviceGray));
                        break;
                    case 3:
                        Stream.Write4Bytes(Constants.ColorSpace,
                                               new PdfName(Constants.DeviceRGB));
                        break;
                    default:
                        Stream.Write4Bytes(Constants.ColorSpace,
                                               new PdfName(Constants.DeviceCMYK));
                        break;
                }
                Stream.Write4Bytes(Constants.BitsPerComponent,
                                       new PdfNumber(m_bitsPerComponent));
            }
            m_isSaved = true;
            // The stream is marked as not compressed, and the JPXDecode filter written above is
            // the only filter entry.
            Stream.SetCompressed(false);
            ReleaseResources();
        }

        internal override void Save(int objectID)
        {
            // The object ID is ignored.
            Save();
        }

        /// <summary>
        /// Nullable integer list whose accessors return slots 0 to 3, or null when the list is too
        /// short; ReadPaletteRow fills all four slots. A separate byte array holds the leftover
        /// payload of a palette box.
        /// </summary>
        internal class IntList : List<int?>
        {
            private byte[] m_formData;

            public int? ReadWordByte()
            {
                if (Count > 0)
                {
                    return this[0];
                }
                return null;
            }
            public int? ReadByte()
            {
                if (Count > 1)
                {
                    return this[1];
                }
                return null;
            }
            public int? MaybeTransByte()
            {
                if (Count > 2)
                {
                    return this[2];
                }
                return null;
            }
            public int? ReadWordType()
            {
                if (Count > 3)
                {
                    return this[3];
                }
                return null;
            }
            public byte[] GetFormData()
            {
                return m_formData;
            }
            internal void Set(byte[] value)
            {
                m_formData = value;
            }
        }
    }
}
