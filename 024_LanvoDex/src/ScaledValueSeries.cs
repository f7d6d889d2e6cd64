/*
 * A category label with empty text that is never horizontal. Its scale and enabled flag are fixed
 * at construction.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

    internal partial class ScaledValueSeries : CategoryLabel
    {
		/// <summary>
		/// This overload always creates an enabled series.
		/// </summary>
		public ScaledValueSeries(int index, float scaleValue)
			: this(index, scaleValue, enabledValue: true)
		{
		}

		/// <summary>
		/// The base receives DmlChartValueType.None alongside the index.
		/// </summary>
		public ScaledValueSeries(int index, float scaleValue, bool enabledValue)
			: base(index, DmlChartValueType.None)
		{
			scale = scaleValue;
			enabled = enabledValue;
		}

		internal override string GetLabel()
		{
			return "";
		}

		internal override float GetScale()
		{
			return scale;
		}

		internal override bool IsHorizontal()
		{
			return false;
		}

		internal override bool IsEnabled()
		{
			return enabled;
		}
    }
