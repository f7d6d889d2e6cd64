/// <summary>
/// Converts an ElementReader into a ChartItem through its single Convert method.
/// </summary>
internal interface IResultConverter
{
    ChartItem Convert(ElementReader reader);
}
