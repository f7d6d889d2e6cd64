/*
 * Recognises a section bounded by byte markers, reads its text through one TextNode2 child via
 * GetText and stores that text as a string Type1Object. The section starts at the ASCII word
 * DocumentType and ends at any of three ASCII spellings of that word. HandleObject adds each item
 * to Session.Context, so Session must be set, for example through __n0e17daca5f3e175f448bacac,
 * before a TextNode2 value arrives.
 */
using System;
using System.Text;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class StringObjectHandler : SourcedNode, IByteWriter
{
    private ContextHolder session;

    public StringObjectHandler(FontContext context, SourcedNode parent) : base(context, parent)
    {
        StartMarkers = new byte[][] { Encoding.ASCII.GetBytes("DocumentType") };
        EndMarkers = new byte[][] { Encoding.ASCII.GetBytes("DocumentType"), 
            Encoding.ASCII.GetBytes("Document Types"), 
            Encoding.ASCII.GetBytes("Document Type")
        };
        SetChildren(new PatternNode[] { new TextNode2(context, this) });
    }

    public ContextHolder Session { get { return session; } set { session = value; } }

    public override void __n0e17daca5f3e175f448bacac()
    {
        // A new session replaces the old one before base.Reset runs, so earlier items are no
        // longer reached through Session.
        session = new ContextHolder();
        base.Reset();
    }

    protected override void Configure(int position)
    {
        base.AdvancePosition(position);
    }

    public override void HandleObject(object value)
    {
        // Values that are not a TextNode2 only go to the base call; a node's text is stored first
        // and the value is then passed on the same way.
        TextNode2 node = value as TextNode2;
        if (node == null)
        {
            base.__n5feceb66ffc86f38d952786c(value);
            return;
        }

        Type1Object item = new Type1Object();
        item.Value = node.GetText();
        item.Kind = ObjectTypeEnum.String;
        Session.Context.saz(item);
        base.__n5feceb66ffc86f38d952786c(value);
    }
}
