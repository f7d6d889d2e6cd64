using System.Drawing.Drawing2D;

namespace LanvoDex
{
    internal class ScaleTransform2 : TransformBase
    {
		#region Fields
        private float xScale;
        private float yScale;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the ScaleTransform2 class.
		/// </summary>
		/// <param name="scale"></param>
        public ScaleTransform2(float scale)
            : this(scale, scale)
		{ }

		/// <summary>
		/// Initializes a new instance of the ScaleTransform2 class.
		/// </summary>
		/// <param name="scaleX"></param>
		/// <param name="scaleY"></param>
        public ScaleTransform2(float scaleX, float scaleY)
		{
            // Factors are stored unchecked; zero or negative values pass through to the matrix.
            xScale = scaleX;
            yScale = scaleY;
		}
		#endregion

        /// <summary>
        /// Builds a fresh Matrix on each call from the current factors, so later changes to ScaleX
        /// or ScaleY show in the next matrix and not in matrices already returned.
        /// </summary>
        internal override Matrix BuildMatrix()
        {
            var matrix = new Matrix();
            // Starting from identity, the result is a pure scale; ScaleX 2 and ScaleY 0.5 map
            // point (10, 10) to (20, 5).
            matrix.Scale(ScaleX, ScaleY);
            return matrix;
        }

		/// <summary>
		/// Gets or sets the X scaling.
		/// </summary>
        public float ScaleX
		{
            get { return xScale; }
            set { xScale = value; }
		}

		/// <summary>
		/// Gets or sets the Y scaling.
		/// </summary>
        public float ScaleY
        {
            get { return yScale; }
            set { yScale = value; }
        }
    }
}
