/*
 * A parsing context whose start and end markers are the ASCII bytes of PdfNamedAction.b with key 1
 * and whose one child is a TextNode. InitializeState gives it a fresh ActionTarget, and WriteItem
 * turns each TextNode it receives into a string object added to that target, then passes the item
 * on.
 */
using System;


using System.Runtime;


using LanvoDex.Actions;

using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

using System.Text;

internal class NamedActionWriter : Context, IContainer
{

    private ActionTarget m_target;
    public NamedActionWriter(ParserContext parser, Context parent) : base(parser, parent)
    {
        int key = 1;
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

        new TextNode(parser, this)});
    }

    public ActionTarget GetTarget()
    {
        return m_target;
    }
    public void SetTarget(ActionTarget target)
    {
        m_target = target;
    }
    public override void InitializeState()
    {
        m_target = new ActionTarget();
        base.InitializeState();
    }
    protected override void ApplyLevel(int level)
    {
        // Level changes are forwarded unchanged to base.Advance.
        base.Advance(level);
    }
    /// <summary>
    /// GetTarget stays null until InitializeState or SetTarget runs, so one of them must come
    /// before a TextNode arrives; items of other types only reach base.WriteItem.
    /// </summary>
    public override void WriteItem(object item)
    {
        TextNode node = null;

        ObjectBuilder builder = null;
        node = item as TextNode;
        if (node != null)
        {
            builder = new ObjectBuilder();
            builder.ueu((object)node.Text());
            builder.ueu(ObjectTypeEnum.String);
            GetTarget().adew().uew(builder);
        }
        base.WriteItem(item);
    }
}
