/// <summary>
/// Empty class with only a public parameterless constructor.
/// </summary>
internal class ReportMarker
{
    public ReportMarker()
    {
    }
}
