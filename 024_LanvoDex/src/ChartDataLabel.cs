/*
 * Holds an axis label for one data point, carrying only a float value and an enabled flag. It has
 * an empty caption, is never hidden, and passes DmlChartValueType.None to the base.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class ChartDataLabel : AxisLabel {
    private float value;
    private bool enabled;

    /// <summary>
    /// Leaving out the flag creates the label enabled.
    /// </summary>
    public ChartDataLabel(int index, float value) : this(index, value, true) {
    }

    public ChartDataLabel(int index, float value, bool enabled) : base(index, DmlChartValueType.None) {
        this.value = value;
        this.enabled = enabled;
    }

    internal override string Caption {
        get {
            return "";
        }
    }

    internal override float __n5feceb66ffc86f38d952786c {
        get {
            return value;
        }
    }

    internal override bool IsHidden {
        get {
            return false;
        }
    }

    internal override bool __nef2d127de37b942baad06145 {
        get {
            return enabled;
        }
    }
}
