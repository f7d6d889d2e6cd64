/*
 * Holds the layout of a chart element: four numbers (X, Y, Width, Height), each paired with its
 * own LayoutMode, plus one LayoutTarget. Every property stores and returns its value as given,
 * with no range checks. Callers must therefore keep each number consistent with its mode.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class PlotLayout
	{
		/// <summary>
		/// Position and size start at 0.0, the double default, until assigned.
		/// </summary>
		private double x;

		private double y;

		/// <summary>
		/// All four modes start as LayoutMode.Factor and the target as LayoutTarget.Outer, so a new
		/// instance can be read without any setup.
		/// </summary>
		private LayoutMode xMode = LayoutMode.Factor;

		private LayoutTarget target = LayoutTarget.Outer;

		private LayoutMode heightMode = LayoutMode.Factor;

		private LayoutMode yMode = LayoutMode.Factor;

		private LayoutMode widthMode = LayoutMode.Factor;

		private double width;

		private double height;

		public double X
		{
			get
			{
				return this.x;
			}
			set
			{
				this.x = value;
			}
		}

		public LayoutMode XMode
		{
			get
			{
				return this.xMode;
			}
			set
			{
				this.xMode = value;
			}
		}

		public LayoutTarget Target
		{
			get
			{
				return this.target;
			}
			set
			{
				this.target = value;
			}
		}

		public double Y
		{
			get
			{
				return this.y;
			}
			set
			{
				this.y = value;
			}
		}

		public LayoutMode WidthMode
		{
			get
			{
				return this.widthMode;
			}
			set
			{
				this.widthMode = value;
			}
		}

		public double Width
		{
			get
			{
				return this.width;
			}
			set
			{
				this.width = value;
			}
		}

		public LayoutMode HeightMode
		{
			get
			{
				return this.heightMode;
			}
			set
			{
				this.heightMode = value;
			}
		}

		public double Height
		{
			get
			{
				return this.height;
			}
			set
			{
				this.height = value;
			}
		}

		public LayoutMode YMode
		{
			get
			{
				return this.yMode;
			}
			set
			{
				this.yMode = value;
			}
		}
	}
