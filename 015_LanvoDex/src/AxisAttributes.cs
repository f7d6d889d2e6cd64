/// <summary>
/// Keeps one chart axis's settings in a single table keyed by DmlChartAxisAttr values and returns
/// them on request. The constructor first seeds the table with a starting value for each key it
/// lists, and GetAttribute and SetAttribute then hand a key, and for writes a value, straight to
/// the table's ᜀ overloads. Every value is stored as a boxed object, so each caller must cast a
/// read to the type that key was seeded with: bool, int, double, one of the SimpleTypes enums, or
/// null for the object-valued keys.
/// </summary>
internal class AxisAttributes {
    /// <summary>
    /// Keys and values both go in as object. The stored type for each key is fixed only by what the
    /// constructor and later SetAttribute calls put in.
    /// </summary>
    private readonly spr⁔ attributes = new spr⁔();
    public AxisAttributes() {
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.Auto, (object)false);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.AxId, (object)0);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.AxPos, (object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.BaseTimeUnit, (object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Days);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.CrossAx, (object)0);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.CrossBetween, (object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween.Between);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.Crosses, (object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses.AutoZero);
        // The 0d literal boxes a double. Unboxing a boxed int as double throws
        // InvalidCastException, so a reader casting this entry to double depends on it being
        // seeded as a double.
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.CrossesAt, (object)0d);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.Delete, (object)false);
        // Null is stored here and for the other object-valued keys, so a reader of these keys must
        // handle null until a value is set.
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.DispUnits, (object)null);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.LblAlgn, (object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment.Left);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.LblOffset, (object)100);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.MajorGridlines, (object)null);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.MajorTickMark, (object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Cross);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.MinorGridlines, (object)null);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.MinorTickMark, (object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Cross);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.MajorTimeUnit, (object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Months);
        // NaN is the starting value for both MajorUnit and MinorUnit. NaN compares unequal to
        // every value, itself included, so code testing for it must use double.IsNaN rather than
        // ==.
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.MajorUnit, (object)double.NaN);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.MinorTimeUnit, (object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Months);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.MinorUnit, (object)double.NaN);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.NoMultiLvlLbl, (object)false);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.NumFmt, (object)null);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.Scaling, (object)null);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.SpPr, (object)null);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.TickLblPos, (object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.NextTo);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.TickLblSkip, (object)0);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.TickMarkSkip, (object)0);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.Title, (object)null);
        attributes.ᜀ((object)LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.TxPr, (object)null);
    }
    /// <summary>
    /// Returns the boxed value exactly as stored, with no conversion, so the caller supplies the
    /// cast.
    /// </summary>
    internal object GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr attribute) {
        return attributes.ᜀ((object)attribute);
    }
    /// <summary>
    /// No type check happens in this method, so a value of the wrong type shows up only when a
    /// later reader casts it.
    /// </summary>
    internal void SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr attribute, object value) {
        attributes.ᜀ((object)attribute, value);
    }
}
