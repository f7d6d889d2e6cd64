/// <summary>
/// Sets up one ASCII start marker, six ASCII end markers and two child patterns, then handles items
/// that come back from those children. A Type1ObjectParser item switches off the
/// Type1OtherSubrsWriter child and hands its CurrentItem to phn on the ConfigHolder's ReadConfig
/// result, and a writer item hands over its Output. Every item is then passed on to the base
/// handler.
/// </summary>
internal class ArrayHandler : SourcedNode, IByteWriter
{
    private ConfigHolder state;

    public ArrayHandler(FontContext context, SourcedNode source) : base(context, source)
    {
        base.SetComplete(true);
        base.StartMarkers = new byte[][]
        {
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19))
        };
        base.EndMarkers = new byte[][]
        {
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19)),
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19)),
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19)),
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19)),
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19)),
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19))
        };
        // Order matters: Process reaches the Type1OtherSubrsWriter through GetChildren()[0].
        base.SetChildren(new PatternNode[]
        {
            new Type1OtherSubrsWriter(context, this), new Type1ObjectParser(context, this)
        });
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ConfigHolder State()
    {
        return state;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void State(ConfigHolder value)
    {
        state = value;
    }

    public override void __n0e17daca5f3e175f448bacac()
    {
        // A fresh ConfigHolder replaces the previous one, and Process needs state to be set, here
        // or through the State setter, before it handles a child item.
        state = new ConfigHolder();
        base.Reset();
    }

    protected override void ApplyIndex(int index)
    {
        base.AdvancePosition(index);
    }

    public override void Process(object item)
    {
        Type1ObjectParser customCollection;
        Type1OtherSubrsWriter mCollection;
        if ((customCollection = item as Type1ObjectParser) != null)
        {
            ((Type1OtherSubrsWriter)GetChildren()[0]).SetEnabled(false);
            state.ReadConfig().phn(customCollection.CurrentItem);
        }
        else if ((mCollection = item as Type1OtherSubrsWriter) != null)
        {
            state.ReadConfig().phn(mCollection.Output);
        }

        base.__n5feceb66ffc86f38d952786c(item);
    }
}
