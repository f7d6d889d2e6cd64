namespace Spire.CompoundFile.Doc
{
    /// <summary>
    /// represent the four margins of a rectangle
    /// </summary>
    internal class MarginSet
    {
        private double left;
        private double top;
        private double right;
        private double bottom;

        /// <summary>
        /// left margin
        /// </summary>
        public double Left
        {
            get { return left; }
            set { left = value; }
        }

        /// <summary>
        /// top margin
        /// </summary>
        public double Top
        {
            get { return top; }
            set { top = value; }
        }

        /// <summary>
        /// right margin
        /// </summary>
        public double Right
        {
            get { return right; }
            set { right = value; }
        }

        /// <summary>
        /// bottom margin
        /// </summary>
        public double Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }
    }
}
