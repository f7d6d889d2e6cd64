using System.Drawing;

namespace LanvoDex.Graphics
{
	/// <summary>
	/// Represents the result of the layouting operation.
	/// </summary>
	public class PdfStringLayoutResult
	{
		#region Constructors and Destructor

		/// <summary>
		/// Initializes a new instance of the PdfStringLayoutResult class.
		/// </summary>
		public PdfStringLayoutResult()
		{
		}

		#endregion
		#region Properties

		/// <summary>
		/// Gets the location at which layouting was stopped.
		/// </summary>
		/// <value>The remainder.</value>
		public string Remainder
		{
			get { return remainder; }
		}

		/// <summary>
		/// Gets size of the areas, that is needed to fit all the lines fully.
		/// </summary>
		/// <value>The size of the actual.</value>
		public SizeF ActualSize
		{
			get { return measuredSize; }
		}

		/// <summary>
		/// Gets the information about the lines in the source string.
		/// </summary>
		/// <value>The lines.</value>
		public LineInfo[] Lines
		{
			get { return lines; }
		}

		/// <summary>
		/// Gets the height of the single line.
		/// </summary>
		/// <value>The height of the line.</value>
		public float LineHeight
		{
			get { return measuredLineHeight; }
		}

        /// <summary>
        /// Gets the flag indicating whether this result has no lines.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        internal bool Empty
        {
            get { return lines == null || lines.Length == 0; }
        }

		internal int LineCount
		{
			get
			{
				if (Empty)
				{
					return 0;
				}
				else
				{
					return lines.Length;
				}
			}
		}

		#endregion

		#region Methods
		#endregion

		#region Fields

		private long registerId;
		private int stringStrIndex;
		private bool[] isExpandable;
		private int[] paragraphIndex;

		internal LineInfo[] lines;
		internal string remainder;
		internal SizeF measuredSize;
		internal float measuredLineHeight;

		#endregion

    }
}
