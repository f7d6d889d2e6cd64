/*
 * Supplies default options as a new GraphicItemNode, rendered with a fresh TransformMatrix before
 * being returned.
 */
#nullable disable

#pragma warning disable

internal class DefaultOptionsProvider : ColorItemBase
{
    protected override GraphicItem CreateOptions()
    {
        GraphicItemNode node = new GraphicItemNode();
        node.Render(new TransformMatrix());

        return node;
    }
}
