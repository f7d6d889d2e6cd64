// A text run of the shape text as the basic layout reads it (015 ContentAdapter, ProxyContentProvider): its run properties through the session's colour converter and font cache, as 062 ColorSchemeResolver does for the 062 shape context.
internal class ContentSource : IPageResources
{
    private readonly RunProperties runProperties;

    private readonly IResourceProvider resources;

    private readonly IMeasurable calculator;

    public ContentSource(RunProperties runProperties, IResourceProvider resources)
    {
        this.runProperties = runProperties;
        this.resources = resources;
        this.calculator = new OffsetValueCalculator(runProperties.Spacing.Fraction);
    }

    IMeasurable IPageResources.Index()
    {
        return this.calculator;
    }

    ArgbColor IPageResources.TextColor()
    {
        return this.resources.GetCache().Convert(this.runProperties);
    }

    ArgbColor IPageResources.BackgroundColor()
    {
        return this.resources.GetCache().ConvertBack(this.runProperties);
    }

    ScaledFont IPageResources.Alignment()
    {
        return this.resources.GetLoader().GetMetrics(this.runProperties);
    }
}
