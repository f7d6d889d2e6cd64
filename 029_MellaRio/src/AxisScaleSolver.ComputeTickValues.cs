/*
 * Builds the tick values for a numeric chart axis, measures the space their labels need, and
 * rounds raw values to step sizes. ComputeTickValues fills a caller-supplied ArrayList with ticks
 * running from highest to lowest. It steps from one bound toward the other, may add or drop an end
 * tick depending on how closely the data reaches it, and then may trim the outer ticks.
 * MeasureTickLabels reads the ticks already stored in chart.tickValues, formats each one and sizes
 * the longest label. GetNiceStep handles sign and values up to 1, then passes the work to
 * GetPositiveNiceStep, which rounds from the first two decimal digits.
 */
using System.Drawing;

internal partial class AxisScaleSolver
{
    /// <summary>

    /// Рассчитывает значения делений шкалы оси диаграммы

    /// </summary>

    /// <param name="chart">Диаграмма</param>

    /// <param name="nType">Вид диапазона шкалы</param>

    /// <param name="val_step">Главный шаг шкалы</param>

    /// <param name="val_max_met">Нижняя граница шкалы</param>

    /// <param name="val_step_minor">Верхняя граница шкалы</param>

    /// <param name="arValues">Расчитанные значения шкалы</param>

    /// <param name="first_scale">Наибольшее значение данных</param>

    /// <param name="last_scale">Наименьшее значение данных</param>

    /// <param name="bMinScale">Разрешает подгонку верхней границы шкалы</param>

    /// <param name="bMaxScale">Разрешает подгонку нижней границы шкалы</param>

    /// <param name="bBetween">Разрешает удаление крайних значений шкалы</param>

    private static void ComputeTickValues(
        ChartLayout chart,
        int nType,
        double val_step,
        double val_max_met,
        double val_step_minor,
        System.Collections.ArrayList arValues,
        double first_scale,
        double last_scale,
        bool bMinScale,
        bool bMaxScale,
        bool bBetween)
    {
        ChartView series = chart.Model();
        // flag lets an end tick be added or trimmed even when the last tick is zero; flag2, like
        // bBetween, enables the final trimming of outer ticks.
        bool flag = IsNewlineCode(series.GetChartType()) && chart.IsConnectionValid();
        bool flag2 = IsValueToken(chart.Model());
        System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        // The caller's list is cleared first, so it holds only the ticks from this call.
        arValues.Clear();
        // nType 1 steps downward from val_step_minor, nType 2 steps upward from val_max_met, and
        // any other value builds ticks outward from zero in both directions.
        if (nType == 1)
        {
            // Each tick is rounded to the step's digit count and the rounded value is reused, so
            // drift from repeated subtraction does not carry into later ticks.
            int digits = DrawingUtils.CountSignificantDigits(val_step);
            double maxVal0 = val_step_minor;
            while (maxVal0 >= val_max_met
                || DrawingUtils.SubtractWithPrecision(val_max_met, maxVal0) < val_step
                || (val_max_met == val_step && maxVal0 > 0.0)
                || val_max_met == maxVal0)
            {
                maxVal0 = DrawingUtils.RoundToSignificantDigits(maxVal0, digits);
                // When PrintComments is false, values below BottomMargin are stored as
                // BottomMargin instead.
                if (!chart.PrintComments() && maxVal0 < chart.BottomMargin())
                {
                    arValues.Add(chart.BottomMargin());
                }
                else
                {
                    arValues.Add(maxVal0);
                }
                maxVal0 -= val_step;
            }
            if (bMaxScale)
            {
                // If the list is empty, this large sentinel makes the ratio below close to zero
                // for ordinary data, so no tick is added.
                double position = 2147483647.0;
                if (arValues.Count > 0)
                {
                    position = (double)arValues[arValues.Count - 1];
                }
                if (DrawingUtils.SubtractWithPrecision(last_scale, position) > val_step && (position != 0.0 || flag))
                {
                    position += val_step;
                    // The extra step is kept only if the data reaches more than 0.9523809523809523
                    // of the span to it; otherwise the outermost tick is removed.
                    if ((last_scale - val_step_minor) / (position - val_step_minor) <= 0.9523809523809523)
                    {
                        arValues.RemoveAt(arValues.Count - 1);
                    }
                }
                else if ((last_scale - val_step_minor) / (position - val_step_minor) > 0.9523809523809523 && (position != 0.0 || flag))
                {
                    maxVal0 = DrawingUtils.RoundToSignificantDigits(position - val_step, digits);
                    arValues.Add(maxVal0);
                }
            }
        }
        else if (nType == 2)
        {
            double maxVal2 = val_max_met;
            int digits = DrawingUtils.CountSignificantDigits(val_step);
            // Example: with val_max_met 0, val_step 10 and val_step_minor 35, the loop adds 0, 10,
            // 20, 30 and 40 (40 < 45) and stops at 50.
            while (maxVal2 <= val_step_minor
                || maxVal2 < val_step_minor + val_step
                || (maxVal2 == val_step && val_step_minor > 0.0)
                || maxVal2 == val_step_minor)
            {
                maxVal2 = DrawingUtils.RoundToSignificantDigits(maxVal2, digits);
                // When CenterVertically is false, values above LeftMargin are stored as
                // LeftMargin.
                if (!chart.CenterVertically() && maxVal2 > chart.LeftMargin())
                {
                    arValues.Add(chart.LeftMargin());
                }
                else
                {
                    arValues.Add(maxVal2);
                }
                maxVal2 += val_step;
            }
            if (bMinScale)
            {
                double position = -2147483648.0;
                if (arValues.Count > 0)
                {
                    position = (double)arValues[arValues.Count - 1];
                }
                if (DrawingUtils.SubtractWithPrecision(position, first_scale) > val_step && (position != 0.0 || flag))
                {
                    position -= val_step;
                    if ((first_scale - val_max_met) / (position - val_max_met) <= 0.9523809523809523)
                    {
                        arValues.RemoveAt(arValues.Count - 1);
                    }
                }
                else if ((first_scale - val_max_met) / (position - val_max_met) > 0.9523809523809523 && (position != 0.0 || flag))
                {
                    maxVal2 = DrawingUtils.RoundToSignificantDigits(position + val_step, digits);
                    arValues.Add(maxVal2);
                }
            }
            // Reversing puts the upward-built ticks in the same highest-first order that nType 1
            // produces.
            arValues.Reverse();
        }
        else
        {
            // The positive half is built first, from zero upward to val_step_minor.
            double num = 0.0;
            int digits = DrawingUtils.CountSignificantDigits(val_step);
            while (num <= val_step_minor
                || DrawingUtils.SubtractWithPrecision(num, val_step_minor) < val_step
                || (num == val_step && val_step_minor > 0.0)
                || num == val_step_minor)
            {
                num = DrawingUtils.RoundToSignificantDigits(num, digits);
                if (!chart.CenterVertically() && num > chart.LeftMargin())
                {
                    arValues.Add(chart.LeftMargin());
                }
                else
                {
                    arValues.Add(num);
                }
                num += val_step;
            }
            if (bMinScale)
            {
                double position = -2147483648.0;
                if (arValues.Count > 0)
                {
                    position = (double)arValues[arValues.Count - 1];
                }
                // Unlike the one-sided cases, this uses plain subtraction, has no zero/flag
                // condition, and measures the ratio over the whole data range first_scale −
                // last_scale.
                if (position - first_scale > val_step)
                {
                    position -= val_step;
                    if ((first_scale - last_scale) / (position - last_scale) <= 0.9523809523809523)
                    {
                        arValues.RemoveAt(arValues.Count - 1);
                    }
                }
                else if ((first_scale - last_scale) / (position - last_scale) > 0.9523809523809523)
                {
                    num = DrawingUtils.RoundToSignificantDigits(position + val_step, digits);
                    arValues.Add(num);
                }
            }
            // After reversing, the positive ticks end at 0; the negative ticks are then appended
            // starting at −val_step, so zero appears only once.
            arValues.Reverse();
            num = 0.0 - val_step;
            while (num >= val_max_met
                || DrawingUtils.SubtractWithPrecision(val_max_met, num) < val_step
                || (val_max_met == val_step && num > 0.0)
                || val_max_met == num)
            {
                num = DrawingUtils.RoundToSignificantDigits(num, digits);
                if (!chart.PrintComments() && num < chart.BottomMargin())
                {
                    arValues.Add(chart.BottomMargin());
                }
                else
                {
                    arValues.Add(num);
                }
                num -= val_step;
            }
            if (bMaxScale)
            {
                double position = 2147483647.0;
                if (arValues.Count > 0)
                {
                    position = (double)arValues[arValues.Count - 1];
                }
                if (last_scale - position > val_step)
                {
                    position += val_step;
                    if ((last_scale - first_scale) / (position - first_scale) <= 0.9523809523809523)
                    {
                        arValues.RemoveAt(arValues.Count - 1);
                    }
                }
                else if ((last_scale - first_scale) / (position - first_scale) > 0.9523809523809523)
                {
                    num = DrawingUtils.RoundToSignificantDigits(position - val_step, digits);
                    arValues.Add(num);
                }
            }
        }
        // With fewer than two ticks there is nothing to trim.
        if (arValues.Count < 2)
        {
            return;
        }
        // The top tick is dropped only if it lies at least a full step above first_scale and is
        // non-zero. The three-tick minimum leaves at least two ticks.
        if ((bBetween || flag2)
            && (double)arValues[0] >= first_scale + val_step
            && (double)arValues[0] != 0.0
            && bMinScale
            && arValues.Count >= 3)
        {
            arValues.RemoveAt(0);
        }
        // Mirrors the top-tick rule for the bottom tick, measured against last_scale.
        if ((bBetween || flag2)
            && (double)arValues[arValues.Count - 1] <= DrawingUtils.SubtractWithPrecision(last_scale, val_step)
            && (double)arValues[arValues.Count - 1] != 0.0
            && bMaxScale
            && arValues.Count >= 3)
        {
            arValues.RemoveAt(arValues.Count - 1);
        }
    }

    internal static int MeasureTickLabels(Canvas canvas, ChartLayout chart, bool bHorizontal, ChartSeriesGroup group, Rectangle bounds)
    {
        // Category scaling needs no numeric labels, so it reports no space.
        if (chart.Scaling() == Alignment6.AxisCategory)
        {
            return 0;
        }

        PatternKind2 chartType = group.GetBaseType();
        TextStyle textStyle = chart.Renderer();
        // Format text and the enabled flag come from the first point only, and they are used for
        // every tick when the renderer is active.
        ShapeElement element = group.GetPoints().GetElement(0);
        string nf = element.GetSubtitleText();
        bool ne = element.GetIsEnabled();
        bool useSourceFormat = false;
        if (textStyle.IsActive() && element != null)
        {
            useSourceFormat = true;
        }

        string text = "";
        for (int i = 0; i < chart.tickValues.Count; i++)
        {
            double num = System.Convert.ToDouble(chart.tickValues[i]);
            // For chart types where IsOperatorCode holds, the value is divided by 100 and the
            // point format is cleared for this tick and every later one.
            if (IsOperatorCode(chartType))
            {
                num /= 100.0;
                nf = "";
            }
            // The value is scaled by a power of ten taken from the legend panel's Status, cast to
            // int.
            num *= System.Math.Pow(10.0, (int)chart.LegendPanel().Status());
            string text2;
            if (useSourceFormat)
            {
                text2 = CellRenderer2.FormatValue(chart.Model().RendererHost(), num, nf, ne);
            }
            else
            {
                text2 = CellRenderer3.FormatAxisLabel(chart, num);
            }
            // Only the label with the most characters is kept, and only that one is measured.
            if (text2.Length > text.Length)
            {
                text = text2;
            }
        }
        Size size = new Size(bounds.Width, bounds.Height);
        // The longest label is measured as a rotated, centred box within the given bounds.
        size = TextMeasure.MeasureRotatedSizeBox(chart.Model().GetCanvas(), text, textStyle.GetDepth(), textStyle.TextFont(), size, PatternKind.Centered, PatternKind.Centered);
        float num3;
        // Example: six ticks with a 20‑pixel label width on a horizontal axis need 20 × 5 = 100.
        if (bHorizontal)
        {
            num3 = size.Width * (chart.tickValues.Count - 1);
        }
        else
        {
            num3 = size.Height * (chart.tickValues.Count - 1);
        }
        // Adding 0.5 before truncating rounds the total to the nearest integer.
        return (int)(num3 + 0.5);
    }

    private static void GetNiceStep(double val, out double first_val, out double second_val)
    {
        // The sign is recorded here and put back on both outputs at the end.
        bool flag = true;
        if (val < 0.0)
        {
            flag = false;
        }
        val = System.Math.Abs(val);
        first_val = 0.0;
        second_val = 0.0;
        if (val > 1.0)
        {
            GetPositiveNiceStep(val, out first_val, out second_val);
        }
        else
        {
            // Zero yields 0 for both outputs.
            if (val == 0.0)
            {
                return;
            }
            // Values up to 1 are scaled up by a power of ten so the helper works on a larger
            // number, and the results are scaled back down by the same power.
            int num = DrawingUtils.CountSignificantDigits(val);
            val *= System.Math.Pow(10.0, num);
            GetPositiveNiceStep(val, out first_val, out second_val);
            first_val /= System.Math.Pow(10.0, num);
            second_val /= System.Math.Pow(10.0, num);
        }
        if (!flag)
        {
            first_val = 0.0 - first_val;
            second_val = 0.0 - second_val;
        }
    }

    private static void GetPositiveNiceStep(double val, out double first_val, out double second_val)
    {
        char c = System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        val = System.Math.Abs(val);
        first_val = 1.0;
        second_val = 1.0;
        // The current-culture string form is parsed digit by digit; any exponent part is split off
        // and re-appended at the end.
        string text = val.ToString();
        string text2 = "";
        if (text.IndexOf("E") > 0)
        {
            string[] array = text.Split('E');
            text = array[0];
            text2 = "E" + array[1];
        }
        // num3 is the leading digit and num4 the next digit, with the decimal separator skipped.
        int num3 = int.Parse(text[0].ToString());
        int num4 = 0;
        if (text.Length > 1)
        {
            if (text[1] == c)
            {
                num4 = int.Parse(text[2].ToString());
            }
            else
            {
                num4 = int.Parse(text[1].ToString());
            }
        }
        // A leading 1 rounds the second digit up to the next even digit with a step of 2. Example:
        // 1.3 gives 1.4 with step 0.2.
        if (num3 == 1)
        {
            int num5 = num4 / 2;
            num5++;
            num4 = num5 * 2;
            first_val = 2.0;
        }
        else if (num3 >= 5)
        {
            num3++;
            first_val = 10.0;
            num4 = 0;
        }
        else
        {
            // A leading 2–4 uses a step of 5. A second digit of 0 or 5 becomes 5, so 20 gives 25;
            // any other digit moves to the next leading digit, so 347 gives 400 with step 50.
            if (num4 % 5 > 0)
            {
                num3++;
                num4 = 0;
            }
            else
            {
                num4 = 5;
            }
            first_val = 5.0;
        }
        // num is the count of integer-part digits, and 10^(num−2) restores the magnitude of the
        // two-digit result.
        int num = text.Length;
        int num2 = text.IndexOf(c, 0);
        if (num2 > 0)
        {
            num = num2;
        }
        first_val *= System.Math.Pow(10.0, num - 2);
        second_val = (num3 * 10 + num4) * System.Math.Pow(10.0, num - 2);
        // The exponent is re-appended so mantissa results become full values. Example: 1.5E+20
        // gives 2E+19 and 1.6E+20.
        if (text2 != "")
        {
            first_val = System.Convert.ToDouble(first_val.ToString() + text2);
            second_val = System.Convert.ToDouble(second_val.ToString() + text2);
        }
    }

}
