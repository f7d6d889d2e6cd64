/*
 * Copies spreadsheet chart formatting onto output objects and classifies chart function ids.
 * WriteRichTextRuns copies text runs into a collection and keeps them only when their formatting
 * differs. ClassifyToken and IsNumericToken map a FunctionId to a label position or a numeric
 * flag. RoundToFifteenDigits counts digits with CountMantissaDigits, which reads the value's text
 * in the current culture. WriteCellContent first applies WriteStyleProperties (border, fill, font,
 * colour and bounds) and then sets label position, legend position, rotation and text on the
 * reader.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

internal partial class EntryIndexer : IDisposable
{
    /// <summary>
    /// Adds each run to target, taking its text as text.Substring(run.Row(), run.Column()), so Row
    /// is a start index and Column a length. Every colour gets alpha 255. It returns true and
    /// clears target when every run matches the first run's font (by AreFontsEqual) and RGB. An
    /// empty runs list also returns true.
    /// </summary>
    private bool WriteRichTextRuns(ArrayList runs, string text, ITextRunCollection target)
    {
        bool sameFormat = true;
        Color firstColor = Color.Empty;
        Font firstFont = null;
        int i = 0;
        while (i < runs.Count)
        {
            CellReference run = (CellReference)runs[i];
            string runText = text.Substring(run.Row(), run.Column());
            Font runFont = this.CreateFont(run.Target());
            if (i == 0)
            {
                firstFont = runFont;
                firstColor = run.Target().GetColor();
            }
            else if (sameFormat)
            {
                if (!this.AreFontsEqual(firstFont, runFont)
                    || firstColor.R != run.Target().GetColor().R
                    || firstColor.G != run.Target().GetColor().G
                    || firstColor.B != run.Target().GetColor().B)
                {
                    sameFormat = false;
                }
            }
            target.Add(runText, runFont, Color.FromArgb(255, run.Target().GetColor()), VerticalAlignment2.Baseline);
            i++;
        }
        // A true result tells the caller the runs were added and then discarded.
        if (sameFormat)
        {
            target.Clear();
        }
        return sameFormat;
    }

    /// <summary>
    /// Fourteen ids map to BestFit, fourteen to Right and six (Kind44 to Kind49) to Center. Every
    /// other id, including any added later, falls to OutsideEnd.
    /// </summary>
    private LabelPosition ClassifyToken(FunctionId functionId)
    {
        switch (functionId)
        {
            case FunctionId.Kind12:
            case FunctionId.Kind13:
            case FunctionId.Kind37:
            case FunctionId.Kind38:
            case FunctionId.Kind39:
            case FunctionId.Kind40:
            case FunctionId.Kind41:
            case FunctionId.Kind42:
            case FunctionId.Kind43:
            case FunctionId.Kind60:
            case FunctionId.Kind61:
            case FunctionId.Kind62:
            case FunctionId.Kind63:
            case FunctionId.Kind64:
                return LabelPosition.BestFit;
            case FunctionId.Kind6:
            case FunctionId.Kind9:
            case FunctionId.Kind14:
            case FunctionId.Kind17:
            case FunctionId.Kind18:
            case FunctionId.Kind21:
            case FunctionId.Kind24:
            case FunctionId.Kind27:
            case FunctionId.Kind28:
            case FunctionId.Kind31:
            case FunctionId.Kind34:
            case FunctionId.Kind50:
            case FunctionId.Kind53:
            case FunctionId.Kind56:
                return LabelPosition.Right;
            case FunctionId.Kind44:
            case FunctionId.Kind45:
            case FunctionId.Kind46:
            case FunctionId.Kind47:
            case FunctionId.Kind48:
            case FunctionId.Kind49:
                return LabelPosition.Center;
            default:
                return LabelPosition.OutsideEnd;
        }
    }

    /// <summary>
    /// Kind17, Kind27, Kind34 and Kind56 also map to Right in ClassifyToken, and Kind43 to BestFit.
    /// Kind3 maps to OutsideEnd.
    /// </summary>
    private bool IsNumericToken(SheetContext context)
    {
        switch (context.GetFunctionId())
        {
            case FunctionId.Kind3:
            case FunctionId.Kind17:
            case FunctionId.Kind27:
            case FunctionId.Kind34:
            case FunctionId.Kind43:
            case FunctionId.Kind56:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Values above 1.0 come back unchanged, while zero and negatives go through the digit count.
    /// With num = 17, the value is multiplied by 10, rounded to 15 decimals, then multiplied by 10
    /// to the power -1.
    /// </summary>
    private double RoundToFifteenDigits(double value)
    {
        if (value > 1.0)
        {
            return value;
        }
        // num is 1 plus the number of characters after the decimal separator, so a value with 15
        // or more such characters is rescaled.
        int num = this.CountMantissaDigits(value);
        double result;
        if (num <= 15)
        {
            result = value;
        }
        else
        {
            double num2 = value * Math.Pow(10.0, (num - 15 - 1));
            double num3 = Math.Round(num2, 15);
            result = num3 * Math.Pow(10.0, (16 - num));
        }
        return result;
    }

    /// <summary>
    /// Expands scientific notation held in the value's text into plain digits, then returns 1 plus
    /// the count of characters after the first decimal separator. If no separator is found past
    /// position 0, it returns 1. For example, "0.125" gives 4.
    /// </summary>
    private int CountMantissaDigits(double value)
    {
        string[] parts = null;
        // Convert.ToChar throws if the culture's separator is not exactly one character.
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int count = 1;
        string digits = string.Empty;
        string text = value.ToString();
        int upperIndex = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        int lowerIndex = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        // Only a match after position 0 counts as an exponent marker.
        if (upperIndex > 0 || lowerIndex > 0)
        {
            if (upperIndex > 0)
            {
                parts = text.Split(new char[]
                {
                    'E'
                });
            }
            else
            {
                parts = text.Split(new char[]
                {
                    'e'
                });
            }
            // The sign is dropped so that separatorIndex and digits.Length count digits only.
            if (parts[0][0] == '-')
            {
                parts[0] = parts[0].Substring(1);
            }
            int separatorIndex = parts[0].IndexOf(separator);
            // The exponent's magnitude and sign are read separately. Its sign decides whether the
            // separator is moved left or padding is appended.
            int exponent = Math.Abs(Convert.ToInt32(parts[1]));
            bool negativeExponent = parts[1][0] == '-';
            if (separatorIndex > 0)
            {
                // separatorIndex is the number of integer digits in the mantissa.
                digits = parts[0].Substring(0, separatorIndex) + parts[0].Substring(separatorIndex + 1);
                if (negativeExponent)
                {
                    // For mantissa "1.5" with exponent -3, separatorIndex is 1 and shift is 3.
                    // Three copies of the padding string are prefixed to "15", and the separator
                    // is placed after the first character.
                    int shift = exponent - (separatorIndex - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            digits = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + digits;
                            shift--;
                        }
                        digits = digits[0].ToString() + separator + digits.Substring(1);
                    }
                    else if (shift < 0)
                    {
                        // For "123.4" with exponent -1, shift is -1 and digits "1234" become "12"
                        // + separator + "34". When shift is 0, no separator is restored and the
                        // count becomes 1.
                        digits = digits.Substring(0, separatorIndex + shift) + separator + digits.Substring(separatorIndex + shift);
                    }
                }
                else
                {
                    // A positive exponent only appends padding, so the text has no separator and
                    // the result is 1.
                    while (exponent > 0)
                    {
                        digits += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
                        exponent--;
                    }
                }
            }
            else
            {
                // A mantissa such as "5" from "5E-20" has no separator, so its length stands in
                // for the integer digit count.
                digits = parts[0];
                if (negativeExponent)
                {
                    int shift = exponent - (digits.Length - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            digits = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + digits;
                            shift--;
                        }
                        digits = digits[0].ToString() + separator + digits.Substring(1);
                    }
                    else if (shift < 0)
                    {
                        digits = digits.Substring(0, digits.Length + shift) + separator + digits.Substring(digits.Length + shift);
                    }
                }
                else
                {
                    while (exponent > 0)
                    {
                        digits += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
                        exponent--;
                    }
                }
            }
            text = digits;
        }
        int position = text.IndexOf(separator, 0);
        if (position > 0)
        {
            for (int i = position + 1; i < text.Length; i++)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Style properties go first, then both positions are converted with Formatter.ToWeightKind. An
    /// empty or null label text leaves the reader's text untouched.
    /// </summary>
    private void WriteCellContent(ChartLabel label, IDocumentReader reader)
    {
        this.WriteStyleProperties(label, reader.Layout());
        reader.Position(Formatter.ToWeightKind(label.LabelPosition()));
        reader.Status(Formatter.ToWeightKind(label.LegendPosition()));
        reader.Rotation(label.Rotation());
        if (label.Text() != null && label.Text() != "")
        {
            reader.Text(label.Text());
        }
    }

    /// <summary>
    /// The font and colour are written only when a selection object or index exists, and an empty
    /// colour is skipped. When not source-linked, an explicit format string wins over formatIndex,
    /// and index 0 means no format is looked up. Depth is set only when the angle is not automatic.
    /// </summary>
    private void WriteCellStyle(ChartElementFormat format, CellEditor editor, IDisplayItem item)
    {
        if (editor.GetSelected() != null || editor.SelectedIndex() != -1)
        {
            item.Font(this.CreateFont(editor.BuildRecords()));
            Color color = editor.BuildRecords().GetColor();
            if (!color.IsEmpty)
            {
                item.ForeColor(this.ToOpaque(editor.BuildRecords().GetColor()));
            }
        }
        item.SetSourceLinked(editor.IsSourceLinked());
        if (!editor.IsSourceLinked())
        {
            int formatIndex = editor.NumberFormatIndex();
            string numberFormat = editor.NumberFormat();
            if (numberFormat != null && numberFormat != "")
            {
                item.Caption(numberFormat);
            }
            else if (formatIndex != 0)
            {
                item.Caption(this.RenderSettings.Document().Settings().GetFormat(formatIndex));
            }
        }
        item.ScalePercent(editor.Scale());
        if (!editor.AngleIsAuto())
        {
            item.Depth(editor.Angle());
        }
    }

    /// <summary>
    /// Writes the border and the text run first. The font and colour follow when a display is
    /// resolved or an index is set, and bounds come last.
    /// </summary>
    private void WriteStyleProperties(ViewNode node, ITextLayout layout)
    {
        this.WriteBorder(node.GetSurface(), layout.GetBorderWriter());
        this.WriteTextRun(node.GetLayer(), layout.GetBrushHost());
        if (node.ResolveDisplay() != null || node.GetIndex() != -1)
        {
            layout.SetFont(this.CreateFont(node.BuildDisplay()));
            // Colours from system format data are not written.
            if (!node.BuildDisplay().formatData.IsSystem())
            {
                Color fontColor = node.BuildDisplay().GetColor();
                if (!fontColor.IsEmpty)
                {
                    Color baseColor = node.BuildDisplay().GetColor();
                    // A colour with zero alpha keeps its RGB and gets alpha 255 by OR-ing with
                    // -16777216, the 0xFF000000 mask.
                    if (baseColor.A != 0)
                    {
                        layout.SetColor(node.BuildDisplay().GetColor());
                    }
                    else
                    {
                        Color color = node.BuildDisplay().GetColor();
                        layout.SetColor(Color.FromArgb(color.ToArgb() | -16777216));
                    }
                }
            }
        }
        // Bounds are written unless the node is both auto-sized and fixed, and the layout is
        // marked as not a child container before they are set.
        if (!node.GetIsAutoSized() || !node.GetIsFixedCore())
        {
            layout.SetChildContainer(false);
            layout.SetLeft(node.GetLeftRaw());
            layout.SetTop(node.GetTopRaw());
            layout.SetBottom(node.GetBottom());
            layout.SetRight(node.GetRight());
        }
    }
}
