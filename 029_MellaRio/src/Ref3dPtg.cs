/*
 * Represents a formula token that points at one cell on a sheet chosen by a 16-bit sheet-reference
 * index, adding that index to the cell-reference behavior it inherits. In binary form the index
 * follows the first byte: ToByteArray shifts the base bytes right by two to make room, and
 * InfillPTG reads the index before passing the rest to the base parser. The text forms prefix the
 * sheet name resolved through the workbook. GetRange turns the index into either an external range
 * or a cell of a local sheet.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

/// <summary>
/// Base class for tRef3d1,tRef32,tRef33 structures
/// </summary>
[CLSCompliant(false)]

[FormulaTokenAttribute(FormulaToken.tRef3d1)]
[FormulaTokenAttribute(FormulaToken.tRef3d2)]
[FormulaTokenAttribute(FormulaToken.tRef3d3)]
internal class Ref3dPtg : CellReferencePtg, IRangeProvider, IFormulaRange
	{
        #region fields
        /// <summary>
        /// Sheet-reference index stored in the two bytes ahead of the inherited cell fields;
        /// TabIndex reads and writes it directly.
        /// </summary>
        private ushort m_index;
        #endregion

        public Ref3dPtg()
		{
		}

		public Ref3dPtg(DataProvider arrayData, int iOffset, ExcelVersion version)
            : base(arrayData, iOffset, version)
		{
		}

        /// <summary>
        /// Parses the text with FormulaUtil.Cell3DRegex, and text that does not match throws
        /// ArgumentException. The text captured as "cell" becomes the sheet reference through
        /// SetSheetReference, which registers it with the workbook.
        /// </summary>
        public Ref3dPtg(string cellName, IWorkbook sheet)
        {
            Match match = FormulaUtil.Cell3DRegex.Match(cellName);
            if (!match.Success)
                throw new ArgumentException("Defined name");

            string cell = match.Groups["cell"].Value;
            string firstLetter = match.Groups["firstletter"].Value;
            string lastLetter = match.Groups["lastletter"].Value;
            base.SetRangeColumns(lastLetter, firstLetter);

            this.SetSheetReference(cell, sheet);
        }

        public Ref3dPtg(int rowIndex, int colIndex, int sheetIndex, string firstLetter, string lastLetter, bool relaitve)
            : base(rowIndex, colIndex, firstLetter, lastLetter, relaitve)
		{
            m_index = (ushort)sheetIndex;
		}

		public Ref3dPtg(int sheetIndex, int rowIndex, int colIndex, byte data)
            : base(rowIndex, colIndex, data)
		{
			m_index = (ushort)sheetIndex;
		}

		public Ref3dPtg(Ref3dPtg ptg)
            : base(ptg)
		{
            m_index = ptg.m_index;
		}

        /// <summary>
        /// Gets or sets the index of the External Sheet this tRef3d1 refers to
        /// </summary>
        public ushort TabIndex
        {
            get { return m_index; }
            set { m_index = value; }
        }

        /// <summary>
        /// Size of the token in bytes
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public override int GetSize(ExcelVersion version)
        {
            // Two extra bytes for m_index on top of the base token size.
            return base.GetSize(version) + 2;
        }

        /// <summary>
        /// Returns debug data
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "ixti:" + m_index.ToString() +
                base.ToString();
        }

        /// <summary>
        /// Returns binary representation of this token
        /// </summary>
        /// <returns></returns>
        public override byte[] ToByteArray(ExcelVersion version)
        {
            byte[] retValue = base.ToByteArray(version);
            int length = retValue.Length;
            // The shift moves bytes 1 to length-3 up by two, which drops the base array's last two
            // bytes, and the index then fills bytes 1 and 2 in the platform byte order. With
            // length 7, [c,a,b,d,e,x,y] becomes [c,a,b,a,b,d,e] and then [c,i0,i1,a,b,d,e]. The
            // whole base payload survives only if those last two bytes were spare.
            Buffer.BlockCopy(retValue, 1, retValue, 3, length - 3);
            BitConverter.GetBytes(m_index).CopyTo(retValue, 1);

            return retValue;
        }

        public override string ToString(FormulaUtil util, int iRow, int iColumn, bool isRelative,
            System.Globalization.NumberFormatInfo iFormatProvider, bool isR1C1)
        {
            string Sheetname;

            if (util == null)
                return ToString();

            Sheetname = GetSheetNameByIndex(util.ParentWorkbook, m_index);

            // A null name gives no prefix, so the result is only the cell text. Otherwise the name
            // is wrapped in let on both sides and followed by exc.
            if (Sheetname != null)
                Sheetname = let + Sheetname + let + exc;
            else
                Sheetname = string.Empty;

            return Sheetname + base.ToString(util, iRow, iColumn, isRelative, iFormatProvider, isR1C1);
        }
        public string ToStringTref3D(FormulaUtil util, int iRow, int iColumn, bool isRelative)
        {
            return base.ToString(util, iRow, iColumn, isRelative);
        }

        public override Ptg Offset(int row1, int row2, int col1, int col2,
            Rectangle rangeToCover, int count, Rectangle rangeToMove, out bool isChanged, XlsWorkbook workBook)
        {
            Ref3dPtg copy = null;
            isChanged = false;

            // Only a token whose index equals col2 is offset, and every other token comes back as
            // an unchanged clone. In the base call, count replaces both row1 and col2, and the
            // copy's index becomes count only when the base reports a change. For example, index
            // 2, col2 2 and count 5 give TabIndex 5 on a change.
            if (m_index == (ushort)col2)
            {
                copy = (Ref3dPtg)(base.Offset(count, row2, col1, count,
                    rangeToCover, count, rangeToMove, out isChanged, workBook));
                if (isChanged)
                    copy.m_index = (ushort)count;
            }
            else
                return (Ptg)Clone();
            return copy;
        }

        /// <summary>
        /// Gets the index of the token class of this instance.
        /// </summary>
        /// <returns></returns>
        public override int GetRefKind()
        {
            // Maps tRef3d1, tRef3d2 and tRef3d3 to 1, 2 and 3; any other token code throws
            // ArgumentOutOfRangeException. GetTokenType sends this number through
            // FormulaTokenFactory to get a token back.
            return getTokenSizeFromBIFFCode(TokenCode);
        }
        /// <summary>
        /// Gets the formula token code for this instance.
        /// </summary>
        /// <returns></returns>
        public override FormulaToken GetTokenType()
        {
            int tokenCode = GetRefKind();
            return FormulaTokenFactory.GetTokenType(tokenCode);
        }
        /// <summary>
        /// Gets the sheet reference using an indes to an external sheet
        /// </summary>
        /// <param name="index"></param>
        /// <returns>defined name; null for ERROR#REF!</returns>
        public static string GetSheetNameByIndex(IWorkbook workbook, int index)
        {
            if (workbook == null)
                return null;

            // Any IWorkbook that is not an XlsWorkbook makes this cast throw InvalidCastException.
            XlsWorkbook book = (XlsWorkbook)workbook;
            string retValue = book.GetSheetNameByReference(index, false);
            if (retValue == null)
                return null;

            // Every '#' in the name is doubled, so a sheet named a#b comes back as a##b.
            return retValue.Replace("#", "##");
        }

        protected void SetSheetReference(string cell, IWorkbook sheet)
        {
            XlsWorkbook xb = (XlsWorkbook)sheet;
            // A name wrapped in single quotes is unquoted before the lookup, so 'My Sheet' becomes
            // My Sheet.
            if (cell[0] == '\'' && cell[cell.Length - 1] == '\'')
                cell = cell.Substring(1, cell.Length - 2);

            try
            {
                m_index = (ushort)xb.AddSheetReference(cell);
            }
            catch (ArgumentException)
            {
                // An ArgumentException from AddSheetReference reaches callers as a
                // SheetReferenceException.
                throw new SheetReferenceException();
            }
        }

        public static FormulaToken getTokenTypeFromClassId(int classId)
        {
            // This is the inverse of getTokenSizeFromBIFFCode: class ids 1, 2 and 3 give tRef3d1,
            // tRef3d2 and tRef3d3, and any other id throws.
            switch (classId)
            {
                case 1:
                    return FormulaToken.tRef3d1;
                case 2:
                    return FormulaToken.tRef3d2;
                case 3:
                    return FormulaToken.tRef3d3;
                default: throw new ArgumentOutOfRangeException("classId");
            }
        }

        public static int getTokenSizeFromBIFFCode(FormulaToken token)
        {
            switch (token)
            {
                case FormulaToken.tRef3d1:
                    return 1;
                case FormulaToken.tRef3d2:
                    return 2;
                case FormulaToken.tRef3d3:
                    return 3;
                default: throw new ArgumentOutOfRangeException("token");
            }
        }

        #region IReference Members
        public IXLSRange GetRange(IWorkbook parentBook, IWorksheet parentSheet)
        {
            if (parentBook == null)
                throw new ArgumentNullException("parentBook");

            XlsWorkbook parent = (XlsWorkbook)parentBook;
            IXLSRange reference = null;

            // An external index resolves through the extern-sheet table into an ExternalRange. A
            // local index resolves through GetSheetByReference; if that finds no sheet, the method
            // returns null.
            if (parent.IsExternalReference(m_index))
            {
                XlsExternWorksheet i = parent.GetExternSheet(this.m_index);
                // Both branches add one to GetRow and GetColumn, so row 0, column 2 addresses row
                // 1, column 3.
                reference = new ExternalRange(i, GetRow() + 1, GetColumn() + 1);
            }
            else
            {
                // The parentSheet argument is never read; it is replaced by the sheet that the
                // index resolves to.
                parentSheet = parent.GetSheetByReference(m_index, false);
                if (parentSheet != null)
                    reference = parentSheet[GetRow() + 1, GetColumn() + 1];
            }

            return reference;
        }

        #endregion

        /// <summary>
        /// Infills internal with data from byte array
        /// </summary>
        /// <param name="data">Data array</param>
        /// <param name="iOffset">Offset in data</param>
        /// <param name="version">MS Excel version</param>
        public override void InfillPTG(DataProvider arrayData, ref int iOffset, ExcelVersion version)
        {
            // The index is read at iOffset, ahead of the base fields, matching where ToByteArray
            // places it. Advancing iOffset by two hands the base parser the cell data.
            m_index = arrayData.ReadUInt16(iOffset);

            iOffset += 2;
            base.InfillPTG(arrayData, ref iOffset, version);

        }
    }
