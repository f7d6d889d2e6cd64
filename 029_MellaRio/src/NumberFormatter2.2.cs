/*
 * Formats a numeric cell value in a General style that fits a character width, optionally wrapped
 * between the output of two other writers. Format first lets the base class resolve the value and
 * only falls through to FormatNumber for unresolved Int32, Double and DateTime values.
 * FormatNumber strips the sign, formats the primary and fallback writers on the absolute value,
 * and derives the width from the parent settings or the locale. It then calls FormatDigits and
 * joins sign, primary text, digits and fallback text, shifting their run lengths. FormatDigits
 * picks a plain, leading-zero or exponent form, and the decimal separator it inserts is refreshed
 * by WriteCell.
 */
using System;
using System.Text;

internal class NumberFormatter2 : CellValueWriter
{
  /// <summary>
  /// Indexed by the available width, so it covers widths 0 to 16. A value at or above entry[width]
  /// cannot be shown as rounded plain digits in that many characters. For example, width 4 gives
  /// 999.5, which rounds up to the four digits 1000.
  /// </summary>
  private static readonly double[] roundingThresholds;
  private CellValueWriter primaryFormat;
  private CellValueWriter fallbackFormat;
  private char decimalSeparator;
  /// <summary>
  /// Column indexes of the primary writer followed by those of the fallback writer, or null when
  /// neither has any.
  /// </summary>
  private int[] digitIndices;
  /// <summary>
  /// Set when the primary writer is a calendar date format, and useSpacing likewise for the
  /// fallback writer. Either flag makes negative values render only the separator character.
  /// </summary>
  private bool useZeroPadding;
  private bool useSpacing;
  private bool hasCustomFormat;

  static NumberFormatter2()
  {
    roundingThresholds = new double[]
    {
      0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9999999.5, 99999999.5, 999999999.5,
      9999999999.5, 99999999999.5, 999999999999.5, 9999999999999.5, 99999999999999.5,
      999999999999999.5, 1e16
    };
  }

  /// <summary>
  /// Takes the decimal separator from the context first. Any non-null wrapped writer sets
  /// hasCustomFormat, and the fallback's indexes are appended after the primary's in a new array.
  /// </summary>
  internal NumberFormatter2(ColorTagParser parser, CellValueWriter primary, CellValueWriter fallback) : base(parser, "")
  {
    this.ApplySymbols(this.Context.wop());
    this.primaryFormat = primary;
    this.fallbackFormat = fallback;
    this.hasCustomFormat = false;
    this.useZeroPadding = false;
    this.useSpacing = false;
    if (primary != null)
    {
      this.hasCustomFormat = true;
      if (primary.GetValueKind() == ValueKind4.Date && ((DateFormatBase) primary).IsCalendarFormat())
        this.useZeroPadding = true;
      if (primary.GetColumnIndexes() != null)
        this.digitIndices = primary.GetColumnIndexes();
    }
    if (fallback != null)
    {
      this.hasCustomFormat = true;
      if (fallback.GetValueKind() == ValueKind4.Date && ((DateFormatBase) fallback).IsCalendarFormat())
        this.useSpacing = true;
      if (fallback.GetColumnIndexes() != null)
      {
        if (this.digitIndices == null)
        {
          this.digitIndices = new int[fallback.GetColumnIndexes().Length];
          Array.Copy(fallback.GetColumnIndexes(), this.digitIndices, this.digitIndices.Length);
        }
        else
        {
          int[] merged = new int[this.digitIndices.Length + fallback.GetColumnIndexes().Length];
          Array.Copy(this.digitIndices, merged, this.digitIndices.Length);
          Array.Copy(fallback.GetColumnIndexes(), 0, merged, this.digitIndices.Length, fallback.GetColumnIndexes().Length);
          this.digitIndices = merged;
        }
      }
    }
  }

  internal override int[] GetColumnIndexes()
  {
    return this.digitIndices;
  }

  /// <summary>
  /// Ignores the pattern, so the output depends only on the wrapped writers, the width and the
  /// locale separator.
  /// </summary>
  protected override void ParseFormat(char[] pattern, int start, int length)
  {
  }

  public override StyledText Format(ParseSettings context, TypeCode typeCode, object value)
  {
    StyledText result = base.Format(context, typeCode, value);
    // A kind other than Unresolved means the base class already produced the text.
    if (result.Kind() != ValueKind4.Unresolved)
      return result;
    switch (typeCode)
    {
      case TypeCode.Int32:
        this.FormatNumber(context, (double) (int) value, result);
        return result;
      case TypeCode.Double:
        this.FormatNumber(context, (double) value, result);
        return result;
      case TypeCode.DateTime:
        // Dates are converted with ToSerialDate and formatted like any other number.
        this.FormatNumber(context, this.ToSerialDate((DateTime) value), result);
        return result;
      default:
        base.WriteValue(value, typeCode, result);
        return result;
    }
  }

  private void FormatNumber(ParseSettings context, double value, StyledText result)
  {
    bool negative;
    if (value < 0.0)
    {
      negative = true;
      value = -value;
    }
    else
    {
      negative = false;
    }
    StyledText primaryText = null;
    StyledText fallbackText = null;
    if (this.hasCustomFormat)
    {
      // Negative values with a calendar date writer produce just the separator, before either
      // wrapped writer is called.
      if (negative && (this.useZeroPadding || this.useSpacing))
      {
        result.SetSingleChar(context.Separator);
        return;
      }
      if (this.primaryFormat != null)
      {
        // The wrapped writers always receive the absolute value, because the sign is added
        // separately in front of everything.
        primaryText = this.primaryFormat.Format(context, TypeCode.Double, (object) value);
        if (primaryText.IsFlagged())
        {
          result.SetSingleChar(context.Separator);
          return;
        }
      }
      if (this.fallbackFormat != null)
      {
        fallbackText = this.fallbackFormat.Format(context, TypeCode.Double, (object) value);
        if (fallbackText.IsFlagged())
        {
          result.SetSingleChar(context.Separator);
          return;
        }
      }
    }
    int width;
    if (context.Parent != null)
    {
      StringBuilder surrounding = null;
      if (this.hasCustomFormat)
      {
        surrounding = new StringBuilder();
        if (primaryText != null)
          surrounding.Append(primaryText.Render(0, false));
        if (fallbackText != null)
          surrounding.Append(fallbackText.Render(0, false));
      }
      // The parent computes the width from the rendered surrounding text and the sign, so the
      // digits get only the room that is left.
      width = context.Parent.GetCount(surrounding == null ? null : surrounding.ToString(), negative);
    }
    else
    {
      width = this.Context.wop().GetRevision();
    }
    // Zero or negative width leaves no room, and the result is the single separator character.
    if (width < 1)
    {
      result.SetSingleChar(context.Separator);
      return;
    }
    string digits = null;
    if (value == 0.0)
    {
      digits = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 3);
    }
    else
    {
      digits = this.FormatDigits(context, value, width);
      if (digits == null)
      {
        result.SetSingleChar(context.Separator);
        return;
      }
    }
    char[] chars = digits.ToCharArray();
    if (this.hasCustomFormat)
    {
      int signLength = negative ? 1 : 0;
      // The buffer holds, in order, an optional sign, the primary characters, the digits and the
      // fallback characters.
      char[] buffer = new char[signLength + (primaryText == null || primaryText.Chars() == null ? 0 : primaryText.Chars().Length) + chars.Length + (fallbackText == null || fallbackText.Chars() == null ? 0 : fallbackText.Chars().Length)];
      if (this.digitIndices != null)
        result.SetFlags(this.digitIndices);
      int offset = 0;
      if (negative)
      {
        buffer[0] = '-';
        offset = 1;
      }
      int runCount = 0;
      if (primaryText != null)
      {
        if (primaryText.Flags() != null)
        {
          runCount = primaryText.Flags().Length;
          // A leading minus shifts every primary run by one character.
          if (offset > 0)
          {
            for (int run = 0; run < runCount; run++)
              result.SetRunLength(run, primaryText.GetRunLength(run) + offset);
          }
          else if (runCount != this.digitIndices.Length)
          {
            Array.Copy(primaryText.Flags(), this.digitIndices, runCount);
          }
        }
        char[] primaryChars = primaryText.Chars();
        if (primaryChars != null)
        {
          Array.Copy(primaryChars, buffer, primaryChars.Length);
          offset += primaryChars.Length;
        }
      }
      Array.Copy(chars, 0, buffer, offset, chars.Length);
      offset += chars.Length;
      if (fallbackText != null)
      {
        int cellCount = fallbackText.CellCount();
        for (int cell = 0; cell < cellCount; cell++)
        {
          // Fallback runs are stored after the primary's run slots, shifted by the position where
          // the fallback text starts.
          result.SetRunLength(runCount, fallbackText.GetRunLength(cell) + offset);
          runCount++;
        }
        char[] fallbackChars = fallbackText.Chars();
        if (fallbackChars != null)
        {
          Array.Copy(fallbackChars, 0, buffer, offset, fallbackChars.Length);
          offset += fallbackChars.Length;
        }
      }
      chars = buffer;
    }
    else if (negative)
    {
      char[] signed = new char[chars.Length + 1];
      signed[0] = '-';
      Array.Copy(chars, 0, signed, 1, chars.Length);
      chars = signed;
    }
    result.SetKindAndChars(ValueKind4.Number, chars);
  }

  /// <summary>
  /// Returns null when the value cannot fit the width. Each branch scales the value so one long
  /// rounding yields the wanted digits, then checks for a carry that adds a digit.
  /// </summary>
  private string FormatDigits(ParseSettings context, double value, int width)
  {
    if (value == 0.0)
      return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16);
    if (value >= 9999.5)
    {
      // Exponent form needs at least five characters, so narrower widths give null.
      if (width < 5)
        return null;
      StringBuilder text = new StringBuilder(width);
      int exponent = (int) Math.Log10(value);
      if (value >= roundingThresholds[width])
      {
        // Reserves six characters for the point and exponent, or seven when the exponent has three
        // digits. For 123456 at width 5, width becomes -1, the value is divided by 10^5 and rounds
        // to 1, and the text becomes "1" plus the marker and "+05".
        width -= exponent > 99 ? 7 : 6;
        if (width > 0)
          value /= Math.Pow(10.0, (double) (exponent - width));
        else
          value /= Math.Pow(10.0, (double) exponent);
        text.Append((long) (value + 0.5));
        // An extra digit after rounding, as when 9.99 rounds to 10, means the real exponent is one
        // higher.
        if (text.Length > (width > 0 ? width + 1 : 1))
          exponent++;
        this.TrimTrailingZeros(text, 0);
        this.AppendExponent(text, exponent);
        return text.ToString();
      }
      // Plain form for large values. For 12345 at width 8, exponent 4 scales by 10^2 to 1234500,
      // and trimming back to index 4 leaves "12345" with no separator.
      if (width > exponent + 2)
        value *= Math.Pow(10.0, (double) (width - (exponent + 2)));
      text.Append((long) (value + 0.5));
      if (text.Length > (width >= exponent + 2 ? width - 1 : width))
        exponent++;
      this.TrimTrailingZeros(text, exponent);
      if (text.Length > exponent + 1)
        text.Insert(exponent + 1, this.decimalSeparator);
      return text.ToString();
    }
    if (value < 1.0)
    {
      // Counts the zeros after the point, such as 5 for 0.00001234.
      int zeros = -(int) Math.Floor(Math.Log10(value));
      if (zeros >= width - 1)
      {
        // Too narrow for an exponent, so the text from CellsColor.b is returned instead of null.
        if (width < 5)
          return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16);
        StringBuilder scientific = new StringBuilder(width);
        width -= zeros > 99 ? 7 : 6;
        if (width > 0)
          value *= Math.Pow(10.0, (double) (width + zeros));
        else
          value *= Math.Pow(10.0, (double) zeros);
        scientific.Append((long) (value + 0.5));
        if (scientific.Length > (width > 0 ? width + 1 : 1))
          zeros--;
        this.TrimTrailingZeros(scientific, 0);
        this.AppendExponent(scientific, -zeros);
        return scientific.ToString();
      }
      StringBuilder fraction = new StringBuilder(width);
      // Very small values at width 5 or more, except width 6, may still print in full when the
      // leading zeros fit. Otherwise they use an exponent.
      if (width >= 5 && zeros >= 4 && width != 6)
      {
        if (zeros == 4)
        {
          string rounded = ((long) (value * Math.Pow(10.0, (double) (width - 2)) + 0.5)).ToString();
          // With exactly four zeros, enough rounded digits mean only the first digit is kept after
          // "0." and three zeros.
          if (rounded.Length > width - 5)
          {
            this.AppendLeadingZeros(fraction, 3);
            fraction.Append(rounded[0]);
            return fraction.ToString();
          }
        }
        if (width > 6)
          value *= Math.Pow(10.0, (double) (width + zeros - 6));
        else
          value *= Math.Pow(10.0, (double) zeros);
        fraction.Append((long) (value + 0.5));
        bool carried = false;
        // A rounding carry lowers the zero count and forces exponent form.
        if (fraction.Length > width - 5)
        {
          zeros--;
          carried = true;
        }
        this.TrimTrailingZeros(fraction, 0);
        if (!carried && fraction.Length < width - zeros)
        {
          string mantissa = fraction.ToString();
          fraction.Length = 0;
          this.AppendLeadingZeros(fraction, zeros);
          fraction.Append(mantissa);
          return fraction.ToString();
        }
        this.AppendExponent(fraction, -zeros);
        return fraction.ToString();
      }
      // Ordinary fraction. For 0.125 at width 6, zeros is 1, giving "0." plus 1250, which is
      // trimmed to "0.125".
      this.AppendLeadingZeros(fraction, zeros);
      int digitsStart = fraction.Length;
      fraction.Append((long) (value * Math.Pow(10.0, (double) (width - 2)) + 0.5));
      // On a rounding carry, one leading zero is dropped, or "0." is removed when the carry
      // reaches 1.
      if (fraction.Length - digitsStart > width - 1 - zeros)
      {
        if (zeros > 1)
        {
          fraction.Remove(digitsStart - 1, 1);
          digitsStart -= 2;
        }
        else
        {
          fraction.Remove(0, 2);
          digitsStart = 0;
        }
      }
      this.TrimTrailingZeros(fraction, digitsStart);
      return fraction.ToString();
    }
    // Values from 1 to 9999.5 that would overflow the width after rounding return null.
    if (value >= roundingThresholds[width])
      return null;
    int integerDigits;
    if (value >= 1000.0)
      integerDigits = 3;
    else if (value >= 100.0)
      integerDigits = 2;
    else if (value >= 10.0)
      integerDigits = 1;
    else
      integerDigits = 0;
    // For 12.345 at width 7, integerDigits is 1 and the scaling by 10^4 gives 123450. Trimming
    // back to index 1 gives "12345", and inserting the separator gives "12.345".
    if (width > integerDigits + 2)
      value *= Math.Pow(10.0, (double) (width - integerDigits - 2));
    StringBuilder plain = new StringBuilder(width);
    plain.Append((long) (value + 0.5));
    // A carry such as 9.9999 at width 4 rounds to 1000, adds an integer digit and ends as "10".
    if (plain.Length > (width >= integerDigits + 2 ? width - 1 : width))
      integerDigits++;
    this.TrimTrailingZeros(plain, integerDigits);
    if (plain.Length > integerDigits + 1)
      plain.Insert(integerDigits + 1, this.decimalSeparator);
    return plain.ToString();
  }

  /// <summary>
  /// Never trims at or before minIndex, so integer digits and the separator position survive.
  /// </summary>
  private void TrimTrailingZeros(StringBuilder text, int minIndex)
  {
    int index = text.Length - 1;
    while (index > minIndex && text[index] == '0')
      index--;
    text.Length = index + 1;
  }

  /// <summary>
  /// Writes "0", the separator and count-1 further zeros, which places the first significant digit
  /// at the count-th decimal place.
  /// </summary>
  private void AppendLeadingZeros(StringBuilder text, int count)
  {
    text.Append('0');
    text.Append(this.decimalSeparator);
    for (int i = 1; i < count; i++)
      text.Append('0');
  }

  /// <summary>
  /// Puts the separator after the first digit only when more digits follow. It then adds the marker
  /// from CellsColor.b, a sign and at least two exponent digits.
  /// </summary>
  private void AppendExponent(StringBuilder text, int exponent)
  {
    if (text.Length > 1)
      text.Insert(1, this.decimalSeparator);
    text.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1));
    if (exponent < 0)
    {
      text.Append('-');
      exponent = -exponent;
    }
    else
    {
      text.Append('+');
    }
    if (exponent < 10)
      text.Append('0');
    text.Append(exponent);
  }

  public override ValueKind4 GetValueKind()
  {
    return ValueKind4.General;
  }

  private void ApplySymbols(LocaleFormatter locale)
  {
    this.decimalSeparator = locale.GetSymbols().pww();
  }

  /// <summary>
  /// Refreshes the decimal separator from the given locale, which later FormatDigits calls then
  /// use.
  /// </summary>
  public override void WriteCell(LocaleFormatter locale)
  {
    this.ApplySymbols(locale);
  }
}
