/*
 * Selects cells from a hit test on an element during a mouse controller event.
 */
using System.Windows;

namespace Spire.Spreadsheet.Scroll
{
    interface IHitTestSelectCells
    {
        void SelectCellsOnHitTest(FrameworkElement element, MouseControllerEventArgs args);
    }
}
