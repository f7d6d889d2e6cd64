/// <summary>
/// Exposes the bubble-chart settings of a chart group as typed properties over the group's
/// attribute store, and resolves the group's two axes. Each property reads or writes one
/// DmlChartAttrs key through GetAttributes() and casts the stored value back to bool, int or
/// SizeRepresents, so the stored value must already be of that type. Axes are found indirectly: the
/// AxIdX or AxIdY attribute holds an int id, which GetAxes().GetAxis turns into a ChartAxis. The
/// IChartAxisPair members map Leading to the X axis and Trailing to the Y axis.
/// </summary>
internal class BubbleChartGroup : ChartGroup, IChartAxisPair {

    /// <summary>
    /// Returns the fixed BubbleChart tag whatever the group's attributes hold.
    /// </summary>
    internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType GetChartType() {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.BubbleChart;
    }

    internal bool Bubble3D {
        get {
            return (bool)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Bubble3D);
        }
        set {
            GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Bubble3D, value);
        }
    }

    /// <summary>
    /// The setter stores any int unchanged, with no range check here.
    /// </summary>
    internal int BubbleScale {
        get {
            return (int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.BubbleScale);
        }
        set {
            GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.BubbleScale, value);
        }
    }

    internal bool ShowNegBubbles {
        get {
            return (bool)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.ShowNegBubbles);
        }
        set {
            GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.ShowNegBubbles, value);
        }
    }

    /// <summary>
    /// The property name differs from its attribute key, which is SizeRepresents.
    /// </summary>
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SizeRepresents BubbleSizeBasis {
        get {
            return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SizeRepresents)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SizeRepresents);
        }
        set {
            GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SizeRepresents, value);
        }
    }

    /// <summary>
    /// The axis is looked up on every get, so changing the AxIdX attribute changes which axis is
    /// returned.
    /// </summary>
    public ChartAxis XAxis {
        get {
            return GetAxes().GetAxis((int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdX));
        }
    }

    /// <summary>
    /// This is an explicit interface implementation, so it can be called only through an
    /// IChartAxisPair reference.
    /// </summary>
    ChartAxis IChartAxisPair.Leading() {
        return this.XAxis;
    }

    public ChartAxis YAxis {
        get {
            return GetAxes().GetAxis((int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdY));
        }
    }

    /// <summary>
    /// Trailing pairs with Leading, so callers using the interface get the Y axis second.
    /// </summary>
    ChartAxis IChartAxisPair.Trailing() {
        return this.YAxis;
    }
}
