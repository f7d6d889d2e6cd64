/*
 * Holds horizontal and vertical scroll offsets as integers without checks. Both start at zero, and
 * any value, including a negative one, is stored unchanged.
 */
namespace Spire.DorveLioer.Forms
{
    #region ScrollOffset
    internal class ScrollOffset
    {
        #region member
        private int horizontalOffset;
        private int verticalOffset;
        #endregion
        #region HorizontalOffset
        public int HorizontalOffset
        {
            get { return horizontalOffset; }
            set { horizontalOffset = value; }
        }
        #endregion
        #region VerticalOffset
        public int VerticalOffset
        {
            get { return verticalOffset; }
            set { verticalOffset = value; }
        }
        #endregion
    }
    #endregion
}
