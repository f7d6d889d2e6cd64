/*
 * Carries filter text together with its filter type for filter-bar events; the parameterless
 * constructor leaves the text null and the type at the enum's zero value.
 */
using Spire.Linq;
using System;

namespace Spire.Spreadsheet.Grid
{
    class SpreadDataFilterBarValueArgs : EventArgs
    {
        FilterType _type;
        string _filtervalue;
        public FilterType FilterType { get { return _type; } set { _type = value; } }
        public string FilterValue { get { return _filtervalue; } set { _filtervalue = value; } }

        public SpreadDataFilterBarValueArgs()
        {

        }
        public SpreadDataFilterBarValueArgs(string value, FilterType type)
        {
            FilterValue = value;
            FilterType = type;
        }
    }
}
