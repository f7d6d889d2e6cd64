internal enum ChartStyle
{
  Standard,
  Stacked,
  Percent,
  // script position, on the two bits FontFormat.ScriptPosition reads (0 none, 1 subscript, 2 superscript)
  None = 0,
  Subscript = 1,
  Superscript = 2
}
