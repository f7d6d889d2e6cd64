/*
 * Named consumer of WPF IDataObject content that reports whether it accepts data, measures that
 * data as a Size, and says whether it can be pasted at a given row and column.
 */
using System.Windows;
using Spire.Spreadsheet.Cells;


namespace Spire.Spreadsheet.Grid {
    interface ISpreadDataObjectConsumer {
        string Name { get; }

        bool CanConsumeData( IDataObject targetObject, ISpreadDataObjectConsumer targetConsumer );

        Size MeasureData(IDataObject dataObject);

        bool CanPasteAt(IDataObject dataObject, int row, int column);
    }
}
