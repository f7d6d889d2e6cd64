/*
 * Gives a data label's attributes typed read and write access: each property reads or writes one
 * DmlChartDataLabelAttrs key on a private DataLabelStyle and casts the stored object to its type.
 * Three properties create an empty object on first read, so callers can edit it in place.
 * ApplyLabelText uses the Show flags, Index, Separator and NumFormat to build the label's text
 * from a ChartSeries, but only when no Text has been set yet.
 */
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class DataLabelAccessor
{
	private readonly DataLabelStyle style;

	internal DataLabelAccessor(DataLabelStyle A_0)
	{
		// Attributes returns this new instance, not A_0, so all reads and writes here go through
		// it.
		this.style = new DataLabelStyle(A_0);
	}

	internal bool Delete
	{
		// Unlike the other properties, Delete reads through GetAttributeOrDefault.
		get { return (bool)this.style.GetAttributeOrDefault(DmlChartDataLabelAttrs.Delete); }
		set { this.style.SetAttribute(DmlChartDataLabelAttrs.Delete, value); }
	}

	internal DataLabelPosition Position
	{
		get { return (DataLabelPosition)this.style.GetAttribute(DmlChartDataLabelAttrs.DLblPos); }
		set { this.style.SetAttribute(DmlChartDataLabelAttrs.DLblPos, value); }
	}

	internal int Index
	{
		get { return (int)this.style.GetAttribute(DmlChartDataLabelAttrs.Idx); }
		set { this.style.SetAttribute(DmlChartDataLabelAttrs.Idx, value); }
	}

	internal AxisCollection Layout
	{
		get { return (AxisCollection)this.style.GetAttribute(DmlChartDataLabelAttrs.Layout); }
		set { this.style.SetAttribute(DmlChartDataLabelAttrs.Layout, value); }
	}

	internal NumberFormat2 NumFormat
	{
		get { return (NumberFormat2)this.style.GetAttribute(DmlChartDataLabelAttrs.NumFmt); }
		set { this.style.SetAttribute(DmlChartDataLabelAttrs.NumFmt, value); }
	}

	internal string Separator
	{
		get { return (string)this.style.GetAttribute(DmlChartDataLabelAttrs.Separator); }
		set { this.style.SetAttribute(DmlChartDataLabelAttrs.Separator, value); }
	}

	internal bool ShowBubbleSize
	{
		get { return (bool)this.style.GetAttribute(DmlChartDataLabelAttrs.ShowBubbleSize); }
		set { this.style.SetAttribute(DmlChartDataLabelAttrs.ShowBubbleSize, value); }
	}

	internal bool ShowCatName
	{
		get { return (bool)this.style.GetAttribute(DmlChartDataLabelAttrs.ShowCatName); }
		set { this.style.SetAttribute(DmlChartDataLabelAttrs.ShowCatName, value); }
	}

	internal bool ShowLegendKey
	{
		get { return (bool)this.style.GetAttribute(DmlChartDataLabelAttrs.ShowLegendKey); }
		set { this.style.SetAttribute(DmlChartDataLabelAttrs.ShowLegendKey, value); }
	}

	internal bool ShowPercent
	{
		get { return (bool)this.style.GetAttribute(DmlChartDataLabelAttrs.ShowPercent); }
		set { this.style.SetAttribute(DmlChartDataLabelAttrs.ShowPercent, value); }
	}

	internal bool ShowSerName
	{
		get { return (bool)this.style.GetAttribute(DmlChartDataLabelAttrs.ShowSerName); }
		set { this.style.SetAttribute(DmlChartDataLabelAttrs.ShowSerName, value); }
	}

	internal bool ShowVal
	{
		get { return (bool)this.style.GetAttribute(DmlChartDataLabelAttrs.ShowVal); }
		set { this.style.SetAttribute(DmlChartDataLabelAttrs.ShowVal, value); }
	}

	internal bool ShowLeaderLines
	{
		get { return (bool)this.style.GetAttribute(DmlChartDataLabelAttrs.ShowLeaderLines); }
		set { this.style.SetAttribute(DmlChartDataLabelAttrs.ShowLeaderLines, value); }
	}

	internal AxisGroup ShapeProperties
	{
		get
		{
			// The empty AxisGroup is stored on first read, so every later read returns the same
			// object and edits to it stay in the style.
			if (this.style.GetAttribute(DmlChartDataLabelAttrs.SpPr) == null)
			{
				this.style.SetAttribute(DmlChartDataLabelAttrs.SpPr, new AxisGroup());
			}
			return (AxisGroup)this.style.GetAttribute(DmlChartDataLabelAttrs.SpPr);
		}
	}

	internal Layout2 Text
	{
		get { return (Layout2)this.style.GetAttribute(DmlChartDataLabelAttrs.Tx); }
		set { this.style.SetAttribute(DmlChartDataLabelAttrs.Tx, value); }
	}

	internal ChartOptions TextProperties
	{
		get
		{
			// Same pattern as ShapeProperties: an empty ChartOptions is stored once and then
			// reused.
			if (this.style.GetAttribute(DmlChartDataLabelAttrs.TxPr) == null)
			{
				this.style.SetAttribute(DmlChartDataLabelAttrs.TxPr, new ChartOptions());
			}
			return (ChartOptions)this.style.GetAttribute(DmlChartDataLabelAttrs.TxPr);
		}
	}

	public AxisGroup LeaderLines
	{
		get
		{
			if (this.style.GetAttribute(DmlChartDataLabelAttrs.LeaderLines) == null)
			{
				this.style.SetAttribute(DmlChartDataLabelAttrs.LeaderLines, new AxisGroup());
			}
			return (AxisGroup)this.style.GetAttribute(DmlChartDataLabelAttrs.LeaderLines);
		}
	}

	internal DataLabelStyle Attributes
	{
		get { return this.style; }
	}

	private string NumberFormatCode
	{
		get
		{
			// A missing number format gives an empty code instead of a null dereference.
			if (this.NumFormat == null)
			{
				return "";
			}
			return this.NumFormat.ᜁ();
		}
	}

	internal void ApplyLabelText(ChartSeries A_0)
	{
		// An existing Text is never replaced, so once a text is stored, later calls do nothing.
		if (this.Text == null)
		{
			this.Text = ChartGeometry.ᜃ(this.BuildLabelText(A_0));
		}
	}

	/// <summary>
	/// Parts are appended in a fixed order: series name, category, value, bubble size, then
	/// percent. Each part after the first is preceded by the separator. Category, value and bubble
	/// size are looked up with this label's Index. For example, with only ShowSerName and ShowVal
	/// on and Separator ",", the result looks like "Sales, 12".
	/// </summary>
	private string BuildLabelText(ChartSeries A_0)
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (this.ShowSerName)
		{
			this.AppendSeparator(stringBuilder);
			stringBuilder.Append(A_0.ᜇ());
		}
		if (this.ShowCatName)
		{
			this.AppendSeparator(stringBuilder);
			stringBuilder.Append(A_0.ᜏ().ᜀ(this.Index).ᜁ());
		}
		if (this.ShowVal)
		{
			this.AppendSeparator(stringBuilder);
			stringBuilder.Append(this.FormatValue(A_0.ᜐ().ᜀ(this.Index)));
		}
		if (this.ShowBubbleSize)
		{
			this.AppendSeparator(stringBuilder);
			stringBuilder.Append(this.FormatValue(A_0.ᜁ().ᜀ(this.Index)));
		}
		if (this.ShowPercent)
		{
			this.AppendSeparator(stringBuilder);
			float total = A_0.ᜐ().ᜂ();
			// The point's value is divided by a total taken from the same value collection.
			float num = GetValue(A_0.ᜐ().ᜀ(this.Index)) / total;
			stringBuilder.AppendFormat("0.00%", num);
		}
		return stringBuilder.ToString();
	}

	private string FormatValue(DataPoint2 A_0)
	{
		string text = this.NumberFormatCode;
		// With ShowPercent on, the format code is dropped when ChartGeometry.ᜄ accepts it.
		if (this.ShowPercent && ChartGeometry.ᜄ(text))
		{
			text = null;
		}
		// If sprḬ.ᜋ accepts the code, the float is formatted with it. Otherwise the point's own
		// text is used.
		if (sprḬ.ᜋ(text))
		{
			return GetValue(A_0).ToString(text);
		}
		return GetText(A_0);
	}

	private static string GetText(DataPoint2 A_0)
	{
		// A missing point becomes an empty string, so a label for an absent index does not throw
		// here.
		if (A_0 == null)
		{
			return "";
		}
		return A_0.ᜁ();
	}

	private static float GetValue(DataPoint2 A_0)
	{
		// A missing point counts as 0.
		if (A_0 == null)
		{
			return 0f;
		}
		return A_0.ᜀ();
	}

	private void AppendSeparator(StringBuilder A_0)
	{
		// The length check keeps the first part free of a leading separator. StringBuilder.Append
		// ignores a null string, so a null Separator leaves only the space.
		if (A_0.Length != 0)
		{
			A_0.Append(this.Separator);
			A_0.Append(' ');
		}
	}
}
