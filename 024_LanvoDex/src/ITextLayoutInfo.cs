/// <summary>
/// Reports text anchoring, the number of lines and a minimum font size for laying out text.
/// </summary>
interface ITextLayoutInfo
{
  LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType AnchoringType { get; }
  int LineCount { get; }
  double MinFontSize { get; }
}
