/*
 * Builds a pattern node that is marked complete at construction, is delimited by start and end
 * byte markers, and has one FontObjectWriter child. When UpdateFromValue receives a
 * FontObjectWriter, it attaches that writer's Writer to the field's context before passing the
 * value to the base class.
 */
using System.Text;

internal class NamedActionField : SourcedNode, IByteWriter
{
    public NamedActionField(FontContext context, SourcedNode parent)
        : this(context, parent, false)
    {
    }

    public NamedActionField(FontContext context, SourcedNode parent, bool isNested)
        : base(context, parent)
    {
        int _byteCaps = 14;
        SetComplete(true);
        // The markers are the ASCII bytes of strings returned by PdfNamedAction.b, and both start
        // markers come from identical calls.
        StartMarkers = new byte[][] { Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", _byteCaps)), Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", _byteCaps)) };
        EndMarkers = new byte[][] { Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", _byteCaps)) };
        SetChildren(new PatternNode[] { new FontObjectWriter(context, this, isNested, false) });
    }

    #region NamedActionField Members

    public ContextHolder FieldData
    {
        get
        {
            return fieldData;
        }
        set
        {
            fieldData = value;
        }
    }

    #endregion

    public override void ResetState()
    {
        // fieldData is null until this method or the FieldData setter runs, so one of them must
        // come before UpdateFromValue receives a FontObjectWriter.
        fieldData = new ContextHolder();
        base.Reset();
    }

    protected override void SetFlags(int flags)
    {
        base.AdvancePosition(flags);
    }

    public override void UpdateFromValue(object value)
    {
        FontObjectWriter lobject;

        if ((lobject = value as FontObjectWriter) != null)
        {
            fieldData.Context.Attach(lobject.Writer);
        }

        base.ProcessValue(value);
    }

    private ContextHolder fieldData;
}
