/*
 * Holds the settings of one chart axis in an AttributeBag keyed by DmlChartAxisAttr. The
 * constructor seeds a default for each listed key, and GetAttribute and SetAttribute pass straight
 * through to the bag. Values go in and out as object, so callers must cast a value back to the
 * type stored for that key.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class AxisAttributeStore
{
    private readonly AttributeBag attributes = new AttributeBag();

    public AxisAttributeStore()
    {
        attributes.Set(DmlChartAxisAttr.Auto, false);
        attributes.Set(DmlChartAxisAttr.AxId, 0);
        attributes.Set(DmlChartAxisAttr.AxPos, AxisPosition.Bottom);
        attributes.Set(DmlChartAxisAttr.BaseTimeUnit, TimeUnit.Days);
        attributes.Set(DmlChartAxisAttr.CrossAx, 0);
        attributes.Set(DmlChartAxisAttr.CrossBetween, CrossBetween.Between);
        attributes.Set(DmlChartAxisAttr.Crosses, Crosses.AutoZero);
        // CrossesAt is stored as a double (0d), not an int, so a read must unbox it with (double).
        attributes.Set(DmlChartAxisAttr.CrossesAt, 0d);
        attributes.Set(DmlChartAxisAttr.Delete, false);
        // DispUnits, the gridlines, NumFmt, Scaling, SpPr, Title and TxPr all start as null rather
        // than as an empty object.
        attributes.Set(DmlChartAxisAttr.DispUnits, null);
        attributes.Set(DmlChartAxisAttr.LblAlgn, LabelAlignment.Left);
        attributes.Set(DmlChartAxisAttr.LblOffset, 100);
        attributes.Set(DmlChartAxisAttr.MajorGridlines, null);
        attributes.Set(DmlChartAxisAttr.MajorTickMark, TickMark.Cross);
        attributes.Set(DmlChartAxisAttr.MinorGridlines, null);
        attributes.Set(DmlChartAxisAttr.MinorTickMark, TickMark.Cross);
        attributes.Set(DmlChartAxisAttr.MajorTimeUnit, TimeUnit.Months);
        // The major and minor units start as NaN, and NaN never equals itself, so a reader has to
        // test these with double.IsNaN, not with ==.
        attributes.Set(DmlChartAxisAttr.MajorUnit, double.NaN);
        attributes.Set(DmlChartAxisAttr.MinorTimeUnit, TimeUnit.Months);
        attributes.Set(DmlChartAxisAttr.MinorUnit, double.NaN);
        attributes.Set(DmlChartAxisAttr.NoMultiLvlLbl, false);
        attributes.Set(DmlChartAxisAttr.NumFmt, null);
        attributes.Set(DmlChartAxisAttr.Scaling, null);
        attributes.Set(DmlChartAxisAttr.SpPr, null);
        attributes.Set(DmlChartAxisAttr.TickLblPos, TickLabelPosition.NextTo);
        attributes.Set(DmlChartAxisAttr.TickLblSkip, 0);
        attributes.Set(DmlChartAxisAttr.TickMarkSkip, 0);
        attributes.Set(DmlChartAxisAttr.Title, null);
        attributes.Set(DmlChartAxisAttr.TxPr, null);
    }

    /// <summary>
    /// The value comes back boxed. Unbox a value type with the exact type stored, for example AxId
    /// with (int), since unboxing it as (long) throws.
    /// </summary>
    internal object GetAttribute(DmlChartAxisAttr attributeName)
    {
        return attributes.Get(attributeName);
    }

    internal void SetAttribute(DmlChartAxisAttr attributeName, object attributeValue)
    {
        attributes.Set(attributeName, attributeValue);
    }
}
