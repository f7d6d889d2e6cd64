/*
 * Collects report output as cells grouped by tab, each tab holding cells keyed by row and column.
 * Writing follows a cursor: Write stores a cell at the current position and moves one column
 * right, the parameterless Write skips a column, and LineFeed moves down and back to column zero.
 * A tab must exist before Write, since cells go into the dictionary under the current tab name.
 */
using System.Collections.Generic;
using BRASATEC.ArtObjects;
using BRASATEC.OM;

namespace BRASATEC.Analysis
{
    public class ReportGridData : IReportGrid
    {
        public class ReportGridCell
        {
            public int Row { get; set; }
            public int Column { get; set; }
            public object Data { get; set; }
            public ReportGridAlignment Alignment { get; set; }
            public ReportGridFontStyle FontStyle { get; set; }
            public ReportGridCellStyles CellStyle { get; set; }
        }


        string strCurrentTab = string.Empty;
        Dictionary<string, MultikeyDictionary<int, ReportGridCell>> dicTabs = new Dictionary<string, MultikeyDictionary<int, ReportGridCell>>();

        int col = 0;
        int row = 0;

        public IEnumerable<string> Tabs
        {
            get
            {
                return dicTabs.Keys;
            }
        }

        public IEnumerable<ReportGridCell> this[string tab]
        {
            get
            {
                if (dicTabs.ContainsKey(tab))
                {
                    return dicTabs[tab].Values;
                }
                // Unknown tabs give null rather than an empty sequence.
                return null;
            }
        }

        public void Clear()
        {
            dicTabs.Clear();
        }

        public void BeginWriting(bool bAddTab, string strTitle = "")
        {
            // Clearing drops every tab but keeps the current tab name, so without a new tab Write
            // finds no dictionary under that name.
            Clear();
            if (bAddTab) AddTab(strTitle);
        }

        public void AddTab(string strTitle = "")
        {
            // Untitled tabs are numbered from the tab count, e.g. the third tab becomes Tab3;
            // reusing an existing title replaces that tab's cells.
            if (string.IsNullOrEmpty(strTitle)) strTitle = string.Format("Tab{0}", dicTabs.Count + 1);
            strCurrentTab = strTitle;
            dicTabs[strTitle] = new MultikeyDictionary<int, ReportGridCell>();
            col = 0;
            row = 0;
        }

        public void Write(object obj, ReportGridAlignment alignment = ReportGridAlignment.Near, ReportGridFontStyle fstyle = ReportGridFontStyle.Regular, ReportGridCellStyles cstyle = ReportGridCellStyles.None)
        {
            dicTabs[strCurrentTab][row, col] = new ReportGridCell() { Row = row, Column = col, Data = obj, Alignment = alignment, FontStyle = fstyle, CellStyle = cstyle };
            col++;
        }

        public void Write()
        {
            col++;
        }

        public int Precision { get { return 5; } }

        public void LineFeed(int iNumRows = 1)
        {
            row += iNumRows;

            col = 0;
        }

        public void FinishedWriting()
        {}
    }
}
