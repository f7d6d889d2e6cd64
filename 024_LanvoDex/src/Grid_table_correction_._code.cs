/*
 * Describes an axis segment with a fixed scale factor and an enabled flag set at construction. It
 * reports an empty series name, no source link and DmlChartValueType.None. The two-argument
 * constructor sets enabled to true.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

	internal class ScaledValueDescriptor : AxisSegment
	{
		public ScaledValueDescriptor(int index, float value) : this(index, value, true)
		{
		}

		public ScaledValueDescriptor(int index, float value, bool enabled) : base(index, DmlChartValueType.None)
		{
			scaleFactor = value;
			this.enabled = enabled;
		}

		internal override string GetSeriesName()
		{
			return "";
		}

		internal override float GetScaleFactor()
		{
			return scaleFactor;
		}

		internal override bool IsSourceLinked()
		{
			return false;
		}

		internal override bool IsEnabled()
		{
			return enabled;
		}

		private float scaleFactor;

		private bool enabled;
	}
