// Rest of TextRunCopy (MellaRio.WPF.FormulaSheet.CustomFormulaSheet.cs): the private font clone its constructor makes and
// its Font override returns, so that changes to the copy do not reach the source font.
internal partial class TextRunCopy
{
  private MellaRio.Core.IFont font;
}
