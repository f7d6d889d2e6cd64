/*
 * Doughnut variant of the pie model. It reports DmlChartType.DoughnutChart and stores the hole
 * size as an entry in the chart attribute set, cast back to int on read.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;


internal class DoughnutChartModel : PieChartModel {
    
    internal override DmlChartType __n5feceb66ffc86f38d952786c() {
        return DmlChartType.DoughnutChart;
    }
    
    internal int HoleSize() {
        return ((int)(GetAttributes().aiwe(DmlChartAttrs.HoleSize)));
    }
    
    internal void HoleSize(int A_0) {
        GetAttributes().aiwe(DmlChartAttrs.HoleSize, A_0);
    }
}
