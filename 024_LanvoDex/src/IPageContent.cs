/// <summary>
/// Exposes a content frame, scaling, rendering into a text frame, and chart creation.
/// </summary>
internal interface IPageContent
{
    [System.Runtime.CompilerServices.SpecialName]
    IContentFrame Frame();
    void Scale(double factor);
    void Render(ITextFrame frame, bool clip);
    ChartElement CreateChart();
}
