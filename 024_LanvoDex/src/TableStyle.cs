/*
 * Holds a table style's font, band, cell, border and shading parts and an override type that
 * starts as NullValue. GetOverrides wraps the override type in a one-element sprṀ array.
 * BuildAttributes wraps the five parts in spr᷏ entries and also backs ElementBase.ᜁ. RenderTo
 * hands the font, band and cell parts to A_0.
 */
using System.Collections;
using System.ComponentModel;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class TableStyle : ElementBase
{
	/// <summary>
	/// Each member's Description gives its camel-case text form, and NullValue is the initial value
	/// of overrideType.
	/// </summary>
	internal enum WtStyleOverrideTypeValue
	{
		[Description("wholeTable")]
		WholeTable,
		[Description("firstRow")]
		FirstRow,
		[Description("lastRow")]
		LastRow,
		[Description("firstCol")]
		FirstCol,
		[Description("lastCol")]
		LastCol,
		[Description("band1Vert")]
		Band1Vert,
		[Description("band2Vert")]
		Band2Vert,
		[Description("band1Horz")]
		Band1Horz,
		[Description("band2Horz")]
		Band2Horz,
		[Description("neCell")]
		NeCell,
		[Description("nwCell")]
		NwCell,
		[Description("seCell")]
		SeCell,
		[Description("swCell")]
		SwCell,
		[Description("null value")]
		NullValue
	}

	private FontProperties fontProperties;

	private BandStyle bandStyle;

	private CellStyle2 cellStyle;

	private BorderSet borders;

	private TableCellProperties shading;

	private TableStyle.WtStyleOverrideTypeValue overrideType = TableStyle.WtStyleOverrideTypeValue.NullValue;

	/// <summary>Gets or sets the borders.</summary>
	public BorderSet Borders
	{
		get
		{
			return this.borders;
		}
		set
		{
			this.borders = value;
		}
	}

	/// <summary>Gets or sets the shading.</summary>
	public TableCellProperties Shading
	{
		get
		{
			return this.shading;
		}
		set
		{
			this.shading = value;
		}
	}

	/// <summary>Gets the WtStyleOverrideTagAttributes array.</summary>
	public sprṀ[] GetOverrides()
	{
		return new sprṀ[]
		{
			new sprṀ(PdfNamedAction.b("Ã8Ú", 12), this.overrideType)
		};
	}

	/// <summary>Gets the WtStyleOverrideTags array.</summary>
	public spr᷏[] BuildAttributes()
	{
		ArrayList arrayList = new ArrayList();
		// All five entries are added even when a field is null, so the result always has five
		// entries in the order font, band, cell, borders, shading.
		arrayList.Add(new spr᷏(PdfNamedAction.b("¿ü«", 3), this.fontProperties));
		arrayList.Add(new spr᷏(PdfNamedAction.b("¿ü«", 3), this.bandStyle));
		arrayList.Add(new spr᷏(PdfNamedAction.b("¿ü«", 3), this.cellStyle));
		arrayList.Add(new spr᷏(PdfNamedAction.b("¿ü«", 3), this.borders));
		arrayList.Add(new spr᷏(PdfNamedAction.b("¿ü«", 3), this.shading));
		// Passing typeof(spr᷏) makes ToArray build a typed array, which is what lets the cast
		// succeed.
		return (spr᷏[])arrayList.ToArray(typeof(spr᷏));
	}

	spr᷏[] ElementBase.ᜁ()
	{
		return this.BuildAttributes();
	}

	/// <summary>
	/// Each part is skipped when null, borders and shading are not used here, and cellStyle
	/// receives only A_0.
	/// </summary>
	internal void RenderTo(ContentNode A_0, sprṮ A_1)
	{
		if (this.fontProperties != null)
		{
			this.fontProperties.ᜀ(A_0, A_1);
		}
		if (this.bandStyle != null)
		{
			this.bandStyle.ᜀ(A_0, A_1);
		}
		if (this.cellStyle != null)
		{
			this.cellStyle.ᜀ(A_0);
		}
	}
}
