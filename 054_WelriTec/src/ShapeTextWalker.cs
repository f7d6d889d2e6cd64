/// <summary>
/// Runs FillWalkerBase's method_0 over a spr䟎, expanding each item through
/// StrokeOutlineBuilder.smethod_0, passing null when item.ᜀ() is null.
/// </summary>
internal class ShapeTextWalker : FillWalkerBase
{
    internal static void Apply(spr䟎 shape)
    {
        ShapeTextWalker walker = new ShapeTextWalker();
        walker.method_0(shape);
    }

    protected override spr䟞[] ExpandItems(spr䟞 item)
    {
        return StrokeOutlineBuilder.smethod_0(item, item.ᜀ() is not null ? item.ᜀ().ᜏ() : null);
    }
}
