internal partial class ElementContainer : RecordBase
{
    public FileHeader GetHeader2()
    {
        return this.Header2;
    }

    public void SetHeader2(FileHeader value)
    {
        this.Header2 = value;
    }

    public BodyRecord GetPrefix()
    {
        return this.Prefix;
    }

    public void SetPrefix(BodyRecord value)
    {
        this.Prefix = value;
    }

    public FooterRecord GetSuffix()
    {
        return this.Suffix;
    }

    public void SetSuffix(FooterRecord value)
    {
        this.Suffix = value;
    }

    public StartRecord GetStart2()
    {
        return this.Start2;
    }

    public void SetStart2(StartRecord value)
    {
        this.Start2 = value;
    }

    public LineSetting GetMiddle2()
    {
        return this.Middle2;
    }

    public void SetMiddle2(LineSetting value)
    {
        this.Middle2 = value;
    }

    public ItemRecord GetTrailer()
    {
        return this.Trailer;
    }

    public void SetTrailer(ItemRecord value)
    {
        this.Trailer = value;
    }

    public MarkerRecord GetLeading()
    {
        return this.Leading;
    }

    public void SetLeading(MarkerRecord value)
    {
        this.Leading = value;
    }

    public InnerRecord GetInner()
    {
        return this.Inner;
    }

    public void SetInner(InnerRecord value)
    {
        this.Inner = value;
    }

    public FontSetting GetOuter()
    {
        return this.Outer;
    }

    public void SetOuter(FontSetting value)
    {
        this.Outer = value;
    }

    public ColorSetting GetPrimary()
    {
        return this.Primary;
    }

    public void SetPrimary(ColorSetting value)
    {
        this.Primary = value;
    }

    public SecondaryRecord GetSecondary()
    {
        return this.Secondary;
    }

    public void SetSecondary(SecondaryRecord value)
    {
        this.Secondary = value;
    }

    public ItemRecord GetExtra()
    {
        return this.Extra;
    }

    public void SetExtra(ItemRecord value)
    {
        this.Extra = value;
    }

    public MarkerRecord GetMarker2()
    {
        return this.Marker2;
    }

    public void SetMarker2(MarkerRecord value)
    {
        this.Marker2 = value;
    }

    /// <summary>
    /// Builds the expected header pattern: version 15, instance 0, type 61444. ReadContent checks
    /// the reader against it before anything else, and WriteContent builds Header2 from it on every
    /// write.
    /// </summary>
    public static ReaderCursor CreateDefault()
    {
        ReaderCursor cursor = new ReaderCursor();
        cursor.SetVersion((short)15);
        cursor.SetInstance(0);
        cursor.SetType(61444);
        return cursor;
    }

    /// <summary>
    /// The container pattern must match or the read throws. After that, Header2 and Suffix are
    /// always read and Prefix is read only on a pattern match. Start2 depends on Suffix's flags.
    /// Each later record is tested in a fixed order, and a part whose test fails stays null.
    /// </summary>
    protected override void ReadContent(System.IO.BinaryReader reader)
    {
        if (!ReaderCursor.Matches(ElementContainer.CreateDefault(), reader))
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.GetText("", 12));
        }
        // Header2 is read into the instance made by the constructor and is never replaced during a
        // read.
        this.GetHeader2().Read(reader);
        if (ReaderCursor.Matches(BodyRecord.CreateDefault(), reader))
        {
            this.SetPrefix(new BodyRecord());
            this.GetPrefix().Read(reader);
        }
        this.GetSuffix().Read(reader);
        // Start2 is decided by the flags just read into Suffix, not by a pattern match. It is read
        // only when Suffix reports IsGroup and not IsPatriarch, so Suffix must be read before this
        // test.
        if (this.GetSuffix().IsGroup() && !this.GetSuffix().IsPatriarch())
        {
            this.SetStart2(new StartRecord());
            this.GetStart2().Read(reader);
        }
        if (ReaderCursor.Matches(LineSetting.CreateDefault(), reader))
        {
            this.SetMiddle2(new LineSetting());
            this.GetMiddle2().Read(reader);
        }
        // ItemRecord and MarkerRecord are each tested twice in this method. The first match here
        // fills Trailer, and a second ItemRecord found after the Secondary check fills Extra, so
        // moving these blocks changes which slot gets which record.
        if (ReaderCursor.Matches(ItemRecord.CreateDefault(), reader))
        {
            this.SetTrailer(new ItemRecord());
            this.GetTrailer().Read(reader);
        }
        if (ReaderCursor.Matches(MarkerRecord.CreateDefault(), reader))
        {
            this.SetLeading(new MarkerRecord());
            this.GetLeading().Read(reader);
        }
        if (ReaderCursor.Matches(InnerRecord.CreateDefault(), reader))
        {
            this.SetInner(new InnerRecord());
            this.GetInner().Read(reader);
        }
        if (ReaderCursor.Matches(FontSetting.CreateDefault(), reader))
        {
            this.SetOuter(new FontSetting());
            this.GetOuter().Read(reader);
        }
        if (ReaderCursor.Matches(ColorSetting.CreateDefault(), reader))
        {
            this.SetPrimary(new ColorSetting());
            this.GetPrimary().Read(reader);
        }
        if (ReaderCursor.Matches(SecondaryRecord.CreateDefault(), reader))
        {
            this.SetSecondary(new SecondaryRecord());
            this.GetSecondary().Read(reader);
        }
        // Second ItemRecord slot. It is reached only after the Leading, Inner, Outer, Primary and
        // Secondary checks.
        if (ReaderCursor.Matches(ItemRecord.CreateDefault(), reader))
        {
            this.SetExtra(new ItemRecord());
            this.GetExtra().Read(reader);
        }
        if (ReaderCursor.Matches(MarkerRecord.CreateDefault(), reader))
        {
            this.SetMarker2(new MarkerRecord());
            this.GetMarker2().Read(reader);
        }
    }

    /// <summary>
    /// Replaces Header2 with a fresh header from CreateDefault, then writes it once as a
    /// placeholder. After the body is written, it seeks back and writes the header again with the
    /// real length. BaseStream must therefore support reading and setting Position.
    /// </summary>
    protected override void WriteContent(System.IO.BinaryWriter writer)
    {
        this.SetHeader2(ElementContainer.CreateDefault().CreateHeader());
        long num = writer.BaseStream.Position;
        this.GetHeader2().Write(writer);
        // Optional parts are written only when non-null. This mirrors ReadContent, which leaves
        // absent parts null, so a container read and written back keeps the same set of parts.
        if (this.GetPrefix() != null)
        {
            this.GetPrefix().Write(writer);
        }
        this.GetSuffix().Write(writer);
        // Start2 is written whenever it is non-null, but ReadContent reads it only when Suffix is
        // a group and not the patriarch. Setting Start2 without matching Suffix flags gives output
        // whose Start2 will not be read back.
        if (this.GetStart2() != null)
        {
            this.GetStart2().Write(writer);
        }
        if (this.GetMiddle2() != null)
        {
            this.GetMiddle2().Write(writer);
        }
        if (this.GetTrailer() != null)
        {
            this.GetTrailer().Write(writer);
        }
        if (this.GetLeading() != null)
        {
            this.GetLeading().Write(writer);
        }
        if (this.GetInner() != null)
        {
            this.GetInner().Write(writer);
        }
        if (this.GetOuter() != null)
        {
            this.GetOuter().Write(writer);
        }
        if (this.GetPrimary() != null)
        {
            this.GetPrimary().Write(writer);
        }
        if (this.GetSecondary() != null)
        {
            this.GetSecondary().Write(writer);
        }
        if (this.GetExtra() != null)
        {
            this.GetExtra().Write(writer);
        }
        if (this.GetMarker2() != null)
        {
            this.GetMarker2().Write(writer);
        }
        long num2 = writer.BaseStream.Position;
        writer.BaseStream.Position = num;
        // The stored length leaves out 8 bytes counted from the header's start. For example, with
        // num = 100 and num2 = 180 the length is 180 - 100 - 8 = 72.
        this.GetHeader2().SetLength(num2 - num - 8L);
        // The second header write lands on the placeholder's bytes. It must have the same size as
        // the first write, or it would overrun the start of the body.
        this.GetHeader2().Write(writer);
        // Returns to the end of the body so the caller's next write appends after this container
        // rather than over it.
        writer.BaseStream.Position = num2;
    }

    /// <summary>
    /// Only Header2 and Suffix exist from the start. Every other part stays null until ReadContent
    /// finds it or a setter supplies it.
    /// </summary>
    public ElementContainer()
    {
        this.Header2 = new FileHeader();
        this.Suffix = new FooterRecord();
    }
}
