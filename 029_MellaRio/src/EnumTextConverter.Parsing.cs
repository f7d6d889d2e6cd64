/*
 * Converts between several enum types and their text forms: each Format overload returns text from
 * RecordTableEnumerator.b for a given value, and each parse method compares input against such
 * text and returns a fixed fallback when nothing matches. ParseMode, ParseColorIndex,
 * ParseBorderStyle and ParseAlignment call ToLower on their input before any null test, so they
 * need non-null text. ParseFlag and Parse compare the text as given and return their fallback for
 * null. ParseColorIndex alone keeps shared state: a lookup dictionary it builds on first use and
 * stores in FunctionTable.azsr.
 */
using System.Collections.Generic;

internal partial class EnumTextConverter
{
    /// <summary>
    /// Three values each get their own branch; any other value, including numbers cast to
    /// CellFormat9, reaches the final return.
    /// </summary>
    internal static string Format(CellFormat9 value)
    {
        switch (value)
        {
            case 0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);

            case (CellFormat9)1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);

            case (CellFormat9)2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
    }

    /// <summary>
    /// Texts are tried in order and the first equal one wins, giving 0, 1 or 2; unmatched text also
    /// gives 0, so a result of 0 does not show whether a match happened.
    /// </summary>
    internal static CellFormat9 ParseMode(string text)
    {
        string str;
        // ToLower follows the current culture's casing rules, so the lowered text and thus the
        // match can depend on that culture.
        if ((str = text.ToLower()) != null)
        {
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                return 0;
            }
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                return (CellFormat9)1;
            }
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                return (CellFormat9)2;
            }
        }
        return 0;
    }

    /// <summary>
    /// The text is looked up in a dictionary of eight entries, each mapped to an index from 0 to 7,
    /// and a switch turns that index into a FormatKind; for example, index 2 gives (FormatKind)6
    /// and index 6 gives 0. Unknown text also returns 0.
    /// </summary>
    internal static FormatKind ParseColorIndex(string text)
    {
        string str;
        int num;
        if ((str = text.ToLower()) == null)
        {
            return 0;
        }
        // The dictionary is built only when FunctionTable.azsr is null and then reused by later
        // calls; Add throws if two keys from b come out equal, so the eight texts must differ.
        if (FunctionTable.azsr == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 0);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 1);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 2);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 3);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 4);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 5);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 6);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 7);
            FunctionTable.azsr = dictionary;
        }
        // The dictionary uses the default string comparer, which is ordinal and case-sensitive, so
        // only the lower-casing above makes the lookup ignore case.
        if (!FunctionTable.azsr.TryGetValue(str, out num))
        {
            return 0;
        }
        switch (num)
        {
            case 0:
                return (FormatKind)2;

            case 1:
                return (FormatKind)3;

            case 2:
                return (FormatKind)6;

            case 3:
                return (FormatKind)1;

            case 4:
                return (FormatKind)5;

            case 5:
                return (FormatKind)7;

            case 6:
                return 0;

            case 7:
                return (FormatKind)4;
        }
        return 0;
    }

    /// <summary>
    /// Each of the eight values 0 to 7 has its own branch, and the default branch covers any other
    /// number cast to FormatKind.
    /// </summary>
    internal static string Format(FormatKind value)
    {
        switch (value)
        {
            case 0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);

            case (FormatKind)1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);

            case (FormatKind)2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);

            case (FormatKind)3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);

            case (FormatKind)4:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);

            case (FormatKind)5:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);

            case (FormatKind)6:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);

            case (FormatKind)7:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);

            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
        }
    }

    /// <summary>
    /// Four texts map to First, Second, Third and Fifth; Fourth is the fallback for every other
    /// text, while Format(BorderStyle5) below has a branch for each of the five values.
    /// </summary>
    internal static BorderStyle5 ParseBorderStyle(string text)
    {
        string str;
        if ((str = text.ToLower()) != null)
        {
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                return BorderStyle5.First;
            }
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                return BorderStyle5.Second;
            }
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                return BorderStyle5.Third;
            }
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                return BorderStyle5.Fifth;
            }
        }
        return BorderStyle5.Fourth;
    }

    /// <summary>
    /// Each of the five named values has its own branch; numbers outside them reach the final
    /// return.
    /// </summary>
    internal static string Format(BorderStyle5 value)
    {
        switch (value)
        {
            case BorderStyle5.First:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);

            case BorderStyle5.Second:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);

            case BorderStyle5.Third:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);

            case BorderStyle5.Fourth:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);

            case BorderStyle5.Fifth:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
    }

    /// <summary>
    /// Matching text gives 0, 1 or 3, and any other text gives 2, a value that Format(BorderStyle3)
    /// also has a branch for.
    /// </summary>
    internal static BorderStyle3 ParseAlignment(string text)
    {
        string str;
        if ((str = text.ToLower()) != null)
        {
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            {
                return 0;
            }
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            {
                return (BorderStyle3)1;
            }
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            {
                return (BorderStyle3)3;
            }
        }
        return (BorderStyle3)2;
    }

    /// <summary>
    /// Each of the four values 0 to 3 has its own branch; any other number reaches the final
    /// return.
    /// </summary>
    internal static string Format(BorderStyle3 value)
    {
        switch (value)
        {
            case 0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);

            case (BorderStyle3)1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);

            case (BorderStyle3)2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);

            case (BorderStyle3)3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
    }

    /// <summary>
    /// The text is not lower-cased here, so only an exact, case-sensitive ordinal match yields
    /// (FillPattern3)1; null and every other text give 0.
    /// </summary>
    internal static FillPattern3 ParseFlag(string text)
    {
        string strA = text;
        if (strA != null)
        {
            if (strA != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
            {
                return 0;
            }
        }
        else
        {
            return 0;
        }
        return (FillPattern3)1;
    }

    /// <summary>
    /// Only (FillPattern3)1 gets the first text; every other value, including numbers outside the
    /// enum, gets the second.
    /// </summary>
    internal static string Format(FillPattern3 value)
    {
        return (value == (FillPattern3)1) ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
    }

    /// <summary>
    /// Comparison is exact and case-sensitive, with no lower-casing; the three texts give First,
    /// Third and Unknown, null or unmatched text also gives Unknown, and no text here leads to
    /// Second even though Format(ShapeKind5) has a branch for it.
    /// </summary>
    internal static ShapeKind5 Parse(string text)
    {
        string str;
        if ((str = text) != null)
        {
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
            {
                return ShapeKind5.First;
            }
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
            {
                return ShapeKind5.Third;
            }
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
            {
                return ShapeKind5.Unknown;
            }
        }
        return ShapeKind5.Unknown;
    }

    /// <summary>
    /// Four values have their own branches; other numbers cast to ShapeKind5 reach the final
    /// return.
    /// </summary>
    internal static string Format(ShapeKind5 value)
    {
        switch (value)
        {
            case ShapeKind5.First:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);

            case ShapeKind5.Second:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);

            case ShapeKind5.Third:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);

            case ShapeKind5.Unknown:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
    }

    /// <summary>
    /// Six values have their own branches, and any other value reaches the final return; this file
    /// has no parse method that turns text back into a ColorKind.
    /// </summary>
    internal static string Format(ColorKind value)
    {
        switch (value)
        {
            case ColorKind.First:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);

            case ColorKind.Second:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);

            case ColorKind.Third:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);

            case ColorKind.Fourth:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);

            case ColorKind.Fifth:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);

            case ColorKind.Sixth:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
    }
}
