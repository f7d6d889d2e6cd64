/*
 * Reads workbook XML into the in-memory spreadsheet model. ReadCellFormat resolves a cell format
 * element's font, fill and border indexes against lists built earlier and applies them to an
 * ExtendedFormat2; ApplyBorders and IsBorderChanged decide which edges get copied. ReadRelation
 * turns one relationship element into a NamedFlag stored under its id. ReadWorkbookContent walks
 * the sheet list and hands each child element to ReadSheetEntry, which looks up that sheet's
 * relation, creates a worksheet or chart and removes the relation. The relations collection must
 * already hold every sheet's id, or ReadSheetEntry throws.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
	private void ReadCellFormat(XmlReader reader, ExtendedFormat2 format, List<int> formatIndexes, List<XlsFill> fills, List<XlsBordersCollection> borders)
	{
		int index;
		XlsFill xlsFill;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("槙儎", 15));
		}
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("槲健", 15));
		}
		if (formatIndexes == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("槲健", 15));
		}
		if (fills == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("槲健", 15));
		}
		if (borders == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("槲健", 15));
		}
		// Font and border values go into this record or the format; the fill goes through
		// ApplyFill. Any attribute that is absent leaves its current value unchanged.
		ExtendedFormatRecord record = format.GetFormatRecord();
		if (reader.MoveToAttribute(RecordTableEnumerator.b("槾偀偺僩偩僽偺", 15)))
		{
			// XmlConvert.ToInt32 throws FormatException on a non-integer value, and an index
			// outside formatIndexes throws ArgumentOutOfRangeException. The list maps the XML
			// index to the stored font index.
			index = XmlConvert.ToInt32(reader.Value);
			record.FontIndex = (ushort)formatIndexes[index];
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("槾傂偀僷僾偡僙", 15)))
		{
			index = XmlConvert.ToInt32(reader.Value);
			xlsFill = fills[index];
			ApplyFill(xlsFill, format);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("槾僒偦偖偒偢 偆", 15)))
		{
			index = XmlConvert.ToInt32(reader.Value);
			// An index equal to Count is pulled back to the last entry. For example, with 3
			// borders, index 3 becomes 2. Any other out-of-range index still throws, and so does
			// index 0 when the list is empty, because it becomes -1.
			if (index == borders.Count)
			{
				index = borders.Count - 1;
			}
			XlsBordersCollection xlsBordersCollection = borders[index];
			ApplyBorders(xlsBordersCollection, format);
		}
	}

	/// <summary>
	/// Border edges are handled in a fixed order. The first edge that is copied sets the
	/// include-border flag, and from then on every later non-null edge is copied even when it
	/// matches the format.
	/// </summary>
	private void ApplyBorders(XlsBordersCollection borders, ExtendedFormat2 format)
	{
		if (borders == null)
		{
			throw new ArgumentNullException("borders");
		}
		if (format == null)
		{
			throw new ArgumentNullException("context");
		}
		IBorder border;
		border = borders[BordersLineType.EdgeLeft];
		// An edge is copied only if the format already includes borders or the edge's color or
		// line style differs from the format's current value.
		if (border != null && (format.GetIncludeBorder() || IsBorderChanged(border, format.GetLeftBorderColor(), format.LeftBorderLineStyle)))
		{
			format.SetIncludeBorder(true);
			format.GetLeftBorderColor().CopyFrom(border.OColor, true);
			format.SetLeftBorderLineStyle(border.LineStyle);
		}
		border = borders[BordersLineType.EdgeRight];
		if (border != null && (format.GetIncludeBorder() || IsBorderChanged(border, format.GetRightBorderColor(), format.RightBorderLineStyle)))
		{
			format.SetIncludeBorder(true);
			format.GetRightBorderColor().CopyFrom(border.OColor, true);
			format.SetRightBorderLineStyle(border.LineStyle);
		}
		border = borders[BordersLineType.EdgeTop];
		if (border != null && (format.GetIncludeBorder() || IsBorderChanged(border, format.GetTopBorderColor(), format.TopBorderLineStyle)))
		{
			format.SetIncludeBorder(true);
			format.GetTopBorderColor().CopyFrom(border.OColor, true);
			format.SetTopBorderLineStyle(border.LineStyle);
		}
		border = borders[BordersLineType.EdgeBottom];
		if (border != null && (format.GetIncludeBorder() || IsBorderChanged(border, format.GetBottomBorderColor(), format.BottomBorderLineStyle)))
		{
			format.SetIncludeBorder(true);
			format.GetBottomBorderColor().CopyFrom(border.OColor, true);
			format.SetBottomBorderLineStyle(border.LineStyle);
		}
		// Both diagonals share one diagonal color, so when both are copied the DiagonalUp color,
		// applied second, is the one that stays.
		border = borders[BordersLineType.DiagonalDown];
		if (border != null)
		{
			if (format.GetIncludeBorder() || IsBorderChanged(border, format.GetDiagonalBorderColor(), format.DiagonalDownBorderLineStyle))
			{
				format.SetIncludeBorder(true);
				format.GetDiagonalBorderColor().CopyFrom(border.OColor, true);
				format.DiagonalDownBorderLineStyle = border.LineStyle;
			}
			// The diagonal-down flag is set whenever the border exists, even when its color and
			// style were not copied.
			format.SetDiagonalDown(border.ShowDiagonalLine);
		}
		border = borders[BordersLineType.DiagonalUp];
		if (border != null)
		{
			if (format.GetIncludeBorder() || IsBorderChanged(border, format.GetDiagonalBorderColor(), format.DiagonalUpBorderLineStyle))
			{
				format.SetIncludeBorder(true);
				format.GetDiagonalBorderColor().CopyFrom(border.OColor, true);
				format.DiagonalUpBorderLineStyle = border.LineStyle;
			}
			format.SetDiagonalUp(border.ShowDiagonalLine);
		}
	}

	/// <summary>
	/// Compares the color type, the color value and the line style. For example, the same color
	/// type and value with a different line style returns true.
	/// </summary>
	private static bool IsBorderChanged(IBorder border, OColor color, LineStyleType lineStyle)
	{
		OColor oColor = border.OColor;
		return oColor.ColorType != color.ColorType || oColor.Value != color.Value || border.LineStyle != lineStyle;
	}

	private static void ReadRelation(XmlReader reader, RelationsCollection relations)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (relations == null)
		{
			throw new ArgumentNullException("relations");
		}
		// Each attribute that is missing keeps its default: null for the strings and false for
		// isExternal.
		string id = null;
		string type = null;
		string target = null;
		bool isExternal = false;
		string knownTarget = RecordTableEnumerator.b("扗扫扣扼扳扽找承扼扷找扲扱扲扲找扳扷扼扼扷找扵扴扷扷批扼扵承扼扭扳扺承扺扳扷扺扽扺扷扳扯找扱扱扷扭扲扷扱扷扲扳扽扺找扷扷扼扴", 1);
		if (reader.MoveToAttribute(RecordTableEnumerator.b("扲扵承找扷扼扵", 1)))
		{
			id = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("扲扽扷扼扯扺扱扽扺", 1)))
		{
			type = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("批批批扬扯扷扼找批扱扽扰扲扫扷扽扺扬扱扲扷扲扻", 1)))
		{
			target = reader.Value;
			// If the lowercased target contains the fixed string, the target is replaced by that
			// string. Every such variant therefore ends up with one identical target.
			if (target.ToLower().Contains(knownTarget))
			{
				target = knownTarget;
			}
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("扬扽扯", 1)))
		{
			isExternal = reader.Value == RecordTableEnumerator.b("扴扸扼扯", 1);
		}
		NamedFlag relation = new NamedFlag(target, type, isExternal);
		relations[id] = relation;
	}

	private void ReadWorkbookContent(XmlReader reader, RelationsCollection relations, WorkbookDataHolder dataHolder, string path)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (relations == null)
		{
			throw new ArgumentNullException("relations");
		}
		// The reader must be positioned on the expected container element; otherwise an
		// XmlException naming the element is thrown.
		if (reader.LocalName != RecordTableEnumerator.b("扷扲找扱扭找", 16))
		{
			throw new XmlException(RecordTableEnumerator.b("扮扺扶扷扻扰扻扲扵扺承扸扮扰找扽扰扺扽扴扰扵扺扶扽扲扰批扺承扰扽扲扷扰扲找扱扲扱扭找扰扵扷扼扷扰扳扽扳扳扻扵扼", 16) + reader.Name);
		}
		// Objects, worksheets and charts are cleared first, so sheets from an earlier read do not
		// stay alongside the new ones.
		this.aprt.Objects.Clear();
		this.aprt.InnerWorksheets.Clear();
		this.aprt.InnerCharts.Clear();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName != RecordTableEnumerator.b("扷扵扵扷扼", 16))
				{
					throw new XmlException(RecordTableEnumerator.b("", 16) + reader.Value);
				}
				// ReadSheetEntry only moves to attributes, so the reader is left on an attribute
				// node. The next pass of the loop takes the else branch, whose Read moves past the
				// element.
				this.ReadSheetEntry(reader, relations, dataHolder, path);
			}
			else
			{
				reader.Read();
			}
		}
		// Consumes the container's end element, which stopped the loop.
		reader.Read();
	}

	private void ReadSheetEntry(XmlReader reader, RelationsCollection relations, WorkbookDataHolder dataHolder, string path)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (relations == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("扲扵承找扷扼扵", 12));
		}
		string name = null;
		string state = null;
		string relationId = null;
		string vmlRelationId = null;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("扮扷扶扲扬扷承扯扸", 12)))
		{
			name = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("扶扵扵扼扰扷扵扼", 12)))
		{
			state = reader.Value;
		}
		// Uses the MoveToAttribute overload that takes a local name and a namespace URI.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("扶扵扵扼扰扷扵扼批扰扷扭批扰扷扰扲找扰扼扷扭承", 12)))
		{
			relationId = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("扳扷扲找扻扰承扯扸", 12)))
		{
			vmlRelationId = reader.Value;
		}
		if (RecordTableEnumerator.b("", 12).Equals(state) && string.IsNullOrEmpty(relationId))
		{
			return;
		}
		// A relation id with no entry in relations throws an XmlException.
		NamedFlag relation = relations[relationId];
		if (relation == null)
		{
			throw new XmlException(RecordTableEnumerator.b("扫扺扻扺", 12));
		}
		if (relation.GetValue() == RecordTableEnumerator.b("", 12))
		{
			return;
		}
		string relationType = relation.GetValue();
		XlsWorksheetBase xlsWorksheetBase;
		// The relation value selects the collection: one value adds to InnerWorksheets, another
		// adds to InnerCharts, and any other value throws.
		if (relationType == RecordTableEnumerator.b("扲扵承找扷扼扵", 12))
		{
			xlsWorksheetBase = this.aprt.InnerWorksheets.Add(name);
		}
		else if (relationType == RecordTableEnumerator.b("扶扵扵扼扰扷扵扼", 12))
		{
			xlsWorksheetBase = (XlsWorksheetBase)this.aprt.InnerCharts.Add(name);
		}
		else
		{
			throw new XmlException(RecordTableEnumerator.b("扫扺承扷扻扰扻扲扵扺承扸扳扻扰承扯扸扤扭扵扲扭", 12) + relation.GetValue());
		}
		// The new part writer keeps the shared data holder, the relation and the package path. The
		// sheet's relation id is also passed on as its comments relation id.
		xlsWorksheetBase.DataHolder = new WorksheetPartWriter(dataHolder, relation, path);
		xlsWorksheetBase.DataHolder.SetCommentsRelationId(relationId);
		xlsWorksheetBase.DataHolder.SetVmlRelationId(vmlRelationId);
		// The sheet is marked as saved, and its visibility is then set from the state attribute,
		// which may be null.
		xlsWorksheetBase.IsSaved = true;
		this.SetSheetVisibility(xlsWorksheetBase, state);
		// Removing the id means a relation can create at most one sheet. The relations left in the
		// collection afterward are those that no sheet entry used.
		relations.Remove(relationId);
	}
}
