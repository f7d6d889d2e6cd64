// Render context a chart text layout is built in (015 ChartLabel, LayoutState.BuildLayout): holds the document's action context as its resources.
internal class RenderContext3
{
    private readonly ActionContext resources;

    internal RenderContext3(ActionContext resources)
    {
        this.resources = resources;
    }

    internal ActionContext Resources
    {
        get { return resources; }
    }
}
