/*
 * Summary row settings: visibility, name, title and its column count, whether summaries show in
 * the row, and its summary columns.
 */
using System.Collections.ObjectModel;

namespace Spire.Windows.Data
{
    interface ISummaryRow
    {
        bool IsVisible { get; set; }
        string Name { get; set; }
        bool ShowSummaryInRow { get; set; }
        ObservableCollection<ISummaryColumnDescriptor> SummaryColumns { get; }
        string Title { get; set; }

        int TitleColumnCount { get; set; }
    }
}
