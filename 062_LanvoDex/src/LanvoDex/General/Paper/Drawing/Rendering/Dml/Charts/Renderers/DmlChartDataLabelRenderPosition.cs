namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
    /// <summary>
    /// Where a chart data label is drawn against its anchor point (held by no folder; written from its callers):
    /// 024 ChartPath.BuildLabelTransform switches on it to offset the label, LabelPlacer2/Raft.Report pass the side
    /// they place a label on. No caller converts it to or from a number.
    /// </summary>
    internal enum DmlChartDataLabelRenderPosition
    {
        Center,
        Top,
        Bottom,
        Left,
        Right
    }
}
