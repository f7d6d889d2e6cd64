// Class held by no folder: the base of the formula tokens, written from its subclasses: the token code, reading a
// token from a record (InfillPTG), its size and bytes (the one-byte code), its text, and moving a token by an offset;
// with the class-index code helper, token-array comparison, shared/N-form conversion and string reader its callers name.
using System;
using System.Drawing;
using System.Globalization;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Parser.Biff_Records.Formula
{
    internal abstract class Ptg : ICloneable
    {
        protected Ptg()
        {
        }

        protected Ptg(DataProvider provider, int offset, ExcelVersion version)
        {
            InfillPTG(provider, ref offset, version);
        }

        public virtual FormulaToken TokenCode { get; set; }

        // Reads the token code; subclasses read their data after it.
        public virtual void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
        {
            TokenCode = (FormulaToken)provider.ReadByte(offset++);
        }

        public virtual int GetSize(ExcelVersion version) => 1;

        public virtual byte[] ToByteArray(ExcelVersion version)
        {
            byte[] data = new byte[GetSize(version)];
            data[0] = (byte)TokenCode;
            return data;
        }

        // Whether cell (row, column) lies in a cell rectangle whose Right and Bottom are the last column and row
        // (a one-cell rectangle has width and height 0), the form the copy/move code passes to Offset.
        protected static bool RectangleContains(Rectangle rect, int row, int column)
        {
            return row >= rect.Top && row <= rect.Bottom && column >= rect.Left && column <= rect.Right;
        }

        public override string ToString() => TokenCode.ToString();

        // The shorter forms of the token's text (the ones some tokens override) go to the full one; the shortest, the
        // token's A1 text at row 0, column 0 (an operator's sign, a moved reference's text for its error token).
        public string ToString(FormulaUtil formulaUtil)
        {
            return ToString(formulaUtil, 0, 0, false);
        }

        public virtual string ToString(FormulaUtil formulaUtil, int row, int column, bool bR1C1)
        {
            return ToString(formulaUtil, row, column, bR1C1, null, false);
        }

        public virtual string ToString(FormulaUtil formulaUtil, int row, int column, bool bR1C1, NumberFormatInfo numberFormat)
        {
            return ToString(formulaUtil, row, column, bR1C1, numberFormat, false);
        }

        public virtual string ToString(FormulaUtil formulaUtil, int row, int column, bool bR1C1, NumberFormatInfo numberFormat, bool isForSerialization)
        {
            return ToString();
        }

        public virtual string ToString(FormulaUtil formulaUtil, int row, int column, bool bR1C1, NumberFormatInfo numberFormat, bool isForSerialization, IWorksheet sheet)
        {
            return ToString(formulaUtil, row, column, bR1C1, numberFormat, isForSerialization);
        }

        // A token without references stays the same when its formula moves.
        public virtual Ptg Offset(int rowOffset, int columnOffset, XlsWorkbook book)
        {
            return (Ptg)Clone();
        }

        public virtual Ptg Offset(int currentSheetIndex, int tokenRow, int tokenColumn, int sourceSheetIndex, Rectangle sourceRect,
            int destSheetIndex, Rectangle destRect, out bool changed, XlsWorkbook book)
        {
            changed = false;
            return (Ptg)Clone();
        }

        public virtual object Clone() => MemberwiseClone();

        // A token of a shared formula for the cell at (row, column); tokens without relative references stay the same.
        public virtual Ptg ConvertSharedToken(IWorkbook book, int row, int column)
        {
            return (Ptg)Clone();
        }

        // The relative-reference (N) form of a token for a formula based at (row, column); other tokens stay the same.
        public virtual Ptg ConvertPtgToNPtg(IWorkbook book, int row, int column)
        {
            return (Ptg)Clone();
        }

        // A string with a two-byte length and an option byte, read by the provider; length gets the bytes it took.
        public static string GetString16Bit(DataProvider provider, int offset, out int length)
        {
            return provider.ReadString16Bit(offset, out length);
        }

        // The function and operator tokens (FormulaUtil renders them from the operand stack).
        public bool IsOperation => this is FormulaOperatorPtg;

        // A sheet reference the parser met with an empty sheet part; rendered with a #BAD! prefix.
        public bool IsIER3D { get; set; }

        // The code of a token for its class index (1 reference, 2 value, 3 array), from its class-1 code, as
        // GetRefToken/GetNameToken give for theirs.
        public static FormulaToken IndexToCode(FormulaToken firstCode, int index)
        {
            if (index < 1 || index > 3)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return (FormulaToken)((int)firstCode + (index - 1) * 0x20);
        }

        // Two token arrays are equal when both are null, or hold the same count of tokens with the same .xls bytes.
        public static bool CompareArrays(Ptg[] first, Ptg[] second)
        {
            if (first == null || second == null)
            {
                return first == second;
            }
            if (first.Length != second.Length)
            {
                return false;
            }
            for (int i = 0; i < first.Length; i++)
            {
                byte[] firstData = first[i].ToByteArray(ExcelVersion.Version97to2003);
                byte[] secondData = second[i].ToByteArray(ExcelVersion.Version97to2003);
                if (!MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.CompareArrays(firstData, secondData))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
