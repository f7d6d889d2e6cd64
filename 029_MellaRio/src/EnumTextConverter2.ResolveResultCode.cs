/*
 * Converts between enum values and their text names, and keeps a workbook's font list free of
 * layout duplicates. The text-to-enum parsers compare the input against strings from
 * RecordTableEnumerator.DecodeString. Some do this in a chain of equality tests, and others use
 * dictionaries built once and cached in static LookupTables fields. The enum-to-text describers
 * switch on the value, and both kinds throw CriteriaException with StatusCode 6 when nothing
 * matches. The font helpers share the ArrayList returned by WorkbookContext.GetFonts: AddNewEntry
 * copies a style into a fresh FontInfo2 and passes it to AppendEntry, which reuses an equal font
 * or appends the new one.
 */
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class EnumTextConverter2
{
    /// <summary>
    /// Chooses one of two groups of three codes by isAlternate: the alternate group yields 40, 41
    /// or 42 and the other group yields 37, 38 or 39, depending on which decoded name equals name.
    /// Comparison uses string ==, so it is ordinal and case-sensitive, and a null name skips both
    /// groups and reaches the throw.
    /// </summary>
    internal static FunctionId ResolveResultCode(bool isAlternate, string name)
    {
        // num is the second argument of every DecodeString call in this method, including the one
        // that builds the exception message.
        int num = 10;
        string text = name;
        if (isAlternate)
        {
            if (text != null)
            {
                if (text == RecordTableEnumerator.DecodeString("", num))
                {
                    return (FunctionId)40;
                }
                if (text == RecordTableEnumerator.DecodeString("", num))
                {
                    return (FunctionId)41;
                }
                if (text == RecordTableEnumerator.DecodeString("", num))
                {
                    return (FunctionId)42;
                }
            }
        }
        else if (text != null)
        {
            if (text == RecordTableEnumerator.DecodeString("", num))
            {
                return (FunctionId)37;
            }
            if (text == RecordTableEnumerator.DecodeString("", num))
            {
                return (FunctionId)38;
            }
            if (text == RecordTableEnumerator.DecodeString("", num))
            {
                return (FunctionId)39;
            }
        }
        // Reached for a null name or for one that matches no string in the chosen group. A name
        // from the other group also lands here, for example an alternate-group name passed with
        // isAlternate false.
        throw new CriteriaException((StatusCode)6, RecordTableEnumerator.DecodeString("", num));
    }

    /// <summary>
    /// Maps FontWeight 1 through 10 to a decoded name, one case each. Any other value, including 0
    /// and 11, which ParseTokenKind can return, falls through to the throw.
    /// </summary>
    internal static string DescribeTokenKind(FontWeight value)
    {
        int num = 17;
        switch (value)
        {
        case (FontWeight)1:
            return RecordTableEnumerator.DecodeString("", num);
        case (FontWeight)2:
            return RecordTableEnumerator.DecodeString("", num);
        case (FontWeight)3:
            return RecordTableEnumerator.DecodeString("", num);
        case (FontWeight)4:
            return RecordTableEnumerator.DecodeString("", num);
        case (FontWeight)5:
            return RecordTableEnumerator.DecodeString("", num);
        case (FontWeight)6:
            return RecordTableEnumerator.DecodeString("", num);
        case (FontWeight)7:
            return RecordTableEnumerator.DecodeString("", num);
        case (FontWeight)8:
            return RecordTableEnumerator.DecodeString("", num);
        case (FontWeight)9:
            return RecordTableEnumerator.DecodeString("", num);
        case (FontWeight)10:
            return RecordTableEnumerator.DecodeString("", num);
        }
        throw new CriteriaException((StatusCode)6, RecordTableEnumerator.DecodeString("", num));
    }

    /// <summary>
    /// Resolves name in two steps: the cached dictionary gives a position from 0 to 11, and the
    /// switch turns that position into a FontWeight. The order of the Add calls therefore decides
    /// which name yields which weight; for example, the first added name has position 0 and returns
    /// FontWeight 7.
    /// </summary>
    internal static FontWeight ParseTokenKind(string name)
    {
        int num = 3;
        string key = name;
        if (key != null)
        {
            // The table is built only on the first call with a non-null name and kept in the
            // shared static LookupTables.LookupTable159, which later calls just read. The capacity
            // of 12 matches the twelve entries added.
            if (LookupTables.LookupTable159 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(12);
                table.Add(RecordTableEnumerator.DecodeString("", num), 0);
                table.Add(RecordTableEnumerator.DecodeString("", num), 1);
                table.Add(RecordTableEnumerator.DecodeString("", num), 2);
                table.Add(RecordTableEnumerator.DecodeString("", num), 3);
                table.Add(RecordTableEnumerator.DecodeString("", num), 4);
                table.Add(RecordTableEnumerator.DecodeString("", num), 5);
                table.Add(RecordTableEnumerator.DecodeString("", num), 6);
                table.Add(RecordTableEnumerator.DecodeString("", num), 7);
                table.Add(RecordTableEnumerator.DecodeString("", num), 8);
                table.Add(RecordTableEnumerator.DecodeString("", num), 9);
                table.Add(RecordTableEnumerator.DecodeString("", num), 10);
                table.Add(RecordTableEnumerator.DecodeString("", num), 11);
                LookupTables.LookupTable159 = table;
            }
            int value;
            // A name absent from the table makes TryGetValue return false and falls through to the
            // throw, the same as null.
            if (LookupTables.LookupTable159.TryGetValue(key, out value))
            {
                switch (value)
                {
                case 0:
                    return (FontWeight)7;
                case 1:
                    return (FontWeight)3;
                case 2:
                    return (FontWeight)9;
                case 3:
                    return (FontWeight)10;
                case 4:
                    return (FontWeight)8;
                case 5:
                    return (FontWeight)4;
                case 6:
                    return (FontWeight)2;
                case 7:
                    return (FontWeight)1;
                case 8:
                    return (FontWeight)6;
                case 9:
                    return (FontWeight)5;
                case 10:
                    // Position 10 maps to the zero value of FontWeight, for which
                    // DescribeTokenKind has no case.
                    return 0;
                case 11:
                    return (FontWeight)11;
                }
            }
        }
        throw new CriteriaException((StatusCode)6, RecordTableEnumerator.DecodeString("", num));
    }

    /// <summary>
    /// If any font in the context's list is layout-equal to the new one, returns that font's Index
    /// and adds nothing. Otherwise it sets the new font's Index, appends the font to that same list
    /// and returns the list's new Count.
    /// </summary>
    internal static int AppendEntry(FontInfo2 font, WorkbookContext context)
    {
        ArrayList arrayList = context.GetFonts();
        for (int num = 0; num < arrayList.Count; num++)
        {
            FontInfo2 existing = (FontInfo2)arrayList[num];
            if (existing.IsLayoutEqual(font))
            {
                return existing.Index();
            }
        }
        // Index numbering skips one value once the list holds four or more fonts: with 3 fonts the
        // new index is 3, with 4 fonts it is 5, and with 6 fonts it is 7.
        if (arrayList.Count <= 3)
        {
            font.Index(arrayList.Count);
        }
        else
        {
            font.Index(arrayList.Count + 1);
        }
        arrayList.Add(font);
        // Count is read after Add, so a list holding 4 fonts before the call makes this return 5.
        return arrayList.Count;
    }

    /// <summary>
    /// Copies style into a new FontInfo2 bound to context, then relies on AppendEntry for
    /// deduplication. A layout-equal font already in the list is reused rather than a second one
    /// being added.
    /// </summary>
    internal static int AddNewEntry(CellStyle8 style, WorkbookContext context)
    {
        FontInfo2 font = new FontInfo2(context, null, false);
        style.ExportTo(font);
        return AppendEntry(font, context);
    }

    /// <summary>
    /// Describes ViewMode4 values 0 through 3, one decoded name each; any other value throws.
    /// </summary>
    internal static string DescribeCategory(ViewMode4 value)
    {
        int num = 1;
        switch (value)
        {
        case 0:
            return RecordTableEnumerator.DecodeString("", num);
        case (ViewMode4)1:
            return RecordTableEnumerator.DecodeString("", num);
        case (ViewMode4)2:
            return RecordTableEnumerator.DecodeString("", num);
        case (ViewMode4)3:
            return RecordTableEnumerator.DecodeString("", num);
        }
        throw new CriteriaException((StatusCode)6, RecordTableEnumerator.DecodeString("", num));
    }

    /// <summary>
    /// Tests five decoded names in order and returns at the first equal one. Two of the names yield
    /// the same value 0, so DescribeCategory(0) can give back only one of them.
    /// </summary>
    internal static ViewMode4 ParseCategory(string name)
    {
        int num = 6;
        string text = name;
        if (text != null)
        {
            if (text == RecordTableEnumerator.DecodeString("", num))
            {
                return 0;
            }
            if (text == RecordTableEnumerator.DecodeString("", num))
            {
                return (ViewMode4)3;
            }
            if (text == RecordTableEnumerator.DecodeString("", num))
            {
                return (ViewMode4)2;
            }
            if (text == RecordTableEnumerator.DecodeString("", num))
            {
                return 0;
            }
            if (text == RecordTableEnumerator.DecodeString("", num))
            {
                return (ViewMode4)1;
            }
        }
        throw new CriteriaException((StatusCode)6, RecordTableEnumerator.DecodeString("", num));
    }

    internal static bool IsSuccessCode(FunctionId code)
    {
        return true;
    }

    /// <summary>
    /// Returns false at the first item whose Kind fails IsSuccessCode. Returns true when every item
    /// passes, including an empty collection, where the loop body never runs.
    /// </summary>
    internal static bool AllItemsSucceeded(SheetContext context)
    {
        GroupItemCollection items = context.GetItems();
        for (int num = 0; num < items.Count; num++)
        {
            ChartOptions options = items.GetItem(num);
            FunctionId kind = options.Kind();
            if (!IsSuccessCode(kind))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Every position from 0 to 15 in the cached table returns true, so the result depends only on
    /// whether name is one of the sixteen decoded keys. Unlike the parsers, null and unknown names
    /// return false instead of throwing.
    /// </summary>
    internal static bool IsKnownKeyword(string name)
    {
        int num = 2;
        string text = name;
        if (text == null)
        {
            return false;
        }
        // Built on the first non-null call and kept in LookupTables.LookupTable160, so later calls
        // only look names up.
        if (LookupTables.LookupTable160 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(16);
            table.Add(RecordTableEnumerator.DecodeString("", num), 0);
            table.Add(RecordTableEnumerator.DecodeString("", num), 1);
            table.Add(RecordTableEnumerator.DecodeString("", num), 2);
            table.Add(RecordTableEnumerator.DecodeString("", num), 3);
            table.Add(RecordTableEnumerator.DecodeString("", num), 4);
            table.Add(RecordTableEnumerator.DecodeString("", num), 5);
            table.Add(RecordTableEnumerator.DecodeString("", num), 6);
            table.Add(RecordTableEnumerator.DecodeString("", num), 7);
            table.Add(RecordTableEnumerator.DecodeString("", num), 8);
            table.Add(RecordTableEnumerator.DecodeString("", num), 9);
            table.Add(RecordTableEnumerator.DecodeString("", num), 10);
            table.Add(RecordTableEnumerator.DecodeString("", num), 11);
            table.Add(RecordTableEnumerator.DecodeString("", num), 12);
            table.Add(RecordTableEnumerator.DecodeString("", num), 13);
            table.Add(RecordTableEnumerator.DecodeString("", num), 14);
            table.Add(RecordTableEnumerator.DecodeString("", num), 15);
            LookupTables.LookupTable160 = table;
        }
        int value;
        if (!LookupTables.LookupTable160.TryGetValue(text, out value))
        {
            return false;
        }
        switch (value)
        {
        case 0:
        case 1:
        case 2:
        case 3:
        case 4:
        case 5:
        case 6:
        case 7:
        case 8:
        case 9:
        case 10:
        case 11:
        case 12:
        case 13:
        case 14:
        case 15:
            return true;
        default:
            return false;
        }
    }

    /// <summary>
    /// Has the same shape as IsKnownKeyword but uses its own key set, decoded with argument 4, and
    /// its own cache, LookupTables.LookupTable161.
    /// </summary>
    internal static bool IsKnownToken(string name)
    {
        int num = 4;
        string text = name;
        if (text == null)
        {
            return false;
        }
        if (LookupTables.LookupTable161 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(16);
            table.Add(RecordTableEnumerator.DecodeString("", num), 0);
            table.Add(RecordTableEnumerator.DecodeString("", num), 1);
            table.Add(RecordTableEnumerator.DecodeString("", num), 2);
            table.Add(RecordTableEnumerator.DecodeString("", num), 3);
            table.Add(RecordTableEnumerator.DecodeString("", num), 4);
            table.Add(RecordTableEnumerator.DecodeString("", num), 5);
            table.Add(RecordTableEnumerator.DecodeString("", num), 6);
            table.Add(RecordTableEnumerator.DecodeString("", num), 7);
            table.Add(RecordTableEnumerator.DecodeString("", num), 8);
            table.Add(RecordTableEnumerator.DecodeString("", num), 9);
            table.Add(RecordTableEnumerator.DecodeString("", num), 10);
            table.Add(RecordTableEnumerator.DecodeString("", num), 11);
            table.Add(RecordTableEnumerator.DecodeString("", num), 12);
            table.Add(RecordTableEnumerator.DecodeString("", num), 13);
            table.Add(RecordTableEnumerator.DecodeString("", num), 14);
            table.Add(RecordTableEnumerator.DecodeString("", num), 15);
            LookupTables.LookupTable161 = table;
        }
        int value;
        if (!LookupTables.LookupTable161.TryGetValue(text, out value))
        {
            return false;
        }
        switch (value)
        {
        case 0:
        case 1:
        case 2:
        case 3:
        case 4:
        case 5:
        case 6:
        case 7:
        case 8:
        case 9:
        case 10:
        case 11:
        case 12:
        case 13:
        case 14:
        case 15:
            return true;
        default:
            return false;
        }
    }

    /// <summary>
    /// Names only FunctionId 60 through 64. The codes that ResolveResultCode returns, 37 to 42, are
    /// not among them and would throw here.
    /// </summary>
    internal static string DescribeResultCode(FunctionId code)
    {
        int num = 6;
        switch (code)
        {
        case (FunctionId)60:
            return RecordTableEnumerator.DecodeString("", num);
        case (FunctionId)61:
            return RecordTableEnumerator.DecodeString("", num);
        case (FunctionId)62:
            return RecordTableEnumerator.DecodeString("", num);
        case (FunctionId)63:
            return RecordTableEnumerator.DecodeString("", num);
        case (FunctionId)64:
            return RecordTableEnumerator.DecodeString("", num);
        }
        throw new CriteriaException((StatusCode)6, RecordTableEnumerator.DecodeString("", num));
    }
}
