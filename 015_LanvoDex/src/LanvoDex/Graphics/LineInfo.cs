namespace LanvoDex.Graphics
{
    /// <summary>
    /// Provides information about line in the string.
    /// </summary>
    public class LineInfo
    {
        #region Fields

        private int sourceIndex;
        private byte[] runs;
        internal string lineText;
        private string trailingSpaces;
        internal float lineWidth;
        internal LineType lineType;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the flag indicating how the line ends.
        /// </summary>
        /// <value>The type of the line.</value>
        public LineType LineType
        {
            get 
            {
                return this.lineType;
            }
            internal set
            {
                this.lineType = value;
            }
        }

        /// <summary>
        /// Gets the line contents.
		/// </summary>
		/// <value>The text.</value>
        public string Text
        {
            get
            {
                return this.lineText;
            }
            internal set
            {
                this.lineText = value;
            }
        }

        /// <summary>
        /// Gets the line width.
        /// </summary>
        /// <value>The width.</value>
        public float Width
        {
            get 
            { 
                return this.lineWidth;
            }
            internal set
            {
                this.lineWidth = value;
            }
        }

        #endregion
    }
}
