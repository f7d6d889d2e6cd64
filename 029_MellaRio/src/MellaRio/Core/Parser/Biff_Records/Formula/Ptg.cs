// Class held by no folder: the base of the formula tokens, written from its subclasses: the token code, reading a
// token from a record (InfillPTG), its size and bytes (the one-byte code), its text, and moving a token by an offset.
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

        public override string ToString() => TokenCode.ToString();

        // The shorter forms of the token's text (the ones some tokens override) go to the full one.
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
    }
}
