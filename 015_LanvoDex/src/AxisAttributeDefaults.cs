/// <summary>
/// Holds one table of default values for chart axis attributes, keyed by DmlChartAxisAttr and kept
/// in a private ObjectResolver. The constructor seeds the table. SetAxisAttribute stores a value
/// under a key, and GetAxisAttribute reads a value back through Resolve, so all three members share
/// that one resolver. Values travel as object, so each caller has to pick the cast that matches the
/// stored type.
/// </summary>
internal class AxisAttributeDefaults
{
	/// <summary>
	/// Values are boxed objects, so each entry keeps the runtime type it was stored with: bool,
	/// int, double, an enum value or null.
	/// </summary>
	private readonly ObjectResolver attributeValues = new ObjectResolver();

	public AxisAttributeDefaults()
	{
		// Each of the 29 keys below gets a seeded entry, so GetAxisAttribute can be asked for any
		// of them before any SetAxisAttribute call.
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.Auto, false);
		// AxId is boxed as the int 0, while CrossesAt below is boxed as the double 0.0. A reader
		// must unbox with the matching type, since casting a boxed int with (double) throws
		// InvalidCastException.
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.AxId, 0);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.AxPos, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.BaseTimeUnit, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Days);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.CrossAx, 0);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.CrossBetween, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween.Between);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.Crosses, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses.AutoZero);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.CrossesAt, 0.0);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.Delete, false);
		// DispUnits and the other sub-element keys (the gridlines, NumFmt, Scaling, SpPr, Title
		// and TxPr) default to null, so a reader has to handle a null result.
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.DispUnits, null);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.LblAlgn, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment.Left);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.LblOffset, 100);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.MajorGridlines, null);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.MajorTickMark, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Cross);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.MinorGridlines, null);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.MinorTickMark, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Cross);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.MajorTimeUnit, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Months);
		// NaN is unequal to every value, itself included, so MajorUnit and MinorUnit must be
		// tested with double.IsNaN rather than ==.
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.MajorUnit, double.NaN);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.MinorTimeUnit, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Months);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.MinorUnit, double.NaN);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.NoMultiLvlLbl, false);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.NumFmt, null);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.Scaling, null);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.SpPr, null);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.TickLblPos, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.NextTo);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.TickLblSkip, 0);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.TickMarkSkip, 0);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.Title, null);
		attributeValues.Store(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr.TxPr, null);
	}

	/// <summary>
	/// Returns whatever Resolve yields for the key, typed as object, and performs no conversion.
	/// </summary>
	internal object GetAxisAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr attribute)
	{
		return attributeValues.Resolve(attribute);
	}

	/// <summary>
	/// Uses the same Store call as the constructor and does not check value against the type seeded
	/// for the key. Storing a double for AxId, for example, changes the cast every reader needs.
	/// </summary>
	internal void SetAxisAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisAttr attribute, object value)
	{
		attributeValues.Store(attribute, value);
	}
}
