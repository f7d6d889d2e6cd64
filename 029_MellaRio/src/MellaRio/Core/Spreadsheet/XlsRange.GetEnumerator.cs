/*
 * Adds the enumeration, formula-reference and single-cell row accessors to XlsRange, along with
 * static lookup tables. GetNativePtg turns the range into one 3D formula token: an area for
 * several cells, a single reference for one cell. Enumeration walks CellsList, and cell value
 * changes are passed on to the owning worksheet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsRange : IEnumerable<IXLSRange>, IRefreshable, ICombinedRange, IRangeAccessor, IRangeCopy, IDisposable
    {
        internal enum TCellType
        {
            Number = 515,
            RK = 638,
            LabelSST = 253,
            Blank = 513,
            Formula = 6,
            BoolErr = 517,
            RString = 214,
            Label = 516
        }

        /// <summary>
        /// Runs once, before XlsRange is first used, and fills the shared static tables.
        /// </summary>
        static XlsRange()
        {
            // Lists three of the TCellType kinds: RK, Number and Formula.
            CellTypeTable = new TCellType[] { TCellType.RK, TCellType.Number, TCellType.Formula };

            AutoFormatTypes = new AutoFormatType[] { AutoFormatType.Classic_2, AutoFormatType.Classic_3, AutoFormatType.Accounting1, AutoFormatType.Accounting2, AutoFormatType.Accounting3, AutoFormatType.Colorful2, AutoFormatType.Colorful3 };
            AccountingFormats = new AutoFormatType[] { AutoFormatType.Accounting1, AutoFormatType.Accounting2, AutoFormatType.Accounting3, AutoFormatType.Accounting4 };

            BaseDateTicks = new DateTime(1900, 1, 1, 0, 0, 0, 0).Ticks;

            BorderStyles = new LineStyleType[]
                                                               {
                                                                   LineStyleType.None, 
                                                                   LineStyleType.Hair,
                                                                   LineStyleType.Thin
                                                               };
        }

        #region Properties
        /// <summary>
        /// The incoming value is zero-based; it is stored plus one in both FirstRow and LastRow, so
        /// the single cell stays one row tall. For example, value 4 sets both to 5. Any range that
        /// is not a single cell throws ArgumentException.
        /// </summary>
        int IRangeAccessor.LastRow
        {
            set
            {
                if (IsSingleCell)
                    LastRow = FirstRow = value + 1;
                else throw new ArgumentException("IsSingleCell");
            }
        }
        #endregion

        Ptg[] IRangeCopy.GetNativePtg()
        {
            Ptg ptg = null;
            // The sheet is registered in the workbook first, because the token needs the sheet
            // index it returns.
            int sheetIndex = m_book.AddSheetReference(worksheet.Name);
            // One-based rows and columns become zero-based. For example, B3:D5 yields rows 2 to 4
            // and columns 1 to 3 in an AREA3D token, and a single cell yields a REF3D token.
            if (!this.IsSingleCell)
                ptg = FormulaUtil.CreatePtg(FormulaToken.AREA3D, new object[] { sheetIndex, FirstRow - 1, FirstColumn - 1, LastRow - 1, LastColumn - 1, (byte)0, (byte)0 });
            else ptg = FormulaUtil.CreatePtg(FormulaToken.REF3D, new object[] { sheetIndex, FirstRow - 1, FirstColumn - 1, (byte)0 });
            return new Ptg[] { ptg };
        }

        public IEnumerator<IXLSRange> GetEnumerator()
        {
            // Each CellRange in CellsList is yielded as IXLSRange through the upcasting helper.
            return EscapedTextHelper.UpcastSequence<IXLSRange, CellRange>(this.CellsList).GetEnumerator();
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator walks CellsList directly, without upcasting.
            return ((IEnumerable)this.CellsList).GetEnumerator();
        }

        /// <summary>
        /// Worksheet must be an XlsWorksheet: the as cast yields null otherwise, and the call then
        /// throws NullReferenceException.
        /// </summary>
        internal void SetCellValue(object oldValue, object newValue, IXLSRange c)
        {
            (this.Worksheet as XlsWorksheet).OnCellValueChanged(oldValue, newValue, c);
        }

        private delegate IOutlineItem RangeFactory(int iRow);

        public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
        
    }
}
