/*
 * Reads and writes a record made of a leading spr4676 part, an always-present spr5855 part and up
 * to eleven optional parts, overriding ClipBase's Read and Write. Read first checks the stream
 * against the spr1545 value from CreateDefault. It then fills each optional part except Cursor
 * only when spr1545.tmz matches that part's type-specific value against the reader, creating a
 * fresh instance before reading it. Write emits the non-null parts in the same order, then seeks
 * back and rewrites Primary with a figure computed from the bytes written. The constructor creates
 * Primary and Reserve, which both methods use without null checks.
 */
using System;
using System.IO;

class ContentBundle : ClipBase
{
    private spr4676 primary;
    private spr859 secondary;
    private spr5855 reserve;
    private spr2984 cursor;
    private spr3416 anchor;
    private spr1616 marker;
    private spr5427 offset;
    private spr2515 rule;
    private spr461 annotation;
    private belsarel00 section;
    private spr5588 region;
    private spr1616 action;
    private spr5427 tail;

    public spr4676 Primary()
    {
        return primary;
    }

    public void Primary(spr4676 value)
    {
        this.primary = value;
    }

    public spr859 Secondary()
    {
        return secondary;
    }

    public void Secondary(spr859 value)
    {
        this.secondary = value;
    }

    public spr5855 Reserve()
    {
        return reserve;
    }

    public void Reserve(spr5855 value)
    {
        this.reserve = value;
    }

    public spr2984 Cursor()
    {
        return this.cursor;
    }

    public void Cursor(spr2984 value)
    {
        this.cursor = value;
    }

    public spr3416 Anchor()
    {
        return this.anchor;
    }

    public void Anchor(spr3416 value)
    {
        this.anchor = value;
    }

    public spr1616 Marker()
    {
        return marker;
    }

    public void Marker(spr1616 value)
    {
        this.marker = value;
    }

    public spr5427 Offset()
    {
        return offset;
    }

    public void Offset(spr5427 value)
    {
        this.offset = value;
    }

    public spr2515 Rule()
    {
        return rule;
    }

    public void Rule(spr2515 value)
    {
        this.rule = value;
    }

    public spr461 Annotation()
    {
        return annotation;
    }

    public void Annotation(spr461 value)
    {
        this.annotation = value;
    }

    public belsarel00 Section()
    {
        return section;
    }

    public void Section(belsarel00 value)
    {
        this.section = value;
    }

    public spr5588 Region()
    {
        return region;
    }

    public void Region(spr5588 value)
    {
        this.region = value;
    }

    public spr1616 Action()
    {
        return action;
    }

    public void Action(spr1616 value)
    {
        this.action = value;
    }

    public spr5427 Tail()
    {
        return tail;
    }

    public void Tail(spr5427 value)
    {
        this.tail = value;
    }

    /// <summary>
    /// Builds a new spr1545 from 15, a zero short and 0xF004 on every call. Read uses it as the
    /// expected value for its opening check, and Write derives Primary's value from it through
    /// tna().
    /// </summary>
    public static spr1545 CreateDefault()
    {
        spr1545 a = new spr1545();
        a.tnc(15);
        a.tna((short)0);
        a.tna(0xF004);
        return a;
    }

    protected override void Read(BinaryReader reader)
    {
        // When spr1545.tmz rejects the stream against the CreateDefault value, Read throws before
        // touching any field.
        if (!spr1545.tmz(CreateDefault(), reader))
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }

        // Primary and Reserve are read unconditionally into the instances made by the constructor,
        // so setting either to null makes Read throw a NullReferenceException.
        Primary().__n5feceb66ffc86f38d952786c(reader);

        // A guarded part gets a new instance only when its guard matches. Otherwise the field
        // keeps its earlier value, which is null on a new ContentBundle.
        if (spr1545.tmz(spr859.abed(), reader))
        {
            this.Secondary(new spr859());
            Secondary().__n5feceb66ffc86f38d952786c(reader);
        }

        Reserve().__n5feceb66ffc86f38d952786c(reader);

        // Cursor has no guard of its own. It is read only when the Reserve just read reports
        // aenr() true and aeno() false, so this block must stay after the Reserve read.
        if (Reserve().aenr() && !Reserve().aeno())
        {
            this.Cursor(new spr2984());
            Cursor().__n5feceb66ffc86f38d952786c(reader);
        }

        if (spr1545.tmz(spr3416.aeoe(), reader))
        {
            this.Anchor(new spr3416());
            Anchor().__n5feceb66ffc86f38d952786c(reader);
        }

        // Marker and Action both use the guard spr1616.pch(), so the order of these two blocks
        // decides which field a matching part lands in: the first match fills Marker and the next
        // fills Action.
        if (spr1545.tmz(spr1616.pch(), reader))
        {
            this.Marker(new spr1616());
            Marker().__n5feceb66ffc86f38d952786c(reader);
        }

        // Offset and Tail likewise share spr5427.hla(), so the first match fills Offset and a
        // later one fills Tail.
        if (spr1545.tmz(spr5427.hla(), reader))
        {
            Offset(new spr5427());
            Offset().__n5feceb66ffc86f38d952786c(reader);
        }

        if (spr1545.tmz(spr2515.tnv(), reader))
        {
            this.Rule(new spr2515());
            Rule().__n5feceb66ffc86f38d952786c(reader);
        }

        if (spr1545.tmz(spr461.abeo(), reader))
        {
            this.Annotation(new spr461());
            Annotation().__n5feceb66ffc86f38d952786c(reader);
        }

        if (spr1545.tmz(belsarel00.acvf(), reader))
        {
            this.Section(new belsarel00());
            Section().__n5feceb66ffc86f38d952786c(reader);
        }

        if (spr1545.tmz(spr5588.acvc(), reader))
        {
            this.Region(new spr5588());
            Region().__n5feceb66ffc86f38d952786c(reader);
        }

        if (spr1545.tmz(spr1616.pch(), reader))
        {
            Action(new spr1616());
            Action().__n5feceb66ffc86f38d952786c(reader);
        }

        if (spr1545.tmz(spr5427.hla(), reader))
        {
            this.Tail(new spr5427());
            Tail().__n5feceb66ffc86f38d952786c(reader);
        }
    }

    /// <summary>
    /// Parts are written in Read's order, and null optional parts are skipped. Cursor is written
    /// whenever it is non-null, whatever Reserve's flags are.
    /// </summary>
    protected override void Write(BinaryWriter writer)
    {
        // Primary is reset from CreateDefault() before writing, so a value set earlier through
        // Primary(value) is not kept.
        this.Primary(CreateDefault().tna());
        // start records where Primary begins so it can be rewritten in place once the total size
        // is known.
        long start = writer.BaseStream.Position;
        Primary().__n353767b239099863e13ca954(writer);
        if (Secondary() != null)
        {
            Secondary().__n353767b239099863e13ca954(writer);
        }

        Reserve().__n353767b239099863e13ca954(writer);

        if (Cursor() != null)
        {
            Cursor().__n353767b239099863e13ca954(writer);
        }

        if (Anchor() != null)
        {
            Anchor().__n353767b239099863e13ca954(writer);
        }

        if (Marker() != null)
        {
            Marker().__n353767b239099863e13ca954(writer);
        }

        if (Offset() != null)
        {
            Offset().__n353767b239099863e13ca954(writer);
        }

        if (Rule() != null)
        {
            Rule().__n353767b239099863e13ca954(writer);
        }

        if (Annotation() != null)
        {
            Annotation().__n353767b239099863e13ca954(writer);
        }

        if (Section() != null)
        {
            Section().__n353767b239099863e13ca954(writer);
        }

        if (Region() != null)
        {
            Region().__n353767b239099863e13ca954(writer);
        }

        if (Action() != null)
        {
            Action().__n353767b239099863e13ca954(writer);
        }

        if (Tail() != null)
        {
            Tail().__n353767b239099863e13ca954(writer);
        }

        // After all parts, the stream returns to start and Primary receives end - start - 8
        // through vpz. For example, start 100 and end 160 give 52.
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        Primary().vpz(end - start - 8);
        // The second write lands over the first copy of Primary, so its written size must not
        // change between the two writes, or it would overwrite the part that follows.
        Primary().__n353767b239099863e13ca954(writer);
        // Restores the position to the record's end so later writes follow it.
        writer.BaseStream.Position = end;
    }

    /// <summary>
    /// Only Primary and Reserve exist up front. Optional parts stay null until Read or a setter
    /// fills them, and Write skips them while they are null.
    /// </summary>
    public ContentBundle()
    {
        primary = new spr4676();
        reserve = new spr5855();
    }
}
