/*
 * Enumerates the cells inside a rectangular range. It scans the allocator's tracks whose Id runs
 * from FirstX to LastX and, within each track, the cells whose column runs from FirstY to LastY.
 * trackIndex and cellIndex hold the position between MoveNext calls, and finished stays set until
 * Reset.
 */
using System.Collections;

internal partial class NestedItemEnumerator : IEnumerator {
    private bool finished;
    private RangeBounds range;
    private ArrayList cells;
    private CellRunList runs;
    private int cellIndex = -1;
    private int trackIndex = -1;

    internal NestedItemEnumerator(Allocator allocator, RangeBounds range) {
        this.range = range;
        runs = allocator.Cells();
    }

    public bool MoveNext() {
        if (finished)
            return false;
        if (runs.CellTotal == 0) {
            finished = true;
            return false;
        }
        // After a match, try the next cell in the same track, and leave the track once the column
        // passes LastY or the cells run out.
        if (trackIndex != -1) {
            cellIndex++;
            if (cellIndex < cells.Count && ((Cell)cells[cellIndex]).Column() <= range.LastY)
                return true;
        }
        trackIndex++;
        while (trackIndex < runs.Count) {
            Track track = runs.BlockAt(trackIndex);
            // Tracks below FirstX are skipped and the first track above LastX ends the scan, so
            // tracks are expected in ascending Id order.
            if (track.Id() >= range.FirstX) {
                if (track.Id() > range.LastX)
                    break;
                cells = track.Events();
                if (cells != null && cells.Count > 0) {
                    // Finds the first cell at or past FirstY; if that cell is already past LastY,
                    // the track has nothing in range.
                    for (cellIndex = 0; cellIndex < cells.Count; cellIndex++) {
                        Cell cell = (Cell)cells[cellIndex];
                        if (cell.Column() >= range.FirstY) {
                            if (cell.Column() <= range.LastY)
                                return true;
                            break;
                        }
                    }
                }
            }
            trackIndex++;
        }
        finished = true;
        return false;
    }

    object IEnumerator.Current {
        get {
            if (finished)
                return null;
            // Before the first MoveNext, or once the scan has finished, Current returns null.
            if (cellIndex == -1 || trackIndex == -1 || cellIndex < 0 || cellIndex >= cells.Count)
                return null;
            return (Cell)cells[cellIndex];
        }
    }

    /// <summary>
    /// Keeps runs and range, so the next MoveNext rescans the same tracks from the first one.
    /// </summary>
    public void Reset() {
        cells = null;
        finished = false;
        cellIndex = -1;
        trackIndex = -1;
    }
}
