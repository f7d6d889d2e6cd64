/*
 * Pluggable mouse handler with a name and cursor that receives down, move, up, capture, enter and
 * leave calls, can be cancelled or told to end tracking, and reports whether it supports
 * cancelling capture and tracking. ResolveControllerPriority weighs it against the next controller
 * for one event.
 */
using System.Windows.Input;

namespace Spire.Spreadsheet.Scroll
{
    interface IMouseController
    {
        Cursor Cursor { get; }
        string Name { get; }
        void OnMouseDown(MouseControllerEventArgs args);
        void OnMouseMove(MouseEventArgs args);
        void OnMouseUp(MouseEventArgs args);
        void OnMouseCapture(MouseControllerEventArgs args);
        void OnMouseEnter(MouseControllerEventArgs args);
        void OnMouseLeave(MouseControllerEventArgs args);
        void Cancel();
        void EndTracking();
        int ResolveControllerPriority(MouseControllerEventArgs args, IMouseController nextMouseController);

        bool SupportsCancelMouseCapture { get; }

        bool SupportsMouseTracking{ get;}
    }
}
