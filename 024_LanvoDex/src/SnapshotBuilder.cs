/// <summary>
/// Transform builds a new ColorValue2 that keeps color.ᜁ() and takes AlphaEditor's result after
/// applying this.ᜂ().ᜀ(); CreateEmpty returns a fresh builder.
/// </summary>
internal class SnapshotBuilder : spr⃑
{
    public override ColorValue2 Transform(ColorValue2 color)
    {
        AlphaEditor editor = new AlphaEditor(color);
        editor.ᜀ(this.ᜂ().ᜀ());
        return new ColorValue2(color.ᜁ(), editor.ᜁ());
    }

    protected override spr⃑ CreateEmpty()
    {
        return new SnapshotBuilder();
    }
}
