/// <summary>
/// Takes a TextureBrush2, a ChartSeries2 and an ArrayList of records.
/// </summary>
internal interface IRecordWriter
{
	void Write(TextureBrush2 brush, ChartSeries2 series, System.Collections.ArrayList records);
}
