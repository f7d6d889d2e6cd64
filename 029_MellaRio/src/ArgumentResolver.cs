/*
 * Chooses which semicolon-separated section of a number format applies to a value, and may replace
 * value by its absolute value. If ExpressionPattern matches, sections are scanned in order for one
 * whose condition value meets. Otherwise, or when the scan returns nothing, the sign of value
 * picks the section.
 */
using System;
using System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio;

class ArgumentResolver 
{
    internal static Regex ExpressionPattern;
    internal static Regex ItemPattern;
    static ArgumentResolver()
    {
        // Requires a semicolon, a nonempty section, another semicolon and another nonempty
        // section, so "a;b" never enters the conditional scan.
        ExpressionPattern = new Regex(";[^;]+;[^;]+");
        ItemPattern = new Regex("^([^\\d]+)(\\d+(?:\\.\\d*)?)([^\\d]+)$");
    }

    public static string ResolveArgument(ref double value, string format)
    {
        string text;
        string[] sections = format.Split(new char[]
        {
            ';'
        });
        if (sections.Length == 1)
        {
            return format;
        }
        if (ArgumentResolver.ExpressionPattern.IsMatch(format))
        {
            int i;
            for (i = 0; i < sections.Length; i++)
            {
                Match match = ArgumentResolver.ItemPattern.Match(sections[i]);
                if (match.Success)
                {
                    text = match.Groups[2].Value;
                    string result = match.Groups[1].Value + match.Groups[3].Value;
                    // Group 2 minus its first and last characters is split into an operator and an
                    // operand, and the text around the number is the section returned on a match.
                    object[] criteria = CriteriaEvaluator.SplitCriteria(text.Substring(1, text.Length - 2));
                    double threshold = 0.0;
                    if (criteria[1] is double)
                    {
                        threshold = (double)criteria[1];
                    }
                    else if (criteria[1] is DateTime)
                    {
                        threshold = FormatDetector.ToSerialDate((DateTime)criteria[1], false);
                    }
                    else
                    {
                        continue;
                    }
                    if (CriteriaEvaluator.EvaluateNumericCriterion(value, threshold, (string)criteria[0]))
                    {
                        if (threshold < 0.0)
                        {
                            value = Math.Abs(value);
                        }
                        return result;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(sections[i]))
                    {
                        return spr3968.wll(359);
                    }
                    // A section that does not match ItemPattern ends the scan and is returned as
                    // it stands.
                    return sections[i];
                }
            }
        }
        // For example "a;b" with value -2 makes value 2 and returns "b", while value 0 returns
        // "a".
        if (value > 0.0)
        {
            return sections[0];
        }
        if (value < 0.0)
        {
            value = Math.Abs(value);
            return sections[1];
        }
        if (sections.Length >= 3)
        {
            return sections[2];
        }
        return sections[0];
    }
}
