using System;
using System.Text;
#pragma warning disable
#pragma warning restore
internal partial class ReferenceFormatter
{
#if MELLARIO_RANGEFORMATTER_TREE // the IRangeFormatter/Node calc tree over FormulaEvaluationCell: reached by no built path
    public static void AppendRange(CellAddress A_0, StringBuilder A_1)
    {
        A_1.Append(CellRefParser.ikj);
        A_1.Append(A_0.RowIndex);
        if (A_0.SheetIndex != A_0.RowIndex)
        {
            A_1.Append(CellRefParser.ikj);
            A_1.Append(A_0.SheetIndex);
        }
    }
    public static void AppendFormulaPart(FormulaEvaluationCell A_0, int A_1, StringBuilder A_2)
    {
        AppendReferenceToken(A_0, A_0.Table.rgr().klz(A_1), A_2);
    }
    public static void AppendReferenceToken(FormulaEvaluationCell A_0, CellAddress A_1, StringBuilder A_2)
    {
        WorkbookContext rgVar = A_0.Table;
        int num = A_1.ColumnIndex;
        if (num != rgVar.rgu())
        {
            AppendExternalReference(A_0, num, (int)A_1.RowIndex, (int)A_1.SheetIndex, A_2);
            return;
        }
        int num2 = A_1.RowIndex;
        if (num2 == ushort.MaxValue)
        {
            A_2.Append(CellRefParser.ikj);
            return;
        }
        string text = null;
        if (num2 == ushort.MaxValue - 1)
        {
            text = A_0.Source.adbo();
            if (text == null)
            {
                text = CellRefParser.ikj;
            }
        }
        else
        {
            if (num2 >= rgVar.Count)
            {
                A_2.Append(CellRefParser.ikj);
                return;
            }
            text = rgVar.rgm(num2).jvp();
            if (num2 != A_1.SheetIndex && A_1.SheetIndex < rgVar.Count)
            {
                text = text + CellRefParser.ikj + rgVar.rgm((int)A_1.SheetIndex).jvp();
            }
        }
        if (A_0.Format == BuiltinFormat.ufc && A_0.Mode == ChartAxisKind.ffc)
        {
            A_2.Append('$');
        }
        A_2.Append(A_0.QuoteString(text));
    }
    public static void AppendExternalReference(FormulaEvaluationCell A_0, int A_1, int A_2, int A_3, StringBuilder A_4)
    {
        WorkbookContext rgVar = A_0.Table;
        Hyperlink3 alqVar = rgVar.rgg().ahio(A_1);
        string text;
        string text2;
        int num;
        if (A_2 == ushort.MaxValue)
        {
            A_4.Append(CellRefParser.ikj);
            return;
        }
        text = null;
        if (A_2 != ushort.MaxValue - 1)
        {
            if (alqVar.SubAddresses() == null || A_2 >= alqVar.SubAddresses().Length)
            {
                A_4.Append(CellRefParser.ikj);
                return;
            }
            text = alqVar.SubAddresses()[A_2];
        }
        A_4.Append('\'');
        if (A_0.IsSpecialFormat)
        {
            A_4.Append('[');
            A_4.Append(A_0.GetStoredIndex(A_1));
            A_4.Append(']');
        }
        else
        {
            text2 = alqVar.QuoteAddress(rgVar.rgl());
            text2 = text2.Replace('/', '\\');
            num = text2.LastIndexOf('\\');
            if (num < 0 && text2.Length > 2 && text2[1] == ':')
            {
                num = 2;
            }
            if (num >= 0)
            {
                num++;
                A_4.Append(text2.Substring(0, num));
                if (text == null)
                {
                    A_4.Append(text2.Substring(num));
                }
                else
                {
                    A_4.Append('[');
                    A_4.Append(text2.Substring(num));
                    A_4.Append(']');
                }
            }
            else if (text == null)
            {
                A_4.Append(text2);
            }
            else
            {
                A_4.Append('[');
                A_4.Append(text2);
                A_4.Append(']');
            }
        }
        if (text != null)
        {
            if (text.IndexOf('\'') != -1)
            {
                text = text.Replace(CellRefParser.ikj, CellRefParser.ikj + CellRefParser.ikj);
            }
            A_4.Append(text);
            if (A_2 != A_3 && A_3 > -1 && A_3 < alqVar.SubAddresses().Length)
            {
                A_4.Append(':');
                text = alqVar.SubAddresses()[A_3];
                if (text.IndexOf('\'') != -1)
                {
                    text = text.Replace(CellRefParser.ikj, CellRefParser.ikj + CellRefParser.ikj);
                }
                A_4.Append(text);
            }
        }
        A_4.Append('\'');
    }
    public static bool RequiresQuoting(string A_0, FormulaEvaluationCell A_1)
    {
        if (A_0 == null || A_0.Equals(""))
        {
            return false;
        }
        char[] array = A_0.ToCharArray();
        if (array[0] >= '0' && array[0] <= '9')
        {
            return true;
        }
        for (int i = 0; i < array.Length; i++)
        {
            char c = array[i];
            switch (c)
            {
                case ' ':
                case '!':
                case '#':
                case '$':
                case '%':
                case '&':
                case '\'':
                case '(':
                case ')':
                case '+':
                case ',':
                case '-':
                case '/':
                case '<':
                case '=':
                case '>':
                case '\\':
                case '{':
                case '|':
                case '}':
                case '~':
                    return true;
            }
        }
        return ParsesAsReference(A_1, array, 0, array.Length);
    }
    public static bool ParsesAsReference(FormulaEvaluationCell A_0, char[] A_1, int A_2, int A_3)
    {
        CellRange3 fptVar = CellRefParser.ParseA1Part(A_0, A_1, 0, A_1.Length);
        if (fptVar != null && fptVar.FirstRow() > -1 && fptVar.FirstColumn() > -1)
        {
            return true;
        }
        fptVar = CellRefParser.ParseR1C1Part(A_0, A_1, 0, A_1.Length);
        return fptVar != null && fptVar.FirstRow() > -1 && fptVar.FirstColumn() > -1;
    }
    public static bool ContainsSpace(string A_0)
    {
        return A_0.IndexOf(' ') > -1;
    }
    public static bool IsBracketedReference(string A_0, FormulaEvaluationCell A_1)
    {
        if (A_0.IndexOf('[') > -1 || A_0.IndexOf(']') > -1)
        {
            return true;
        }
        char[] array = A_0.ToCharArray();
        return ParsesAsReference(A_1, array, 0, array.Length);
    }
#endif
    public static bool IsSimpleName(string A_0)
    {
        int num = 0;
        for (int i = 0; i < A_0.Length; i++)
        {
            char c = A_0[i];
            switch (c)
            {
                case ' ':
                case '!':
                case '#':
                case '$':
                case '%':
                case '&':
                case '\'':
                case '(':
                case ')':
                case '+':
                case ',':
                case '-':
                case '<':
                case '=':
                case '>':
                case '@':
                case '\\':
                case '{':
                case '|':
                case '}':
                case '~':
                    return true;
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
                    num++;
                    break;
            }
        }
        return num == A_0.Length;
    }
#if MELLARIO_RANGEFORMATTER_TREE // the IRangeFormatter/Node calc tree over FormulaEvaluationCell: reached by no built path
    public static string ReplaceNewLines(string A_0)
    {
        return A_0.Replace(CellRefParser.ikj, CellRefParser.ikj + CellRefParser.ikj);
    }
#endif
}
#pragma warning disable
#pragma warning restore
