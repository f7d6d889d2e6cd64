#pragma warning disable 1591
internal partial class CellTokenMapper
{
#if MELLARIO_CELLSTYLE9_SHAPE // over the shape CellStyle9 (out, project file); called only by the out WorkbookNames.cs
    internal static bool ShouldSkipRecord(CellStyle9 record)
    {
        Element3 element;
        switch (record.Source())
        {
            case (RecordKind)20:
                if (record.IsVisible())
                {
                    element = (Element3)record;
                    if (element.aatu() is CellRangeState)
                    {
                        return false;
                    }
                    else if (element.aatu() is RangeValue)
                    {
                        return false;
                    }
                    else if (element.aatu() is Worksheet3)
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    return true;
                }
            case (RecordKind)7:
            case (RecordKind)11:
            case (RecordKind)12:
            case (RecordKind)14:
            case (RecordKind)16:
            case (RecordKind)17:
            case (RecordKind)18:
            case (RecordKind)19:
                return true;
            case (RecordKind)8:
            case (RecordKind)9:
            case (RecordKind)10:
            case (RecordKind)13:
            case (RecordKind)15:
                return false;
        }
        return false;
    }
#endif

#if MELLARIO_LISTBOX_UNUSED // the list box selection kind RepeatMode2 (declared nowhere); called only by the out WorksheetXmlReader2.15 (ParseMode4) and SheetXmlWriter7.2 (ToDisplayName), over the out list box FormulaRecord4 of Collections/
    internal static string ToDisplayName(RepeatMode2 mode)
    {
        switch (mode)
        {
            case (RepeatMode2)1:
                return akti.apnm.azag(141126528, 19);
            case (RepeatMode2)0:
                return akti.apnm.azag(141131810, 19);
            case (RepeatMode2)2:
                return akti.apnm.azag(141137036, 19);
        }
        return akti.apnm.azag(141128412, 19);
    }

    internal static RepeatMode2 ParseMode4(string value)
    {
        string text;
        if ((text = value) != null)
        {
            if (text == akti.apnm.azag(141121454, 19))
            {
                return (RepeatMode2)1;
            }
            if (text == akti.apnm.azag(141126930, 19))
            {
                return (RepeatMode2)0;
            }
            if (text == akti.apnm.azag(141118821, 19))
            {
                return (RepeatMode2)2;
            }
        }
        return (RepeatMode2)0;
    }
#endif

    internal static bool MatchesKeyword(string value)
    {
        if (value.Length == 1)
        {
            if (value == akti.apnm.azag(141123536, 19))
            {
                return true;
            }
            else if (value == akti.apnm.azag(141120519, 19))
            {
                return true;
            }
            else if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
            {
                return true;
            }
            return false;
        }
        return string.Compare(value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), true) == 0;
    }

    internal static SheetState ParseAlignment2(string value)
    {
        string text;
        if ((text = value) != null)
        {
            if (text == akti.apnm.azag(141142705, 8))
            {
                return (SheetState)1;
            }
            if (text == akti.apnm.azag(141139985, 8))
            {
                return (SheetState)2;
            }
        }
        return 0;
    }

    internal static string ToDisplayName(SheetState kind)
    {
        switch (kind)
        {
            case (SheetState)1:
                return akti.apnm.azag(141143597, 7);
            case (SheetState)2:
                return akti.apnm.azag(141139081, 7);
        }
        return null;
    }

    internal static CalcMode ParseOrientation(string value)
    {
        string text;
        if ((text = value) != null)
        {
            if (text == akti.apnm.azag(141143493, 0))
            {
                return 0;
            }
            if (text == akti.apnm.azag(141144752, 0))
            {
                return (CalcMode)2;
            }
        }
        return (CalcMode)1;
    }

    internal static string ToDisplayName(CalcMode mode)
    {
        switch (mode)
        {
            case 0:
                return akti.apnm.azag(141143485, 10);
            case (CalcMode)1:
                return akti.apnm.azag(141142268, 10);
            case (CalcMode)2:
                return akti.apnm.azag(141146816, 10);
        }
        return akti.apnm.azag(141141214, 10);
    }

    internal static CellKind4 ParseCellKind2(string value)
    {
        string text;
        int index;
        if (((text = value) != null) && FunctionTable.azqz.TryGetValue(text, out index))
        {
            switch (index)
            {
                case 0:
                    return (CellKind4)1;
                case 1:
                    return (CellKind4)2;
                case 2:
                    return (CellKind4)3;
                case 3:
                    return (CellKind4)9;
                case 4:
                    return (CellKind4)4;
                case 5:
                    return (CellKind4)5;
                case 6:
                    return (CellKind4)6;
                case 7:
                    return (CellKind4)7;
                case 8:
                    return (CellKind4)8;
                case 9:
                    return (CellKind4)8;
            }
        }
        return 0;
    }

    internal static string ToDisplayName(CellKind4 kind)
    {
        switch (kind)
        {
            case 0:
                return akti.apnm.azag(110855551, 12);
            case (CellKind4)1:
                return akti.apnm.azag(110859322, 12);
            case (CellKind4)2:
                return akti.apnm.azag(110851193, 12);
            case (CellKind4)3:
                return akti.apnm.azag(110849719, 12);
            case (CellKind4)4:
                return akti.apnm.azag(110851170, 12);
            case (CellKind4)5:
                return akti.apnm.azag(110851453, 12);
            case (CellKind4)6:
                return akti.apnm.azag(110855182, 12);
            case (CellKind4)7:
                return akti.apnm.azag(110854254, 12);
            case (CellKind4)8:
                return akti.apnm.azag(110860849, 12);
            case (CellKind4)9:
                return akti.apnm.azag(110850584, 12);
        }
        return akti.apnm.azag(110848130, 12);
    }

    internal static DataKind ParseDataKind(string value)
    {
        string text;
        if ((text = value) != null)
        {
            if (text == akti.apnm.azag(141141518, 7))
            {
                return (DataKind)3;
            }
            if (text == akti.apnm.azag(141146361, 7))
            {
                return (DataKind)2;
            }
        }
        return 0;
    }

    internal static string ToDisplayName(DataKind kind)
    {
        switch (kind)
        {
            case (DataKind)1:
            case 0:
                return ".";
            case (DataKind)2:
                return akti.apnm.azag(110852129, 12);
            case (DataKind)3:
                return akti.apnm.azag(110848915, 12);
        }
        return ".";
    }
}
