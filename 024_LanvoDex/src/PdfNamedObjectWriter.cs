/// <summary>
/// A writer filter that starts a fresh PdfRootNode on reset. When it visits a PdfTokenSource, it
/// records that source's ira() value as a String-typed entry through Root.abcc(). It then passes
/// every visited value, token source or not, on to the base handler.
/// </summary>
internal class PdfNamedObjectWriter : FilterBase, IObjectWriter {
    private PdfRootNode root;

    public PdfNamedObjectWriter(DocumentContext context, FilterBase parent) : base(context, parent) {
        int key = 17;
        // One ASCII-encoded array from PdfNamedAction.b with key 17 goes into ipy, and three go
        // into ipx.
        ipy = new byte[][]{System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key))};
        ipx = new byte[][]{System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key))};
        // Registers a single PdfTokenSource as the child handler.
        iqm(new ObjectHandler[]{new PdfTokenSource(context, this)});
    }

    public PdfRootNode Root {
        get {
            return root;
        }
        set {
            root = value;
        }
    }

    public override void __n0e17daca5f3e175f448bacac() {
        root = new PdfRootNode();
        base.iqo();
    }

    protected override void SetCount(int count) {
        base.iqm(count);
    }

    public override void Visit(object value) {
        PdfTokenSource source = value as PdfTokenSource;
        if (source != null) {
            ObjectWriter writer = new ObjectWriter();
            writer.tdb((object)source.ira());
            writer.tdb(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum.String);
            // Root must already be set, by the reset method or the Root setter, before a token
            // source is visited.
            Root.abcc().tdd(writer);
        }
        base.__n5feceb66ffc86f38d952786c(value);
    }
}
