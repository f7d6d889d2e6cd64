/*
 * Runs a base parser over a GlyphBuffer with four child handlers and, as objects reach
 * WriteObject, records them in the acna collection of an spr1786 context. The context is null
 * until reset runs, and WriteObject dereferences it, so reset must come before any object arrives.
 */
using System.Text;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;
using LanvoDex.Actions;

internal class ResourceDictionaryWriter : FontParserBase, spr1885
{
    private byte[] payload;
    private spr1786 context;

    public ResourceDictionaryWriter(GlyphBuffer buffer) : base(buffer, null)
    {
        // Every child gets the same buffer and this instance, so all of them report back through
        // this writer.
        ich(new spr771[] { new spr3235(buffer, this), new spr5406(buffer, this), new spr1374(buffer, this), new spr6460(buffer, this) });
        ibt = new byte[][] { Encoding.ASCII.GetBytes(PdfNamedAction.b("", 7)) };
        ibs = new byte[][] { Encoding.ASCII.GetBytes(PdfNamedAction.b("", 7)) };
    }

    public byte[] GetPayload()
    {
        return payload;
    }

    public void SetPayload(byte[] value)
    {
        payload = value;
    }

    public spr1786 GetContext()
    {
        return context;
    }

    public void SetContext(spr1786 value)
    {
        context = value;
    }

    public void WriteAll()
    {
        int length;
        int consumed;
        byte[] buffer;
        // Stops without work when the base lookup at index 0 fails; otherwise its length drives
        // the base pass and the consumed count is discarded.
        if (!ich(0, out buffer, out length))
        {
            return;
        }
        base.__n0e17daca5f3e175f448bacac(length, out consumed);
    }

    public override void __n0e17daca5f3e175f448bacac()
    {
        // A fresh context each reset means entries from an earlier pass never carry over.
        SetContext(new spr1786());
        SetPayload((byte[]) null);
        base.icm();
    }

    protected override void WriteRaw(int index)
    {
        base.ich(index);
    }

    /// <summary>
    /// Type tests run in order and the first match wins: spr6460 values go straight into the
    /// context, while spr3235, spr1374 and spr5406 ones become dictionary entries, spr5406 giving
    /// two. Every value then goes to the base.
    /// </summary>
    public override void WriteObject(object value)
    {
        spr6460 reference;
        spr3235 first;
        spr1374 second;
        spr5406 third;
        if ((reference = value as spr6460) != null)
        {
            GetContext().acna().tmx(reference.aebx());
        }
        else if ((first = value as spr3235) != null)
        {
            AddDictionaryEntry(first.asej());
        }
        else if ((second = value as spr1374) != null)
        {
            AddDictionaryEntry(second.aseh());
        }
        else if ((third = value as spr5406) != null)
        {
            AddDictionaryEntry(third.tnc());
            AddDictionaryEntry(third.tne());
        }
        base.__n5feceb66ffc86f38d952786c(value);
    }

    private void AddDictionaryEntry(object entryValue)
    {
        // Each entry is filled with a fixed string, then the value, then the Dictionary type, in
        // that order.
        spr3202 item = new spr3202();
        item.tmv(PdfNamedAction.b("", 8));
        item.tmv(entryValue);
        item.tmv(ObjectTypeEnum.Dictionary);
        GetContext().acna().tmx(item);
    }
}
