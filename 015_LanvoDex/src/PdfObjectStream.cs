/*
 * A parser node that fills a Type1Object from its child nodes. A StringExtractor supplies the
 * text, and each AsciiTextFilter supplies a value typed as a string. Reset replaces the current
 * object and the pending-name stack and re-enables the first child, so it must run before a new
 * object is collected. The node has no start markers and reads no bytes of its own.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class PdfObjectStream : SourcedNode, ContainerNode, IByteWriter
{
    private Type1Object currentObject;
    private Stack pendingNames;

    public Type1Object CurrentObject
    {
        get { return currentObject; }
        set { currentObject = value; }
    }

    public Stack PendingNames
    {
        get { return pendingNames; }
        set { pendingNames = value; }
    }

    public override void Reset()
    {
        currentObject = new Type1Object();
        pendingNames = new Stack();
        ((StringExtractor)GetChildren()[0]).SetEnabled(true);
        base.Reset();
    }

    public PdfObjectStream(FontContext context, SourcedNode parent) : base(context, parent)
    {
        StartMarkers = new byte[0][];
        EndMarkers = new byte[][] { System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 18)), System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 18)), System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 18)) };
        ArrayList children = new ArrayList(new PatternNode[] { new StringExtractor(this, context.agnj()), new AsciiTextFilter(context, this) });
        children.Add(new AsciiTextFilter(context, this));
        SetChildren((PatternNode[])children.ToArray(typeof(PatternNode)));
    }

    protected override bool TryRead(int position, out byte[] data, out int nextPosition)
    {
        nextPosition = position;
        // Reads nothing itself: it returns true with empty data and leaves the position unchanged.
        data = new byte[0];
        return true;
    }

    protected override void SetDepth(int depth)
    {
        base.AdvancePosition(depth);
    }

    public override void AddItem(object item)
    {
        StringExtractor extractor = item as StringExtractor;
        if (extractor != null)
        {
            currentObject.Text = extractor.ExtractedText;
        }
        else
        {
            // Each filter that reports overwrites Value, so the last one to be added wins.
            AsciiTextFilter filter = item as AsciiTextFilter;
            if (filter != null)
            {
                currentObject.Value = filter.Text;
                currentObject.Kind = ObjectTypeEnum.String;
            }
        }
        base.__n5feceb66ffc86f38d952786c(item);
    }
}
