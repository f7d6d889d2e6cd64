// Written from its callers (the docx load DocxReader): DocxReader.CopyTableFormatToRow, the table
// format a new row starts from (DocxReader.ReadTable w:tr and the sdt row reader; its body as the twins TextBoxParser.11
// ApplyTableBorders and spr_.22 CopyTableFormatToRow, both out, have it); RowFormat.Scaling, the table width scale in
// percent the twins copy onto the row beside the format's values; Border.IsRead, set while a reader reads the border
// (DocxReader.ReadCharacterRevision ReadBorder; 055 RowFormatSprmCodec keeps and restores it); Style.BuiltinStyles, the built-in style
// names by their lower-case form, which the style readers (DocxReader.ApplyBaseStyles and its renderings) give a built-in style
// read under a differently cased name.
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxReader
{
	/// <summary>
	/// Gives the row the table's format (with its scale and layout) and, when the table names a style, marks the row
	/// borders the table sets to no line as given "none".
	/// </summary>
	private void CopyTableFormatToRow(TableRow row, Table table)
	{
		if (table.TableFormat.IsDefault)
		{
			return;
		}
		table.TableFormat.CopyPropertiesTo(row.RowFormat);
		row.RowFormat.Scaling = table.TableFormat.Scaling;
		row.RowFormat.LayoutType = table.TableFormat.LayoutType;
		if (string.IsNullOrEmpty((string)table.TableFormat.GetAttr(4006)))
		{
			return;
		}
		Borders tableBorders = table.TableFormat.Borders;
		Borders rowBorders = row.RowFormat.Borders;
		if (tableBorders.Bottom.HasValue(2) && tableBorders.Bottom.BorderType == BorderStyle.None)
		{
			rowBorders.Bottom.HasNoneStyle = true;
		}
		if (tableBorders.Left.HasValue(2) && tableBorders.Left.BorderType == BorderStyle.None)
		{
			rowBorders.Left.HasNoneStyle = true;
		}
		if (tableBorders.Right.HasValue(2) && tableBorders.Right.BorderType == BorderStyle.None)
		{
			rowBorders.Right.HasNoneStyle = true;
		}
		if (tableBorders.Top.HasValue(2) && tableBorders.Top.BorderType == BorderStyle.None)
		{
			rowBorders.Top.HasNoneStyle = true;
		}
		if (tableBorders.Horizontal.HasValue(2) && tableBorders.Horizontal.BorderType == BorderStyle.None)
		{
			rowBorders.Horizontal.HasNoneStyle = true;
		}
		if (tableBorders.Vertical.HasValue(2) && tableBorders.Vertical.BorderType == BorderStyle.None)
		{
			rowBorders.Vertical.HasNoneStyle = true;
		}
	}
}

namespace WelriTec.Formatting
{
	public partial class RowFormat
	{
		/// <summary>
		/// The scale of the table's width in percent (100: not scaled); the cell readers multiply the grid width by it.
		/// </summary>
		internal float Scaling { get; set; } = 100f;
	}

	public partial class Border
	{
		/// <summary>
		/// True while a reader is reading the border's values.
		/// </summary>
		internal bool IsRead { get; set; }
	}
}

namespace WelriTec.Documents
{
	public abstract partial class Style
	{
		private static Dictionary<string, string> s_builtinStyles;

		/// <summary>
		/// The built-in style names, keyed by their lower-case form.
		/// </summary>
		internal Dictionary<string, string> BuiltinStyles
		{
			get
			{
				if (s_builtinStyles == null)
				{
					Dictionary<string, string> names = new Dictionary<string, string>();
					foreach (StyleIdentifier identifier in Enum.GetValues(typeof(StyleIdentifier)))
					{
						string name = EmptyMarker.StyleIdentifierNameWithDefault(identifier, null);
						if (!string.IsNullOrEmpty(name))
						{
							names[name.ToLower()] = name;
						}
					}
					s_builtinStyles = names;
				}
				return s_builtinStyles;
			}
		}
	}
}
