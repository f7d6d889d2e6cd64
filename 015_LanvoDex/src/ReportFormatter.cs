/// <summary>
/// Builds one text summary from the base report's indexed entries. For each entry it appends the
/// metric labels and up to three values, each shown as a percentage of the caller's total. An empty
/// separator is written for a missing value when a later value is present, so later values keep
/// their position. One culture, set in the static constructor, formats every percentage.
/// </summary>
internal class ReportFormatter : ElementContainer2.ReportBase
{
    private static System.Globalization.CultureInfo culture;

    internal ReportFormatter(ElementContainer2 A_0)
        : base(A_0)
    {
    }

    private string FormatPercent(float value, float total)
    {
        // Rounds to four decimals, so a value of 1 against a total of 3 gives 33.3333. Float
        // division means a zero total yields infinity or NaN instead of throwing.
        double percent = System.Math.Round((double)(value * 100f / total), 4);
        return percent.ToString(LanvoDex.Actions.PdfNamedAction.b("匀", 4), (System.IFormatProvider)culture);
    }

    internal string BuildSummary(float total)
    {
        int key = 18;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        for (int index = 0; index < hxv(); index++)
        {
            ElementContainer2.MetricSet metrics = hxy(index);
            if (metrics != null)
            {
                // A count of 1 adds no prefix, so only hyo is written for that entry.
                if (metrics.hyn() != 1)
                {
                    builder.Append(LanvoDex.Actions.PdfNamedAction.b("✎", key) + metrics.hyn());
                    if (metrics.hyp() != 1)
                    {
                        builder.Append(LanvoDex.Actions.PdfNamedAction.b("㔎", key) + metrics.hyp());
                    }
                    builder.Append(LanvoDex.Actions.PdfNamedAction.b("☎", key));
                }
                builder.Append(metrics.hyo());
            }

            float first = hxw(index);
            float second = hxx(index);
            float third = hxv(index);

            // The first value uses -1 for absent, while the second and third use 0. With -1, 0 and
            // 5, two bare separators come before the third percentage.
            if (first != -1f)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("⌎", key) + FormatPercent(first, total));
            }
            else if (second != 0f || third != 0f)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("⌎", key));
            }

            if (second != 0f)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("⌎", key) + FormatPercent(second, total));
            }
            else if (third != 0f)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("⌎", key));
            }

            if (third != 0f)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("⌎", key) + FormatPercent(third, total));
            }

            builder.Append(LanvoDex.Actions.PdfNamedAction.b("㐎", key));
        }

        // Only the trailing semicolons at the very end of the whole text are removed.
        return builder.ToString().TrimEnd(new char[1] { ';' });
    }

    static ReportFormatter()
    {
        // Runs once before first use, so all instances share this culture.
        culture = new System.Globalization.CultureInfo(LanvoDex.Actions.PdfNamedAction.b("漉戋⌍攏愑", 13));
    }
}
