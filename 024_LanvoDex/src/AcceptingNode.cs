/// <summary>
/// Brackets base.uin(visitor) between two visitor callbacks that each receive this node.
/// </summary>
internal class AcceptingNode : spr4232
{
    public override void Accept(spr4253 visitor)
    {
        visitor.__nd4735e3a265e16eee03f5971(this);
        base.uin(visitor);
        visitor.__n6b86b273ff34fce19d6b804e(this);
    }
}
