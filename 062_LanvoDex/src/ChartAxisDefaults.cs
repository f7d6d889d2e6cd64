/*
 * Keeps a fallback value for each chart axis attribute in one private OwnerMap, seeded in the
 * constructor and read or replaced by DmlChartAxisAttr key. GetAttribute returns whatever the map
 * holds, and SetAttribute overwrites it, so changes stay local to this instance.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartAxisDefaults
{
	private readonly OwnerMap attributes = new OwnerMap();

	/// <summary>
	/// Every key listed here gets an entry, so GetAttribute for any of them returns a seeded value;
	/// parts such as gridlines, titles, number formats and shape properties start as null.
	/// </summary>
	public ChartAxisDefaults()
	{
		attributes.SetValue(DmlChartAxisAttr.Auto, false);
		attributes.SetValue(DmlChartAxisAttr.AxId, 0);
		attributes.SetValue(DmlChartAxisAttr.AxPos, AxisPosition.Bottom);
		attributes.SetValue(DmlChartAxisAttr.BaseTimeUnit, TimeUnit.Days);
		attributes.SetValue(DmlChartAxisAttr.CrossAx, 0);
		attributes.SetValue(DmlChartAxisAttr.CrossBetween, CrossBetween.Between);
		attributes.SetValue(DmlChartAxisAttr.Crosses, Crosses.AutoZero);
		attributes.SetValue(DmlChartAxisAttr.CrossesAt, 0.0);
		attributes.SetValue(DmlChartAxisAttr.Delete, false);
		attributes.SetValue(DmlChartAxisAttr.DispUnits, null);
		attributes.SetValue(DmlChartAxisAttr.LblAlgn, LabelAlignment.Left);
		attributes.SetValue(DmlChartAxisAttr.LblOffset, 100);
		attributes.SetValue(DmlChartAxisAttr.MajorGridlines, null);
		attributes.SetValue(DmlChartAxisAttr.MajorTickMark, TickMark.Cross);
		attributes.SetValue(DmlChartAxisAttr.MinorGridlines, null);
		attributes.SetValue(DmlChartAxisAttr.MinorTickMark, TickMark.Cross);
		attributes.SetValue(DmlChartAxisAttr.MajorTimeUnit, TimeUnit.Months);
		// NaN sets the major and minor units apart from any real step size; a check for it must
		// use double.IsNaN, since NaN never compares equal to itself.
		attributes.SetValue(DmlChartAxisAttr.MajorUnit, double.NaN);
		attributes.SetValue(DmlChartAxisAttr.MinorTimeUnit, TimeUnit.Months);
		attributes.SetValue(DmlChartAxisAttr.MinorUnit, double.NaN);
		attributes.SetValue(DmlChartAxisAttr.NoMultiLvlLbl, false);
		attributes.SetValue(DmlChartAxisAttr.NumFmt, null);
		attributes.SetValue(DmlChartAxisAttr.Scaling, null);
		attributes.SetValue(DmlChartAxisAttr.SpPr, null);
		attributes.SetValue(DmlChartAxisAttr.TickLblPos, TickLabelPosition.NextTo);
		attributes.SetValue(DmlChartAxisAttr.TickLblSkip, 0);
		attributes.SetValue(DmlChartAxisAttr.TickMarkSkip, 0);
		attributes.SetValue(DmlChartAxisAttr.Title, null);
		attributes.SetValue(DmlChartAxisAttr.TxPr, null);
	}

	internal object GetAttribute(DmlChartAxisAttr attribute)
	{
		return attributes.GetValue(attribute);
	}

	/// <summary>
	/// Replaces the seeded entry with no type check at this level, so the value must match the type
	/// that readers of that key cast it to.
	/// </summary>
	internal void SetAttribute(DmlChartAxisAttr attribute, object value)
	{
		attributes.SetValue(attribute, value);
	}
}
