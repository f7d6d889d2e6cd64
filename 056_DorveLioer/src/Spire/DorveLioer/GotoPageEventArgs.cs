using System.Drawing;

namespace Spire.DorveLioer
{
    /// <summary>
    /// Holds one settable PointF scroll position and does not derive from EventArgs.
    /// </summary>
    internal class GotoPageEventArgs
    {
        PointF m_scrollPos;
        public PointF ScrollPosition
        {
            get { return m_scrollPos; }
            set { m_scrollPos = value; }
        }
    }
}
