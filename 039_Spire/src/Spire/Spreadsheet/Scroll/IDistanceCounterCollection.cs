/*
 * Indexed collection of distances with a default distance and a running total that can set or
 * remove runs of entries, map a distance back to an index, find distances before and after a
 * value, hold nested child collections, move or copy ranges, and attach to a tree-table counter
 * source; Rebuild recomputes it as a whole.
 */
using Spire.Windows.Collections;

namespace Spire.Spreadsheet.Scroll
{
    interface IDistanceCounterCollection
    {
        void Rebuild();
        int Count { get; set; }
        double DefaultDistance { get; set; }
        void SetDistances( int start, int count, double addRemoveDistance );
        void RemoveDistances( int first, int last );
        double this[int index] { get; set; }
        int GetLineIndex( int firstRow );
        int GetLastIndex( int firstRow );
        int FindIndexAtDistance( double firstRowOffset );
        double GetDistanceAt( int index );
        void SetChild( int index, IDistanceCounterCollection fillDistances );
        IDistanceCounterCollection GetChild( int index );
        double GetDistanceBefore( double value );
        double GetDistanceAfter( double value );
        double GetScaledDistance( double value );
        void AttachCounterSource( ITreeTableCounterSource distancesHost );
        double TotalDistance { get; }
        void MoveRange(int index, int count);
        void CopyRange(int index, int count);
    }
}
