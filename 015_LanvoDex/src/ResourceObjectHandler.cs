/*
 * Recognises a section bounded by byte markers, collects its text through one SimpleTextCollector
 * child and stores that text as a string Type1Object. The section starts at the ASCII word
 * Language and ends at any of three ASCII words. HandleObject adds each item to Session.Context,
 * so Session must be set, for example through __n0e17daca5f3e175f448bacac, before a collector
 * value arrives.
 */
using System;
using System.Text;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class ResourceObjectHandler : SourcedNode, IByteWriter
{
    private ContextHolder session;

    public ResourceObjectHandler(FontContext context, SourcedNode parent) : base(context, parent)
    {
        // Markers are compared as ASCII byte sequences; the end list also contains the start word.
        StartMarkers = new byte[][] { Encoding.ASCII.GetBytes("Language") };
        EndMarkers = new byte[][] { Encoding.ASCII.GetBytes("Language"), 
            Encoding.ASCII.GetBytes("Lang"), 
            Encoding.ASCII.GetBytes("Codes")
        };
        SetChildren(new PatternNode[] { new SimpleTextCollector(context, this) });
    }

    public ContextHolder Session { get { return session; } set { session = value; } }

    public override void __n0e17daca5f3e175f448bacac()
    {
        // The session is replaced before base.Reset runs, so items from an earlier run are no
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
        // Values that are not a SimpleTextCollector only go to the base call; a collector's text
        // is stored first and the value is then passed on the same way.
        SimpleTextCollector collector = value as SimpleTextCollector;
        if (collector == null)
        {
            base.__n5feceb66ffc86f38d952786c(value);
            return;
        }

        Type1Object item = new Type1Object();
        item.Value = collector.Text;
        item.Kind = ObjectTypeEnum.String;
        Session.Context.saz(item);
        base.__n5feceb66ffc86f38d952786c(value);
    }
}
