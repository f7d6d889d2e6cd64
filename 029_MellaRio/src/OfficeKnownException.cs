// Written from its callers: the message XlsChart.ParseChartRecords gives an index out of range when it reads a chart's text
// records. A message holder held by no folder: its text is unknown, so "" like the other holders' fields
// (ExceptionMessages).
internal static class OfficeKnownException
{
    internal const string CommonErrorMessage = "";
}
