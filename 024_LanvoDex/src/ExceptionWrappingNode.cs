/*
 * Base for nodes that insist on an owner from their parent context and rethrow any failure from
 * processing as an ActionException naming the node's type.
 */
using System;

internal abstract class ExceptionWrappingNode : NodeBase
{
    private ParentContext context;

    protected ExceptionWrappingNode(ParentContext context, ExceptionWrappingNode parent) : base(parent, context.GetOwner())
    {
        int key = 4;
        this.context = context;
        bool flag = context.GetOwner() == null;
        if (flag)
        {
            throw new ActionException(string.Format(LanvoDex.Actions.PdfNamedAction.Decode("", key), base.GetType().Name));
        }
    }

    public ParentContext Context
    {
        get
        {
            return this.context;
        }
    }

    public override void Process(int input, out int result)
    {
        int key = 2;
        try
        {
            base.ProcessCore(input, out result);
        }
        catch (Exception exception)
        {
            // The caught exception stays as the inner exception, and the message adds the
            // formatter's rendering of this node to its runtime type name.
            throw new ActionException(string.Format(LanvoDex.Actions.PdfNamedAction.Decode("", key), base.GetType().Name + new NameFormatter().Format(this)), exception);
        }
    }
}
