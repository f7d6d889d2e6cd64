// The title bar of the borderless main window (missing from the part), from FormMain's handlers: dragging the bar raises
// MoveBy with the mouse offset, its two boxes raise Minimum and Close.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalviTraer
{
    public class WindowTitleBoxes : UserControl
    {
        private readonly Button buttonMinimum = new Button();
        private readonly Button buttonClose = new Button();
        private Point dragStart;
        private bool dragging;

        public event MoveByHandler MoveBy;

        public event EventHandler Minimum;

        public event EventHandler Close;

        public WindowTitleBoxes()
        {
            buttonClose.Text = "×";
            buttonClose.Dock = DockStyle.Right;
            buttonClose.Width = 27;
            buttonClose.FlatStyle = FlatStyle.Flat;
            buttonClose.Click += (s, e) => { if (Close != null) Close(this, EventArgs.Empty); };
            buttonMinimum.Text = "_";
            buttonMinimum.Dock = DockStyle.Right;
            buttonMinimum.Width = 27;
            buttonMinimum.FlatStyle = FlatStyle.Flat;
            buttonMinimum.Click += (s, e) => { if (Minimum != null) Minimum(this, EventArgs.Empty); };
            Controls.Add(buttonMinimum);
            Controls.Add(buttonClose);
            BackColor = Color.Transparent;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                dragging = true;
                dragStart = e.Location;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragging && MoveBy != null)
            {
                MoveBy(this, new Point(e.X - dragStart.X, e.Y - dragStart.Y));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            dragging = false;
        }
    }
}
