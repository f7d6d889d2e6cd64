/*
 * Turns a digit string into a bar-pattern string and sets the bar dimensions used to draw it.
 * Decode filters the input, keeps at most 11 characters, adds each digit's pattern after a start
 * pattern, then adds a check-digit pattern and a stop pattern, and records the data and check
 * digit on the base class. RenderPrimary sets the bar width from NarrowBarWidth. WriteOutput sets
 * the full and short bar heights from QuietZoneTop. Each size is checked in inches and replaced by
 * a default when it falls outside a fixed band.
 */
using System.Drawing;
using GaldeVik.WebUI;


internal class CheckDigitBarcode : EncoderBase
{
  #region Constant
  /// <summary>
  /// Pattern emitted before the first data digit.
  /// </summary>
  private static string StartCode;
  /// <summary>
  /// Pattern appended after the check-digit pattern.
  /// </summary>
  private static string StopCode;
  /// <summary>
  /// One pattern per digit, indexed by the digit's numeric value 0 to 9.
  /// </summary>
  private static string[] DigitCodes;
  #endregion

  #region Init
  static CheckDigitBarcode()
  {
    // The static constructor fills all three pattern fields once, before any instance is used.
    StartCode = BarCodeHtmlHelper.DecodeString("==}", 2);
    StopCode = BarCodeHtmlHelper.DecodeString("", 2);
    DigitCodes = new string[]
      {
        BarCodeHtmlHelper.DecodeString("7k<m6k;", 2),
        BarCodeHtmlHelper.DecodeString("", 2),
        BarCodeHtmlHelper.DecodeString("", 2),
        BarCodeHtmlHelper.DecodeString("", 2),
        BarCodeHtmlHelper.DecodeString("", 2),
        BarCodeHtmlHelper.DecodeString("", 2),
        BarCodeHtmlHelper.DecodeString("", 2),
        BarCodeHtmlHelper.DecodeString("", 2),
        BarCodeHtmlHelper.DecodeString("", 2),
        BarCodeHtmlHelper.DecodeString("", 2)
      };
  }

  internal CheckDigitBarcode(BarcodeControl A_0) : base(A_0)
  {
  }
  #endregion


  #region Virtual Method
  internal override void RenderPrimary()
  {
    float barWidthInches = GraphicsUnitConverter.ToInches(this.Source.Unit, this.Source.Resolution.Width, this.Source.NarrowBarWidth);
    // Widths outside the 0.015 to 0.025 inch band fall back to 0.02 inch; widths inside it are
    // kept.
    if (barWidthInches < 0.015f)
    {
      // Adding 0.5 before the int cast rounds a positive pixel count to the nearest whole pixel,
      // for example 5.6 becomes 6.
      this.Layout.SetBarWidth((int)(GraphicsUnitConverter.ToPixels(GraphicsUnit.Inch, this.Source.Resolution.Width, 0.02f) + 0.5f));
      return;
    }
    if (barWidthInches > 0.025f)
    {
      this.Layout.SetBarWidth((int)(GraphicsUnitConverter.ToPixels(GraphicsUnit.Inch, this.Source.Resolution.Width, 0.02f) + 0.5f));
      return;
    }
    this.Layout.SetBarWidth((int)(GraphicsUnitConverter.ToPixels(GraphicsUnit.Inch, this.Source.Resolution.Width, barWidthInches) + 0.5f));
  }

  internal override void WriteOutput()
  {
    float barHeightInches = GraphicsUnitConverter.ToInches(this.Source.Unit, this.Source.Resolution.Height, this.Source.QuietZoneTop);
    // Heights outside the 0.115 to 0.135 inch band become 0.125 inch; the int cast here truncates
    // instead of rounding.
    if (barHeightInches < 0.115f)
    {
      this.Layout.SetBarHeight((int)GraphicsUnitConverter.ToPixels(GraphicsUnit.Inch, this.Source.Resolution.Height, 0.125f));
    }
    else
    {
      if (barHeightInches > 0.135f)
      {
        this.Layout.SetBarHeight((int)GraphicsUnitConverter.ToPixels(GraphicsUnit.Inch, this.Source.Resolution.Height, 0.125f));
      }
      else
      {
        this.Layout.SetBarHeight((int)GraphicsUnitConverter.ToPixels(GraphicsUnit.Inch, this.Source.Resolution.Height, barHeightInches));
      }
    }
    float shortBarHeightInches = GraphicsUnitConverter.ToInches(this.Source.Unit, this.Source.Resolution.Height, this.Source.QuietZoneTop);
    // The short bar uses a 0.04 to 0.06 inch band with a 0.05 inch default.
    if (shortBarHeightInches < 0.04f)
    {
      this.Layout.SetShortBarHeight((int)GraphicsUnitConverter.ToPixels(GraphicsUnit.Inch, this.Source.Resolution.Height, 0.05f));
      return;
    }
    if (shortBarHeightInches > 0.06f)
    {
      this.Layout.SetShortBarHeight((int)GraphicsUnitConverter.ToPixels(GraphicsUnit.Inch, this.Source.Resolution.Height, 0.05f));
      return;
    }
    this.Layout.SetShortBarHeight((int)GraphicsUnitConverter.ToPixels(GraphicsUnit.Inch, this.Source.Resolution.Height, shortBarHeightInches));
  }

  internal override string Decode(string A_0)
  {
    string result;
    try
    {
      // Only characters in EncodingTables.StartPattern survive, so other characters never reach
      // the loop.
      A_0 = EncodingTables.KeepCharsIn(A_0, EncodingTables.StartPattern);
      string A_ = "";
      string text = "";
      text += StartCode;
      int num = 0;
      int num2 = 0;
      int i = 0;
      while (i < A_0.Length)
      {
        char a_ = A_0[i];
        A_ += a_;
        // Subtracting 48 turns '0' to '9' into 0 to 9; any other character gives an index outside
        // DigitCodes, and the catch then returns an empty string.
        num2 = a_ - 48;
        num += num2;
        text += DigitCodes[num2];
        i++;
        // Input beyond the eleventh character is dropped from both the pattern and the data text.
        if (i >= 11)
        {
          break;
        }
      }
      // The check digit brings the digit sum up to a multiple of 10; for "12345" the sum is 15,
      // giving (10 - 5) % 10 = 5, and a sum of 20 gives 0 because of the outer modulo.
      int num3 = (10 - num % 10) % 10;
      this.SetCheckDigit(string.Concat(num3));
      this.SetDataText(A_);
      // Empty input still yields start, the check digit 0 pattern and stop.
      text = text + DigitCodes[num3] + StopCode;
      result = text;
    }
    catch
    {
      // Any failure returns an empty pattern instead of throwing.
      result = "";
    }
    return result;
  }
  #endregion
}
