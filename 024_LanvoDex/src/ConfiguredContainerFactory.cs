internal class ConfiguredContainerFactory : ChartSeriesBase
{
    /// <summary>
    /// Returns a DefaultSeriesLayout given a new TransformMatrix before the caller receives it.
    /// </summary>
    protected override Container CreateContainer()
    {
        DefaultSeriesLayout obj = new DefaultSeriesLayout();
        obj.SetTransform(new TransformMatrix());
        return obj;
    }

}
