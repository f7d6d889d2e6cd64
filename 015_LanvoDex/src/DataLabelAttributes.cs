/*
 * Holds data-label attribute values in an AttributeMap whose provider points at a parent
 * instance's map, so a lookup can fall back along a chain that ends at a shared defaults instance.
 * The static constructor fills that defaults instance. Each later instance built without a parent,
 * or with a null parent, chains to it.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class DataLabelAttributes
{
	/// <summary>
	/// Hands AttributeMap the owner's map as its fallback data. The owner may be null, and then
	/// Data returns null.
	/// </summary>
	private class AttributeSourceAdapter : IContextProvider
	{
		private readonly DataLabelAttributes owner;

		public AttributeSourceAdapter(DataLabelAttributes owner)
		{
			this.owner = owner;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public IDataBlock Data()
		{
			if (owner != null)
			{
				return owner.attributes;
			}
			return null;
		}
	}

	private readonly AttributeMap attributes = new AttributeMap();

	private static readonly DataLabelAttributes defaults;

	static DataLabelAttributes()
	{
		int key = 6;
		// When this runs, defaults is still null, so the constructor chain gives the defaults
		// instance an adapter with a null owner, and so no fallback.
		defaults = new DataLabelAttributes();
		defaults.SetAttribute(DmlChartDataLabelAttrs.Delete, false);
		defaults.SetAttribute(DmlChartDataLabelAttrs.DLblPos, DataLabelPosition.Default);
		defaults.SetAttribute(DmlChartDataLabelAttrs.Idx, 0);
		defaults.SetAttribute(DmlChartDataLabelAttrs.Layout, null);
		defaults.SetAttribute(DmlChartDataLabelAttrs.NumFmt, null);
		defaults.SetAttribute(DmlChartDataLabelAttrs.Separator, PdfNamedAction.Decode("", key));
		defaults.SetAttribute(DmlChartDataLabelAttrs.ShowBubbleSize, false);
		defaults.SetAttribute(DmlChartDataLabelAttrs.ShowCatName, false);
		defaults.SetAttribute(DmlChartDataLabelAttrs.ShowLegendKey, false);
		defaults.SetAttribute(DmlChartDataLabelAttrs.ShowPercent, false);
		defaults.SetAttribute(DmlChartDataLabelAttrs.ShowSerName, false);
		defaults.SetAttribute(DmlChartDataLabelAttrs.ShowVal, false);
		defaults.SetAttribute(DmlChartDataLabelAttrs.SpPr, null);
		defaults.SetAttribute(DmlChartDataLabelAttrs.Tx, null);
		defaults.SetAttribute(DmlChartDataLabelAttrs.TxPr, null);
	}

	internal DataLabelAttributes()
		: this(defaults)
	{
	}

	internal DataLabelAttributes(DataLabelAttributes parent)
	{
		AttributeMap map = attributes;
		DataLabelAttributes source;
		if (parent != null)
		{
			source = parent;
		}
		else
		{
			source = defaults;
		}
		map.SetProvider(new AttributeSourceAdapter(source));
	}

	internal void SetAttribute(DmlChartDataLabelAttrs attribute, object value)
	{
		attributes.Bind(attribute, value);
	}

	internal object GetAttribute(DmlChartDataLabelAttrs attribute)
	{
		return attributes.Resolve(attribute);
	}
}
