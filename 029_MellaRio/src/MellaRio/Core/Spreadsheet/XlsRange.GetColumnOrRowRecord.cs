/*
 * Reads and writes the value of a cell range by replacing the BIFF record behind its top-left
 * cell, and supplies row and column records on demand. GetColumnOrRowRecord returns a row or
 * column record for a one-based index, creating one with workbook defaults and storing it in a
 * dictionary the caller owns. The setters for numbers, dates, time spans, booleans, errors and
 * formulas each build or reuse a record, assign it to Record, and then clear any rich-text string.
 * GetNumber reads the number from RK, Number or Formula records, and for a multi-cell range
 * returns a value only when every cell holds that same number. The format helpers go from the
 * cell's extended format (XF) to the workbook's number format table.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

using LinkInfo = System.Collections.Generic.KeyValuePair<MellaRio.Core.Spreadsheet.XlsWorksheet, string>;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser;

namespace MellaRio.Core.Spreadsheet
{
    /// <summary>
    /// Range of cells.
    /// </summary>
    public partial class XlsRange : IEnumerable<IXLSRange>, IRefreshable, ICombinedRange, IRangeAccessor, IRangeCopy, IDisposable
    {
        #region CreateNewRecord
        // <summary>
        // Creates new record or returns existing one.
        // </summary>
        // <param name="eType">Type of record to create.</param>
        // <param name="hashExistingRecords">Exisiting records.</param>
        // <param name="iInd">Record index.</param>
        // <param name="bUseArray">Specifies whether to use array.</param>
        // <returns>Created or retrieved record.</returns>
        private ICloneableCell GetColumnOrRowRecord(GroupByType eType,
            IDictionary hashExistingRecords, int iInd, bool bUseArray)
        {
            // The dictionary is the cache that is kept between calls, so it must be supplied
            // before any lookup can happen.
            if (hashExistingRecords == null)
                throw new ArgumentNullException("eType");

            // Indices are one-based, so zero or a negative value is rejected; the records
            // themselves store the zero-based index iInd - 1.
            if (iInd < 1)
                throw new ArgumentOutOfRangeException("iInd");

            ICloneableCell record = null;

            // A cached entry is returned whatever eType is, so each dictionary should hold only
            // row records or only column records.
            if (hashExistingRecords.Contains(iInd))
            {
                record = (ICloneableCell)hashExistingRecords[iInd];
                return record;
            }

            if (eType == GroupByType.ByRows)
            {
                // Past the workbook's row limit, the caller gets an exception when bUseArray is
                // set and null otherwise; in both cases nothing is cached.
                if (iInd > m_book.MaxRowCount)
                {
                    if (bUseArray)
                        throw new ArgumentOutOfRangeException("iInd");

                    return null;
                }

                RowRecord row = (RowRecord)RecordFactory.CreateRecord(TBIFFRecord.Row);

                // Converts to a zero-based row number, so iInd 5 becomes row index 4; the row also
                // takes the default XF and the sheet's default print row height.
                row.SetRowIndex((ushort)(iInd - 1));
                row.SetFormatIndex((ushort)m_book.DefaultXFIndex);
                row.SetHeight((ushort)worksheet.DefaultPrintRowHeight);
                row.SetBadFontHeight(false);

                record = row;
            }
            else
            {
                // Uses the same limit handling as rows, but checks against the workbook's maximum
                // column count.
                if (iInd > m_book.MaxColumnCount)
                {
                    if (bUseArray)
                        throw new ArgumentOutOfRangeException("iInd");

                    return null;
                }

                ColumnInfoRecord colinfo = (ColumnInfoRecord)RecordFactory.CreateRecord(TBIFFRecord.ColumnInfo);

                // The record covers exactly one column, because the first and last column are both
                // set to iInd - 1.
                ushort iIndex = (ushort)(iInd - 1);
                colinfo.SetFirstColumn(iIndex);
                colinfo.SetLastColumn(iIndex);
                colinfo.SetFormatIndex((ushort)m_book.DefaultXFIndex);

                record = colinfo;
            }

            // Caching the new record means a later call with the same index returns this same
            // object.
            hashExistingRecords.Add(iInd, record);
            return record;
        }
        #endregion CreateNewRecord

        #region Helper methods

        protected string GetDisplayString()
        {
            string strValue;

            // The source of the text depends on the type of the cell's record.
            switch (CellType)
            {
                case TCellType.RString:
                    return worksheet.GetText(m_iTopRow, m_iLeftColumn);

                case TCellType.BoolErr:
                    return Value;

                case TCellType.Formula:
                    strValue = FormulaStringValue;

                    // A formula with a null or empty string result gives an empty string.
                    if (strValue == null || strValue.Length == 0)
                        return string.Empty;

                    return FormulaStringValue;

                case TCellType.RK:
                    // RK cells hold numbers, so their text comes from the cell's number format
                    // rather than from a stored string.
                    return ResolveFormulaText();

                case TCellType.Label:
                case TCellType.LabelSST:
                    return worksheet.GetText(m_iTopRow, m_iLeftColumn);

                // Any other type, including plain Number records, gives an empty string.
                default:
                    return string.Empty;
            }
        }

        private string ResolveFormulaText()
        {
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            string strFormat = GetNumberFormatText();
            // The number format is split into its ';'-separated sections.
            string[] formulas = strFormat.Split(new char[] { ';' });
            int count = formulas.Length;

            for (int i = 0; i < count; i++)
            {
                // Only a section that contains the text placeholder '@' leads to output; all other
                // sections are skipped.
                if (Array.IndexOf<char>(formulas[i].ToCharArray(), '@') < 0)
                    continue;

                // The text comes from the section just before the '@' section, split on double
                // quotes so that quoted literals become separate pieces.
                string[] arrItems = formulas[i - 1].Split(new char[] { '"' });
                foreach (string strNext in arrItems)
                {
                    if (strNext.Contains(Collections.RecordTableEnumerator.b("", 10)))
                    {
                        text.Append(Collections.RecordTableEnumerator.b("", 10));
                    }
                    else if (!ContainsMatchChar(strNext))
                    {
                        // A piece that contains no character from charBuffer is copied to the
                        // output unchanged.
                        text.Append(strNext);
                    }
                    else if (strNext.Contains(Collections.RecordTableEnumerator.b("", 10)))
                    {
                        char[] arrCheckChar = strNext.ToCharArray();
                        foreach (char c in arrCheckChar)
                        {
                            if (c == '?')
                            {
                                text.Append(Collections.RecordTableEnumerator.b("", 10));
                                text.Append(Collections.RecordTableEnumerator.b("", 10));
                            }
                        }
                    }
                }
            }

            return text.ToString();
        }

        private bool ContainsMatchChar(string source)
        {
            // Returns true as soon as one character is found in charBuffer; an empty string
            // returns false.
            char[] arrCheckChar = source.ToCharArray();

            bool hasMatch = false;

            foreach (char c in arrCheckChar)
            {
                if (Array.IndexOf<char>(charBuffer, c) >= 0)
                {
                    hasMatch = true;
                    break;
                }
            }

            return hasMatch;
        }

        protected DateTime GetDateTime()
        {
            // Dates are stored as serial numbers, so the value is read through GetNumber and then
            // converted.
            double fValue = GetNumber();
            return UtilityMethods.DoubleToDate(fValue);
        }

        protected void SetDateTime(DateTime value)
        {
            double fValue = UtilityMethods.DateToDouble(value);
            SetNumber(fValue);

            if (m_rtfString != null)
                m_rtfString.Clear();
        }

        protected void SetTimeSpan(TimeSpan time)
        {
            // The format is set before the value; "[h]" shows total hours, so durations longer
            // than 24 hours do not wrap around.
            NumberFormat = "[h]:mm:ss";
            // The duration is stored as a fraction of a day: 864000000000 ticks make one day, so 6
            // hours gives 0.25.
            SetNumber(time.Ticks / 864000000000.0);

            if (m_rtfString != null)
                m_rtfString.Clear();
        }

        protected double GetNumber()
        {
            double dblResult = double.NaN;

            // A single cell reads the number from its record type; any other record type leaves
            // the result as NaN.
            if (IsSingleCell)
            {
                if (CellType == TCellType.RK)
                {
                    RkRecord rk = (RkRecord)Record;
                    dblResult = rk.DecodedValue;
                }
                else if (CellType == TCellType.Number)
                {
                    NumberRecord number = (NumberRecord)Record;
                    dblResult = number.Value;
                }
                else if (CellType == TCellType.Formula)
                {
                    FormulaRecord formula = (FormulaRecord)Record;
                    dblResult = formula.Value;
                }
            }
            else
            {
                // A single accessor is reused and moved to each cell in turn, starting with the
                // top-left cell.
                CellAccessor singleRange = new CellAccessor(Application, worksheet);
                singleRange.ResetRowColumn(Row, Column);
                dblResult = singleRange.GetNumber();

                // Each cell is compared with the first cell's value. A mismatch sets NaN and
                // leaves only the column loop, but later rows then compare against NaN, which
                // never matches, so the result stays NaN. For example, cells holding 2, 2, 3 give
                // NaN, while 2, 2, 2 give 2.
                if (!double.IsNaN(dblResult))
                {
                    int rowFirst = Row;
                    int rowLast = LastRow;

                    for (int row = rowFirst; row <= rowLast; row++)
                    {
                        int colFirst = Column;
                        int colLast = LastColumn;

                        for (int col = colFirst; col <= colLast; col++)
                        {
                            singleRange.ResetRowColumn(row, col);
                            double dblVal = singleRange.GetNumber();

                            if (dblResult != dblVal)
                            {
                                dblResult = double.NaN;
                                break;
                            }
                        }
                    }
                }
            }

            return dblResult;
        }

        #region SetNumber (void)

        protected void SetNumber(double value)
        {
            // ApplyFormulaArrays runs first, before the cell's record is replaced.
            ApplyFormulaArrays();

            // The record may be the worksheet's existing record updated in place, or a newly
            // created NumberRecord.
            BiffRecordRaw record = this.CreateNumberRecord(value);

            Record = record;

            if (m_rtfString != null)
                m_rtfString.Clear();
        }

        /// <summary>
        /// After the number record is built, its XF is looked up. If the number format string
        /// differs from the compared string, the range is not of Number type, and the value's own
        /// format type is not General, the cell is moved to an equivalent XF whose number format
        /// index is registered again.
        /// </summary>
        private void ApplyNumberFormat(double value)
        {
            ApplyFormulaArrays();

            BiffRecordRaw existedRecord = CreateNumberRecord(value);

            ChartCoordinateRecordBase xf = existedRecord as ChartCoordinateRecordBase;

            // Format index in XF record
            int iXFIndex = xf.ShortValue;

            // ExtendedFormat object
            ExtendedFormat2 extFormat = m_book.InnerExtFormats.GetAt(iXFIndex);
            // Nuber format index in ExtendedFormat
            int iExtNumFormatIndex = extFormat.GetNumberFormatIndex();

            // Number format object
            CellNumberFormat number_format = m_book.InnerFormats.GetFormat(iExtNumFormatIndex);

            if (number_format.FormatString() != Collections.RecordTableEnumerator.b("", 18))
            {
                CellFormatType formatType = number_format.GetFormatType(value);

                if (FormatType != CellFormatType.Number && formatType != CellFormatType.General)
                {
                    // Index in format table
                    iExtNumFormatIndex = m_book.InnerFormats.GetOrAddIndex(number_format.FormatString());

                    // The XF is cloned before it is changed, so the original entry in the
                    // collection is left unmodified.
                    extFormat = extFormat.CloneSelf() as ExtendedFormat2;
                    extFormat.SetNumberFormatIndex(iExtNumFormatIndex);

                    // Search extended format in collection
                    extFormat = m_book.InnerExtFormats.AttachItem(extFormat);

                    // Get index
                    xf.ShortValue = (ushort)extFormat.GetExtendedIndex();
                }
            }

            Record = existedRecord;

            if (m_rtfString != null)
                m_rtfString.Clear();
        }

        /// <summary>
        /// Sets the number in record.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private BiffRecordRaw CreateNumberRecord(double value)
        {
            // The worksheet first tries to update the record already at the top-left cell; null
            // means a new NumberRecord has to be created.
            BiffRecordRaw existedRecord = worksheet.UpdateNumberRecord(m_iTopRow, m_iLeftColumn, value);
            if (existedRecord == null)
            {
                // Create record and get it update
                NumberRecord number = (NumberRecord)this.CreateRecord(TBIFFRecord.Number);
                number.Value = value;

                existedRecord = number;
            }

            return existedRecord;
        }

        #endregion SetNumber (void)

        #region SetBoolean (void)
        /// <summary>
        /// Sets the boolean.
        /// </summary>
        /// <param name="value">boolean value.</param>
        protected void SetBoolean(bool value)
        {
            BoolErrRecord record = (BoolErrRecord)this.CreateRecord(TBIFFRecord.BoolErr);
            // IsError is set to false so that the byte is read as a boolean, with true stored as 1
            // and false as 0.
            record.IsError = false;
            record.SetValue(value ? (byte)1 : (byte)0);

            Record = record;

            // Convert rich text strings to ordinary ones
            if (m_rtfString != null)
                m_rtfString.Clear();
        }

        #endregion SetBoolean (void)

        #region SetError (void)

        protected void SetError(string errorString)
        {
            if (errorString == null)
            {
                throw new ArgumentNullException("errorString");
            }

            if (errorString.Length <= 0)
            {
                throw new ArgumentException("Wrong parameter's size", "errorString");
            }

            int error_code = GetErrorCode(errorString);
            // GetErrorCode returns -1 for a name it does not recognise, which is turned into an
            // exception here.
            if (error_code == -1)
            {
                throw new ArgumentOutOfRangeException("Wrong value of error code");
            }

            BoolErrRecord record = (BoolErrRecord)this.CreateRecord(TBIFFRecord.BoolErr);
            record.IsError = true;
            record.SetValue((byte)error_code);

            Record = record;

            // Convert rich text strings to ordinary ones
            if (m_rtfString != null)
                m_rtfString.Clear();
        }

        private int GetErrorCode(string errorName)
        {
            int index;

            if (errorName == null || errorName.Length == 0)
                throw new ArgumentNullException("p_strErr");

            // The name is normalised before lookup by upper-casing it and adding a leading '#' if
            // missing, so "div/0!" becomes "#DIV/0!".
            errorName = errorName.ToUpper();

            if (errorName[0] != '#')
                errorName = '#' + errorName;

            if (FormulaUtil.ErrorNameToCode.TryGetValue(errorName, out index))
                return index;

            return -1;
        }

        #endregion

        #region SetFormula (void)

        /// <summary>
        /// Sets the formula.
        /// </summary>
        /// <param name="value">Formula's string value.</param>
        internal protected void SetFormula(string value)
        {
            SetFormula(value, null, false);
        }

        internal protected void SetFormula(string value,
            Dictionary<string, string> hashWorksheetNames, bool bR1C1)
        {
            if (value[0] == '=')
            {
                // A leading '=' is removed, so "=A1+1" is parsed as "A1+1".
                value = value.Substring(1, value.Length - 1);
            }

            // The parser receives the zero-based row and column of the top-left cell, which
            // relative references are resolved against.
            int iRow = Row - 1;
            int iColumn = Column - 1;

            FormulaUtil formulaUtil = m_book.FormulaUtil;
            Ptg[] ptgs = formulaUtil.ParseFormula(value, worksheet, hashWorksheetNames, iRow, iColumn, bR1C1);

            FormulaRecord formula = (FormulaRecord)this.CreateRecord(TBIFFRecord.Formula);
            formula.Tokens(ptgs);
            formula.Bit0Flag = true;
            formula.Bit1Flag = true;

            Record = formula;

            // The evaluation event is raised only after the new record is assigned, and it carries
            // the parsed tokens.
            FormulaUtil.RaiseFormulaEvaluation(this, new EvaluateEventArgs(this, ptgs));
        }

        [System.CLSCompliant(false)]
        internal void SetFormulaRecord(FormulaRecord formulaRecord)
        {
            if (formulaRecord == null)
                throw new ArgumentNullException("p_frmRecord");
            // The record is stored as it is given, with no parsing and no evaluation event.
            Record = formulaRecord;
        }
        #endregion

        #region CellFormat
        /// <summary>
        /// Gets format type
        /// </summary>
        [System.CLSCompliant(false)]
        protected CellFormatType FormatType
        {
            get
            {
                // A non-numeric cell takes its type from its format string; a numeric cell takes
                // it from the format applied to its value.
                if (!ContainsNumber)
                    return InnerNumberFormat.GetFormatTypeFromString(worksheet.GetCellNumberFormat(this, false));
                return InnerNumberFormat.GetFormatType(GetNumber());
            }
            set
            {
                // Setting the current type does nothing.
                if (value == FormatType)
                    return;

                // A text-formatted cell ("@") keeps its format unless it is being switched to
                // DateTime.
                if (value != CellFormatType.DateTime && NumberFormat == "@")
                    return;

                // Values other than Text, Number and DateTime leave NumberFormat unchanged.
                switch (value)
                {
                    case CellFormatType.Text:
                        NumberFormat = "@";
                        break;
                    case CellFormatType.Number:
                        NumberFormat = "0.00";
                        break;
                    case CellFormatType.DateTime:
                        // The date pattern comes from the current culture, so the result depends
                        // on the culture of the calling thread.
                        NumberFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                        break;
                }
            }
        }

        internal FormatRecord2 Format
        {
            get
            {
                // Resolves the cell's XF to its number format index, then looks up the format
                // record at that index.
                int num_fmt_index = m_book.GetExtFormat(ExtendedFormatIndex).NumberFormatIndex;
                return m_book.InnerFormats.GetFormat(num_fmt_index).Record;
            }
        }

        protected void SetChanged()
        {
            // The change flag is kept by the worksheet, not by the range.
            worksheet.SetChanged();
        }

        #endregion

        #endregion
    }
}
