// Written from its callers: the data labels of a chart data point, with the members the callers use through it.
namespace MellaRio.Core
{
    public interface IChartDataLabels : IChartTextArea
    {
        object Parent { get; }
        DataLabelPositionType Position { get; set; }
        bool HasLegendKey { get; set; }
        bool HasValue { get; set; }
        bool HasCategoryName { get; set; }
        bool HasPercentage { get; set; }
        bool HasBubbleSize { get; set; }
        bool HasSeriesName { get; set; }
        bool ShowLeaderLines { get; set; }
        string Delimiter { get; set; }
    }
}
