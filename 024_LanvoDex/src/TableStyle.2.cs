/*
 * Models one table style override: a type chosen from the nested enum plus optional paragraph,
 * run, border, row and cell formatting parts. GetAttributes exposes the type, GetStyleLinks
 * exposes all five parts as named entries, and ApplyStyles writes the paragraph, run and border
 * parts to a property writer.
 */
using System.Linq;
using System.Timers;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using System.Windows;

using LanvoDex;

using System.Security.Permissions;
using System.ComponentModel.Design;
using System.ComponentModel;
using LanvoDex.Widget;
using System.Collections;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using LanvoDex.Graphics;
using Microsoft.Win32;
using LanvoDex.Actions;

internal class TableStyle : PropertyBase2
{
	internal enum WtStyleOverrideTypeValue
	{
		/// <summary>
		/// Each Description string holds the name written for that override type. The last member's
		/// description is the text "null value".
		/// </summary>
		[Description("wholeTable")]
		WholeTable = 0,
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

	/// <summary>
	/// Defaults to NullValue, so GetAttributes reports that member until another value is assigned.
	/// </summary>
	private WtStyleOverrideTypeValue overrideType = WtStyleOverrideTypeValue.NullValue;

	private ParagraphProperties paragraphProperties = null;

	private RunFormatter runFormatter = null;

	private BorderStyle3 borderStyle = null;

	private TableRowFormat rowFormat = null;

	private TableCellConverter cellConverter = null;

	/// <summary>
	/// Despite its name, this returns the row format part.
	/// </summary>
	public TableRowFormat GetBorderOptions()
	{
		return rowFormat;
	}

	public void SetBorderOptions(TableRowFormat value)
	{
		rowFormat = value;
	}

	/// <summary>
	/// Despite its name, this returns the cell converter part.
	/// </summary>
	public TableCellConverter GetShadingOptions()
	{
		return cellConverter;
	}

	public void SetShadingOptions(TableCellConverter value)
	{
		cellConverter = value;
	}

	public ActionInfo[] GetAttributes()
	{
		return new ActionInfo[1]
		{
			new ActionInfo("ItemType", overrideType)
		};
	}

	/// <summary>
	/// Adds one entry per part, all under the same name, in the fixed order paragraph, run, border,
	/// row, cell. Null parts still get an entry, so the array always has five elements.
	/// </summary>
	public ActionEntry[] GetStyleLinks()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new ActionEntry("ItemContents", paragraphProperties));
		arrayList.Add(new ActionEntry("ItemContents", runFormatter));
		arrayList.Add(new ActionEntry("ItemContents", borderStyle));
		arrayList.Add(new ActionEntry("ItemContents", rowFormat));
		arrayList.Add(new ActionEntry("ItemContents", cellConverter));
		return (ActionEntry[])arrayList.ToArray(typeof(ActionEntry));
	}

	/// <summary>
	/// Writes only the non-null parts, in the order paragraph, run, border. The row and cell parts
	/// are not written here.
	/// </summary>
	internal void ApplyStyles(PropertyWriter writer, DocumentContext2 context)
	{
		if (paragraphProperties != null)
		{
			paragraphProperties.WriteActions(writer, context);
		}
		if (runFormatter != null)
		{
			runFormatter.WriteRunActions(writer, context);
		}
		if (borderStyle != null)
		{
			borderStyle.Write(writer);
		}
	}
}
