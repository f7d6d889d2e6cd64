/// <summary>
/// Matches a layout item only when it is a flow container whose content a table builder accepts.
/// The builder first tries the container's built layout with its first combination disabled, then a
/// block list made from the container. Each call makes a fresh builder from the inner filter, so
/// InnerFilter must be set first.
/// </summary>
internal class GroupFilter : ElementFilter
{
    private ElementFilter inner;
    private TableBuilder tableBuilder;

    public GroupFilter(PageContext context)
        : base(null, context)
    {
    }

    internal override bool Matches(LayoutItem item)
    {
        bool result = false;
        tableBuilder = new TableBuilder(inner, context);

        FlowContainer container = item as FlowContainer;
        if (container != null)
        {
            FlowCombinationList combinations = container.BuildLayout();
            combinations.GetFirst().SetEnabled(false);
            result = tableBuilder.Matches(combinations);

            if (!result)
            {
                LayoutBlockList blocks = ElementFactory.CreateBlockList(container);
                result = tableBuilder.Matches(blocks);
            }
        }

        return result;
    }

    internal ElementFilter InnerFilter
    {
        set
        {
            inner = value;
        }
    }
}
