/*
 * Reads the header of a box-structured image stream to get width, height, component count, a
 * per-component value and optional colour-specification records. Later, Save writes image
 * dictionary entries into a PdfContentStream. The constructor builds that content stream, then
 * ReadHeader walks the boxes. ReadInt and ReadBoxHeader share the current box length (vcm) and
 * type (vcn) fields. The input is closed whether the read succeeds or fails. Save runs at most
 * once and then releases the parsed data.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed partial class PdfImageDecoder : LanvoDex.Graphics.PdfImage
{
    internal override System.Drawing.Image GetImage()
    {
        return null;
    }

    public override int GetPixelWidth()
    {
        return (int)this.vct;
    }

    public override int GetPixelHeight()
    {
        return (int)this.vcu;
    }

    public override float GetHorizontalUnitFactor()
    {
        return LanvoDex.Graphics.PdfUnitConvertor.coj;
    }

    public override float GetVerticalUnitFactor()
    {
        return LanvoDex.Graphics.PdfUnitConvertor.cok;
    }

    public PdfImageDecoder(string path)
        : this(System.IO.File.ReadAllBytes(path))
    {
    }

    public PdfImageDecoder(byte[] data)
        : this(new MemoryStream(data))
    {
    }

    public PdfImageDecoder(System.IO.Stream stream)
    {
        // vcs stays -1 unless the flat header form sets it, which keeps Save from writing its
        // component-dependent entries; vcv defaults to 1.
        this.vcs = -1;
        this.vcv = 1;
        this.vcl = stream;
        // StreamBuffer.pql receives the input before ReadHeader reads from it; ReadHeader then
        // closes the input and clears vcl.
        this.Stream = new PdfContentStream(StreamBuffer.pql(stream));
        this.ReadHeader();
    }

    /// <summary>
    /// Assembles bytes big-endian: bytes 00 00 01 02 with byteCount 4 are shifted by 24, 16, 8 and
    /// 0, giving 258. A first byte of 0x80 or more reaches the sign bit, so the result goes
    /// negative, matching the negative constant tested in ReadHeader.
    /// </summary>
    private int ReadInt(int byteCount)
    {
        int result = 0;
        int shift = byteCount - 1;
        while (shift >= 0)
        {
            result += this.vcl.ReadByte() << (shift << 3);
            shift--;
        }
        return result;
    }

    /// <summary>
    /// vcm counts the 8 header bytes, which is why callers skip vcm - 8. A length of 1 takes the
    /// next 8 bytes as the length, and their upper 4 must be zero. A length of 0 is rejected.
    /// </summary>
    private void ReadBoxHeader()
    {
        int messageId = 0;
        this.vcm = this.ReadInt(4);
        this.vcn = this.ReadInt(4);
        if (this.vcm == 1)
        {
            if (this.ReadInt(4) != 0)
            {
                throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
            }
            this.vcm = this.ReadInt(4);
            if (this.vcm == 0)
            {
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
            }
        }
        else if (this.vcm == 0)
        {
            throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }
    }

    private void ReadHeader()
    {
        int messageId = 10;
        try
        {
            this.vcm = this.ReadInt(4);
            // The first 4-byte value picks the layout: 12 leads to the box parser below, one fixed
            // negative value leads to the flat header here, and anything else throws.
            if (this.vcm != 12)
            {
                if (this.vcm != -11534511)
                {
                    throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
                }
                BitZalnenor.altk(this.vcl, 4);
                int xSize = this.ReadInt(4);
                int ySize = this.ReadInt(4);
                int xOffset = this.ReadInt(4);
                int yOffset = this.ReadInt(4);
                BitZalnenor.altk(this.vcl, 16);
                this.vcs = this.ReadInt(2);
                this.vcv = 8;
                // Each size is an extent minus its offset, so xSize 640 with xOffset 40 gives a
                // width of 600.
                this.vcu = ySize - yOffset;
                this.vct = xSize - xOffset;
                return;
            }

            this.vcq = true;
            this.vcn = this.ReadInt(4);
            if (this.vcn != 1783636000)
            {
                throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
            }
            if (this.ReadInt(4) != 218793738)
            {
                throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
            }

            this.ReadBoxHeader();
            if (this.vcn != 1718909296)
            {
                throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
            }
            BitZalnenor.altk(this.vcl, this.vcm - 8);
            this.ReadBoxHeader();

            while (this.vcn != 1785737832)
            {
                // If this box type appears before the awaited one, reading stops with an
                // IOException instead of skipping past it.
                if (this.vcn == 1785737827)
                {
                    throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
                }
                BitZalnenor.altk(this.vcl, this.vcm - 8);
                this.ReadBoxHeader();
            }

            // The first inner box must have a fixed type. It gives height before width, then a
            // 2-byte component count and a 1-byte value for vcv.
            this.ReadBoxHeader();
            if (this.vcn != 1768449138)
            {
                throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
            }
            this.vcu = this.ReadInt(4);
            this.vct = this.ReadInt(4);
            this.vco = this.ReadInt(2);
            this.vcv = -1;
            this.vcv = this.ReadInt(1);
            BitZalnenor.altk(this.vcl, 3);
            this.ReadBoxHeader();

            // For this box type, the whole checked payload of vcm - 8 bytes goes into vcr and
            // parsing ends, so no colour-specification records are read.
            if (this.vcn == 1651532643)
            {
                int dataLength = this.CheckBoxDataLength(this.vcm - 8);
                this.vcr = new byte[dataLength];
                this.vcl.Read(this.vcr, 0, dataLength);
                return;
            }

            // Each consecutive box of this type adds one ValueList to vcp. A failed header read is
            // swallowed, so the loop continues or stops on whatever vcn then holds.
            while (this.vcn == 1668246642)
            {
                if (this.vcp == null)
                {
                    this.vcp = new List<PdfImageDecoder.ValueList>();
                }
                this.vcp.Add(this.ReadColorSpecification());
                try
                {
                    this.ReadBoxHeader();
                }
                catch (Exception)
                {
                }
            }
        }
        finally
        {
            // Runs on success and failure alike, and close errors are ignored, so vcl is null once
            // the constructor returns.
            if (this.vcl != null)
            {
                try
                {
                    this.vcl.Close();
                }
                catch
                {
                }
                this.vcl = null;
            }
        }
    }

    /// <summary>
    /// bytesRead starts at 8 for the box header already consumed. A first field of 1 appends a
    /// 4-byte field, and any other value appends 0, so the list always holds four entries. A
    /// 40-byte box whose first field is 2 counts 11 bytes and keeps 29 as data.
    /// </summary>
    private PdfImageDecoder.ValueList ReadColorSpecification()
    {
        int bytesRead = 8;
        PdfImageDecoder.ValueList result = new PdfImageDecoder.ValueList();
        for (int i = 0; i < 3; i++)
        {
            result.Add(new int?(this.ReadInt(1)));
            bytesRead++;
        }
        int? method = result.GetFirst();
        if (method == 1)
        {
            result.Add(new int?(this.ReadInt(4)));
            bytesRead += 4;
        }
        else
        {
            result.Add(new int?(0));
        }
        if (this.vcm - bytesRead > 0)
        {
            int dataLength = this.CheckBoxDataLength(this.vcm - bytesRead);
            byte[] array = new byte[dataLength];
            this.vcl.Read(array, 0, dataLength);
            result.SetData(array);
        }
        return result;
    }

    /// <summary>
    /// Rejects negative lengths and, on seekable streams, lengths that run past the end. For
    /// example, with Length 100 and Position 90, a request for 20 throws while 10 is returned
    /// unchanged.
    /// </summary>
    private int CheckBoxDataLength(int length)
    {
        if (length < 0 || (this.vcl.CanSeek && length > this.vcl.Length - this.vcl.Position))
        {
            throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        return length;
    }

    private int GetComponentCount()
    {
        return this.vco;
    }

    private byte[] GetBitsPerComponentData()
    {
        return this.vcr;
    }

    private List<PdfImageDecoder.ValueList> GetColorSpecifications()
    {
        return this.vcp;
    }

    private bool IsJp2File()
    {
        return this.vcq;
    }

    private void ReleaseResources()
    {
        if (this.vcl != null)
        {
            this.vcl.Dispose();
            this.vcl = null;
        }
        if (this.vcr != null)
        {
            this.vcr = null;
        }
        if (this.vcp != null)
        {
            this.vcp.Clear();
            this.vcp = null;
        }
    }

    internal override void Save()
    {
        int num = 10;
        // vcw marks a completed save, so a later call writes nothing and does not touch released
        // resources.
        if (this.vcw)
        {
            return;
        }
        this.Stream.jwc(LanvoDex.Actions.PdfNamedAction.b("", num), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", num)));
        this.Stream.jwc(LanvoDex.Actions.PdfNamedAction.b("", num), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", num)));
        this.Stream.jwc(LanvoDex.Actions.PdfNamedAction.b("", num), new PdfNumber(this.Width));
        this.Stream.jwc(LanvoDex.Actions.PdfNamedAction.b("", num), new PdfNumber(this.Height));
        this.Stream.jwc(LanvoDex.Actions.PdfNamedAction.b("", num), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", num)));
        // Only the flat header form can make vcs positive. The value 1 and the value 3 each select
        // their own name, any other positive value selects a third, and vcv is written beside it.
        if (this.vcs > 0)
        {
            switch (this.vcs)
            {
                case 1:
                    this.Stream.jwc(LanvoDex.Actions.PdfNamedAction.b("", num), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", num)));
                    break;
                case 3:
                    this.Stream.jwc(LanvoDex.Actions.PdfNamedAction.b("", num), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", num)));
                    break;
                default:
                    this.Stream.jwc(LanvoDex.Actions.PdfNamedAction.b("", num), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", num)));
                    break;
            }
            this.Stream.jwc(LanvoDex.Actions.PdfNamedAction.b("", num), new PdfNumber(this.vcv));
        }
        this.vcw = true;
        this.Stream.stb(false);
        this.ReleaseResources();
    }

    /// <summary>
    /// The argument is ignored, and both overloads share the single guarded save.
    /// </summary>
    internal override void Save(int value)
    {
        this.Save();
    }

    internal partial class ValueList : System.Collections.Generic.List<int?>
    {
        /// <summary>
        /// Each getter returns the entry at its position, or null when the list is shorter.
        /// </summary>
        public int? GetFirst()
        {
            if (base.Count <= 0)
            {
                return default(int?);
            }
            return base[0];
        }

        public int? GetSecond()
        {
            if (base.Count <= 1)
            {
                return default(int?);
            }
            return base[1];
        }

        public int? GetThird()
        {
            if (base.Count <= 2)
            {
                return default(int?);
            }
            return base[2];
        }

        public int? GetFourth()
        {
            if (base.Count <= 3)
            {
                return default(int?);
            }
            return base[3];
        }

        public byte[] GetData()
        {
            return this.vdf;
        }

        internal void SetData(byte[] data)
        {
            this.vdf = data;
        }
    }
}
