/*
 * Keeps a table of axis attributes keyed by DmlChartAxisAttr, filled with starting values when the
 * object is built, and lets callers read or overwrite any entry by key. Reads and writes go
 * straight to one AttributeMap, so a value set through SetAxisAttribute replaces the default for
 * later reads of that key.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class AxisDefaults
{
	/// <summary>
	/// Owned by this instance alone; every key read through GetAxisAttribute has an entry here from
	/// the constructor onward.
	/// </summary>
	private readonly AttributeMap attributes = new AttributeMap();

	public AxisDefaults()
	{
		attributes.Set(DmlChartAxisAttr.Auto, false);
		attributes.Set(DmlChartAxisAttr.AxId, 0);
		attributes.Set(DmlChartAxisAttr.AxPos, AxisPosition.Bottom);
		attributes.Set(DmlChartAxisAttr.BaseTimeUnit, TimeUnit.Days);
		attributes.Set(DmlChartAxisAttr.CrossAx, 0);
		attributes.Set(DmlChartAxisAttr.CrossBetween, CrossBetween.Between);
		attributes.Set(DmlChartAxisAttr.Crosses, Crosses.AutoZero);
		attributes.Set(DmlChartAxisAttr.CrossesAt, 0.0);
		attributes.Set(DmlChartAxisAttr.Delete, false);
		attributes.Set(DmlChartAxisAttr.DispUnits, null);
		attributes.Set(DmlChartAxisAttr.LblAlgn, LabelAlignment.Left);
		attributes.Set(DmlChartAxisAttr.LblOffset, 100);
		attributes.Set(DmlChartAxisAttr.MajorGridlines, null);
		attributes.Set(DmlChartAxisAttr.MajorTickMark, TickMark.Cross);
		attributes.Set(DmlChartAxisAttr.MinorGridlines, null);
		attributes.Set(DmlChartAxisAttr.MinorTickMark, TickMark.Cross);
		attributes.Set(DmlChartAxisAttr.MajorTimeUnit, TimeUnit.Months);
		// The major and minor units start as NaN rather than a number, while optional parts such
		// as gridlines, titles, number formats and scaling start as null.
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
	/// Returns the boxed value stored under the key, so callers cast it to the type set for that
	/// attribute, for example AxisPosition for AxPos or double for CrossesAt.
	/// </summary>
	internal object GetAxisAttribute(DmlChartAxisAttr attribute)
	{
		return attributes.Get(attribute);
	}

	internal void SetAxisAttribute(DmlChartAxisAttr attribute, object value)
	{
		attributes.Set(attribute, value);
	}
}
