/// <summary>
/// Chart element tied to a ChartHost that adds nothing beyond the base constructor.
/// </summary>
internal class PlotContextBase : ChartElementBase
{
    public PlotContextBase(ChartHost master)
        : base(master)
    {            
    }
}
