/*
 * Reads worksheet XML through an XmlTextReader and copies what it finds onto Context, Context2 and
 * WorkbookContext: sheet attributes, sizing and flag attributes, a drawing relationship target and
 * hyperlink ranges. Each method expects the reader on a start element and leaves it just past that
 * element. It does this either with Skip or by looping over children until ReadEndElement. Child
 * loops dispatch on local name and skip anything unrecognised, so they can nest without tracking
 * depth.
 */
using MellaRio.Core.Spreadsheet.Collections;
internal partial class WorksheetReader6
{
	private void ReadSheetData(System.Xml.XmlTextReader reader)
	{
		// Attributes are read while the reader is still on the start element; once Read moves into
		// the children they are no longer reachable.
		string tabName = reader.GetAttribute(RecordTableEnumerator.b("", 3));
		if (tabName != null && tabName.Length > 0)
		{
			Context.SetTabName(tabName);
		}
		Context.Pictures.CodeName = reader.GetAttribute(RecordTableEnumerator.b("", 3));
		string autoSized = reader.GetAttribute(RecordTableEnumerator.b("", 3));
		if (autoSized != null)
		{
			// An exact match sets true, any other value sets false, and a missing attribute leaves
			// the flag unchanged.
			if (autoSized == RecordTableEnumerator.b("", 3))
			{
				Context.SetAutoSized(true);
			}
			else
			{
				Context.SetAutoSized(false);
			}
		}
		string anchored = reader.GetAttribute(RecordTableEnumerator.b("", 3));
		if (anchored != null)
		{
			Context.SetAnchored(EnumTextConverter2.IsBooleanText(anchored));
		}
		// An empty element has no end tag, so Skip alone moves past it; Read followed by
		// ReadEndElement would fail here.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// The namespace is compared by reference, so namespaceUri must be the atomized string
			// from the reader's name table; an equal but separate string instance would cause
			// every child to be skipped.
			if (reader.NodeType != System.Xml.XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 3))
			{
				string setting = reader.GetAttribute(RecordTableEnumerator.b("", 3));
				if (setting != null)
				{
					PageSetup2 pageSetup = Context.ActiveCell();
					// IsPercentScale becomes false only for this exact value; any other present
					// value turns it on.
					if (setting == RecordTableEnumerator.b("", 3))
					{
						pageSetup.IsPercentScale = false;
					}
					else
					{
						pageSetup.IsPercentScale = true;
					}
				}
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 3))
			{
				// Each branch must leave the reader after the current child, or the loop would not
				// advance.
				Context.objectFlags = WorksheetReader3.ReadGradientStop(reader, WorkbookContext);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 3))
			{
				ReadCellFlags(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadCellFlags(System.Xml.XmlTextReader reader)
	{
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				// Attributes here can only clear the palette flags; nothing in this method sets
				// them back to true.
				if (reader.LocalName == RecordTableEnumerator.b("", 15))
				{
					if (reader.Value == RecordTableEnumerator.b("", 15))
					{
						Context.ColorPalette().IsActive = false;
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 15) && reader.Value == RecordTableEnumerator.b("", 15))
				{
					Context.ColorPalette().IsVisible = false;
				}
			}
			// Returns from the last attribute to the element, so that Skip consumes the whole
			// element and its children.
			reader.MoveToElement();
		}
		reader.Skip();
	}

	private void ApplyScaledHeight(double height, bool addPadding)
	{
		// A height within 0.0001 of zero records zero and stops there.
		if (System.Math.Abs(height - 0.0) < 0.0001)
		{
			Context.Context().MarkZoomChanged(0.0);
			return;
		}
		int unit = WorkbookContext.Context.adbc().rif();
		double scaled = height * unit;
		if (addPadding)
		{
			scaled += 10.0;
		}
		// With height 2 and unit 7, scaled is 14, which is above 5, so (14 - 5) / 7 ≈ 1.286 is
		// recorded.
		if (scaled > 5.0)
		{
			Context.Context().MarkZoomChanged((scaled - 5.0) / unit);
			return;
		}
		// With height 0.5 and unit 7, scaled is 3.5, so zero is recorded; only when the list has
		// no head entry does DeriveAmount receive (int)(3.5 + 0.5) = 4.
		Context.Context().MarkZoomChanged(0.0);
		EntryList3 entries = Context.Context().aeed();
		if (entries.HeadEntry == null)
		{
			entries.Head.DeriveAmount((int)(scaled + 0.5));
		}
	}

	private void ReadColumnProperties(System.Xml.XmlTextReader reader)
	{
		bool hidden = false;
		double paddedHeight = 0.0;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				// Only attributes with no namespace are considered.
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				if (reader.LocalName == RecordTableEnumerator.b("", 18))
				{
					Context.Context().SetWidthPoints(EnumTextConverter2.ParseDouble(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 18))
				{
					double height = EnumTextConverter2.ParseDouble(reader.Value);
					this.ApplyScaledHeight(height, false);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 18))
				{
					paddedHeight = EnumTextConverter2.ParseDouble(reader.Value);
					// A zero here is ignored, whereas a zero in the unpadded height still records
					// zero through ApplyScaledHeight.
					if (paddedHeight != 0.0)
					{
						this.ApplyScaledHeight(paddedHeight, true);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 18))
				{
					// The parsed int is cast to byte, so only the low eight bits survive; 300
					// becomes 44.
					Context.Context().OtherFlags((byte)EnumTextConverter2.ParseInt(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 18))
				{
					Context.Context().LevelFlags((byte)EnumTextConverter2.ParseInt(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 18) && reader.Value == RecordTableEnumerator.b("", 18))
				{
					Context.Context().IsLocked = true;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 18) && reader.Value == RecordTableEnumerator.b("", 18))
				{
					hidden = true;
				}
			}
			reader.MoveToElement();
		}
		reader.Skip();
		// Visibility is written on every call: it is true unless the matching attribute was seen.
		if (hidden)
		{
			Context.Context().IsVisible = false;
		}
		else
		{
			Context.Context().IsVisible = true;
		}
	}

	private void ReadFormulaReference(System.Xml.XmlTextReader reader)
	{
		// Skip runs before the null check, so if the exception is thrown the reader is already
		// past the element.
		Context2.Prefix = reader.GetAttribute(RecordTableEnumerator.b("", 1), ElementName);
		reader.Skip();
		if (Context2.Prefix == null)
		{
			throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", 1));
		}
		string target = Context2.GetTargetPath(Context2.Prefix);
		// A target starting with '/' loses its first three characters, and any other target loses
		// two, before the prefix text is prepended.
		if (target[0] == '/')
		{
			Context.Pictures.VmlDrawingTarget = RecordTableEnumerator.b("", 1) + target.Substring(3);
		}
		else
		{
			Context.Pictures.VmlDrawingTarget = RecordTableEnumerator.b("", 1) + target.Substring(2);
		}
	}

	private void ReadCellElement(System.Xml.XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// Called on the start element, before Read moves into the children.
		CellTokenMapper.ReadIntAttribute(reader);
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Only elements in namespaceUri with the compared local name go to ReadCellValue,
			// which skips them itself; everything else is skipped here.
			if (reader.NodeType != System.Xml.XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri) || !(reader.LocalName == RecordTableEnumerator.b("", 0)))
			{
				reader.Skip();
			}
			else
			{
				ReadCellValue(reader);
			}
		}
		reader.ReadEndElement();
	}

	private void ReadCellValue(System.Xml.XmlTextReader reader)
	{
		if (!reader.HasAttributes)
		{
			throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", 11));
		}
		string reference = null;
		string relationId = null;
		string location = null;
		string displayText = null;
		string tooltip = null;
		while (reader.MoveToNextAttribute())
		{
			// Each matching attribute overwrites its variable, so a repeated attribute keeps its
			// last value.
			if (reader.LocalName == RecordTableEnumerator.b("", 11) && reader.NamespaceURI == "")
			{
				reference = reader.Value;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 11) && reader.NamespaceURI == ElementName)
			{
				relationId = reader.Value;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 11) && reader.NamespaceURI == "")
			{
				location = reader.Value;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 11) && reader.NamespaceURI == "")
			{
				displayText = reader.Value;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 11))
			{
				tooltip = reader.Value;
			}
		}
		reader.MoveToElement();
		reader.Skip();
		if (reference == null)
		{
			// The range reference is required. The element has already been skipped, so the reader
			// is past it when this throws.
			throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", 11));
		}
		RangeBounds bounds = EnumTextConverter2.ParseRange(reference);
		if (relationId != null)
		{
			System.Collections.Hashtable items = Context2.ItemsByName;
			// A null table or an unknown relationship ID leaves location exactly as it was read.
			if (items != null && items.ContainsKey(relationId))
			{
				FilePathInfo pathInfo = (FilePathInfo)items[relationId];
				if (location != null)
				{
					location = pathInfo.Path + RecordTableEnumerator.b("", 11) + location;
				}
				else
				{
					location = pathInfo.Path;
				}
			}
		}
		// Without a location no hyperlink is created, and any display text and tooltip are
		// dropped.
		if (location == null)
		{
			return;
		}
		// Sizes come from inclusive bounds, so FirstX 2 and LastX 4 give 3; the returned index is
		// then passed to the second aqyr overload to get the new Hyperlink.
		int index = Context.Workbook().aqyr(bounds.FirstX, bounds.FirstY, bounds.LastX - bounds.FirstX + 1, bounds.LastY - bounds.FirstY + 1, location);
		Hyperlink hyperlink = Context.Workbook().aqyr(index);
		if (displayText != null)
		{
			hyperlink.AssignDisplayText(displayText);
		}
		if (tooltip != null)
		{
			hyperlink.ScreenTip(tooltip);
		}
	}

	internal void ReadSheetChildren(System.Xml.XmlTextReader reader, bool readFlag)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		CellTokenMapper.ReadIntAttribute(reader);
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Only the local name is checked here, so matching elements from any namespace reach
			// ReadFormat, which must move past them.
			if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 1))
			{
				this.ReadFormat(reader, readFlag);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}
}
