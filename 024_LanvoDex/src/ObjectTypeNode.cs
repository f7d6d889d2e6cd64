/*
 * Parser context node that gathers string entries into a spr11565 content object. The constructor
 * sets one end marker and three start markers as ASCII byte sequences and installs a single
 * spr11097 child. The reset method creates fresh content before base initialisation.
 * WriteStringItem records an entry for each spr11097 item and then hands every item to the base
 * class.
 */
using System;
using System.Text;

internal class ObjectTypeNode : Context, IContainer
{
    private spr11565 m_content;

    public ObjectTypeNode(ParserContext context, Context parent) : base(context, parent)
    {
        EndMarkers = new byte[][] { Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 14)) };
        StartMarkers = new byte[][]
        {
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 14)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 14)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 14))
        };
        SetChildren(new SegmentNode[] { new spr11097(context, this) });
    }

    public spr11565 GetContent()
    {
        return m_content;
    }

    public void SetContent(spr11565 content)
    {
        m_content = content;
    }

    /// <summary>
    /// Replaces any earlier content, so entries gathered before a reset are dropped from this node.
    /// </summary>
    public override void __n0e17daca5f3e175f448bacac()
    {
        m_content = new spr11565();
        base.InitializeState();
    }

    protected override void SetLevel(int level)
    {
        base.Advance(level);
    }

    public override void WriteStringItem(object item)
    {
        // Items of other types skip the entry step but still reach the base call below. Content
        // must be non-null here, set by the reset method or SetContent.
        spr11097 stringNode = item as spr11097;
        if (stringNode != null)
        {
            spr5562 entry = new spr5562();
            entry.ueu((object)stringNode.ahbg());
            entry.ueu(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum.String);
            GetContent().adew().uew(entry);
        }
        base.__n5feceb66ffc86f38d952786c(item);
    }
}
