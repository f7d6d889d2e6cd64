// Written from its callers (PivotTableReader, PivotTableWriter, PivotTableXmlWriter): a data field of a pivot table
// (the .xlsx dataField element) and the table's list of them. The showDataAs names are ECMA-376 Part 1 ST_ShowDataAs
// and, for the values written in the x14 extension, MS-XLSX ST_ShowDataAsExt.
using System;
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.PivotTables
{
    internal class PivotDataField
    {
        // Indexed by PivotFieldFormatType.
        private static readonly string[] s_showDataAsNames =
        {
            "difference", "index", "normal", "percent", "percentDiff", "percentOfCol", "percentOfRow", "percentOfTotal",
            "percentOfParent", "percentOfParentCol", "percentOfParentRow", "rankDescending", "percentOfRunningTotal",
            "runTotal", "rankAscending"
        };

        internal PivotDataField(string caption, SubtotalTypes function, XlsPivotField field)
        {
            Name = caption;
            Subtotal = function;
            Field = field;
            ShowDataAs = PivotFieldFormatType.Normal;
        }

        public string Name { get; set; }

        public SubtotalTypes Subtotal { get; set; }

        public XlsPivotField Field { get; private set; }

        public PivotFieldFormatType ShowDataAs { get; set; }

        public int BaseField { get; set; }

        public int BaseItem { get; set; }

        // Sets and returns the kind a showDataAs value names.
        internal PivotFieldFormatType ParseShowDataAs(string value)
        {
            int index = Array.IndexOf(s_showDataAsNames, value);
            if (index >= 0)
                ShowDataAs = (PivotFieldFormatType)index;
            return ShowDataAs;
        }

        internal string GetShowDataAsName(PivotFieldFormatType value)
        {
            return s_showDataAsNames[(int)value];
        }

        internal string ToShowAsString(PivotFieldFormatType value)
        {
            return GetShowDataAsName(value);
        }

        // The kinds only the x14 extension of the data field can hold.
        internal bool IsExtendedShowDataAs()
        {
            switch (ShowDataAs)
            {
                case PivotFieldFormatType.PercentageOfParent:
                case PivotFieldFormatType.PercentageOfParentColumn:
                case PivotFieldFormatType.PercentageOfParentRow:
                case PivotFieldFormatType.RankDecending:
                case PivotFieldFormatType.PercentageOfRunningTotal:
                case PivotFieldFormatType.RankAscending:
                    return true;
            }
            return false;
        }

        internal bool IsCustomShowDataAs()
        {
            return IsExtendedShowDataAs();
        }
    }

    internal class PivotDataFields : List<PivotDataField>
    {
    }
}
