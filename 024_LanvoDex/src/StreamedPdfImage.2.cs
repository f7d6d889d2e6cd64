internal sealed partial class StreamedPdfImage : LanvoDex.Graphics.PdfImage
{
    internal override System.Drawing.Image GetImage()
    {
        return (System.Drawing.Image)null;
    }

    /// <summary>
    /// Width in pixels, filled by ReadHeader from the ihdr box or from the codestream size fields.
    /// </summary>
    public override int GetPixelWidth()
    {
        return (int)this.ukf;
    }

    public override int GetPixelHeight()
    {
        return (int)this.ukg;
    }

    /// <summary>
    /// A fixed resolution from PdfUnitConvertor; no resolution data is read from the image.
    /// </summary>
    public override float GetHorizontalResolution()
    {
        return LanvoDex.Graphics.PdfUnitConvertor.clq;
    }

    public override float GetVerticalResolution()
    {
        return LanvoDex.Graphics.PdfUnitConvertor.cls;
    }

    public StreamedPdfImage(string fileName)
      : this(System.IO.File.ReadAllBytes(fileName))
    {
    }

    public StreamedPdfImage(byte[] data)
      : this((System.IO.Stream)new System.IO.MemoryStream(data))
    {
    }

    /// <summary>
    /// A uke of -1 marks an unknown component count, which makes Save skip its component-dependent
    /// entries. ReadHeader runs here, so sizes are known right after construction, and the passed
    /// stream is already closed.
    /// </summary>
    public StreamedPdfImage(System.IO.Stream stream)
    {
        this.uke = -1;
        this.ukh = 1;
        this.ujx = stream;
        this.Stream = new spr1510(spr1544.pfa(stream));
        this.ReadHeader();
    }

    /// <summary>
    /// Reads byteCount bytes big-endian, shifting each byte left by index*8 bits: 00 00 01 2C gives
    /// 300. Four bytes with the top bit set come out negative.
    /// </summary>
    private int ReadInt(int byteCount)
    {
        int value = 0;
        int index = byteCount - 1;
        while (index >= 0)
        {
            value += this.ujx.ReadByte() << (index << 3);
            --index;
        }
        return value;
    }

    /// <summary>
    /// Before allocating, rejects a negative length and, on seekable streams, any length past the
    /// remaining bytes.
    /// </summary>
    private byte[] ReadBoxData(int length)
    {
        if (length < 0 || (this.ujx.CanSeek && length > this.ujx.Length - this.ujx.Position))
            throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        byte[] data = new byte[length];
        this.ujx.Read(data, 0, length);
        return data;
    }

    /// <summary>
    /// Reads a JPEG 2000 box header, with the length in ujy and the type in ujz. A length of 1
    /// means an 8-byte length follows, accepted only when its upper four bytes are zero and its
    /// lower four are non-zero. A length of 0 throws.
    /// </summary>
    private void ReadBoxHeader()
    {
        int key = 7;
        this.ujy = this.ReadInt(4);
        this.ujz = this.ReadInt(4);
        if (this.ujy == 1)
        {
            if (this.ReadInt(4) != 0)
                throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
            this.ujy = this.ReadInt(4);
            if (this.ujy == 0)
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        else if (this.ujy == 0)
        {
            throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
    }

    /// <summary>
    /// Tells a box-structured file from a bare codestream by the first four bytes, then takes the
    /// pixel size, component count and bit depth from whichever it finds. The finally block closes
    /// the stream on success or failure.
    /// </summary>
    private void ReadHeader()
    {
        int key = 13;
        try
        {
            this.ujy = this.ReadInt(4);
            // A first value of 12 selects the box path and sets ukc, which IsFileFormat reports.
            if (this.ujy == 12)
            {
                this.ukc = true;
                this.ujz = this.ReadInt(4);
                // 'jP  ' signature box
                if (this.ujz != 1783636000)
                    throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
                if (this.ReadInt(4) != 218793738)
                    throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
                this.ReadBoxHeader();
                // 'ftyp' box
                if (this.ujz != 1718909296)
                    throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
                // The 8 header bytes are already consumed, so the rest of the box is length minus
                // 8: an ftyp of length 20 skips 12 bytes.
                spr4229.akrt(this.ujx, this.ujy - 8);
                this.ReadBoxHeader();
                // skip boxes up to 'jp2h'; a 'jp2c' box before it is an error
                while (this.ujz != 1785737832)
                {
                    if (this.ujz == 1785737827)
                        throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
                    spr4229.akrt(this.ujx, this.ujy - 8);
                    this.ReadBoxHeader();
                }
                // jp2h is a container, so it is not skipped; this header read lands on its first
                // child.
                this.ReadBoxHeader();
                // 'ihdr' box
                if (this.ujz != 1768449138)
                    throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
                // ihdr stores the height before the width, then a 2-byte component count into uka
                // and a 1-byte bits value into ukh, kept as read.
                this.ukg = this.ReadInt(4);
                this.ukf = this.ReadInt(4);
                this.uka = this.ReadInt(2);
                this.ukh = this.ReadInt(1);
                spr4229.akrt(this.ujx, 3);
                this.ReadBoxHeader();
                // 'bpcc' box
                if (this.ujz == 1651532643)
                {
                    // When bpcc follows ihdr, its payload is kept whole in ukd and no colr boxes
                    // are read.
                    this.ukd = this.ReadBoxData(this.ujy - 8);
                }
                else
                {
                    // 'colr' boxes
                    while (this.ujz == 1668246642)
                    {
                        if (this.ukb == null)
                            this.ukb = new System.Collections.Generic.List<StreamedPdfImage.NullableIntList>();
                        this.ukb.Add(this.ReadColourSpecification());
                        try
                        {
                            // An error reading the next header is swallowed, so the specifications
                            // already gathered are kept.
                            this.ReadBoxHeader();
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
            }
            else if (this.ujy == -11534511)
            {
                // raw codestream: SOC and SIZ markers
                spr4229.akrt(this.ujx, 4);
                // The SIZ fields are read in order: reference-grid width, grid height, then the
                // horizontal and vertical image offsets.
                int num1 = this.ReadInt(4);
                int num2 = this.ReadInt(4);
                int num3 = this.ReadInt(4);
                int num4 = this.ReadInt(4);
                spr4229.akrt(this.ujx, 16);
                // The component count goes into uke, and the bit depth is fixed at 8 instead of
                // being read.
                this.uke = this.ReadInt(2);
                this.ukh = 8;
                // Pixel size is grid size minus offset, so a width of 1024 with an offset of 24
                // gives 1000.
                this.ukg = num2 - num4;
                this.ukf = num1 - num3;
            }
            else
            {
                throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
        }
        finally
        {
            // Close errors are ignored and the field is nulled, so ReleaseResources later finds
            // nothing to dispose.
            if (this.ujx != null)
            {
                try
                {
                    this.ujx.Close();
                }
                catch
                {
                }
                this.ujx = (System.IO.Stream)null;
            }
        }
    }

    /// <summary>
    /// num1 counts the bytes used in the box, starting with the 8 header bytes. Three one-byte
    /// fields are read; if the first is 1 a 4-byte value follows, otherwise 0 is added, so the list
    /// always holds four values. Leftover payload goes to SetBytes; a length-15 box with method 1
    /// uses all 15 bytes and leaves none.
    /// </summary>
    private StreamedPdfImage.NullableIntList ReadColourSpecification()
    {
        int num1 = 8;
        StreamedPdfImage.NullableIntList specification = new StreamedPdfImage.NullableIntList();
        for (int num2 = 0; num2 < 3; ++num2)
        {
            specification.Add(new System.Nullable<int>(this.ReadInt(1)));
            ++num1;
        }
        System.Nullable<int> method = specification.GetFirstValue();
        if (method == 1)
        {
            specification.Add(new System.Nullable<int>(this.ReadInt(4)));
            num1 += 4;
        }
        else
        {
            specification.Add(new System.Nullable<int>(0));
        }
        if (this.ujy - num1 > 0)
        {
            byte[] numArray = this.ReadBoxData(this.ujy - num1);
            specification.SetBytes(numArray);
        }
        return specification;
    }

    private int GetComponentCount()
    {
        return this.uka;
    }

    private byte[] GetBitsPerComponentData()
    {
        return this.ukd;
    }

    private System.Collections.Generic.List<StreamedPdfImage.NullableIntList> GetColourSpecifications()
    {
        return this.ukb;
    }

    private bool IsFileFormat()
    {
        return this.ukc;
    }

    /// <summary>
    /// Disposes the stream if it is still open and drops the parsed header data; Save calls it
    /// last.
    /// </summary>
    private void ReleaseResources()
    {
        if (this.ujx != null)
        {
            this.ujx.Dispose();
            this.ujx = (System.IO.Stream)null;
        }
        if (this.ukd != null)
            this.ukd = (byte[])null;
        if (this.ukb != null)
        {
            this.ukb.Clear();
            this.ukb = (System.Collections.Generic.List<StreamedPdfImage.NullableIntList>)null;
        }
    }

    /// <summary>
    /// uki makes this run once. It writes entries built from Width and Height. Only when uke is
    /// positive (the bare-codestream path) does it add one of three entries chosen by a component
    /// count of 1, 3 or other, followed by ukh. It then calls sga(false) and releases the parsed
    /// data.
    /// </summary>
    internal override void Save()
    {
        int num1 = 0;
        if (this.uki)
            return;
        this.Stream.joo(LanvoDex.Actions.PdfNamedAction.b("", num1), (spr5677)new spr3444(LanvoDex.Actions.PdfNamedAction.b("", num1)));
        this.Stream.joo(LanvoDex.Actions.PdfNamedAction.b("", num1), (spr5677)new spr3444(LanvoDex.Actions.PdfNamedAction.b("", num1)));
        this.Stream.joo(LanvoDex.Actions.PdfNamedAction.b("", num1), (spr5677)new spr5142(this.Width));
        this.Stream.joo(LanvoDex.Actions.PdfNamedAction.b("", num1), (spr5677)new spr5142(this.Height));
        this.Stream.joo(LanvoDex.Actions.PdfNamedAction.b("", num1), (spr5677)new spr3444(LanvoDex.Actions.PdfNamedAction.b("", num1)));
        if (this.uke > 0)
        {
            switch (this.uke)
            {
                case 1:
                    this.Stream.joo(LanvoDex.Actions.PdfNamedAction.b("", num1), (spr5677)new spr3444(LanvoDex.Actions.PdfNamedAction.b("", num1)));
                    break;
                case 3:
                    this.Stream.joo(LanvoDex.Actions.PdfNamedAction.b("", num1), (spr5677)new spr3444(LanvoDex.Actions.PdfNamedAction.b("", num1)));
                    break;
                default:
                    this.Stream.joo(LanvoDex.Actions.PdfNamedAction.b("", num1), (spr5677)new spr3444(LanvoDex.Actions.PdfNamedAction.b("", num1)));
                    break;
            }
            this.Stream.joo(LanvoDex.Actions.PdfNamedAction.b("", num1), (spr5677)new spr5142(this.ukh));
        }
        this.uki = true;
        this.Stream.sga(false);
        this.ReleaseResources();
    }

    internal override void Save(int option)
    {
        this.Save();
    }

    internal partial class NullableIntList : System.Collections.Generic.List<System.Nullable<int>>
    {
        /// <summary>
        /// Returns the element, or a null int? when the list is shorter. Lists built by
        /// ReadColourSpecification always hold four values.
        /// </summary>
        public System.Nullable<int> GetFirstValue()
        {
            if (this.Count > 0)
                return this[0];
            return new System.Nullable<int>();
        }

        public System.Nullable<int> GetSecondValue()
        {
            if (this.Count > 1)
                return this[1];
            return new System.Nullable<int>();
        }

        public System.Nullable<int> GetThirdValue()
        {
            if (this.Count > 2)
                return this[2];
            return new System.Nullable<int>();
        }

        public System.Nullable<int> GetFourthValue()
        {
            if (this.Count > 3)
                return this[3];
            return new System.Nullable<int>();
        }

        /// <summary>
        /// Null when the colr box had no bytes beyond its fixed fields.
        /// </summary>
        public byte[] GetBytes()
        {
            return this.ukr;
        }

        internal void SetBytes(byte[] bytes)
        {
            this.ukr = bytes;
        }

        public NullableIntList()
        {
        }
    }
}
