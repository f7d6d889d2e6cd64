/*
 * Builds one key/value pair while scanning between its markers. Its two children report back
 * through Dispatch. An ArrayObjectParser supplies the key, which is the holder that parser has
 * built, and a PdfResourceStream supplies the value from its Resources.
 */
using System.Text;
using LanvoDex.Actions;

internal class DictionaryEntryParser : SourcedNode, IByteWriter
{
    private ContextHolder key;

    private ContextHolder value;

    public DictionaryEntryParser(FontContext context, SourcedNode parent)
        : base(context, parent)
    {
        var num = 1;
        // Markers are made the same way as in ArrayObjectParser but with key 1: one start marker
        // and three end markers.
        StartMarkers = new[] { Encoding.ASCII.GetBytes(PdfNamedAction.b("", num)) };
        EndMarkers = new[]
        {
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", num)),
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", num)),
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", num))
        };
        SetChildren(new PatternNode[]
        {
            new ArrayObjectParser(context, this),
            new PdfResourceStream(context, this)
        });
    }

    public ContextHolder Key()
    {
        return key;
    }

    public void Key(ContextHolder newKey)
    {
        key = newKey;
    }

    public ContextHolder Value()
    {
        return value;
    }

    public void Value(ContextHolder newValue)
    {
        value = newValue;
    }

    public override void Reset7()
    {
        key = new ContextHolder();
        value = new ContextHolder();
        base.Reset();
    }

    protected override void Advance(int position)
    {
        base.AdvancePosition(position);
    }

    public override void Dispatch(object sender)
    {
        var arrayParser = sender as ArrayObjectParser;
        if (arrayParser != null)
        {
            // The key is the array parser's holder at dispatch time. A later Reset7 on that parser
            // gives it a new holder and leaves this key pointing at the old one.
            key = arrayParser.ArrayObject();
        }
        else
        {
            var resources = sender as PdfResourceStream;
            if (resources != null)
            {
                value = resources.Resources;
            }
        }

        base.Dispatch(sender);
    }
}
