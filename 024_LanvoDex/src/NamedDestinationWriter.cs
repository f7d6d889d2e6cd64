/*
 * A parsing context with markers from PdfNamedAction.b with key 8 and a single NamedSource child.
 * InitializeState creates a fresh ActionTarget, and WriteItem wraps the ahbm() value of each
 * NamedSource it receives as a string object added to that target.
 */
using System;



using System.Runtime;

using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

using System.Text;

using LanvoDex.Actions;

internal class NamedDestinationWriter : Context, IContainer
{
    private ActionTarget m_destination;

    public NamedDestinationWriter(ParserContext parser, Context parent) : base(parser, parent)
    {
        int key = 8;
        EndMarkers = new[]
        {
        Encoding.ASCII.GetBytes(PdfNamedAction.b("", key))
        };
        StartMarkers = new[]
        {
             Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)),
        Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)),
        Encoding.ASCII.GetBytes(PdfNamedAction.b("", key))
        };
        SetChildren(new SegmentNode[]
        {
        new NamedSource(parser, this)});
    }

    public ActionTarget GetDestination()
    {
        return m_destination;
    }

    public void SetDestination(ActionTarget destination)
    {
        m_destination = destination;
    }

    public override void InitializeState()
    {
        m_destination = new ActionTarget();
        base.InitializeState();
    }

    /// <summary>
    /// Index changes are forwarded unchanged to base.Advance.
    /// </summary>
    protected override void ApplyIndex(int index)
    {
        base.Advance(index);
    }

    /// <summary>
    /// m_destination stays null until InitializeState or SetDestination runs, so one must precede a
    /// NamedSource; every item, matched or not, then goes to base.WriteItem.
    /// </summary>
    public override void WriteItem(object item)
    {

        NamedSource source = null;


        ObjectBuilder builder = null;
        source = item as NamedSource;
        if (source != null)
        {
            builder = new ObjectBuilder();
            builder.ueu((object)source.ahbm());
            builder.ueu(ObjectTypeEnum.String);
            GetDestination().adew().uew(builder);
        }
        base.WriteItem(item);
    }
}
