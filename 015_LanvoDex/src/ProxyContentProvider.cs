internal class ProxyContentProvider : ILabeledItem
{
    private readonly ContentSource content;

    private readonly TitledReportController controller;

    IPageResources IDataSource.Data
    {
        get
        {
            return content;
        }
    }

    string ILabeledItem.Label
    {
        get
        {
            return controller.GetTitle();
        }
    }

    public ProxyContentProvider(TitledReportController controller, IResourceProvider resources)
    {
        this.controller = controller;
        content = new ContentSource(controller.__n4e07408562bedb8b60ce05c1(), resources);
    }
}
