internal enum ChartStyle
{
  Standard,
  Stacked,
  Percent,
}
