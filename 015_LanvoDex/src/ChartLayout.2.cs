/*
 * Holds one chart element's layout settings as plain mutable state: four numbers plus four mode
 * values and one target, read and written only through matching properties.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartLayout
{
	/// <summary>
	/// Each setter here and below stores the value exactly as given, with no range or NaN check, so
	/// callers must supply usable numbers.
	/// </summary>
	public double Scale
	{
		get
		{
			return scale;
		}
		set
		{
			scale = value;
		}
	}

	public LayoutMode PrimaryMode
	{
		get
		{
			return primaryMode;
		}
		set
		{
			primaryMode = value;
		}
	}

	public LayoutTarget Target
	{
		get
		{
			return target;
		}
		set
		{
			target = value;
		}
	}

	public double Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	public LayoutMode InnerMode
	{
		get
		{
			return innerMode;
		}
		set
		{
			innerMode = value;
		}
	}

	public double Margin
	{
		get
		{
			return margin;
		}
		set
		{
			margin = value;
		}
	}

	public LayoutMode SecondaryMode
	{
		get
		{
			return secondaryMode;
		}
		set
		{
			secondaryMode = value;
		}
	}

	public double Spacing
	{
		get
		{
			return spacing;
		}
		set
		{
			spacing = value;
		}
	}

	public LayoutMode TertiaryMode
	{
		get
		{
			return tertiaryMode;
		}
		set
		{
			tertiaryMode = value;
		}
	}

	/// <summary>
	/// Numeric fields that are never set stay at 0.
	/// </summary>
	private double scale;

	private double offset;

	private double margin;

	private double spacing;

	/// <summary>
	/// All four mode fields start as Factor and the target as Outer, so a fresh instance reports
	/// these values until a caller changes them.
	/// </summary>
	private LayoutMode primaryMode = LayoutMode.Factor;

	private LayoutTarget target = LayoutTarget.Outer;

	private LayoutMode secondaryMode = LayoutMode.Factor;

	private LayoutMode tertiaryMode = LayoutMode.Factor;

	private LayoutMode innerMode = LayoutMode.Factor;
}
