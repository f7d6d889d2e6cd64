/*
 * Holds one arbitrary object. Accept4 visits its children only when the visitor's Visit returns
 * true.
 */
using LanvoDex;
using LanvoDex.Fields;

internal class ValueHolder2 : ContainerNode2
{
    private object content;

    public object Content
    {
        get
        {
            return this.content;
        }
        set
        {
            this.content = value;
        }
    }

    public override void Accept4(ExportState visitor)
    {
        if (visitor.Visit(this))
        {
            base.Accept(visitor);
        }
    }
}
