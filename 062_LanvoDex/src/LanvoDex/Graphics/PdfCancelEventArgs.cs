// Event data that lets a handler cancel the operation (base of the page layout events
// BeginPageLayoutEventArgs / EndPageLayoutEventArgs). Written from its callers.
using System;

namespace LanvoDex.Graphics
{
    public class PdfCancelEventArgs : EventArgs
    {
        private bool cancel;

        public bool Cancel
        {
            get { return cancel; }
            set { cancel = value; }
        }
    }
}
