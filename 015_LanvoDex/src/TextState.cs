/*
 * Holds a label, a line width and a stroke color that starts as black RGB (0, 0, 0), and formats
 * them as one string. Each setter returns early when the new value equals the current one, so an
 * unchanged value is not reassigned.
 */
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class TextState
{
  private float lineWidth;
  private PdfRGBColor strokeColor = new PdfRGBColor((byte) 0, (byte) 0, (byte) 0);
  private string label = string.Empty;

  public string Label
  {
    get
    {
      return this.label;
    }
    set
    {
      if (this.label == value)
        return;
      this.label = value;
    }
  }

  public float LineWidth
  {
    get
    {
      return this.lineWidth;
    }
    set
    {
      if ((double) this.lineWidth == (double) value)
        return;
      this.lineWidth = value;
    }
  }

  public PdfRGBColor StrokeColor
  {
    get
    {
      return this.strokeColor;
    }
    set
    {
      if (this.strokeColor == value)
        return;
      this.strokeColor = value;
    }
  }

  /// <summary>
  /// Puts PdfNamedAction.b's result for an indent of 3 before the label and before the width, then
  /// three times before the color. The color is written as its RGB operator string with false
  /// passed.
  /// </summary>
  public override string ToString()
  {
    StringBuilder stringBuilder1 = new StringBuilder();
    int nInd = 3;
    string strInd1 = string.Empty;
    stringBuilder1.Append(PdfNamedAction.b(strInd1, nInd));
    stringBuilder1.Append(this.Label);
    stringBuilder1.Append(PdfNamedAction.b(strInd1, nInd));
    stringBuilder1.Append(this.lineWidth.ToString());
    stringBuilder1.Append(PdfNamedAction.b(strInd1, nInd));
    stringBuilder1.Append(PdfNamedAction.b(strInd1, nInd));
    stringBuilder1.Append(PdfNamedAction.b(strInd1, nInd));
    stringBuilder1.Append(this.strokeColor.GetOperatorString(PdfColorSpace.RGB, false));
    return stringBuilder1.ToString();
  }
}
