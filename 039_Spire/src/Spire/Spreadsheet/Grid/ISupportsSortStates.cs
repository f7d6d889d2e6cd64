/*
 * Maps a column to its sort name, finds a sort index by name, and lists sort states.
 */
using System.Collections.Generic;

namespace Spire.Spreadsheet.Grid
{
    interface ISupportsSortStates
    {
        string GetSortColumnName(int col);

        int FindSortIndex(string name);

        List<SortState> SortStates { get; }
    }
}
