// Replacement for SampleCenter.Win.MoveForm: drags a borderless window with the mouse while the left button is held.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SampleCenter.Win
{
    public static class MoveForm
    {
        /// <summary>Starts moving the window of <paramref name="handle"/> with the mouse until the left button is released.</summary>
        public static void Move(IntPtr handle)
        {
            Control window = Control.FromHandle(handle);
            if (window != null)
                Application.AddMessageFilter(new Drag(window));
        }

        class Drag : IMessageFilter
        {
            const int WM_MOUSEMOVE = 0x0200;
            readonly Control window;
            readonly Point start;
            readonly Point origin;

            public Drag(Control window)
            {
                this.window = window;
                start = Control.MousePosition;
                origin = window.Location;
            }

            public bool PreFilterMessage(ref Message m)
            {
                if (Control.MouseButtons != MouseButtons.Left)
                {
                    Application.RemoveMessageFilter(this);
                }
                else if (m.Msg == WM_MOUSEMOVE)
                {
                    Point p = Control.MousePosition;
                    window.Location = new Point(origin.X + p.X - start.X, origin.Y + p.Y - start.Y);
                }
                return false;
            }
        }
    }
}
