/*
 * Scroll bar model with range, step sizes, value and enabled state, raising property-change
 * notifications.
 */
using System.ComponentModel;

namespace Spire.Spreadsheet.Scroll
{
    interface IScrollBar : INotifyPropertyChanged
    {
        double LargeChange { get; set; }

        double Maximum { get; set; }

        double Minimum { get; set; }

        double SmallChange { get; set; }

        double Value { get; set; }

        bool Enabled { get; set; }
    }
}
