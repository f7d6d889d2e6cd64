/// <summary>
/// Runs FillWalkerBase's method_0 over a spr䟎, expanding each item with
/// DashedStrokeSplitter.SplitStroke, always processing, with a required count of 2.
/// </summary>
internal class ShapeFillWalker : FillWalkerBase
{
    internal static void Apply(spr䟎 shape)
    {
        ShapeFillWalker walker = new ShapeFillWalker();
        walker.method_0(shape);
    }

    protected override spr䟞[] ExpandItems(spr䟞 item)
    {
        return DashedStrokeSplitter.SplitStroke(item);
    }

    protected override bool ShouldProcess()
    {
        return true;
    }

    protected override int GetRequiredCount()
    {
        return 2;
    }
}
