/// <summary>
/// Color effect that adds ᜂ().ᜀ() to a value read through a Cursor, then rebuilds the color with
/// A_0.ᜁ().
/// </summary>
internal class AdjustedRange : ColorEffect
{
    public override Color Transform(Color A_0)
    {
        Cursor cursor = new Cursor(A_0);
        cursor.ᜁ(cursor.ᜀ() + this.ᜂ().ᜀ());
        return new Color(A_0.ᜁ(), cursor.ᜁ());
    }

    protected override ColorEffect Create()
    {
        return new AdjustedRange();
    }
}
