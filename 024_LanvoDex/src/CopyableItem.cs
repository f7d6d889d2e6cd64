/// <summary>
/// Copyable entry that writes its value into a render target's state and clones itself through
/// CopyTo.
/// </summary>
internal class CopyableItem : CopyableBase
{
    public override void Apply(RenderTarget A_0)
    {
        A_0.GetState().SetValue(GetValue());
    }

    public override CopyableBase Clone()
    {
        CopyableItem a = new CopyableItem();
        CopyTo(a);
        return (a);
    }
}
