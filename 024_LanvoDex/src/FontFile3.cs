/*
 * Holds one font's set of table objects, each read through its own getter and replaced through an
 * Assign overload. Most Assign overloads also append a PdfNamedAction, built with an empty name
 * and a per-table number, to pendingActions. The list therefore grows by one entry per such
 * replacement, in call order. Instances come only from Create or Clone.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class FontFile3
{
	private TableRecord2 tableRecord;

	private HeadTable headTable;

	private FontNameTable nameTable;

	private MaximumProfileTable maxProfileTable;

	private GlyfTable glyfTable;

	private LocaTable locaTable;

	private CMapTable charMapTable;

	private HheaTable hheaTable;

	private HMetricsTable hmetricsTable;

	private CmapTable cmapTable;

	private KernTable kernTable;

	private HeightValue heightValue;

	private FontRenderInfo renderInfo;

	private FontMetricsInfo metricsInfo;

	private FontNameInfo nameInfo;

	private Os2Table3 os2Table;

	private string fontName;

	/// <summary>
	/// Public, and shared by reference with any clone made from this object, so actions queued
	/// through either instance land in the same list.
	/// </summary>
	public ArrayList pendingActions = new ArrayList();

	/// <summary>
	/// Private, so callers obtain instances only through Create, which returns an object with every
	/// table null, or through Clone.
	/// </summary>
	private FontFile3()
	{
	}

	public static FontFile3 Create()
	{
		return new FontFile3();
	}

	/// <summary>
	/// Builds a copy that reuses the source's table objects by reference, except the glyph and
	/// location tables, which are wrapped in new GlyphDataTable and LocaTableCopy objects built
	/// from the source's current ones.
	/// </summary>
	public static FontFile3 Clone(FontFile3 source)
	{
		// The table record and font name are not carried over, so they stay null in the copy; the
		// fields are set directly rather than through Assign, so no actions are appended.
		return new FontFile3
		{
			headTable = source.headTable,
			nameTable = source.nameTable,
			maxProfileTable = source.maxProfileTable,
			glyfTable = new GlyphDataTable(source.Rect()),
			locaTable = new LocaTableCopy(source.Color()),
			charMapTable = source.charMapTable,
			hheaTable = source.hheaTable,
			hmetricsTable = source.hmetricsTable,
			cmapTable = source.cmapTable,
			kernTable = source.kernTable,
			heightValue = source.heightValue,
			renderInfo = source.renderInfo,
			metricsInfo = source.metricsInfo,
			nameInfo = source.nameInfo,
			os2Table = source.os2Table,
			pendingActions = source.pendingActions
		};
	}

	public TableRecord2 Appearance()
	{
		return tableRecord;
	}

	/// <summary>
	/// Unlike the table setters, replacing the table record queues no action.
	/// </summary>
	public void Assign(TableRecord2 value)
	{
		tableRecord = value;
	}

	public HeadTable Border()
	{
		return headTable;
	}

	/// <summary>
	/// Replaces the head table and queues one action; the number passed to PdfNamedAction.b differs
	/// between table kinds, though some kinds, such as the head, location and CMapTable tables,
	/// share one.
	/// </summary>
	public void Assign(HeadTable value)
	{
		headTable = value;
		pendingActions.Add(PdfNamedAction.b("", 4));
	}

	public FontNameTable Highlight()
	{
		return nameTable;
	}

	public void Assign(FontNameTable value)
	{
		nameTable = value;
		pendingActions.Add(PdfNamedAction.b("", 9));
	}

	public MaximumProfileTable Flags()
	{
		return maxProfileTable;
	}

	public void Assign(MaximumProfileTable value)
	{
		maxProfileTable = value;
		pendingActions.Add(PdfNamedAction.b("", 19));
	}

	public LocaTable Color()
	{
		return locaTable;
	}

	public void Assign(LocaTable value)
	{
		locaTable = value;
		pendingActions.Add(PdfNamedAction.b("", 4));
	}

	public GlyfTable Rect()
	{
		return glyfTable;
	}

	public void Assign(GlyfTable value)
	{
		glyfTable = value;
		pendingActions.Add(PdfNamedAction.b("", 17));
	}

	public CMapTable Contents()
	{
		return charMapTable;
	}

	public void Assign(CMapTable value)
	{
		charMapTable = value;
		pendingActions.Add(PdfNamedAction.b("", 4));
	}

	public HheaTable PageRef()
	{
		return hheaTable;
	}

	public void Assign(HheaTable value)
	{
		hheaTable = value;
		pendingActions.Add(PdfNamedAction.b("", 11));
	}

	public HMetricsTable Quadrant()
	{
		return hmetricsTable;
	}

	public void Assign(HMetricsTable value)
	{
		hmetricsTable = value;
		pendingActions.Add(PdfNamedAction.b("", 9));
	}

	public CmapTable Style()
	{
		return cmapTable;
	}

	public void Assign(CmapTable value)
	{
		cmapTable = value;
		pendingActions.Add(PdfNamedAction.b("", 11));
	}

	public KernTable Width()
	{
		return kernTable;
	}

	public void Assign(KernTable value)
	{
		kernTable = value;
		pendingActions.Add(PdfNamedAction.b("", 6));
	}

	public HeightValue Height()
	{
		return heightValue;
	}

	public void Assign(HeightValue value)
	{
		heightValue = value;
		pendingActions.Add(PdfNamedAction.b("", 6));
	}

	public FontRenderInfo Opacity()
	{
		return renderInfo;
	}

	public void Assign(FontRenderInfo value)
	{
		renderInfo = value;
		pendingActions.Add(PdfNamedAction.b("", 6));
	}

	public FontMetricsInfo Tint()
	{
		return metricsInfo;
	}

	public void Assign(FontMetricsInfo value)
	{
		metricsInfo = value;
		pendingActions.Add(PdfNamedAction.b("", 13));
	}

	public FontNameInfo Action()
	{
		return nameInfo;
	}

	public void Assign(FontNameInfo value)
	{
		nameInfo = value;
		pendingActions.Add(PdfNamedAction.b("", 8));
	}

	public Os2Table3 Link()
	{
		return os2Table;
	}

	public void Assign(Os2Table3 value)
	{
		os2Table = value;
		pendingActions.Add(PdfNamedAction.b("", 9));
	}

	public string Label()
	{
		return fontName;
	}

	/// <summary>
	/// Sets the font name without queuing an action.
	/// </summary>
	public void Assign(string value)
	{
		fontName = value;
	}
}
