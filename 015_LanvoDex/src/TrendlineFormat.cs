/*
 * Stores trendline settings: kind, name, intercept, forward and backward extension, equation and
 * R-squared display flags, line style and a label. The Order and Period setters silently ignore
 * out-of-range values. Label is created on first access.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class TrendlineFormat
	{
		/// <summary>
		/// Order and Period start at 0, which their setters can never assign, so 0 means the value
		/// was never set successfully.
		/// </summary>
		private int order;

		private int period;

		private ElementConfig label;

		private double intercept;

		private bool displayEquation;

		private bool displayRSquared;

		private double forward;

		private double backward;

		private string name;

		private DocumentObjects lineStyle;

		private TrendlineType kind;

		internal double Intercept
		{
			get
			{
				return this.intercept;
			}
			set
			{
				this.intercept = value;
			}
		}

		internal bool DisplayEquation
		{
			get
			{
				return this.displayEquation;
			}
			set
			{
				this.displayEquation = value;
			}
		}

		internal bool DisplayRSquared
		{
			get
			{
				return this.displayRSquared;
			}
			set
			{
				this.displayRSquared = value;
			}
		}

		internal double Forward
		{
			get
			{
				return this.forward;
			}
			set
			{
				this.forward = value;
			}
		}

		internal double Backward
		{
			get
			{
				return this.backward;
			}
			set
			{
				this.backward = value;
			}
		}

		internal string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		internal int Order
		{
			get
			{
				return this.order;
			}
			set
			{
				// Accepts only 2 through 6; setting 3 and then 7 leaves Order at 3, with no error.
				if (value >= 2 && value <= 6)
				{
					this.order = value;
				}
			}
		}

		internal int Period
		{
			get
			{
				return this.period;
			}
			set
			{
				// Accepts 2 through 255; values such as 1 or 256 are dropped and the previous
				// value stays.
				if (value >= 2 && value <= 255)
				{
					this.period = value;
				}
			}
		}

		internal ElementConfig Label
		{
			get
			{
				// Created lazily, so Label never returns null, unlike LineStyle, which stays null
				// until assigned.
				if (this.label == null)
				{
					this.label = new ElementConfig();
				}
				return this.label;
			}
		}

		internal DocumentObjects LineStyle
		{
			get
			{
				return this.lineStyle;
			}
			set
			{
				this.lineStyle = value;
			}
		}

		internal TrendlineType Kind
		{
			get
			{
				return this.kind;
			}
			set
			{
				this.kind = value;
			}
		}
	}
