/// <summary>
/// Holds an axis's display unit, either a built-in unit or a custom scale value, and turns it into
/// a numeric scale factor and a label string for the axis title. GetScaleFactor returns the custom
/// value unless AngleMath.ajrg reports true for it against 1; otherwise it maps the built-in unit
/// to a power of ten. GetUnitLabel returns a fixed string for five built-in units and otherwise
/// formats the scale factor into a template. UpdateTitleText writes that label into the title.
/// SetAxis must run before TitlePosition is read, because that property reads the owning axis.
/// </summary>
class AxisDisplayUnit : ChartElementBase
	{
		/// <summary>
		/// TitlePosition reads the stored axis with no null check.
		/// </summary>
		internal void SetAxis(ChartAxis axis)
		{
			this._owner = axis;
		}

		public LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit DisplayUnit
		{
			get { return _builtInUnit; }
			set { _builtInUnit = value; }
		}

		/// <summary>
		/// Custom divisor, starting at 1. GetScaleFactor returns it instead of the built-in factor
		/// whenever ajrg reports false for it against 1.
		/// </summary>
		public double ScaleValue
		{
			get { return _customUnit; }
			set { _customUnit = value; }
		}

		public ChartTitle Title
		{
			get { return _title; }
			set { _title = value; }
		}

		public void UpdateTitleText()
		{
			// Only writes text when a title exists and its oyc call returns null, so text already
			// set on the title is left alone.
			if (this.Title != null && this.Title.oyc() == null)
			{
				this.Title.oya(NumberFormatter.CreateTextDocument(this.GetUnitLabel()));
			}
		}

		public TitleContainer TitleHost
		{
			get { return this.Title; }
			set { }
		}

		public LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition TitlePosition
		{
			get
			{
				// Bottom and Top axes put the title at the right end, while Left and Right axes
				// put it at the top. Any other position falls back to TopRight.
				switch (_owner.uyo())
				{
					case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom:
						return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.BottomRight;
					case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left:
						return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.LeftTop;
					case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right:
						return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.RightTop;
					case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top:
						return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.TopRight;
					default:
						return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.TopRight;
				}
			}
		}

		public bool IsVisible
		{
			get { return false; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		internal string GetUnitLabel()
		{
			// The default branch covers the remaining built-in units and the custom case. For
			// example, TenThousands formats 10000 into the template.
			switch (this.DisplayUnit)
			{
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Billions:
					return LanvoDex.Actions.PdfNamedAction.b("Πbp", (int) (12));
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Hundreds:
					return LanvoDex.Actions.PdfNamedAction.b("йoZiy<x,N", (int) (12));
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Millions:
					return LanvoDex.Actions.PdfNamedAction.b("гx.&`", (int) (12));
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Thousands:
					return LanvoDex.Actions.PdfNamedAction.b("дp r", (int) (12));
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Trillions:
					return LanvoDex.Actions.PdfNamedAction.b("гs.pvOf`mf", (int) (12));
				default:
					return string.Format(LanvoDex.Actions.PdfNamedAction.b("иbv", (int) (12)), (object) this.FormatScaleFactor());
			}
		}

		private string FormatScaleFactor()
		{
			double scaleFactor = this.GetScaleFactor();
			// Factors between 1E-09 and 99999999999 inclusive go to atge. Zero, negative values
			// and larger values such as 1E12 go to atgf.
			if (scaleFactor >= 1E-09 && scaleFactor <= 99999999999.0)
			{
				return NumberFormatter3.atge(scaleFactor);
			}

			return NumberFormatter3.atgf(scaleFactor);
		}

		internal double GetScaleFactor()
		{
			if (!AngleMath.ajrg(ScaleValue, 1D))
			{
				return ScaleValue;
			}

			// Example: TenMillions returns 10000000 and Trillions returns 1000000000000.
			switch (this.DisplayUnit)
			{
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.HundredMillions:
					return 100000000;
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.HundredThousands:
					return 100000;
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.TenMillions:
					return 10000000;
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.TenThousands:
					return 10000;
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Thousands:
					return 1000;
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Hundreds:
					return 100;
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Billions:
					return 1000000000;
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Trillions:
					return 1000000000000;
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Millions:
					return 1000000;
				// Units not listed give 1, which leaves values unscaled.
				default: return 1;
			}
		}

		public AxisDisplayUnit()
		{
		}

		private ChartTitle _title;
		private ChartAxis _owner;

		private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit _builtInUnit;
		private double _customUnit = 1;
	}
