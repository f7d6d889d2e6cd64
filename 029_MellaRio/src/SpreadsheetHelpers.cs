using System;
using System.Collections;
using System.Globalization;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

internal class SpreadsheetHelpers
{
    internal static bool IsEmpty(string A_0)
    {
        return A_0 == null || A_0 == "";
    }

    internal static int ConvertToPixels(double A_0, string A_1)
    {
        double a = ParseLength(A_0, A_1);
        return (int)(a * A_0 / 72 + 0.5);
    }

    internal static double ParseLength(double A_0, string A_1)
    {
    	string str = null;
        double result = 0;

        if (A_1 == null)
            return 0;
        if (A_1 == "")
            return 0;

        char lastChar = A_1[A_1.Length - 1];
        if (lastChar < '0' || lastChar > '9')
        {
            str = A_1.Substring(A_1.Length - 2);
            A_1 = A_1.Substring(0, A_1.Length - 2);
            result = double.Parse(A_1, CultureInfo.InvariantCulture);
        }
        else
        {
            return double.Parse(A_1, CultureInfo.InvariantCulture);
        }

        if (str == "in")
        {
            result = result * 72;
        }
        else if (str == "")
        {
            result = result * 72 / A_0;
        }
        else if (str == "cm")
        {
            result = result * 72 / 2.54;
        }

        return result;
    }

    internal static string NormalizeCellReference(string A_0)
    {
        if (A_0[0] == '[')
        {
            A_0 = A_0.Substring(1, A_0.Length - 2);
        }

        int i = A_0.IndexOf(':');
        if (i == -1)
        {
            string[] parts = A_0.Split('.');
            if (parts[0][0] == '$')
            {
                parts[0] = parts[0].Substring(1);
            }
            return parts[0] + "!" + parts[1];
        }

        string[] subParts = A_0.Split(':');
        StringBuilder sb = new StringBuilder();
        for (int j = 0; j < subParts.Length; j++)
        {
            if (subParts[j][0] == '$')
            {
                subParts[j] = subParts[j].Substring(1);
            }
            i = subParts[j].IndexOf('.');
            if (i != 0)
            {
                subParts[j] = subParts[j].Replace('.', '!');
            }
            else
            {
                subParts[j] = subParts[j].Substring(1);
            }

            sb.Append(subParts[j]);
            if (j == subParts.Length - 1)
                break;
            sb.Append(':');
        }

        return sb.ToString();
    }

    internal static string NullValue(int A_0, int A_1, int A_2, int A_3)
    {
        return null;
    }

    internal static int[] GetOverlapRange(int A_0, int A_1, int A_2, int A_3)
    {
        int v1;
        if (A_0 > A_2)
            v1 = A_0;
        else
            v1 = A_2;

        int v2;
        if (A_1 < A_3)
            v2 = A_1;
        else
            v2 = A_3;

        if (v1 <= v2)
        {
            int[] min = new int[2];
            min[0] = v1;
            min[1] = v2;

            return min;
        }
        else
            return null;
    }


    internal static void ParseRowColumn(PageSetup2 A_0, out int A_1, out int A_2)
    {
        A_2 = A_1 = -1;
        string formula = A_0.PrintTitleColumns();
        if (formula == null || formula == "")
            return;

        if (formula[0] == '=')
            formula = formula.Substring(1);

        string[] rc = formula.Split(':');
        if (rc.Length == 2)
        {
            if (rc[0][0] == '$')
                rc[0] = rc[0].Substring(1);

            A_1 = FormatDetector.ColumnLettersToIndex(rc[0]);

            if (rc[1][0] == '$')
                rc[1] = rc[1].Substring(1);

            A_2 = FormatDetector.ColumnLettersToIndex(rc[1]);
        }
    }

    internal static void ParseAddressIndices(PageSetup2 A_0, out int A_1, out int A_2)
    {
        A_2 = A_1 = -1;
        string formula = A_0.PrintTitleRows();
        if (formula == null || formula == "")
            return;

        if (formula[0] == '=')
            formula = formula.Substring(1);

        string[] rc = formula.Split(':');
        if (rc.Length == 2)
        {
            if (rc[0][0] == '$')
                rc[0] = rc[0].Substring(1);

            if (rc[1][0] == '$')
                rc[1] = rc[1].Substring(1);

            A_1 = int.Parse(rc[0]) - 1;
            A_2 = int.Parse(rc[1]) - 1;
        }
    }

    internal static string FormatFormulaArguments(string A_0, string A_1)
    {
        string[] FontAtRecordIndex = null;

        if (A_0 == null || A_0 == "")
            return A_0;

        if (A_0[0] == '=')
            A_0 = A_0.Substring(1);

        if (A_0[0] == '(')
            A_0 = A_0.Substring(1, A_0.Length - 2);

        FontAtRecordIndex = A_0.Split(',');
        StringBuilder FormulaValue = new StringBuilder();
        for (int i = 0; i < FontAtRecordIndex.Length; i++)
        {
            AppendReference(FormulaValue, FontAtRecordIndex[i], A_1);
            if (i != FontAtRecordIndex.Length - 1)
                FormulaValue.Append(' ');
        }
        return FormulaValue.ToString();
    }

    internal static void AppendReference(StringBuilder A_0, string A_1, string A_2)
    {
        if (A_1 == null || A_1 == "")
            return;

        if (A_1[0] == '=')
            A_1 = A_1.Substring(1);

        string[] newValue = A_1.Split(':');

        if (newValue[0].IndexOf('!') != -1)
        {
            A_0.Append(newValue[0].Replace('!', '.'));
        }
        else
        {
            A_0.Append(A_2);
            A_0.Append('.');
            A_0.Append(newValue[0]);
        }

        if (newValue.Length <= 1)
            return;

        A_0.Append(':');

        if (newValue[1].IndexOf('.') != -1)
            A_0.Append(newValue[1].Replace('!', '.'));
        else
        {
            A_0.Append(A_2);
            A_0.Append('.');
            A_0.Append(newValue[1]);
        }
    }

    internal static string FormatReference(string A_0, string A_1)
    {
        if (A_0 == null || A_0 == "")
            return A_0;

        if (A_0[0] == '=')
            A_0 = A_0.Substring(1);

        string[] values = A_0.Split(':');
        StringBuilder b = new StringBuilder();

        if (values[0].IndexOf('!') != -1)
        {
            b.Append(values[0].Replace('!', '.'));
        }
        else
        {
            b.Append(A_1);
            b.Append('.');
            b.Append(values[0]);
        }

        if (values.Length <= 1)
        {
            return b.ToString();
        }

        b.Append(':');

        if (values[1].IndexOf('.') != -1)
            b.Append(values[1].Replace('!', '.'));
        else
        {
            b.Append(A_1);
            b.Append('.');
            b.Append(values[1]);
        }

        return b.ToString();
    }

    internal static string ColorToArgbHex(Color A_0)
    {
        return "#" + ValueConverter2.IntegerToGroupedString(A_0.R) + ValueConverter2.IntegerToGroupedString(A_0.G) + ValueConverter2.IntegerToGroupedString(A_0.B);
    }


    internal static string ColorToRgbHex(Color A_0)
    {
        return "rgb(" + ValueConverter2.IntegerToGroupedString(A_0.R) + ValueConverter2.IntegerToGroupedString(A_0.G) + ValueConverter2.IntegerToGroupedString(A_0.B);
    }

    internal static string ResolveKeywordLiteral(string A_0)
    {
        string strVal = A_0.ToLower();
        if (strVal == "false")
            return "";

        if (strVal == "")
            return "";

        if (strVal == "true")
            return "";

        return null;
    }

    internal static Color ParseHexColor(string A_0)
    {
        if (A_0[0] == '#')
            A_0 = A_0.Substring(1);

        int value = int.Parse(A_0, NumberStyles.HexNumber);
        return Color.FromArgb(value);
    }

    internal static string FormatDouble(double A_0)
    {
        return A_0.ToString(CultureInfo.InvariantCulture);
    }

    internal static string FormatInt(int A_0)
    {
        return A_0.ToString(CultureInfo.InvariantCulture);
    }

    internal static string FormatFloat(float A_0)
    {
        return A_0.ToString(CultureInfo.InvariantCulture);
    }

    internal static string FormatShort(short A_0)
    {
        return A_0.ToString(CultureInfo.InvariantCulture);
    }

    internal static string FormatByte(byte A_0)
    {
        return A_0.ToString(CultureInfo.InvariantCulture);
    }

    internal static string FormatDoubleInvariant(double A_0)
    {
        return A_0.ToString(CultureInfo.InvariantCulture);
    }

    internal static double ParseDouble(string A_0)
    {
        return double.Parse(A_0, CultureInfo.InvariantCulture);
    }

    internal static string GetModeLabel(ImageLayer A_0)
    {
        ImageLayer horAlign = A_0;
    	string str;
        switch (horAlign)
        {
            case ImageLayer.Layer0:
                return null;
            case ImageLayer.Layer1:
                return str = "center";
            case ImageLayer.Layer2:
                return str = "center";
            case ImageLayer.Layer3:
                return str = "left";
            case ImageLayer.Layer4:
                return str = "left";
            case ImageLayer.Layer5:
                return str = "left";
            case ImageLayer.Layer6:
                return str = "left";
            case ImageLayer.Layer7:
                return str = "right";
            case ImageLayer.Layer8:
                return str = "right";
            case ImageLayer.Layer9:
                return str = "right";
            case ImageLayer.Layer10:
                return str = "right";
            case ImageLayer.Layer11:
                return str = "right";
            case ImageLayer.Layer12:
                return str = "right";
            case ImageLayer.Layer13:
                return str = "center";
        }
        return "justify";
    }

    internal static string FormatBooleanText(bool A_0)
    {
        if (A_0)
        {
            return "1";
        }

        return "0";
    }

    internal static bool IsSpecialToken(string A_0)
    {
        if (A_0.Equals("1"))
            return true;
        return false;
    }

    internal static string[] SplitQuotedList(string A_0)
    {
        ArrayList arr = new ArrayList();
        int begin = 0;
        int i = 0;

        for (i = 0; i < A_0.Length; i++)
        {
            char ch = A_0[i];
            if (ch == '"')
            {
                i++;
                while (i < A_0.Length)
                {
                    if (A_0[i] == '"')
                        break;
                    i++;
                }
            }
            else if (ch == ';')
            {
                if (i - begin <= 1)
                {
                    arr.Add("");
                    begin = i + 1;
                    continue;
                }
                arr.Add(A_0.Substring(begin, i - begin));
                begin = i + 1;
            }
            else if (ch == '[')
            {
                i++;
                while (i < A_0.Length)
                {
                    if (A_0[i] == ']')
                        break;
                    i++;
                }
            }
        }

        if (begin < A_0.Length)
        {
            arr.Add(A_0.Substring(begin));
        }

        string[] strArray = new string[arr.Count];
        for (int j = 0; j < arr.Count; j++)
        {
            strArray[j] = (string)arr[j];
        }

        return strArray;
    }


    internal static string[] GetRegexMatches(string A_0, Regex A_1)
    {
        ArrayList List = new ArrayList();
        Match match = A_1.Match(A_0);
        while (match.Success)
        {
            List.Add(match.Value);
            match = match.NextMatch();
        }

        string[] mArray;
        if (List.Count > 1)
        {
            mArray = new string[List.Count];
            for (int j = 0; j < List.Count; j++)
            {
                mArray[j] = (string)List[j];
                if (mArray[j] != null && mArray[j] != "" && mArray[j][0] == ';')
                {
                    mArray[j] = mArray[j].Substring(1);
                }

            }
            return mArray;
        }
        mArray = new string[1];
        mArray[0] = A_0;
        return mArray;
    }

    internal static double ParseTimeOfDay(string A_0)
    {
        double fVal = 0;
        int minute = 0;
        for (int i = 0; i < A_0.Length; i++)
        {
            char lastChar = A_0[i];
            switch (lastChar)
            {
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    minute = minute * 10 + A_0[i] - '0';
                    break;
                case 'H':
                    fVal += minute / (float)24;
                    minute = 0;
                    break;
                case 'M':
                    fVal += minute / (float)1440;
                    minute = 0;
                    break;
                case 'S':
                    fVal += minute / (float)86400;
                    minute = 0;
                    break;
            }
        }

        return fVal;
    }

    internal static string FormatDuration(double A_0)
    {
        string str;
        StringBuilder strValue = new StringBuilder();
        if (A_0 == 0)
            return "PT0H0M0S";

        if (A_0 > 0)
            str = "PT";
        else
        {
            str = "-PT";
            A_0 = -A_0;
        }

        strValue.Append(str);
        A_0 *= 24;
        double h = Math.Floor(A_0);
        double second1 = A_0 - h;
        if (10 - h > 0)
            strValue.Append(0);

        strValue.Append((int)h);
        strValue.Append("H");
        if (second1 == 0)
            return strValue.ToString();

        second1 *= 60;
        double m = Math.Floor(second1);
        double second2 = second1 - m;

        if (10 - m > 0)
            strValue.Append(0);

        strValue.Append((int)m);
        strValue.Append("M");
        if (second2 == 0)
            return strValue.ToString();

        second2 *= 60;
        double s = Math.Floor(second2);

        if (10 - s > 0)
            strValue.Append(0);

        strValue.Append((int)s);
        strValue.Append("S");

        return strValue.ToString();
    }

    internal static string ToErrorText(ItemKind A_0)
    {
        ItemKind fontScheme = A_0;
        switch (fontScheme)
        {
            case ItemKind.Kind0:
                return "minor";
            case ItemKind.Kind1:
                return "major";
            case ItemKind.Kind6:
                return "other";
            case ItemKind.Kind9:
                return "none";
            default:
                throw new CriteriaException(StatusCode.InvalidArgument, "fontScheme");
        }
    }

    internal static ItemKind ParseErrorValue(string A_0)
    {
        if (A_0 == "minor")
        {
            return ItemKind.Kind0;
        }

        if (A_0 == "major")
        {
            return ItemKind.Kind1;
        }

        if (A_0 == "other")
        {
            return ItemKind.Kind6;
        }

        if (A_0 == "none")
        {
            return ItemKind.Kind9;
        }

        throw new CriteriaException(StatusCode.InvalidArgument, "fontScheme");
    }

    internal static string GetErrorName(ItemKind A_0)
    {
        ItemKind fontSchemeStyle = A_0;
        switch (fontSchemeStyle)
        {
            case ItemKind.Kind1:
                return "Minor";
            case ItemKind.Kind6:
                return "Other";
            case ItemKind.Kind7:
                return "None";
            case ItemKind.Kind8:
                return "Major";
            default:
                throw new CriteriaException(StatusCode.InvalidArgument, "FontSchemeStyle");
        }
    }

    internal static ItemKind ParseErrorName(string A_0)
    {
        string fontSchemeStyle = A_0;
        if (fontSchemeStyle == "Minor")
        {
            return ItemKind.Kind1;
        }
        else if (fontSchemeStyle == "Major")
        {
            return ItemKind.Kind8;
        }
        else if (fontSchemeStyle == "None")
        {
            return ItemKind.Kind7;
        }
        else if (fontSchemeStyle == "Other")
        {
            return ItemKind.Kind6;
        }

        throw new CriteriaException(StatusCode.InvalidArgument, "FontSchemeStyle");
    }

    internal static double ParsePercentage(string A_0)
    {
        return Convert.ToInt32(A_0.Substring(0, A_0.Length - 1)) / 100d;
    }

    internal static string FormatPercentage(double A_0)
    {
        double value = A_0 * 100;
        return value + "%";
    }

    internal static bool IsNotPlaceholder(string A_0)
    {
        if (A_0 == "#N/A")
            return false;
        return true;
    }

    internal static string FormatBooleanLabel(bool A_0)
    {
        if (A_0)
        {
            return "#NUM!";
        }

        return "#NUM!";
    }

    internal static string StripLeadingPrefix(string A_0)
    {
        int i = A_0.IndexOf("=");
        if (i == 0)
        {
            return A_0.Substring(2);
        }
        return A_0;
    }

    public static object[] SerializeState(Workbook2 A_0)
    {
        A_0.Sheets().rgo();

        object[] value = new object[3];
        value[0] = A_0.Sheets().rht();
        CellFormatRecords sharedFormulas = A_0.Sheets().rhv();
        value[1] = A_0.Sheets().rhv();
        ArrayList extLst = new ArrayList();
        value[2] = extLst;
        for (int k = 0; k < sharedFormulas.Count; k++)
        {
            CellFormat7 sharedFormula = sharedFormulas.yqz(k);
            int row;
            string c;
            sharedFormula.Decompose(out row, out c);
            if (row <= 0)
                continue;

            // sorted
            bool isAdd = false;
            int i = 0;
            for (; i < extLst.Count; i++)
            {
                ContentItem item = (ContentItem)extLst[i];
                if (item.Index == row)
                {
                    isAdd = true;
                    break;
                }
                if (item.Index > row)
                {
                    break;
                }
            }
            if (isAdd)
                continue;

            ContentItem citi = new ContentItem();
            citi.Index = row;
            citi.Text = c;
            if (i < extLst.Count)
                extLst.Insert(i, citi);
            else
                extLst.Add(citi);
        }

        return value;
    }

    public static string[] BuildRangeAddresses(FormulaCell3 A_0)
    {
        A_0.RefreshEncodedForms();
        TextEncoder cf = new TextEncoder(A_0.Host.Book.Owner.Records());
        int shtSharedStringCount = A_0.Host.RangeCount;
        if (shtSharedStringCount == 0)
            return null;

        int[] vec = A_0.Host.GetTopLeft();
        int docEncoding = vec[0];
        int encoding = vec[1];
        string[] values = new string[2];

        if (A_0.FormulaBytes != null)
        {
            values[0] = cf.Encode(-1, A_0.FormulaBytes, docEncoding, encoding, true);
        }
        if (A_0.ValueBytes != null && (A_0.Kind == PhaseKind.Phase0 || A_0.Kind == PhaseKind.Phase7))
        {
            values[1] = cf.Encode(-1, A_0.ValueBytes, docEncoding, encoding, true);
        }
        return values;
    }

    public static string[] BuildRangeAddressPair(SharedFormula A_0, Worksheet2 A_1)
    {
        int docEncoding;
        int encoding;
        A_0.GetRangeBounds(out docEncoding, out encoding);

        TextEncoder cf = new TextEncoder(A_1.Records());
        int cnt = A_0.Ranges.Count;
        if (cnt == 0)
            return null;

        string[] values = new string[2];
        if (A_0.TextBytes != null)
        {
            values[0] = cf.Encode(0, A_0.TextBytes, docEncoding, encoding, true);
        }

        if (A_0.FormulaBytes != null)
        {
            values[1] = cf.Encode(0, A_0.FormulaBytes, docEncoding, encoding, true);
        }

        return values;
    }

    public static string ConvertBytesToString(WorkbookContext A_0, CellRecord A_1)
    {
        if (A_1.Data() == null || A_1.Data().Length <= 2)
            return null;

        TextEncoder reader = new TextEncoder(A_0);
        return reader.Encode(-1, A_1.Data(), 0, 0, false);
    }

    public static int GetIntValue(CellRecord A_0)
    {
        return A_0.Index();
    }

    public static RangeBounds ResolveFormulaResult(Cell A_0, out bool A_1, out bool A_2)
    {
        A_2 = A_1 = false;
        RangeBounds rs = default(RangeBounds);
        if (A_0.IsRecord())
        {
            byte[] attXLink = A_0.RawData();
            if (A_0.Context().Context().rhn().kkk(1, attXLink))
            {
                int row, col;
                A_0.Context().Context().rhn().kkk(attXLink, out row, out col);

                Cell shape = A_0.Context().GetCellFlagged(row, col, false);
                ShapeRecord characters = shape.Handle();
                if (characters != null)
                {
                    A_1 = characters.IsHidden;
                    A_2 = !characters.IsHidden;
                    rs = shape.Handle().Range;
                }
            }
        }

        return rs;
    }

    public static RangeBounds GetValueAndFlags(CellRangeState A_0, out bool A_1, out bool A_2)
    {
        A_1 = A_0.Address != null;
        A_2 = A_0.HasCells;
        return A_0.CurrentRange;
    }

    public static void GetNestedItemInfo(CellRangeState A_0, int A_1, out bool A_2, out bool A_3, out int A_4)
    {
        StyleEntry2 point = null;
        for (int i = 0; i < A_0.CellStore().Count; i++)
        {
            point = A_0.CellStore().GetEntry(i);
            if (point.Key() == A_1)
                break;
        }

        if (point != null && point.Kind() == ChartType2.Type5)
        {
            ItemState ench = (ItemState)point.Value();
            A_2 = ench.IsReadOnly;
            A_3 = ench.IsEnabled;
            A_4 = ench.Priority;
        }
        else
        {
            A_2 = A_3 = false;
            A_4 = 0;
        }
    }

    public static void GetNestedItemValues(CellRangeState A_0, int A_1, out AnchorType A_2, out object A_3, out bool A_4, out AnchorType A_5, out object A_6)
    {
        StyleEntry2 point = null;
        for (int i = 0; i < A_0.CellStore().Count; i++)
        {
            point = A_0.CellStore().GetEntry(i);
            if (point.Key() == A_1)
                break;
        }

        AnchorType type = AnchorType.Anchor6;
        A_5 = AnchorType.Anchor6;
        A_2 = type;
        object val = null;
        A_6 = null;
        A_3 = val;
        A_4 = false;
        if (point != null)
        {
            ObjectFormat ench = new ObjectFormat(point);
            A_2 = ench.PrimaryType;
            A_5 = ench.SecondaryType;
            A_3 = ench.Text;
            A_6 = ench.Value;
            A_4 = ench.IsVisible();
        }
    }

    public static int[] CollectIndexPairs(SheetContext A_0)
    {
        bool isEmpty = false;
        for (int i = 0; i < A_0.pug().Count; i++)
        {
            ChartOptions node = A_0.pug().krn(i);
            if (IsNoneCategory(node.Kind()))
            {
                isEmpty = true;
                break;
            }
        }
        if (!isEmpty)
        {
            return null;
        }
        RecordList5 brk = A_0.puh();
        int colNum = brk.Count;
        int cnt = 0;
        int[] cols = new int[colNum];
        int max = colNum - 1;
        for (int j = 0; j < max; j++)
        {
            if (!IsNoneCategory(brk.aicp(j).CurrentRecord().Kind()))
            {
                continue;
            }
            for (int k = max; k > j; k--)
            {
                if (!IsNoneCategory(brk.aicp(k).CurrentRecord().Kind()))
                {
                    continue;
                }
                cols[cnt++] = j;
                cols[cnt++] = k;
                break;
            }
            break;
        }

        if (cnt == colNum)
        {
            return cols;
        }
        if (cnt <= 0)
        {
            return null;
        }
        int[] newCols = new int[cnt];
        Array.Copy(cols, newCols, cnt);
        return newCols;
    }

    public static bool IsNoneCategory(FunctionId A_0)
    {
        return A_0 == FunctionId.None;
    }

    public static string GetCategoryLabel(FunctionId A_0)
    {
        switch (A_0)
        {
            case FunctionId.None:
            case FunctionId.Function1:
            case FunctionId.Function2:
            case FunctionId.Function3:
            case FunctionId.Function4:
            case FunctionId.Function5:
                return "rect";
            case FunctionId.Function6:
            case FunctionId.Function7:
            case FunctionId.Function8:
            case FunctionId.Function9:
            case FunctionId.Function10:
            case FunctionId.Function11:
                return "rect";
            case FunctionId.Function12:
            case FunctionId.Function13:
                return "Rect";
            case FunctionId.Function14:
            case FunctionId.Function15:
            case FunctionId.Function16:
            case FunctionId.Function17:
            case FunctionId.Function18:
            case FunctionId.Function19:
            case FunctionId.Function20:
            case FunctionId.Function21:
            case FunctionId.Function22:
            case FunctionId.Function23:
            case FunctionId.Function24:
            case FunctionId.Function25:
            case FunctionId.Function26:
            case FunctionId.Function27:
            case FunctionId.Function28:
            case FunctionId.Function29:
            case FunctionId.Function30:
            case FunctionId.Function31:
            case FunctionId.Function32:
            case FunctionId.Function33:
            case FunctionId.Function34:
                return "rect";
            case FunctionId.Function35:
            case FunctionId.Function36:
                return "ellipse";
            case FunctionId.Function37:
            case FunctionId.Function38:
            case FunctionId.Function39:
            case FunctionId.Function40:
            case FunctionId.Function41:
            case FunctionId.Function42:
            case FunctionId.Function43:
                return "ellipse";
            case FunctionId.Function44:
            case FunctionId.Function45:
            case FunctionId.Function46:
            case FunctionId.Function47:
            case FunctionId.Function48:
            case FunctionId.Function49:
                return "arc";
            case FunctionId.Function50:
            case FunctionId.Function51:
            case FunctionId.Function52:
            case FunctionId.Function53:
            case FunctionId.Function54:
            case FunctionId.Function55:
            case FunctionId.Function56:
                return "rect";
            case FunctionId.Function57:
            case FunctionId.Function58:
            case FunctionId.Function59:
                return "line";
            case FunctionId.Function60:
            case FunctionId.Function61:
            case FunctionId.Function62:
            case FunctionId.Function63:
            case FunctionId.Function64:
                return "line";
            case FunctionId.Function65:
            case FunctionId.Function66:
            case FunctionId.Function67:
            case FunctionId.Function68:
                return "polyline";
            case FunctionId.Function69:
            case FunctionId.Function70:
            case FunctionId.Function71:
            case FunctionId.Function72:
                return "polyline";
        }
        return "rect";
    }

    public static bool IsNumericCategory(FunctionId A_0)
    {
        switch (A_0)
        {
            case FunctionId.Function1:
            case FunctionId.Function2:
            case FunctionId.Function4:
            case FunctionId.Function5:
            case FunctionId.Function7:
            case FunctionId.Function8:
            case FunctionId.Function10:
            case FunctionId.Function11:
            case FunctionId.Function15:
            case FunctionId.Function16:
            case FunctionId.Function19:
            case FunctionId.Function23:
            case FunctionId.Function25:
            case FunctionId.Function26:
            case FunctionId.Function29:
            case FunctionId.Function30:
            case FunctionId.Function32:
            case FunctionId.Function33:
            case FunctionId.Function38:
            case FunctionId.Function39:
            case FunctionId.Function41:
            case FunctionId.Function42:
                return true;
            case FunctionId.Function51:
            case FunctionId.Function52:
            case FunctionId.Function54:
            case FunctionId.Function55:
                return true;
        }
        return false;
    }

    public static bool IsDateCategory(FunctionId A_0)
    {
        switch (A_0)
        {
            case FunctionId.Function6:
            case FunctionId.Function7:
            case FunctionId.Function8:
            case FunctionId.Function9:
            case FunctionId.Function10:
            case FunctionId.Function11:
                return true;
            case FunctionId.Function53:
            case FunctionId.Function54:
            case FunctionId.Function55:
                return true;
            case FunctionId.Function24:
            case FunctionId.Function25:
            case FunctionId.Function26:
            case FunctionId.Function31:
            case FunctionId.Function32:
            case FunctionId.Function33:
                return true;
        }
        return false;
    }

    public static bool IsTextCategory(FunctionId A_0)
    {
        switch (A_0)
        {
            case FunctionId.Function2:
            case FunctionId.Function5:
            case FunctionId.Function8:
            case FunctionId.Function11:
            case FunctionId.Function16:
            case FunctionId.Function20:
            case FunctionId.Function23:
            case FunctionId.Function26:
            case FunctionId.Function30:
            case FunctionId.Function33:
            case FunctionId.Function39:
            case FunctionId.Function42:
            case FunctionId.Function52:
            case FunctionId.Function55:
                return true;
        }
        return false;
    }

    public static bool IsBlankCategory(FunctionId A_0)
    {
        switch (A_0)
        {
            case FunctionId.Function44:
            case FunctionId.Function45:
            case FunctionId.Function46:
            case FunctionId.Function47:
            case FunctionId.Function48:
            case FunctionId.Function49:
                return true;
        }
        return false;
    }

    public static bool IsErrorCategory(FunctionId A_0)
    {
        switch (A_0)
        {
            case FunctionId.Function28:
            case FunctionId.Function29:
            case FunctionId.Function30:
            case FunctionId.Function31:
            case FunctionId.Function32:
            case FunctionId.Function33:
            case FunctionId.Function34:
                return true;
        }
        return false;
    }

    public static bool IsBooleanCategory(FunctionId A_0)
    {
        switch (A_0)
        {
            case FunctionId.Function61:
            case FunctionId.Function62:
                return true;
        }
        return false;
    }

    public static string GetFunctionLabel(FontWeight A_0, int A_1)
    {
        switch (A_0)
        {
            case FontWeight.Weight0:
                return "1";
            case FontWeight.Weight1:
                return "2";
            case FontWeight.Weight2:
                return "3";
            case FontWeight.Weight3:
                return "4";
            case FontWeight.Weight4:
                return "5";
            case FontWeight.Weight5:
                return "6";
            case FontWeight.Weight6:
                return "7";
            case FontWeight.Weight7:
                return "8";
            case FontWeight.Weight8:
                return "9";
            case FontWeight.Weight9:
                return "10";
            case FontWeight.Weight10:
                return "11";
        }
        return "0";
    }

    public static double PixelsToCentimeters(double A_0)
    {
        return A_0 / 96 * 2.54;
    }

    internal static string FormatLengthWithUnit(double A_0, int A_1)
    {
        return FormatDouble(Math.Round(A_1 / A_0, 4)) + "cm";
    }

    public static int ConvertUnitsToPixels(WorkbookContext A_0, double A_1)
    {
        return (int)(A_0.rii() * A_1 + 0.5);
    }

    public static double ConvertPixelsToPoints(WorkbookContext A_0, int A_1)
    {
        return A_1 * 72f / A_0.rii();
    }

    public static int ConvertPointsToPixels(WorkbookContext A_0, double A_1)
    {
        return (int)(A_1 * A_0.rii() / 72 + 0.5);
    }

    public static double ConvertPointsToCentimeters(WorkbookContext A_0, double A_1)
    {
        double value = A_1 * A_0.rii() / 72 + 0.5;
        return value / 96 * 2.54;
    }

    public static double ConvertCentimetersToPoints(WorkbookContext A_0, double A_1)
    {
        int value = (int)(A_1 * 96 / 2.54);
        return ConvertPixelsToPoints(A_0, value);
    }

    public static double RoundCentimetersToPixels(WorkbookContext A_0, double A_1)
    {
        int value = (int)(A_1 * 96 / 2.54);
        return value;
    }

    public static double CentimetersToInches(double A_0)
    {
        return A_0 / 2.54;
    }

    public static double InchesToCentimeters(double A_0)
    {
        return A_0 * 2.54;
    }

    public static string FormatTwoDecimals(double A_0)
    {
        return (((int)((A_0 + 0.005) * 100)) / 100.0).ToString();
    }

    public static string FormatVersionNumber(StyledCell A_0)
    {
        int i = A_0.GetSheetLayout().RowCount();
        return i + "," + A_0.FindIndex();
    }

#if MELLARIO_HELPER_UNUSED // called by no file; switches on eight Flag0..Flag7 values the protection-flags class ProtectionFlags does not have (no enum of those names anywhere)
    public static string GetCategoryMessage(ProtectionFlags A_0)
    {
        switch (A_0)
        {
            case ProtectionFlags.Flag0:
                return "left";
            case ProtectionFlags.Flag1:
                return "left";
            case ProtectionFlags.Flag2:
                return "left";
            case ProtectionFlags.Flag3:
                return "right";
            case ProtectionFlags.Flag4:
                return "right";
            case ProtectionFlags.Flag5:
                return "right";
            case ProtectionFlags.Flag6:
                return "center";
            case ProtectionFlags.Flag7:
                return "center";
        }
        return "center";
    }
#endif

    public static string GetValueMessage(ShapeKind6 A_0)
    {
        switch (A_0)
        {
            case ShapeKind6.Kind0:
                return "solid";
            case ShapeKind6.Kind1:
                return "hair";
            case ShapeKind6.Kind2:
                return "dotted";
            case ShapeKind6.Kind3:
                return "dashed";
            case ShapeKind6.Kind4:
                return "dashDot";
            case ShapeKind6.Kind5:
                return "dashDotDot";
            case ShapeKind6.Kind6:
                return "double";
            case ShapeKind6.Kind7:
                return "dashed";
            case ShapeKind6.Kind8:
                return "thick";
            case ShapeKind6.Kind9:
                return "mediumDashDotDot";
            case ShapeKind6.Kind10:
                return "mediumDashDot";
            case ShapeKind6.Kind11:
                return "mediumDashed";
            case ShapeKind6.Kind12:
                return "medium";
            case ShapeKind6.Kind13:
                return "slantDashDot";
            case ShapeKind6.Kind14:
                return "thin";
            case ShapeKind6.Kind15:
                return "none";
        }
        return "none";
    }

    public static RecordKind3 ParseSectionKind(string A_0)
    {
        switch(A_0)
        {
            case "obj":
                return RecordKind3.Kind2;
            case "oleObj":
                return RecordKind3.Kind3;
            case "chart":
                return RecordKind3.Kind0;
        }
        return RecordKind3.Kind3;
    }

    internal static SaveMode ParseAlignment(string A_0)
    {
        switch (A_0)
        {
            case "static":
                return SaveMode.Mode0;
            case "groupBox":
                return SaveMode.Mode1;
            case "button":
                return SaveMode.Mode2;
        }
        return SaveMode.Mode3;
    }

    public static string NormalizeSheetName(string A_0)
    {
        A_0 = A_0.Replace('.', '!');
        string[] arr = A_0.Split(':');
        if (arr.Length != 2)
            return A_0;
        if (arr[0] == arr[1])
            return arr[0];
        return A_0;
    }
}
