/*
 * A content group carrying an arbitrary tag. Its children are visited only when visitor.CanEnter
 * allows it; no Enter or Exit call is made.
 */
using System.Runtime.CompilerServices;

internal class TaggedNode : ContentGroup
{
    private object tag;
    [SpecialName]
    public object Tag()
    {
        return tag;
    }
    [SpecialName]
    public void Tag(object value)
    {
        tag = value;
    }
    public override void Accept(NodeVisitor visitor)
    {
        if (visitor.CanEnter(this))
        {
            base.Accept(visitor);
        }
    }
}
