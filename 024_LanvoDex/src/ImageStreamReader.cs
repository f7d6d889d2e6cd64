/*
 * Reads image dimensions and header fields from a byte stream and later passes them to its
 * ContentStream when saved. The constructor sets defaults, wraps the input in Stream and calls
 * Parse. Parse handles two layouts: a raw codestream read at fixed offsets, or a box-structured
 * file walked header by header until the image header and the box after it are read. Parse fills
 * uxk and uxl (width and height), uxf, uxm, and uxi or uxg, and disposes the input whatever
 * happens. Save writes the entries once, calls snr(false), and Release then drops the parsed data.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;

using LanvoDex.Graphics;

internal sealed partial class ImageStreamReader : PdfImage
{
    [System.Runtime.CompilerServices.SpecialName]
    internal override Image GetPreviewImage()
    {
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetPixelWidth()
    {
        return uxk;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetPixelHeight()
    {
        return uxl;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override float GetHorizontalResolution()
    {
        return PdfUnitConvertor.cnm;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override float GetVerticalResolution()
    {
        return PdfUnitConvertor.cno;
    }

    public ImageStreamReader(string fileName)
        : this(File.ReadAllBytes(fileName))
    {
    }

    public ImageStreamReader(byte[] bytes)
        : this(new MemoryStream(bytes))
    {
    }

    public ImageStreamReader(Stream inputStream)
    {
        // uxj starts at -1, and only the codestream path overwrites it, which controls what Save
        // writes after SMask; uxm stays 1 until a header supplies it.
        uxj = -1;
        uxm = 1;

        uxc = inputStream;
        Stream = new ContentStream((StreamDecoder.pkx(inputStream)));
        // Parse reads uxc from its current position and disposes it, so nothing can read the input
        // after construction.
        Parse();
    }

    private int ReadInt(int numOfBytes)
    {
        // Bytes are combined most significant first: ReadInt(2) over 0x01 0x02 gives 256 + 2 =
        // 258. In ReadInt(4) a first byte of 0x80 or more shifts into the sign bit, so such words
        // come out negative, as the negative constant in Parse does.
        int number = 0;
        int shiftSteps = numOfBytes - 1;
        for (int i = 0; i < numOfBytes; i++)
        {
            number = number + (uxc.ReadByte() << (shiftSteps << 3));
            shiftSteps--;
        }

        return number;
    }

    private void ReadBoxHeader()
    {
        // uxd receives the box length, which includes its own 8 header bytes, and uxe the 4-byte
        // type; callers compare uxe and skip uxd - 8 body bytes.
        uxd = ReadInt(4);
        uxe = ReadInt(4);
        if (1 == uxd)
        {
            // extended length
            if (0 != ReadInt(4))
            {
                throw new IOException("");
            }
            uxd = ReadInt(4);
            if (0 == uxd)
            {
                throw new ArgumentException("");
            }
        }
        else if (0 == uxd)
        {
            throw new IOException("");
        }

        // A length under 8 cannot hold its own header and would make uxd - 8 negative in the skips
        // and reads that follow.
        if (uxd < 8)
        {
            throw new IOException("");
        }
    }

    private void EnsureAvailable(int length)
    {
        // Negative lengths always fail; the remaining-bytes check runs only on seekable streams,
        // because Length and Position are unsupported otherwise.
        if (length < 0 || (uxc.CanSeek && length > uxc.Length - uxc.Position))
        {
            throw new IOException("");
        }
    }

    private void Parse()
    {
        try
        {
            uxd = ReadInt(4);

            // A first word of 12 is taken as the length of a leading box; any other value must
            // equal the codestream start constant.
            if (12 != uxd)
            {
                // raw codestream: SOC and SIZ markers
                if (-11534511 != uxd)
                {
                    throw new IOException("");
                }

                // After 4 skipped bytes come four 4-byte fields, then 16 skipped bytes, then a
                // 2-byte value kept in uxj; uxm is fixed at 8 on this path.
                BitZalnenor.SkipBytes(uxc, 4);
                int width = ReadInt(4);
                int height = ReadInt(4);
                int offsetX = ReadInt(4);
                int offsetY = ReadInt(4);
                BitZalnenor.SkipBytes(uxc, 16);
                uxj = ReadInt(2);
                uxm = 8;
                // Size is the extent minus the image offset; for example, width 1024 with offsetX
                // 24 gives 1000 pixels.
                uxl = height - offsetY;
                uxk = width - offsetX;
                return;
            }

            uxh = true;
            uxe = ReadInt(4);
            if (1783636000 != uxe)
            {
                throw new IOException("");
            }

            if (218793738 != ReadInt(4))
            {
                throw new IOException("");
            }

            ReadBoxHeader();
            if (1718909296 != uxe)
            {
                throw new IOException("");
            }
            // The first box after the 12-byte one must have the expected type, and its whole body
            // is skipped.
            BitZalnenor.SkipBytes(uxc, uxd - 8);
            ReadBoxHeader();

            // Boxes are skipped until the wanted type appears; meeting the other listed type first
            // aborts the parse.
            while (1785737832 != uxe)
            {
                if (1785737827 == uxe)
                {
                    throw new IOException("");
                }
                BitZalnenor.SkipBytes(uxc, uxd - 8);
                ReadBoxHeader();
            }

            ReadBoxHeader();
            if (1768449138 != uxe)
            {
                throw new IOException("");
            }

            // Height is stored before width here, so uxl is read first.
            uxl = ReadInt(4);
            uxk = ReadInt(4);
            uxf = ReadInt(2);
            uxm = ReadInt(1);
            BitZalnenor.SkipBytes(uxc, 3);
            ReadBoxHeader();

            // One box type has its whole body copied into uxi; otherwise each consecutive box of
            // another type becomes a ValueList in uxg, with the list created on first use.
            if (1651532643 == uxe)
            {
                EnsureAvailable(uxd - 8);
                uxi = new byte[uxd - 8];
                uxc.Read(uxi, 0, uxd - 8);
            }
            else
            {
                while (1668246642 == uxe)
                {
                    if (null == uxg)
                    {
                        uxg = new List<ValueList>();
                    }
                    uxg.Add(ReadColorSpecification());
                    try
                    {
                        // Exceptions from reading the next header are swallowed rather than
                        // failing the parse, and the loop then tests whatever type was last read.
                        ReadBoxHeader();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        finally
        {
            // The input is disposed and nulled whether parsing succeeded or threw, so Release
            // later finds uxc null; a thrown exception still reaches the constructor's caller.
            if (null != uxc)
                try
                {
                    uxc.Dispose();
                }
                catch { }

            uxc = null;
        }


    }


    private ValueList ReadColorSpecification()
    {
        // consumed starts at 8 for the box header and then counts each field read, so uxd -
        // consumed is the body left over.
        int consumed = 8;
        ValueList colorSpec = new ValueList();
        for (int i = 0; i < 3; i++, consumed++)
            colorSpec.Add(ReadInt(1));

        if (colorSpec.GetFirst() == 1)
        {
            colorSpec.Add(ReadInt(4));
            consumed += 4;
        }
        else
        {
            // The zero placeholder keeps the list at four entries, so GetFourth is non-null either
            // way.
            colorSpec.Add(0);
        }

        // For example, uxd 20 with a first value of 2 leaves 20 - 11 = 9 bytes for SetData; with a
        // first value of 1 and uxd 15, nothing remains and no data is stored.
        if (uxd - consumed > 0)
        {
            EnsureAvailable(uxd - consumed);
            byte[] data = new byte[uxd - consumed];
            uxc.Read(data, 0, uxd - consumed);
            colorSpec.SetData(data);
        }

        return colorSpec;
    }

    private int GetComponentCount()
    {
        return uxf;
    }

    private byte[] GetBitsPerComponentData()
    {
        return uxi;
    }

    private List<ValueList> GetColorSpecifications()
    {
        return uxg;
    }

    private bool IsJp2()
    {
        return uxh;
    }


    private void Release()
    {
        if (null != uxc)// 关闭文件流
        {
            uxc.Dispose();
            uxc = null;
        }

        if (null != uxi)
        {
            uxi = null;
        }

        if (null != uxg)
        {
            uxg.Clear();
            uxg = null;
        }

    }


    internal override void Save()
    {
        // uxn makes Save effective once; later calls, including through Save(int), write nothing.
        if (uxn)
        {
            return;
        }

        Stream.jrc("pdf", new PdfName("image"));
        Stream.jrc("pdf", new PdfName("height"));
        Stream.jrc("pdf", new PdfNumber(Width));
        Stream.jrc("pdf", new PdfNumber(Height));
        Stream.jrc("pdf", new PdfName("SMask"));
        // The name and uxm are added only after the codestream path read a positive value into
        // uxj; the box path leaves uxj at -1.
        if (uxj > 0)
        {
            switch (uxj)
            {
                case 1:
                    Stream.jrc("pdf", new PdfName("name"));
                    break;
                case 3:
                    Stream.jrc("pdf", new PdfName("name"));
                    break;
                default:
                    Stream.jrc("pdf", new PdfName("name"));
                    break;
            }
            Stream.jrc("pdf", new PdfNumber(uxm));
        }

        uxn = true;
        Stream.snr(false);
        // Release comes after the entries are written, so the parsed fields are dropped only once
        // they are no longer needed.
        Release();
    }

    internal override void Save(int beginObjectNumber)
    {
        Save();
    }

    /// <summary>
    /// 属性表
    /// </summary>
    internal partial class ValueList : List<int?>
    {
        /// <summary>
        /// Each getter returns null instead of throwing when the list is too short for its index.
        /// </summary>
        public int? GetFirst()
        {
            if (Count <= 0)
                return null;
            return this[0];
        }

        public int? GetSecond()
        {
            if (Count <= 1)
                return null;
            return this[1];
        }

        public int? GetThird()
        {
            if (Count <= 2)
                return null;
            return this[2];
        }

        public int? GetFourth()
        {
            if (Count <= 3)
                return null;
            return this[3];
        }

        public byte[] GetData()
        {
            return uxw;
        }

        internal void SetData(byte[] data)
        {
            uxw = data;
        }
    }
}
