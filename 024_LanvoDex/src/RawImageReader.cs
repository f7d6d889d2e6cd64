/*
 * Reads just enough of a JP2 file or bare JPEG 2000 codestream to describe it as a PDF image
 * XObject. Each constructor funnels into the stream constructor, which wraps the stream for Stream
 * and then calls ReadHeader. ReadHeader fills the size and component fields and closes the source
 * stream whether parsing succeeds or not. Save later writes the image dictionary with the
 * JPXDecode filter, finishes the stream once and drops the parsed box data. No GDI+ bitmap is
 * produced for this image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using LanvoDex.Graphics;
using LanvoDex.General;
using LanvoDex.Exceptions;
using LanvoDex.General.Security;
using LanvoDex.Primitives;
using LanvoDex.Exporting;
using LanvoDex.Exporting.XPS.Schema;

internal sealed partial class RawImageReader : LanvoDex.Graphics.PdfImage
{
    internal override System.Drawing.Image GetBitmap()
    {
        return null;
    }

    /// <summary>
    /// Width is read from vcf and height from vcg, both filled by ReadHeader.
    /// </summary>
    public override int GetWidth()
    { 
         return  (int)vcf; 
    }

    public override int GetHeight()
    { 
        return  (int)vcg; 
    }

    /// <summary>
    /// Both resolutions are fixed PdfUnitConvertor values and are not read from the file.
    /// </summary>
    public override float  GetHorizontalResolution()
    {
        return PdfUnitConvertor.cmp;
    }

    public override float GetVerticalResolution()
    {
        return PdfUnitConvertor.cmq;
    }

    public RawImageReader(string path) : this(File.ReadAllBytes(path))
    {

    }

    public RawImageReader(byte[] data) : this(new MemoryStream(data))
    {

    }

    public RawImageReader(Stream stream) 
    {
        // vce starts at -1 so that Save writes no ColorSpace unless the codestream branch
        // overwrites it.
        vce = -1;
        vch = 1;
        vbx = stream;
        // Stream is built before ReadHeader runs, because ReadHeader closes vbx and sets it to
        // null.
        Stream = new PdfStreamReader(StreamUtils.ppu(stream));
        ReadHeader();
 
    }

    /// <summary>
    /// Assembles byteCount bytes big-endian, shifting each byte by eight times its distance from
    /// the last one, so 00 00 00 0C gives 12. Four bytes with the high bit set come out negative,
    /// which is why the codestream test compares against a negative constant.
    /// </summary>
    private int ReadInt(int byteCount)
    {
        int value = 0;
        for (int byteIndex = byteCount - 1; byteIndex >= 0; byteIndex--)
        {
            value += vbx.ReadByte() << (byteIndex << 3);
        }
        return value;
    }

    /// <summary>
    /// Reads a box length into vby and its type into vbz. vby counts the eight header bytes, which
    /// is why callers skip vby - 8. A length of 1 means a longer length follows: its upper four
    /// bytes must be zero and its lower four nonzero, so larger boxes are rejected. A length of 0
    /// is rejected as well.
    /// </summary>
    private void ReadBoxHeader()
    {
        vby = ReadInt(4);
        vbz = ReadInt(4);
        if (vby == 1)
        {
            if (ReadInt(4) != 0)
            {
                throw new IOException(ExceptionMessages.HeaderBlockLengthIsIncorrect);
            }
            vby = ReadInt(4);
            if (vby == 0)
            {
                throw new ArgumentException(ExceptionMessages.InvalidBMP);
            }
        }
        else if (vby == 0)
        {
            throw new IOException(ExceptionMessages.HeaderBlockLengthIsIncorrect);
        }
    }

    private void ReadHeader()
    {
        try
        {
            vby = ReadInt(4);
            // The signature box's type and its four content bytes must both match fixed values.
            // vcc records that this branch was taken.
            if (vby == 12)
            {
                // JP2 file: signature box first
                vcc = true;
                vbz = ReadInt(4);
                if (1783636000 != vbz)
                {
                    throw new IOException(ExceptionMessages.InvalidBMP);
                }
                if (218793738 != ReadInt(4))
                {
                    throw new IOException(ExceptionMessages.InvalidBMP);
                }
                ReadBoxHeader();
                // file type box
                if (1718909296 != vbz)
                {
                    throw new IOException(ExceptionMessages.InvalidBMP);
                }
                // The body of the file type box is skipped without being checked.
                StreamSkipper.alsm(vbx, vby - 8);
                ReadBoxHeader();
                // skip boxes up to the header box; the codestream box must not come first
                while (1785737832 != vbz)
                {
                    if (1785737827 == vbz)
                    {
                        throw new IOException(ExceptionMessages.InvalidBMP);
                    }
                    StreamSkipper.alsm(vbx, vby - 8);
                    ReadBoxHeader();
                }
                // No skip comes before this read, so the next header is read from inside the
                // header box.
                ReadBoxHeader();
                // image header box
                if (1768449138 != vbz)
                {
                    throw new IOException(ExceptionMessages.InvalidBMP);
                }
                // The first field goes to vcg, which is reported as the height, and the second
                // goes to vcf, the width. Then come a 2-byte component count in vca, a 1-byte
                // value in vch and three skipped bytes.
                vcg = ReadInt(4);
                vcf = ReadInt(4);
                vca = ReadInt(2);
                vch = ReadInt(1);
                StreamSkipper.alsm(vbx, 3);
                ReadBoxHeader();
                // Only one box kind follows. Either its payload is kept in vcd, or consecutive
                // colour specification boxes are collected into vcb, which is created on first use
                // and stays null when none follow.
                if (1651532643 == vbz)
                {
                    // bits per component box
                    vcd = ReadBoxPayload(vby - 8);
                }
                else
                {
                    // colour specification boxes
                    while (1668246642 == vbz)
                    {
                        if (vcb == null)
                        {
                            vcb = new List<NullableIntList>();
                        }
                        vcb.Add(ReadColorSpecification());
                        // An exception while reading the following header is swallowed, and the
                        // loop condition is then checked against whatever type vbz holds.
                        try
                        {
                            ReadBoxHeader();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            else if (vby == -11534511)
            {
                // bare codestream: start of codestream and image size markers
                StreamSkipper.alsm(vbx, 4);
                // The four values are differenced to give the size: width is num2 - num4 and
                // height is num3 - num5, so 1024 and 24 give a width of 1000.
                int num2 = ReadInt(4);
                int num3 = ReadInt(4);
                int num4 = ReadInt(4);
                int num5 = ReadInt(4);
                StreamSkipper.alsm(vbx, 16);
                // vce takes the 2-byte count that Save maps to a colour space, and bits per
                // component is fixed at 8 instead of being read.
                vce = ReadInt(2);
                vch = 8;
                vcg = num3 - num5;
                vcf = num2 - num4;
            }
            else
            {
                throw new IOException(ExceptionMessages.InvalidBMP);
            }
        }
        finally
        {
            // This runs on success and failure alike. Close errors are ignored and vbx is nulled,
            // so the source stream is unusable after construction.
            if (vbx != null)
            {
                try
                {
                    vbx.Close();
                }
                catch
                {
                }
                vbx = null;
            }
        }
    }

    /// <summary>
    /// num starts at 8 for the box header and counts each byte consumed. The list always ends with
    /// four entries: three single bytes, then either a 4-byte value when the first byte is 1 or a 0
    /// placeholder that consumes nothing. With vby 100 and a first byte of 2, 11 bytes are used and
    /// the payload is 89 bytes. With vby 15 and a first byte of 1, no payload is left.
    /// </summary>
    private NullableIntList ReadColorSpecification()
    {
        int num = 8;
        NullableIntList ey = new NullableIntList();
        for (int num2 = 0; num2 < 3; num2++)
        {
            ey.Add(ReadInt(1));
            num++;
        }
        if (ey.First() == 1)
        {
            ey.Add(ReadInt(4));
            num += 4;
        }
        else
        {
            ey.Add(0);
        }
        if (vby - num > 0)
        {
            byte[] array = ReadBoxPayload(vby - num);
            ey.SetPayload(array);
        }
        return ey;
    }

    /// <summary>
    /// Copies exactly length bytes in reads of at most 4096, so 10000 bytes arrive as 4096, 4096
    /// and 1808. A length of 0 returns an empty array, while a negative length or a stream that
    /// ends early raises IOException.
    /// </summary>
    private byte[] ReadBoxPayload(int length)
    {
        if (length < 0)
        {
            throw new IOException(ExceptionMessages.InvalidBMP);
        }
        using (MemoryStream buffer = new MemoryStream())
        {
            byte[] chunk = new byte[4096];
            int remaining = length;
            while (remaining > 0)
            {
                int read = vbx.Read(chunk, 0, Math.Min(chunk.Length, remaining));
                if (read <= 0)
                {
                    throw new IOException(ExceptionMessages.InvalidBMP);
                }
                buffer.Write(chunk, 0, read);
                remaining -= read;
            }
            return buffer.ToArray();
        }
    }

    private int GetComponentCount()
    {
        return vca;
    }

    private byte[] GetBitsPerComponentData()
    {
        return vcd;
    }

    private List<NullableIntList> GetColorSpecifications()
    {
        return vcb;
    }

    private bool IsJp2File()
    {
        return vcc;
    }

    /// <summary>
    /// Disposes vbx if it is still held and drops the parsed box data. Save calls this at the end
    /// of its first run.
    /// </summary>
    private void ReleaseResources()
    {
        if (vbx != null)
        {
            vbx.Dispose();
            vbx = null;
        }
        if (vcd != null)
        {
            vcd = null;
        }
        if (vcb != null)
        {
            vcb.Clear();
            vcb = null;
        }
    }

    internal override void Save()
    {
        // vci makes Save run only once. Later calls return at once, since the stream has been
        // finished and the header data released.
        if (vci)
        {
            return;
        }
        Stream.jvr("Type", new PdfNameObject("XObject"));
        Stream.jvr("Subtype", new PdfNameObject("Image"));
        Stream.jvr("Width", new PdfNumber(Width));
        Stream.jvr("Height", new PdfNumber(Height));
        Stream.jvr("Filter", new PdfNameObject("JPXDecode"));
        // vce is positive only when the codestream branch read a nonzero count. A count of 1
        // becomes DeviceGray, 3 becomes DeviceRGB, and any other positive count, for example 4,
        // becomes DeviceCMYK. JP2 input keeps -1 and gets neither entry.
        if (vce > 0)
        {
            switch (vce)
            {
                case 1:
                    Stream.jvr("ColorSpace", new PdfNameObject("DeviceGray"));
                    break;
                case 3:
                    Stream.jvr("ColorSpace", new PdfNameObject("DeviceRGB"));
                    break;
                default:
                    Stream.jvr("ColorSpace", new PdfNameObject("DeviceCMYK"));
                    break;
            }
            Stream.jvr("BitsPerComponent", new PdfNumber(vch));
        }
        vci = true;
        Stream.ssm(false);
        ReleaseResources();
    }

    /// <summary>
    /// The argument is ignored.
    /// </summary>
    internal override void Save(int value)
    {
        Save();
    }

    internal partial class NullableIntList : List<int?>
    {
        /// <summary>
        /// Each positional accessor returns null, instead of throwing, when the list is too short
        /// for that position.
        /// </summary>
        public int? First()
        {
            if (Count <= 0)
            {
                return null;
            }
            return this[0];
        }

        public int? Second()
        {
            if (Count <= 1)
            {
                return null;
            }
            return this[1];
        }

        public int? Third()
        {
            if (Count <= 2)
            {
                return null;
            }
            return this[2];
        }

        public int? Fourth()
        {
            if (Count <= 3)
            {
                return null;
            }
            return this[3];
        }

        /// <summary>
        /// The payload is held in vcr, apart from the list entries.
        /// </summary>
        public byte[] GetPayload()
        {
            return vcr;
        }

        internal void SetPayload(byte[] payload)
        {
            vcr = payload;
        }
    }
}
