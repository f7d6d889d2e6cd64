using System.Collections.Generic;

internal partial class EnumTextConverter
{
    internal static string Format(ListMode value)
    {
        switch (value)
        {
            case ListMode.First:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);

            case ListMode.Second:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);

            case ListMode.Third:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
    }

    internal static ListMode ParseMode(string text)
    {
        string str;
        if ((str = text.ToLower()) != null)
        {
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                return ListMode.First;
            }
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                return ListMode.Second;
            }
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                return ListMode.Third;
            }
        }
        return ListMode.First;
    }

    internal static ColorIndex ParseColorIndex(string text)
    {
        string str;
        int num;
        if ((str = text.ToLower()) == null)
        {
            return ColorIndex.First;
        }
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
        if (!FunctionTable.azsr.TryGetValue(str, out num))
        {
            return ColorIndex.First;
        }
        switch (num)
        {
            case 0:
                return ColorIndex.Third;

            case 1:
                return ColorIndex.Fourth;

            case 2:
                return ColorIndex.Seventh;

            case 3:
                return ColorIndex.Second;

            case 4:
                return ColorIndex.Sixth;

            case 5:
                return ColorIndex.Eighth;

            case 6:
                return ColorIndex.First;

            case 7:
                return ColorIndex.Fifth;
        }
        return ColorIndex.First;
    }

    internal static string Format(ColorIndex value)
    {
        switch (value)
        {
            case ColorIndex.First:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);

            case ColorIndex.Second:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);

            case ColorIndex.Third:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);

            case ColorIndex.Fourth:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);

            case ColorIndex.Fifth:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);

            case ColorIndex.Sixth:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);

            case ColorIndex.Seventh:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);

            case ColorIndex.Eighth:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);

            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
        }
    }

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

    internal static AlignmentKind4 ParseAlignment(string text)
    {
        string str;
        if ((str = text.ToLower()) != null)
        {
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            {
                return AlignmentKind4.First;
            }
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            {
                return AlignmentKind4.Second;
            }
            if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            {
                return AlignmentKind4.Fourth;
            }
        }
        return AlignmentKind4.Third;
    }

    internal static string Format(AlignmentKind4 value)
    {
        switch (value)
        {
            case AlignmentKind4.First:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);

            case AlignmentKind4.Second:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);

            case AlignmentKind4.Third:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);

            case AlignmentKind4.Fourth:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
    }

    internal static AlignmentCode ParseFlag(string text)
    {
        string strA = text;
        if (strA != null)
        {
            if (strA != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
            {
                return AlignmentCode.First;
            }
        }
        else
        {
            return AlignmentCode.First;
        }
        return AlignmentCode.Second;
    }

    internal static string Format(AlignmentCode value)
    {
        return (value == AlignmentCode.Second) ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
    }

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
