/*
 * Reads workbook XML with an XmlTextReader into spreadsheet model objects. Each method walks the
 * current element's attributes with MoveToNextAttribute and sends each one, by LocalName, to a
 * setter. It then moves back to the element and either skips it or descends into its children.
 * ReadGroup needs an address attribute and passes child elements to ReadElement or ReadSection.
 * ReadSection fills a GridSorter through ReadAttributes and hands item children to ReadItem, which
 * adds FormulaReference entries to that sorter.
 */
using MellaRio.Core.Spreadsheet;
using System;
using System.Globalization;
using System.Xml;

internal partial class SheetReader3
{
	/// <summary>
	/// Sets window and view options on a fresh ElementBuilder. Children are never read: the element
	/// is always consumed by Skip at the end.
	/// </summary>
	private void ReadElement(System.Xml.XmlTextReader A_0)
	{
		ElementBuilder spr1;
		if (A_0.HasAttributes)
		{
			// Defaults are applied and the builder is created only when the element has
			// attributes; a bare element changes nothing.
			this.ApplyDefaultSettings();
			spr1 = this.workbook2.CreateElementBuilder();
			while (A_0.MoveToNextAttribute())
			{
				// Attributes with a namespace prefix are ignored; only unqualified names are
				// matched.
				if (A_0.NamespaceURI != "")
				{
					continue;
				}
				if (A_0.LocalName == "activeSheetId")
				{
					// The value is parsed as hexadecimal with the invariant culture, so "1A" gives
					// 26. A non-hex value throws FormatException, and anything above FFFF throws
					// OverflowException.
					spr1.SetActiveSheetId(ushort.Parse(A_0.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
				}
				else if (A_0.LocalName == "maximized")
				{
					// Every flag below is stored as the inverse of MatchesKeyword, so a value that
					// matches the keyword clears the flag.
					spr1.SetMaximized(!CellTokenMapper.MatchesKeyword(A_0.Value));
				}
				else if (A_0.LocalName == "tabRatio")
				{
					spr1.SetExtraFlag(!CellTokenMapper.MatchesKeyword(A_0.Value));
				}
				else if (A_0.LocalName == "windowWidth")
				{
					spr1.SetWindowWidthFlag(!CellTokenMapper.MatchesKeyword(A_0.Value));
				}
				else if (A_0.LocalName == "minimized")
				{
					spr1.SetMinimized(!CellTokenMapper.MatchesKeyword(A_0.Value));
				}
				else if (A_0.LocalName == "showVerticalScroll")
				{
					spr1.SetShowVerticalScroll(!CellTokenMapper.MatchesKeyword(A_0.Value));
				}
				else if (A_0.LocalName == "showHorizontalScroll")
				{
					spr1.SetShowHorizontalScroll(!CellTokenMapper.MatchesKeyword(A_0.Value));
				}
				else if (A_0.LocalName == "showSheetTabs")
				{
					spr1.SetShowSheetTabs(!CellTokenMapper.MatchesKeyword(A_0.Value));
				}
				else if (A_0.LocalName == "xWindow")
				{
					spr1.SetXWindowFlag(!CellTokenMapper.MatchesKeyword(A_0.Value));
				}
				else if (A_0.LocalName == "personalView")
				{
					spr1.SetPersonalView(!CellTokenMapper.MatchesKeyword(A_0.Value));
				}
				else if (A_0.LocalName == "autoFormulaApproveCalculations")
				{
					spr1.SetApproveCalculations(!CellTokenMapper.MatchesKeyword(A_0.Value));
				}
				else if (A_0.LocalName == "name")
				{
					spr1.SetNameFlag(!CellTokenMapper.MatchesKeyword(A_0.Value));
				}
				else if (A_0.LocalName == "showSheetTabs")
				{
					spr1.SetShowTabs(!CellTokenMapper.MatchesKeyword(A_0.Value));
				}
				else if (A_0.LocalName == "autoFormulaApproveTreeDisplay")
				{
					spr1.SetApproveTreeDisplay(!CellTokenMapper.MatchesKeyword(A_0.Value));
				}
				else if (A_0.LocalName == "windowHeight")
				{
					spr1.SetWindowHeightFlag(!CellTokenMapper.MatchesKeyword(A_0.Value));
				}
				else if (A_0.LocalName == "yWindow")
				{
					spr1.SetYWindowFlag(!CellTokenMapper.MatchesKeyword(A_0.Value));
				}
				else if (A_0.LocalName == "mergeInterval")
				{
					spr1.SetMergeInterval(!CellTokenMapper.MatchesKeyword(A_0.Value));
				}
				else if (A_0.LocalName == "guid")
				{
					spr1.GetViewInfo().Guid = A_0.Value;
				}
				else if (A_0.LocalName == "mdTime")
				{
					// mdTime and colorID are Base64 text decoded to bytes; malformed input throws
					// FormatException.
					spr1.GetViewInfo().MdTime = Convert.FromBase64String(A_0.Value);
				}
				else if (A_0.LocalName == "colorID")
				{
					spr1.GetViewInfo().ExtraData = Convert.FromBase64String(A_0.Value);
				}
				else if (A_0.LocalName == "dateTime")
				{
					spr1.GetViewInfo().DateTimeValue = CellTokenMapper.ParseInt32(A_0.Value);
				}
			}
			// Returns from the last attribute to the element node so that the Skip below consumes
			// the whole element.
			A_0.MoveToElement();
		}
		A_0.Skip();
	}

	internal static void ReadSection(System.Xml.XmlTextReader A_0, GridSorter A_1)
	{
		// Sorter attributes are applied before the empty-element check, so a self-closing section
		// still sets them.
		ReadAttributes(A_0, A_1);
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return;
		}
		// Moves past the start tag. Every branch of the loop must advance the reader, or it would
		// never reach the end tag.
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent passes over whitespace and comments. Text and unmatched elements are
			// skipped whole.
			A_0.MoveToContent();
			if (A_0.NodeType == XmlNodeType.Element)
			{
				if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
				{
					ReadItem(A_0, A_1);
				}
				else
				{
					A_0.Skip();
				}
			}
			else
			{
				A_0.Skip();
			}
		}
		// Consumes the closing tag, leaving the reader just after the section.
		A_0.ReadEndElement();
	}

	/// <summary>
	/// Builds one FormulaReference from the attributes. The name attribute is required: without it
	/// nothing is appended.
	/// </summary>
	private static void ReadItem(System.Xml.XmlTextReader A_0, GridSorter A_1)
	{
		if (!A_0.HasAttributes)
		{
			A_0.Skip();
			return;
		}
		FormulaReference spr = new FormulaReference(A_1);
		string value = null;
		while (A_0.MoveToNextAttribute())
		{
			if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
			{
				spr.SetLabel(A_0.Value);
			}
			else if (A_0.LocalName == "relationship")
			{
				spr.SetTarget(CellTokenMapper.MatchesKeyword(A_0.Value) ? CellTarget.Custom : CellTarget.Normal);
			}
			else if (A_0.LocalName == "generator")
			{
				int index = CellTokenMapper.ParseInt32(A_0.Value);
				// The shape at the parsed index is copied into a new SheetShape on the same store,
				// and the reference receives that new object.
				SheetShape obj = new SheetShape(A_1.Source.ShapeStore());
				obj.CopyFrom(A_1.Source.ShapeStore().GetShapes()[index]);
				spr.AssignReference(obj);
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
			{
				// SetRange keeps the current range type and replaces the position. The sheetId
				// branch keeps the position and replaces the type, so attribute order loses
				// neither.
				spr.SetRange(spr.Range(), CellTokenMapper.ParseInt32(A_0.Value));
			}
			else if (A_0.LocalName == "sheetId")
			{
				spr.SetRange(CellTokenMapper.ParseRangeType(A_0.Value), spr.Position());
			}
			else if (A_0.LocalName == "name")
			{
				value = A_0.Value;
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
			{
				// Kind values that are not recognised leave the kind unchanged.
				string kind = A_0.Value;
				if (kind == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
				{
					spr.SetKind(CellValueKind.Default);
				}
				else if (kind == "fileVersion")
				{
					spr.SetKind(CellValueKind.Numeric);
				}
				else if (kind == "id")
				{
					spr.SetKind(CellValueKind.Text);
				}
				else if (kind == "sheet")
				{
					spr.SetKind(CellValueKind.Boolean);
				}
			}
		}
		if (value == null)
		{
			A_0.MoveToElement();
			A_0.Skip();
			return;
		}
		// The first entry is appended before the area is parsed.
		A_1.AppendEntry(spr);
		CellRange7 spr3 = CellTokenMapper.ParseArea(value);
		int num4;
		int num6;
		// Filtered owners use the area's StartRow and StartColumn as bounds; others use EndRow and
		// EndColumn. Example: unfiltered, EndRow 3 and EndColumn 5 give sort orders 3, 4 and 5, so
		// three entries. If the second bound is not above the first, only the original entry
		// exists.
		if (spr.Owner().Filtered())
		{
			num4 = spr3.StartRow;
			num6 = spr3.StartColumn;
		}
		else
		{
			num4 = spr3.EndRow;
			num6 = spr3.EndColumn;
		}
		spr.SetSortOrder(num4);
		while (num4 < num6)
		{
			num4++;
			FormulaReference spr4 = new FormulaReference(A_1);
			// Each copy takes every setting of the first entry and differs only in its sort order.
			spr4.CopyFrom(spr);
			spr4.SetSortOrder(num4);
			A_1.AppendEntry(spr4);
		}
		A_0.MoveToElement();
		A_0.Skip();
	}

	/// <summary>
	/// Applies section-level settings to the sorter and leaves the reader on the element. An
	/// element with no attributes is skipped instead.
	/// </summary>
	private static void ReadAttributes(System.Xml.XmlTextReader A_0, GridSorter A_1)
	{
		if (!A_0.HasAttributes)
		{
			A_0.Skip();
			return;
		}
		while (A_0.MoveToNextAttribute())
		{
			if (A_0.LocalName == "fullFidelity")
			{
				A_1.SetSecondValue(CellTokenMapper.MatchesKeyword(A_0.Value));
			}
			else if (A_0.LocalName == "note")
			{
				A_1.SetNoteFlag(CellTokenMapper.MatchesKeyword(A_0.Value));
			}
			else if (A_0.LocalName == "containerVersion")
			{
				// containerVersion is parsed as an area and attached as the sorter's source.
				A_1.AttachSource(CellTokenMapper.ParseArea(A_0.Value));
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("来来来来来来来来来来", 16))
			{
				A_1.Label = A_0.Value;
			}
		}
		A_0.MoveToElement();
	}

	internal static void ReadGroup(System.Xml.XmlTextReader A_0, CellRangeStyle A_1)
	{
		// The attribute is looked up with an empty namespace; if it is missing, a RecordException
		// with MissingAttribute is thrown before any child is read.
		string attribute = A_0.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), "");
		if (attribute != null)
		{
			A_1.Address = attribute;
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				return;
			}
			A_0.Read();
		}
		else
		{
			throw new RecordException(ErrorCode.MissingAttribute, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType == XmlNodeType.Element)
			{
				if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
				{
					ReadElement(A_0, A_1);
				}
				else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
				{
					ReadSection(A_0, A_1.Helper);
				}
				else
				{
					A_0.Skip();
				}
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
	}
}
