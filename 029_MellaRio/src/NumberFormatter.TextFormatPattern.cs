/*
 * Picks the section of a semicolon-separated number format that applies to a value, and may
 * replace the value with its absolute value through the ref parameter. When the format matches
 * TextFormatPattern, sections are tried in order: a section without a condition is returned at
 * once, and a conditional section is returned when the value meets its condition. Otherwise, or if
 * no conditional section matches, the choice follows the sign: positive takes the first section,
 * negative the second, and zero the third if there is one, else the first.
 */
using System;
using System.Text.RegularExpressions;


internal partial class NumberFormatter
{
    internal static Regex TextFormatPattern;
    internal static Regex ConditionPattern;

    static NumberFormatter()
    {
        TextFormatPattern = new Regex("");
        ConditionPattern = new Regex("");
    }

    public static string FormatValue(ref double value, string format)
    {
        string[] sections = format.Split(';');
        // A format with a single section is returned whole and the value is left unchanged.
        if (sections.Length == 1)
            return format;
        if (TextFormatPattern.IsMatch(format))
        {
            for (int i = 0; i < sections.Length; i++)
            {
                Match match = ConditionPattern.Match(sections[i]);
                if (!match.Success)
                {
                    // An empty section yields a non-breaking space instead of an empty string.
                    if (sections[i].Equals(""))
                        return "\x00A0";
                    return sections[i];
                }
                // Group 2 holds the condition with one enclosing character on each side, which the
                // Substring call strips, so "[>100]" becomes ">100". The returned text is the
                // section with the condition cut out.
                string condition = match.Groups[2].Value;
                string result = match.Groups[1].Value + match.Groups[3].Value;
                object[] parsed = CriteriaEvaluator.SplitCriteria(condition.Substring(1, condition.Length - 2));
                double threshold = 0.0;
                // Operands that are neither numbers nor dates leave the section unusable, so the
                // loop moves on to the next one.
                if (parsed[1] is double)
                    threshold = (double) parsed[1];
                else if (parsed[1] is DateTime)
                    threshold = DateConverter.anfe((DateTime) parsed[1], false);
                else
                    continue;
                if (!CriteriaEvaluator.EvaluateNumericCriterion(value, threshold, (string) parsed[0]))
                    continue;
                // A negative threshold drops the sign from the value the caller will format.
                if (threshold < 0)
                    value = Math.Abs(value);
                return result;
            }
        }
        // Sign-based fallback: for "0;(0)", -5 returns "(0)" and sets the value to 5, while 0
        // returns "0" because there is no third section.
        if (value > 0)
            return sections[0];
        if (value < 0)
        {
            value = Math.Abs(value);
            return sections[1];
        }
        if (sections.Length >= 3)
            return sections[2];
        return sections[0];
    }
}
