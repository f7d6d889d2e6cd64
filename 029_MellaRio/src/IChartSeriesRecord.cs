/// <summary>
/// Contract exposing one readable and writable boolean Enabled flag.
/// </summary>
internal interface IChartSeriesRecord
{
    bool Enabled { get; set; }
}
