/// <summary>
/// Holds one series' fill settings: its owning ChartData, a color, a TextStyle, a FillMode3 state
/// that starts as Automatic, and a visibility flag. The state controls the getters. None makes
/// IsActive false and makes GetColor return Color.Empty, whatever color is stored. ApplyColor
/// overwrites the stored color only when the state is Automatic, or when the series is visible and
/// not None. Matches uses these getters to decide whether two series match.
/// </summary>
internal class DataSeries : CanvasView
	{
		private ChartData model;

		private System.Drawing.Color color;

		private TextStyle style;

		private FillMode3 state;

		private bool visible = true;

		internal DataSeries (ChartData chart)
		{
			this.state = FillMode3.Automatic;
			this.model = chart;
			color = System.Drawing.Color.Black;
			style = new TextStyle();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal ChartData GetModel()
		{
			return model;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public IPathFillOptions GetFillOptions()
		{
			return null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public System.Drawing.Color GetColor()
		{
			if (state == FillMode3.None)
			{
				return System.Drawing.Color.Empty;
			}

			return color;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void Color(System.Drawing.Color value)
		{
			color = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsActive()
		{
			if (state == FillMode3.None)
			{
				return false;
			}

			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal TextStyle Style()
		{
			return style;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public IDisplayState GetDisplayState()
		{
			return style;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public FillMode3 State()
		{
			return state;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetState(FillMode3 value)
		{
			state = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsVisible()
		{
			return visible;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetVisible(bool value)
		{
			visible = value;
		}
		
		internal void ApplyColor(System.Drawing.Color value)
		{
			// Automatic takes the color even when the series is hidden; a hidden series in any
			// other state, or any series in None, keeps its stored color.
			if (state == FillMode3.Automatic || (IsVisible() && State() != FillMode3.None))
			{
				Color(value);
			}
		}
		
		public bool Matches(DataSeries other)
		{
			if (IsActive() != other.IsActive())
			{
				return false;
			}

			// The first check leaves only pairs with equal activity, so two inactive series count
			// as matching without any further comparison.
			if (!this.IsActive() || !other.IsActive())
			{
				return true;
			}

			if (this.State() != other.State())
			{
				return false;
			}

			if (this.GetDisplayState().__nd4735e3a265e16eee03f5971() != other.GetDisplayState().__nd4735e3a265e16eee03f5971())
			{
				return false;
			}

			// GetColor would give Color.Empty for None, but both series are active by here, so the
			// stored colors are compared.
			System.Drawing.Color current = this.GetColor();
			if (!current.Equals(other.GetColor()))
			{
				return false;
			}

			return this.GetDisplayState().__n5feceb66ffc86f38d952786c() == other.GetDisplayState().__n5feceb66ffc86f38d952786c();
		}
	}
