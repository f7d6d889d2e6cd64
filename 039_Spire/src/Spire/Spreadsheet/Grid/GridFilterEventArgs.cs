/*
 * Pairs a grid column with the filter predicate applied to it as event data, fixed by the
 * constructor and exposed only through read-only properties.
 */
using Spire.Windows.Data;

namespace Spire.Spreadsheet.Grid
{
    class GridFilterEventArgs : FlagEventArgs
    {
        private SpreadDataVisibleColumn column;
        private FilterPredicate filterPredicate;

        /// <summary>
        /// Both arguments are stored as given, with no null checks.
        /// </summary>
        public GridFilterEventArgs(SpreadDataVisibleColumn column, FilterPredicate filterPredicate)
        {
            this.column = column;
            this.filterPredicate = filterPredicate;
        }

        public SpreadDataVisibleColumn Column { get { return column; } }

        public FilterPredicate FilterPredicate { get { return filterPredicate; } }
    }
}
