/// <summary>
/// Adapts a titled report controller into a labeled data source. The label is fetched on every
/// call, while the content is built once from its run properties.
/// </summary>
internal class ProxyContentProvider : ILabeledItem
{
    private readonly ContentSource content;

    private readonly TitledReportController controller;

    IPageResources IDataSource.Data()
    {
        return content;
    }

    string ILabeledItem.Label()
    {
        return controller.GetTitle();
    }

    public ProxyContentProvider(TitledReportController controller, IResourceProvider resources)
    {
        this.controller = controller;
        content = new ContentSource(controller.GetRunProperties(), resources);
    }
}
