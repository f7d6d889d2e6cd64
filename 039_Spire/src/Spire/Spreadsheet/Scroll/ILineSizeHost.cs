/*
 * Read side of a line-size source: total size, line count, the size at a line with an out line
 * count, first and last visible lines and hidden-line lookup, plus events for range, size, count,
 * insert and remove changes, and attaching to a scroll axis.
 */
using System;

namespace Spire.Spreadsheet.Scroll
{
    interface ILineSizeHost : IDisposable
    {
        double GetTotalSize();

        int GetLineCount();

        double GetLineSizeAt(int lineIndex, out int lineCount);

        int GetFirstVisibleLine();

        int GetLastVisibleLine();

        bool TryGetLineIndex(int lineIndex, out int hiddenLineCount);

        event RangeChangedEventHandler RangeChanged;

        event RangeChangedEventHandler RangeInvalidated;

        event EventHandler LineSizeChanged;

        event EventHandler DefaultSizeChanged;

        event EventHandler LineCountChanged;

        event EventHandler Changed;

        event LinesInsertedEventHandler LinesInserted;

        event LinesRemovedEventHandler LinesRemoved;

        void AttachAxis( ScrollAxisBase axis );
    }
}
