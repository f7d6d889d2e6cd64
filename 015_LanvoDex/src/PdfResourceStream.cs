/*
 * A parser node that turns text from its single AsciiTextWriter child into string-typed
 * Type1Object entries and stores them in the Resources context. Reset replaces the ContextHolder,
 * which discards the entries collected so far. Any other item is only passed on to the base
 * handler.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class PdfResourceStream : SourcedNode, IByteWriter
{
    private ContextHolder resources;

    public ContextHolder Resources
    {
        get { return resources; }
        set { resources = value; }
    }

    public override void Reset()
    {
        resources = new ContextHolder();
        base.Reset();
    }

    public PdfResourceStream(FontContext context, SourcedNode parent) : base(context, parent)
    {
        StartMarkers = new byte[][] { System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 18)) };
        EndMarkers = new byte[][] { System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 18)), System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 18)), System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 18)) };
        SetChildren(new PatternNode[] { new AsciiTextWriter(context, this) });
    }

    protected override void ApplyCount(int count)
    {
        // A count only moves the base position forward.
        base.AdvancePosition(count);
    }

    public override void AddObjectEntry(object item)
    {
        AsciiTextWriter writer = item as AsciiTextWriter;
        if (writer != null)
        {
            // Each writer item adds one new entry; repeated text produces repeated entries.
            Type1Object entry = new Type1Object();
            entry.Value = writer.GetText();
            entry.Kind = ObjectTypeEnum.String;
            Resources.Context.saz(entry);
        }
        base.__n5feceb66ffc86f38d952786c(item);
    }
}
