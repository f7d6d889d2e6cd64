/*
 * Reads and writes a composite record that starts with a header identified by a fixed template.
 * After the header come an optional factory record, a required option set, and a chain of optional
 * sub-records. Read tests each optional part with ValueBuffer.Matches against that type's default
 * template and fills the matching property. Write emits every non-null part in the same order. It
 * then seeks back to rewrite the header with the final length, so the output stream must be
 * seekable.
 */
using System;
using System.IO;

internal class ActionDictionary2 : RecordBase
{
    #region 属性

    public HeaderSegment Header
    {
        get { return this.header; }
        set { this.header = value; }
    }

    public DefaultRecordFactory Target
    {
        get { return this.target; }
        set { this.target = value; }
    }

    public OptionSet Options
    {
        get { return this.options; }
        set { this.options = value; }
    }

    public FlagSet2 Flags
    {
        get { return this.flags; }
        set { this.flags = value; }
    }

    public RecordHeader2 Timing
    {
        get { return this.timing; }
        set { this.timing = value; }
    }

    public PrimaryRecord Primary
    {
        get { return this.primary; }
        set { this.primary = value; }
    }

    public SecondaryRecord Secondary
    {
        get { return this.secondary; }
        set { this.secondary = value; }
    }

    public BaseEntry Label
    {
        get { return this.label; }
        set { this.label = value; }
    }

    public PdfRecord Extra
    {
        get { return this.extra; }
        set { this.extra = value; }
    }

    public TrailerRecord Trailer
    {
        get { return this.trailer; }
        set { this.trailer = value; }
    }

    public PayloadRecord2 Payload
    {
        get { return this.payload; }
        set { this.payload = value; }
    }

    public PrimaryRecord Fallback
    {
        get { return this.fallback; }
        set { this.fallback = value; }
    }

    public SecondaryRecord Backup
    {
        get { return this.backup; }
        set { this.backup = value; }
    }
    #endregion

    #region 函数
    /// <summary>
    /// Builds the template that marks this record: version 15, instance 0, type 61444. Read rejects
    /// input that does not match it, and Write builds its header from it.
    /// </summary>
    public static ValueBuffer CreateDefault()
    {
        ValueBuffer a;
        a = new ValueBuffer();
        a.SetVersion(15);
        a.SetInstance((short)0);
        a.SetType(61444);
        return a;
    }

    /// <summary>
    /// The tests must stay in the same order as the writes in Write. A part whose template does not
    /// match is skipped, and its property keeps whatever value it held before the call.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader)
    {
        if (!ValueBuffer.Matches(CreateDefault(), reader))
        {
            // The exception carries an empty message, so the only sign of failure is that the
            // leading template did not match.
            throw new System.Exception("");
        }
        // The header is always read, into the HeaderSegment the constructor created.
        this.Header.ReadFrom(reader);
        if (ValueBuffer.Matches(DefaultRecordFactory.CreateHeader(), reader))
        {
            this.Target = new DefaultRecordFactory();
            this.Target.ReadFrom(reader);
        }
        this.Options.ReadFrom(reader);
        // Flags are read only when HasFlags is true and OmitsFlags is false. If both are true, no
        // FlagSet2 is read at all.
        if (this.Options.HasFlags() && !this.Options.OmitsFlags())
        {
            this.Flags = new FlagSet2();
            this.Flags.ReadFrom(reader);
        }
        if (ValueBuffer.Matches(RecordHeader2.CreateDefault(), reader))
        {
            this.Timing = new RecordHeader2();
            this.Timing.ReadFrom(reader);
        }
        if (ValueBuffer.Matches(PrimaryRecord.CreateDefault(), reader))
        {
            this.Primary = new PrimaryRecord();
            this.Primary.ReadFrom(reader);
        }
        if (ValueBuffer.Matches(SecondaryRecord.CreateDefault(), reader))
        {
            this.Secondary = new SecondaryRecord();
            this.Secondary.ReadFrom(reader);
        }
        if (ValueBuffer.Matches(BaseEntry.CreateDefault(), reader))
        {
            this.Label = new BaseEntry();
            this.Label.ReadFrom(reader);
        }
        if (ValueBuffer.Matches(PdfRecord.CreateDefault(), reader))
        {
            this.Extra = new PdfRecord();
            this.Extra.ReadFrom(reader);
        }
        if (ValueBuffer.Matches(TrailerRecord.CreateDefault(), reader))
        {
            this.Trailer = new TrailerRecord();
            this.Trailer.ReadFrom(reader);
        }
        if (ValueBuffer.Matches(PayloadRecord2.CreateDefault(), reader))
        {
            this.Payload = new PayloadRecord2();
            this.Payload.ReadFrom(reader);
        }
        // The PrimaryRecord and SecondaryRecord templates are tested a second time after Payload.
        // For example, if a stream has Payload followed by a PrimaryRecord, Primary stays null and
        // Fallback receives that record.
        if (ValueBuffer.Matches(PrimaryRecord.CreateDefault(), reader))
        {
            this.Fallback = new PrimaryRecord();
            this.Fallback.ReadFrom(reader);
        }
        if (ValueBuffer.Matches(SecondaryRecord.CreateDefault(), reader))
        {
            this.Backup = new SecondaryRecord();
            this.Backup.ReadFrom(reader);
        }
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        long start, end;
        // The header is rebuilt from the template on every write, which discards the header loaded
        // by Read. It is first written with a length that gets patched later.
        this.Header = CreateDefault().ToHeader();
        start = writer.BaseStream.Position;
        this.Header.WriteTo(writer);
        if (this.Target != null)
        {
            this.Target.WriteTo(writer);
        }
        this.Options.WriteTo(writer);
        // Flags are written whenever they are non-null, whatever Options reports. Read accepts
        // them back only if HasFlags is true and OmitsFlags is false, so the two must be kept
        // consistent.
        if (this.Flags != null)
        {
            this.Flags.WriteTo(writer);
        }
        if (this.Timing != null)
        {
            this.Timing.WriteTo(writer);
        }
        if (this.Primary != null)
        {
            this.Primary.WriteTo(writer);
        }
        if (this.Secondary != null)
        {
            this.Secondary.WriteTo(writer);
        }
        if (this.Label != null)
        {
            this.Label.WriteTo(writer);
        }
        if (this.Extra != null)
        {
            this.Extra.WriteTo(writer);
        }
        if (this.Trailer != null)
        {
            this.Trailer.WriteTo(writer);
        }
        if (this.Payload != null)
        {
            this.Payload.WriteTo(writer);
        }
        if (this.Fallback != null)
        {
            this.Fallback.WriteTo(writer);
        }
        if (this.Backup != null)
        {
            this.Backup.WriteTo(writer);
        }
        // The header is backpatched with the number of bytes written since start, minus 8. For
        // example, 48 bytes gives a length of 40. The position is then restored to the end so
        // later writes append.
        end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        this.Header.SetLength(end - start - 8L);
        this.Header.WriteTo(writer);
        writer.BaseStream.Position = end;
    }
    #endregion

    #region 字段

    private HeaderSegment header;

    private DefaultRecordFactory target;

    private OptionSet options;

    private FlagSet2 flags;

    private RecordHeader2 timing;

    private PrimaryRecord primary;

    private SecondaryRecord secondary;

    private BaseEntry label;

    private PdfRecord extra;

    private TrailerRecord trailer;

    private PayloadRecord2 payload;

    private PrimaryRecord fallback;

    private SecondaryRecord backup;

    #endregion 字段
    /// <summary>
    /// Only Header and Options are created here. Every other part starts null, so Write omits it
    /// until it is assigned, and Read creates it only on a match.
    /// </summary>
    public ActionDictionary2()
    {
        this.header = new HeaderSegment();
        this.options = new OptionSet();
    }
}
