/*
 * Receiver of WPF mouse events once attached to a FrameworkElement: move, enter, leave, down, up,
 * wheel and double click, plus preview forms of down, move and wheel.
 */
using System.Windows;
using System.Windows.Input;

namespace Spire.Spreadsheet.Scroll
{
    interface IMouseEventsTarget
    {
        void Attach(FrameworkElement element);
        
        void HandleMouseMove(MouseEventArgs e);
        
        void HandleMouseEnter(MouseEventArgs e);
        
        void HandleMouseDown(MouseButtonEventArgs e);

        void HandleMouseUp(MouseButtonEventArgs e);

        void HandleMouseWheel(MouseWheelEventArgs e);

        void HandleMouseDoubleClick(MouseButtonEventArgs e);

        void HandleMouseLeave(MouseEventArgs e);

        /// <summary>
        /// WPF raises these tunnelling preview events before their bubbling counterparts above, so
        /// handlers here see the input first.
        /// </summary>
        void HandlePreviewMouseDown(MouseButtonEventArgs e);

        void HandlePreviewMouseMove(MouseEventArgs e);

        void HandlePreviewMouseWheel(MouseWheelEventArgs e);
    }
}
