/*
 * Gathers results from four child handlers into the outline of an owning ShapeHolder. The
 * constructor registers the handlers. HandleObject then wraps what each finished handler yields in
 * ParsedObject dictionaries and adds them through Owner().Outline().rwi, before passing the item
 * on to the base class. Owner starts null, so SetOwner or the reset override must run before
 * HandleObject receives one of the four handler types, since each branch dereferences Owner().
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class DocumentWriter2 : ActionNode, IObjectParser
{
    private byte[] payload;
    private ShapeHolder owner;

    /// <summary>
    /// The four handlers go to base.hpz as one array in this order, and hpl and hpk each get a
    /// single ASCII-encoded byte array from PdfNamedAction.b("", 14).
    /// </summary>
    public DocumentWriter2(ActionHost host)
        : base(host, null)
    {
        base.hpz(new ActionBase[4]
        {
			new DestinationWriter(host, this),
			new spr3171(host, this),
			new NamedActionWriter(host, this),
			new spr6405(host, this)
		});
        base.hpl = new byte[1][]
        {
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 14))
        };
        base.hpk = new byte[1][]
        {
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 14))
        };
    }

    public byte[] Payload()
    {
        return payload;
    }

    public void SetPayload(byte[] value)
    {
        payload = value;
    }

    public ShapeHolder Owner()
    {
        return owner;
    }

    public void SetOwner(ShapeHolder value)
    {
        owner = value;
    }

    /// <summary>
    /// Keeps calling hpz(0, ...) until it returns false, and passes each index it yields to the
    /// base overload; the data and result outputs are not used.
    /// </summary>
    public void WriteEntries()
    {
        int index;
        byte[] data;
        for (; hpz(0, out data, out index); )
        {
            base.__n0e17daca5f3e175f448bacac(index, out int result);
        }
    }

    /// <summary>
    /// Reset: installs a fresh ShapeHolder, so later outline entries go to a new owner. It then
    /// drops the payload before the base reset runs.
    /// </summary>
    public override void __n0e17daca5f3e175f448bacac()
    {
        SetOwner(new ShapeHolder());
        SetPayload(null);
        base.hqe();
    }

    protected override void ProcessIndex(int index)
    {
        base.hpz(index);
    }

    /// <summary>
    /// spr3171 contributes two dictionaries, from rwn and then rwp. The other three handler types
    /// contribute one each. Items of any other type go straight to the base call.
    /// </summary>
    public override void HandleObject(object item)
    {
        if (item is spr6405)
        {
            spr6405 entry = (spr6405)item;
            Owner().Outline().rwi(entry.abdy());
        }
        else if (item is DestinationWriter)
        {
            DestinationWriter destination = (DestinationWriter)item;
            ParsedObject parsed = new ParsedObject();
            parsed.SetName(LanvoDex.Actions.PdfNamedAction.b("", 0));
            parsed.SetValue((object)destination.Buffer());
            parsed.SetObjectType(ObjectTypeEnum.Dictionary);
            Owner().Outline().rwi(parsed);
        }
        else if (item is NamedActionWriter)
        {
            NamedActionWriter namedAction = (NamedActionWriter)item;
            ParsedObject parsed = new ParsedObject();
            parsed.SetName(LanvoDex.Actions.PdfNamedAction.b("", 0));
            parsed.SetValue((object)namedAction.Context2());
            parsed.SetObjectType(ObjectTypeEnum.Dictionary);
            Owner().Outline().rwi(parsed);
        }
        else if (item is spr3171)
        {
            spr3171 pair = (spr3171)item;
            ParsedObject first = new ParsedObject();
            first.SetName(LanvoDex.Actions.PdfNamedAction.b("", 0));
            first.SetValue((object)pair.rwn());
            first.SetObjectType(ObjectTypeEnum.Dictionary);
            Owner().Outline().rwi(first);
            ParsedObject second = new ParsedObject();
            second.SetName(LanvoDex.Actions.PdfNamedAction.b("", 0));
            second.SetValue((object)pair.rwp());
            second.SetObjectType(ObjectTypeEnum.Dictionary);
            Owner().Outline().rwi(second);
        }
        base.__n5feceb66ffc86f38d952786c(item);
    }
}
