/*
 * Gathers the text found between this node's markers into one array of string objects. Its only
 * child, an AsciiTextCollector, reports each piece of text through Dispatch. Dispatch wraps that
 * text as a Type1Object of kind String and appends it to the ContextHolder that ArrayObject
 * returns. Reset7 must run before any text is dispatched, because it creates that holder.
 */
using System;
using System.Text;
using LanvoDex.Actions;
using ObjectTypeEnum = LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum;

internal class ArrayObjectParser : SourcedNode, IByteWriter
{
    private ContextHolder arrayObject;

    public ArrayObjectParser(FontContext context, SourcedNode parent)
        : base(context, parent)
    {
        var num = 18;
        // There is one start marker and three alternative end markers. Each is the ASCII bytes of
        // the string that PdfNamedAction.b returns for key 18.
        StartMarkers = new[] { Encoding.ASCII.GetBytes(PdfNamedAction.b("", num)) };
        EndMarkers = new[]
        {
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", num)),
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", num)),
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", num))
        };
        SetChildren(new PatternNode[] { new AsciiTextCollector(context, this) });
    }

    public ContextHolder ArrayObject()
    {
        return arrayObject;
    }

    public void ArrayObject(ContextHolder value)
    {
        arrayObject = value;
    }

    public override void Reset7()
    {
        arrayObject = new ContextHolder();
        base.Reset();
    }

    protected override void Advance(int position)
    {
        base.AdvancePosition(position);
    }

    public override void Dispatch(object sender)
    {
        var collector = sender as AsciiTextCollector;
        if (collector != null)
        {
            var item = new Type1Object();
            item.Value(collector.Text);
            item.Kind(ObjectTypeEnum.String);
            ArrayObject().Context.Add(item);
        }

        base.Dispatch(sender);
    }
}
