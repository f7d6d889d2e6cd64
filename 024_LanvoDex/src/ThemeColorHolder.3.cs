/// <summary>
/// Stores a theme color and binds it by having the resolver build a binder for that color; cloning
/// copies the color into a new holder.
/// </summary>
internal class ThemeColorHolder : ThemeHolderBase
{
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor ReadColor()
    {
        return this.smz;
    }

    public void WriteColor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor color)
    {
        this.smz = color;
    }

    protected override BoundColor Bind(ColorResolver resolver)
    {
        ColorBinder binder = resolver.__n5feceb66ffc86f38d952786c(this.ReadColor());
        return binder.__n6b86b273ff34fce19d6b804e(resolver, null);
    }

    public override ColorBinder Clone()
    {
        ThemeColorHolder copy = new ThemeColorHolder();
        // The color is set on the new holder first, and then that holder is passed to the
        // inherited method on the next line.
        copy.WriteColor(this.ReadColor());
        this.__n3fdba35f04dc8c462986c992(copy);
        return copy;
    }
}
