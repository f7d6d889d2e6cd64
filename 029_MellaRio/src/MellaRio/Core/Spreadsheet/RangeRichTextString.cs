// Written from its callers (XlsRange: m_rtfString, CreateRichTextString, RichText, Text, Dispose): the rich
// text of a range. IRTFWrapper is the range's hold on it; RangeRichTextString is the text of one cell, read from the
// cell's entry of the shared string table and written back to the cell on each change (or once at EndUpdate);
// RTFStringArray is the text of a range of several cells (as CellRichText is over the ranges of several sheets):
// a change goes to every cell, a read answers what all cells share. Both are RichTextString, which the writers cast
// the range's RichText to.
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet
{
    public interface IRTFWrapper : IRichTextString, IDisposable
    {
    }

    internal class RangeRichTextString : RichTextString, IRTFWrapper
    {
        private readonly XlsWorksheet m_sheet;
        private readonly int m_row;
        private readonly int m_column;
        private int m_updateCount;
        private bool m_changed;

        // row and column 1-based, as XlsRange keeps them.
        internal RangeRichTextString(IApplicationContext application, object worksheet, int row, int column)
            : base(application, worksheet)
        {
            m_sheet = (XlsWorksheet)worksheet;
            m_row = row;
            m_column = column;
            Load();
        }

        // The cell's index in the shared string table, -1 while the cell holds no shared string.
        private int SstIndex
        {
            get
            {
                LabelSstRecord record = m_sheet.CellRecords.GetCellRecord(m_row, m_column) as LabelSstRecord;
                return record != null ? record.GetSstIndex() : -1;
            }
        }

        // Takes the cell's text and formatting runs (none when the cell holds no string).
        private void Load()
        {
            if (m_updateCount > 0)
                return;
            int index = SstIndex;
            RichTextString2 cellText = index >= 0 ? Workbook.InnerSST[index] : null;
            TextObject.SetText(cellText != null ? cellText.GetText() : string.Empty);
            if (cellText != null)
                cellText.CopyRunsTo(TextObject);
            else
                TextObject.ClearRuns();
        }

        // Puts the text into the cell as a shared string (with its runs when it has any), keeping the cell's format.
        private void Save()
        {
            if (m_updateCount > 0)
            {
                m_changed = true;
                return;
            }
            XlsCellRecordCollection cells = m_sheet.CellRecords;
            int oldIndex = SstIndex;
            int xf = cells.GetExtendedFormatIndex(m_row, m_column);
            if (TextObject.GetRunCount() > 0)
                cells.SetRichTextValue(m_row, m_column, xf, TextObject.ShallowCopy());
            else
                cells.SetStringValue(m_row, m_column, xf, TextObject.GetText());
            if (oldIndex >= 0)
                Workbook.InnerSST.RemoveDecrease(oldIndex);
        }

        public new string Text
        {
            get
            {
                Load();
                return base.Text;
            }
            set
            {
                base.Text = value;
                Save();
            }
        }

        public new string RtfText
        {
            get
            {
                Load();
                return base.RtfText;
            }
        }

        public new bool IsFormatted
        {
            get
            {
                Load();
                return base.IsFormatted;
            }
        }

        public new IFont GetFont(int position)
        {
            Load();
            return base.GetFont(position);
        }

        public new void SetFont(int startPos, int endPos, IFont font)
        {
            Load();
            base.SetFont(startPos, endPos, font);
            Save();
        }

        public new void ClearFormatting()
        {
            Load();
            base.ClearFormatting();
            Save();
        }

        // The range calls this after the cell took another value (a number, a date): the held text is dropped, and
        // the cell is emptied only while it still holds a string.
        public new void Clear()
        {
            base.Clear();
            if (SstIndex >= 0)
                Save();
        }

        public new void Append(string text, IFont font)
        {
            Load();
            base.Append(text, font);
            Save();
        }

        public new void BeginUpdate()
        {
            if (m_updateCount == 0)
            {
                Load();
                m_changed = false;
            }
            m_updateCount++;
        }

        public new void EndUpdate()
        {
            if (m_updateCount == 0)
                return;
            m_updateCount--;
            if (m_updateCount == 0 && m_changed)
            {
                m_changed = false;
                Save();
            }
        }
    }

    internal class RTFStringArray : RichTextString, IRTFWrapper
    {
        private readonly XlsWorksheet m_sheet;
        private readonly XlsRange m_range;

        internal RTFStringArray(IApplicationContext application, object worksheet, XlsRange range)
            : base(application, worksheet)
        {
            if (range == null)
                throw new ArgumentNullException("range");
            m_sheet = (XlsWorksheet)worksheet;
            m_range = range;
        }

        // The rich text of each cell of the range, row by row.
        private List<RangeRichTextString> Cells
        {
            get
            {
                List<RangeRichTextString> cells = new List<RangeRichTextString>();
                for (int row = m_range.FirstRow; row <= m_range.LastRow; row++)
                {
                    for (int column = m_range.FirstColumn; column <= m_range.LastColumn; column++)
                    {
                        cells.Add(new RangeRichTextString(Application, m_sheet, row, column));
                    }
                }
                return cells;
            }
        }

        // The text all cells share, null when they differ.
        public new string Text
        {
            get
            {
                string text = null;
                bool first = true;
                foreach (RangeRichTextString cell in Cells)
                {
                    string cellText = cell.Text;
                    if (first)
                    {
                        text = cellText;
                        first = false;
                    }
                    else if (text != cellText)
                    {
                        return null;
                    }
                }
                return text;
            }
            set
            {
                foreach (RangeRichTextString cell in Cells)
                    cell.Text = value;
            }
        }

        public new string RtfText
        {
            get
            {
                string rtf = null;
                bool first = true;
                foreach (RangeRichTextString cell in Cells)
                {
                    string cellRtf = cell.RtfText;
                    if (first)
                    {
                        rtf = cellRtf;
                        first = false;
                    }
                    else if (rtf != cellRtf)
                    {
                        return null;
                    }
                }
                return rtf;
            }
        }

        // True when every cell's text is formatted.
        public new bool IsFormatted
        {
            get
            {
                List<RangeRichTextString> cells = Cells;
                if (cells.Count == 0)
                    return false;
                foreach (RangeRichTextString cell in cells)
                {
                    if (!cell.IsFormatted)
                        return false;
                }
                return true;
            }
        }

        // The font at the position in the first cell.
        public new IFont GetFont(int position)
        {
            List<RangeRichTextString> cells = Cells;
            return cells.Count > 0 ? cells[0].GetFont(position) : null;
        }

        public new void SetFont(int startPos, int endPos, IFont font)
        {
            foreach (RangeRichTextString cell in Cells)
                cell.SetFont(startPos, endPos, font);
        }

        public new void ClearFormatting()
        {
            foreach (RangeRichTextString cell in Cells)
                cell.ClearFormatting();
        }

        public new void Clear()
        {
            foreach (RangeRichTextString cell in Cells)
                cell.Clear();
        }

        public new void Append(string text, IFont font)
        {
            foreach (RangeRichTextString cell in Cells)
                cell.Append(text, font);
        }

        // Each change goes to the cells at once, so there is nothing to hold back between these two.
        public new void BeginUpdate()
        {
        }

        public new void EndUpdate()
        {
        }
    }
}
