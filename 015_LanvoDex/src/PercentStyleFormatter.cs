/*
 * Builds a text summary of per-entry metrics in which up to three values per entry are shown as
 * percentages of a given total, using a fixed en-US culture. FormatPercentSummary walks the
 * entries the base class exposes, appends each entry's page metrics and its percentage texts, and
 * relies on FormatPercent for rounding and number formatting.
 */
using System;
using System.Text;
using System.Globalization;

using LanvoDex.Actions;

internal class PercentStyleFormatter : ReportDocument.FormatterBase
{
    /// <summary>
    /// Fixed culture so the decimal separator does not follow the machine's current culture.
    /// </summary>
    private static CultureInfo formatCulture;

    static PercentStyleFormatter()
    {
        formatCulture = new CultureInfo("en-US");
    }

    internal PercentStyleFormatter(ReportDocument A_0) : base(A_0)
    { 
    }

    private string FormatPercent(float A_0, float A_1)
    {
        // Expresses the value as a percent of the total, rounded to 4 places: 25 of 200 gives
        // 12.5. A zero total yields infinity or NaN rather than an exception, since the division
        // is done in float.
        double num = Math.Round((double)(A_0 * 100f / A_1), 4);
        return num.ToString(PdfNamedAction.b("\x1\x4\0\0\0[Í!F_h¸\x8\x6\0\0\0X0.0000!2\0\0\0\x1C|d}\b³", 4), formatCulture);
    }

    internal string FormatPercentSummary(float A_0)
    {
        float firstValue = 0f;
        float secondValue = 0f;
        float thirdValue = 0f;
        StringBuilder builder = new StringBuilder();
        int index = 0;
        while (index < this.hxo())
        {
            ReportDocument.PageMetrics metrics = this.hxr(index);
            if (metrics != null)
            {
                if (metrics.hyg() != 1)
                {
                    builder.Append(PdfNamedAction.b("\x1\x4\0\0\0[ÇÍ\x5I3Dº\x8\x1\0\0\x1C%½\a\x4\0\0\0.>×", 3) + metrics.hyg());
                    if (metrics.hyi() != 1)
                    {
                        builder.Append(PdfNamedAction.b("\x1\x4\0\0\0$í@H\x14c¨\x8\x1\0\0\x1C%½\a\x4\0\0\0.>×", 3) + metrics.hyi());
                    }
                    builder.Append(PdfNamedAction.b("", 3));
                }
                builder.Append(metrics.hyh());
            }
            firstValue = this.hxp(index);
            secondValue = this.hxq(index);
            thirdValue = this.hxo(index);
            // -1 marks a missing first value. When it is missing but a later value is non-zero, a
            // filler is appended instead, so the later values keep their position.
            if (firstValue != -1f)
            {
                builder.Append(PdfNamedAction.b("\x1\x4\0\0\0 â)\x5Éº¡\x8\x6\0\0\0&F~C?á\x5\x0=³%´Ë\0 .>×", 3) + this.FormatPercent(firstValue, A_0));
            }
            else if (secondValue != 0f || thirdValue != 0f)
            {
                builder.Append(PdfNamedAction.b("", 3));
            }
            if (secondValue != 0f)
            {
                builder.Append(PdfNamedAction.b("\x1\x4\0\0\0 â)\x5Éº¡\x8\x6\0\0\0&F~C?á\x5\x0=³%´Ë\x3»f·7Bµ.>×", 3) + this.FormatPercent(secondValue, A_0));
            }
            else if (thirdValue != 0f)
            {
                builder.Append(PdfNamedAction.b("", 3));
            }
            if (thirdValue != 0f)
            {
                builder.Append(PdfNamedAction.b("\x1\x4\0\0\0 â)\x5Éº¡\x8\x6\0\0\0&F~C?á\x5\x0=³%´Ë\0 .>×", 3) + this.FormatPercent(thirdValue, A_0));
            }
            builder.Append(PdfNamedAction.b("", 3));
            index++;
        }
        // Drops trailing ';' characters from the whole result.
        return builder.ToString().TrimEnd(new char[]
        {
            ';'
        });
    }
}
