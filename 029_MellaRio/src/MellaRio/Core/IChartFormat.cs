// Written from its callers: the options of a chart group (MS-XLS 2.4.x Bar/Pie/Boppop/Scatter/ChartFormat records) as the xlsx reader and writers use them.
namespace MellaRio.Core
{
    public interface IChartFormat
    {
        int GapWidth { get; set; }
        int Overlap { get; set; }
        int FirstSliceAngle { get; set; }
        int DoughnutHoleSize { get; set; }
        SplitType SplitType { get; set; }
        int SplitValue { get; set; }
        int PieSecondSize { get; set; }
        int BubbleScale { get; set; }
        bool ShowNegativeBubbles { get; set; }
        BubbleSizeType SizeRepresents { get; set; }
        DropLineStyleType LineStyle { get; set; }
        bool IsChartChartLine { get; }
        bool IsVaryColor { get; set; }
    }
}
