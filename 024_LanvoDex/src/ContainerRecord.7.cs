partial class ContainerRecord : RecordBase2
{
    /// <summary>
    /// WriteEntries replaces Header with a fresh one built from CreateDefaultRecord, so a value
    /// assigned here is not what gets written.
    /// </summary>
    public HeaderBlock Header
    {
        get { return this.header; }
        set { this.header = value; }
    }

    public TargetRecord Target
    {
        get { return this.target; }
        set { this.target = value; }
    }

    public StyleRecord2 Style
    {
        get { return this.style; }
        set { this.style = value; }
    }

    /// <summary>
    /// ReadEntries reads Border only when Style reports a border that is not hidden, while
    /// WriteEntries writes any non-null Border, so the two must agree for the output to read back.
    /// </summary>
    public BorderRecord Border
    {
        get { return this.border; }
        set { this.border = value; }
    }

    public MetafileRecord Fill
    {
        get { return this.fill; }
        set { this.fill = value; }
    }

    public ShadowRecord Shadow
    {
        get { return this.shadow; }
        set { this.shadow = value; }
    }

    public CapRecord Cap
    {
        get { return this.cap; }
        set { this.cap = value; }
    }

    public OutlineRecord Outline
    {
        get { return this.outline; }
        set { this.outline = value; }
    }

    public GlyphRecord Glyph
    {
        get { return this.glyph; }
        set { this.glyph = value; }
    }

    public AnchorRecord Anchor
    {
        get { return this.anchor; }
        set { this.anchor = value; }
    }

    public DefaultHeaderRecord Margin
    {
        get { return this.margin; }
        set { this.margin = value; }
    }

    /// <summary>
    /// Offset shares ShadowRecord's marker with Shadow, and Tail shares CapRecord's marker with
    /// Cap; ReadEntries fills them only in the later checks, after Margin.
    /// </summary>
    public ShadowRecord Offset
    {
        get { return this.offset; }
        set { this.offset = value; }
    }

    public CapRecord Tail
    {
        get { return this.tail; }
        set { this.tail = value; }
    }

    /// <summary>
    /// Header template used by ReadEntries to check the start of the stream and by WriteEntries,
    /// through ToHeader, as the header it writes.
    /// </summary>
    public static DefaultHeader CreateDefaultRecord()
    {
        DefaultHeader res = new DefaultHeader();
        res.SetVersion(15);
        res.SetInstance((short)0);
        res.SetRecordType(0xf004);
        return res;
    }

    protected override void ReadEntries(System.IO.BinaryReader @in)
    {
        // Selects the message for the exception thrown when the opening check fails.
        int messageKey = 10;

        // Before anything is assigned, the stream must match the template header; otherwise
        // reading stops with an exception.
        if (!DefaultHeader.Matches(CreateDefaultRecord(), @in))
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
        }
        this.Header.Read(@in);

        // Each optional part is tested against its own template in a fixed order and is left
        // unchanged when it does not match; WriteEntries uses the same order, so changing one side
        // breaks round trips.
        if (DefaultHeader.Matches(TargetRecord.CreateDefault(), @in))
        {
            this.Target = new TargetRecord();
            this.Target.Read(@in);
        }

        // Style has no presence test and is always read into the instance made by the constructor.
        this.Style.Read(@in);

        if (this.Style.HasBorder() && !this.Style.IsBorderHidden())
        {
            this.Border = new BorderRecord();
            this.Border.Read(@in);
        }

        if (DefaultHeader.Matches(MetafileRecord.CreateMarker(), @in))
        {
            this.Fill = new MetafileRecord();
            this.Fill.Read(@in);
        }

        if (DefaultHeader.Matches(ShadowRecord.CreateDefault(), @in))
        {
            this.Shadow = new ShadowRecord();
            this.Shadow.Read(@in);
        }

        if (DefaultHeader.Matches(CapRecord.CreateDefault(), @in))
        {
            this.Cap = new CapRecord();
            this.Cap.Read(@in);
        }

        if (DefaultHeader.Matches(OutlineRecord.CreateDefault(), @in))
        {
            this.Outline = new OutlineRecord();
            this.Outline.Read(@in);
        }

        if (DefaultHeader.Matches(GlyphRecord.CreateDefault(), @in))
        {
            this.Glyph = new GlyphRecord();
            this.Glyph.Read(@in);
        }

        if (DefaultHeader.Matches(AnchorRecord.CreateDefault(), @in))
        {
            this.Anchor = new AnchorRecord();
            this.Anchor.Read(@in);
        }

        if (DefaultHeader.Matches(DefaultHeaderRecord.CreateDefault(), @in))
        {
            this.Margin = new DefaultHeaderRecord();
            this.Margin.Read(@in);
        }

        if (DefaultHeader.Matches(ShadowRecord.CreateDefault(), @in))
        {
            this.Offset = new ShadowRecord();
            this.Offset.Read(@in);
        }

        if (DefaultHeader.Matches(CapRecord.CreateDefault(), @in))
        {
            this.Tail = new CapRecord();
            this.Tail.Read(@in);
        }
    }

    protected override void WriteEntries(System.IO.BinaryWriter @out)
    {
        // The length cannot be known until every part is written, so the header goes out first and
        // is patched below.
        this.Header = CreateDefaultRecord().ToHeader();
        long from_pos = @out.BaseStream.Position;
        this.Header.Write(@out);

        if (this.Target != null)
        {
            this.Target.Write(@out);
        }

        this.Style.Write(@out);

        if (this.Border != null)
        {
            this.Border.Write(@out);
        }

        if (this.Fill != null)
        {
            this.Fill.Write(@out);
        }

        if (this.Shadow != null)
        {
            this.Shadow.Write(@out);
        }

        if (this.Cap != null)
        {
            this.Cap.Write(@out);
        }

        if (this.Outline != null)
        {
            this.Outline.Write(@out);
        }

        if (this.Glyph != null)
        {
            this.Glyph.Write(@out);
        }

        if (this.Anchor != null)
        {
            this.Anchor.Write(@out);
        }

        if (this.Margin != null)
        {
            this.Margin.Write(@out);
        }

        if (this.Offset != null)
        {
            this.Offset.Write(@out);
        }

        if (this.Tail != null)
        {
            this.Tail.Write(@out);
        }

        // Rewrite the header in place with the body length: a header at 100 and an end at 148 give
        // 148 - 100 - 8 = 40. Setting Position needs a seekable stream, and the rewrite relies on
        // the header taking the same number of bytes both times.
        long to_pos = @out.BaseStream.Position;
        @out.BaseStream.Position = from_pos;
        this.Header.SetLength(to_pos - from_pos - 8);
        this.Header.Write(@out);
        @out.BaseStream.Position = to_pos;
    }

    /// <summary>
    /// Header and style are created here because both are read and written without a null check;
    /// the other parts stay null until read or assigned, and WriteEntries skips the null ones.
    /// </summary>
    public ContainerRecord()
    {
        header = new HeaderBlock();
        style = new StyleRecord2();
    }
}
