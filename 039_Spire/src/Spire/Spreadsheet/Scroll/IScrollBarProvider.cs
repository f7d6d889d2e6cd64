using System.Windows;
using System.Windows.Controls.Primitives;

namespace Spire.Spreadsheet.Scroll
{
    /// <summary>
    /// Interface extends IScrollInfo and to write scorollable controls
    /// which not derived from  ScrollControl and has two ScrollInfo objects
    /// for vertical and horizontal scrollbars correspondently
    /// </summary>
    interface IScrollBarProvider : IScrollInfo
    {
        /// <summary>
        /// Separate ScrollInfo objects for the horizontal and vertical bars. Element exposes the
        /// FrameworkElement behind the provider.
        /// </summary>
        ScrollInfo HScrollBar { get; }
        ScrollInfo VScrollBar { get; }

        FrameworkElement Element{ get;}
    }
}
