/*
 * Parses and emits a container record made of a fixed header, a required object table and up to
 * eleven optional parts, always in one set order. Reading checks the stream against the key from
 * CreateDefault. It then fills each optional property when its key matches, or, for Resources,
 * when the object table's aill and aili allow it. Writing follows the same order and skips null
 * parts. It then seeks back and rewrites the header with the body length, so the writer's stream
 * must support seeking.
 */
using System;
using System.IO;
#pragma warning disable CS1591
partial class ContainerRecord2 : RecordBase
{

    /// <summary>
    /// Header and Objects start non-null because ReadFields and WriteFields use them without a null
    /// check; the optional parts stay null until read or set.
    /// </summary>
    public ContainerRecord2()
    {
        this.header = new ByteBuffer6();
        this.objects = new ObjectTable();
    }

    public ByteBuffer6 Header
    {
        get { return (this.header); }
        set { this.header = value; }
    }

    public DefaultStyle Names
    {
        get { return (this.names); }
        set { this.names = value; }
    }

    public ObjectTable Objects
    {
        get { return (this.objects); }
        set { this.objects = value; }
    }

    public BodyRecord Resources
    {
        get { return (this.resources); }
        set { this.resources = value; }
    }

    public EffectList Fonts
    {
        get { return (this.fonts); }
        set { this.fonts = value; }
    }

    public Annotation Notes
    {
        get { return (this.notes); }
        set { this.notes = value; }
    }

    public Destination Target
    {
        get { return (this.destination); }
        set { this.destination = value; }
    }

    public ObjectRecord Viewport
    {
        get { return (this.viewport); }
        set { this.viewport = value; }
    }

    public PayloadRecord Outline
    {
        get { return (this.outline); }
        set { this.outline = value; }
    }

    public ChecksumRecord Catalog
    {
        get { return (this.catalog); }
        set { this.catalog = value; }
    }

    public LengthRecord Metadata
    {
        get { return (this.metadata); }
        set { this.metadata = value; }
    }

    public Annotation PageCount
    {
        get { return (this.pageCount); }
        set { this.pageCount = value; }
    }

    public Destination Spare
    {
        get { return (this.spare); }
        set { this.spare = value; }
    }

    /// <summary>
    /// Supplies the key that ReadFields requires at the start of the stream and that WriteFields
    /// turns into the header, so changing these values changes both sides at once.
    /// </summary>
    public static KeyCollection2 CreateDefault()
    {
        KeyCollection2 retval = new KeyCollection2();
        retval.SetAltShort((short)15);
        retval.SetShort(0);
        retval.SetInt(61444);
        return retval;
    }

    protected override void ReadFields(BinaryReader reader)
    {
        // A mismatch here is fatal, unlike the optional checks below, which only leave a property
        // unset.
        if (!KeyCollection2.MatchesStream(CreateDefault(), reader))
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        this.Header.__n5feceb66ffc86f38d952786c(reader);
        if (KeyCollection2.MatchesStream(DefaultStyle.CreateDefaultMetrics(), reader))
        {
            this.Names = new DefaultStyle();
            this.Names.__n5feceb66ffc86f38d952786c(reader);
        }
        this.Objects.__n5feceb66ffc86f38d952786c(reader);
        // Resources has no key check; its presence follows from the object table just read. A
        // writer should set it only when aill is true and aili false for that same table, or a
        // reader will not take it back in.
        if (this.Objects.aill() && !this.Objects.aili())
        {
            this.Resources = new BodyRecord();
            this.Resources.__n5feceb66ffc86f38d952786c(reader);
        }
        if (KeyCollection2.MatchesStream(EffectList.aily(), reader))
        {
            this.Fonts = new EffectList();
            this.Fonts.__n5feceb66ffc86f38d952786c(reader);
        }
        // Notes and PageCount share the Annotation.qyg key, and Target and Spare share
        // Destination.ipe, so only their place in this sequence decides which property a matching
        // part goes into.
        if (KeyCollection2.MatchesStream(Annotation.qyg(), reader))
        {
            this.Notes = new Annotation();
            this.Notes.__n5feceb66ffc86f38d952786c(reader);
        }
        if (KeyCollection2.MatchesStream(Destination.ipe(), reader))
        {
            this.Target = new Destination();
            this.Target.__n5feceb66ffc86f38d952786c(reader);
        }
        if (KeyCollection2.MatchesStream(ObjectRecord.CreateHeader(), reader))
        {
            this.Viewport = new ObjectRecord();
            this.Viewport.__n5feceb66ffc86f38d952786c(reader);
        }
        if (KeyCollection2.MatchesStream(PayloadRecord.CreateDefault(), reader))
        {
            this.Outline = new PayloadRecord();
            this.Outline.__n5feceb66ffc86f38d952786c(reader);
        }
        if (KeyCollection2.MatchesStream(ChecksumRecord.CreateHeader(), reader))
        {
            this.Catalog = new ChecksumRecord();
            this.Catalog.__n5feceb66ffc86f38d952786c(reader);
        }
        if (KeyCollection2.MatchesStream(LengthRecord.CreateHeader(), reader))
        {
            this.Metadata = new LengthRecord();
            this.Metadata.__n5feceb66ffc86f38d952786c(reader);
        }
        if (KeyCollection2.MatchesStream(Annotation.qyg(), reader))
        {
            this.PageCount = new Annotation();
            this.PageCount.__n5feceb66ffc86f38d952786c(reader);
        }
        if (KeyCollection2.MatchesStream(Destination.ipe(), reader))
        {
            this.Spare = new Destination();
            this.Spare.__n5feceb66ffc86f38d952786c(reader);
        }
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        // Any Header assigned by a caller is replaced here with one built from CreateDefault.
        this.Header = CreateDefault().BuildKey();
        long start = writer.BaseStream.Position;
        this.Header.__n06de973bb45531d52cdbd483(writer);
        if (this.Names != null)
        {
            this.Names.__n06de973bb45531d52cdbd483(writer);
        }
        // Objects is written unconditionally and must be non-null.
        this.Objects.__n06de973bb45531d52cdbd483(writer);
        if (this.Resources != null)
        {
            this.Resources.__n06de973bb45531d52cdbd483(writer);
        }
        if (this.Fonts != null)
        {
            this.Fonts.__n06de973bb45531d52cdbd483(writer);
        }
        if (this.Notes != null)
        {
            this.Notes.__n06de973bb45531d52cdbd483(writer);
        }
        if (this.Target != null)
        {
            this.Target.__n06de973bb45531d52cdbd483(writer);
        }
        if (this.Viewport != null)
        {
            this.Viewport.__n06de973bb45531d52cdbd483(writer);
        }
        if (this.Outline != null)
        {
            this.Outline.__n06de973bb45531d52cdbd483(writer);
        }
        if (this.Catalog != null)
        {
            this.Catalog.__n06de973bb45531d52cdbd483(writer);
        }
        if (this.Metadata != null)
        {
            this.Metadata.__n06de973bb45531d52cdbd483(writer);
        }
        if (this.PageCount != null)
        {
            this.PageCount.__n06de973bb45531d52cdbd483(writer);
        }
        if (this.Spare != null)
        {
            this.Spare.__n06de973bb45531d52cdbd483(writer);
        }
        // After the body, the writer returns to start and writes the header again, after passing
        // ykl the span minus 8; for example, start 100 and end 164 pass 56. The second header
        // write must take as many bytes as the first, or it would overwrite the body. Position is
        // then restored to end so later writes follow this record.
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        this.Header.ykl(end - start - 8L);
        this.Header.__n06de973bb45531d52cdbd483(writer);
        writer.BaseStream.Position = end;
    }

}

#pragma warning restore CS1591
