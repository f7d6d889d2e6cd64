/// <summary>
/// Copies three values, multiplies the fourth by an instance-derived factor, and Create returns a
/// new transform.
/// </summary>
internal class ScaleTransform : ColorFilter
{
    public override spr⃖ Scale(spr⃖ A_0)
    {
        return new spr⃖(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ(), sprỮ.ᜂ(A_0.ᜄ() * this.ᜂ().ᜀ()));
    }

    protected override ColorFilter Create()
    {
        return new ScaleTransform();
    }
}
