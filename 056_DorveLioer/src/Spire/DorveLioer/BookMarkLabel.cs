/*
 * A Label that stores a target page number and a target point, and tints its own background as the
 * mouse passes over it. Both tints keep an alpha of only 25 out of 255, so the text under the
 * label stays visible.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Spire.DorveLioer
{
    [ToolboxItem(false)]
    internal class BookMarkLabel : Label
    {
        private int m_TargetPageNumber;
        private PointF m_TargetLocation;

        #region Properties
        internal int TargetPageNumber
        {
            get { return m_TargetPageNumber; }
            set { m_TargetPageNumber = value; }
        }

        internal PointF TargetLocation
        {
            get { return m_TargetLocation; }
            set { m_TargetLocation = value; }
        }
        #endregion
        #region Methods
        public BookMarkLabel() : base() { }
        /// <summary>
        /// On enter the tint turns near-black, and on leave it turns near-white; the base handler
        /// runs after the colour change so MouseEnter and MouseLeave subscribers still fire.
        /// </summary>
        protected override void OnMouseEnter(System.EventArgs e)
        {
            BackColor = Color.FromArgb(25, 10, 10, 10);
            base.OnMouseEnter(e);
        }
        protected override void OnMouseLeave(System.EventArgs e)
        {
            BackColor = Color.FromArgb(25, 255, 255, 255);
            base.OnMouseLeave(e);
        }
        #endregion
    }
}
