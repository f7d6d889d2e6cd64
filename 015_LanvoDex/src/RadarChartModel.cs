/*
 * Radar chart model that keeps its radar style and two axis ids in the chart attribute set. Each
 * of the two axis accessors reads AxIdX or AxIdY as an int and looks the axis up through
 * GetAxes().alnq.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;


internal class RadarChartModel : DmlChartBase, IStyleProvider {
    
    internal override DmlChartType __n5feceb66ffc86f38d952786c() {
        return DmlChartType.RadarChart;
    }
    
    internal RadarStyle RadarStyle() {
        return ((RadarStyle)(GetAttributes().aiwe(DmlChartAttrs.RadarStyle)));
    }
    
    internal void RadarStyle(RadarStyle A_0) {
        GetAttributes().aiwe(DmlChartAttrs.RadarStyle, A_0);
    }
    
    public ChartAxis Leading() {
        return GetAxes().alnq(((int)(GetAttributes().aiwe(DmlChartAttrs.AxIdX))));
    }
    
    public ChartAxis __n4e07408562bedb8b60ce05c1() {
        return GetAxes().alnq(((int)(GetAttributes().aiwe(DmlChartAttrs.AxIdY))));
    }
}
