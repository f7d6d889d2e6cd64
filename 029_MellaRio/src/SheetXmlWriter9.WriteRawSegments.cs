/*
 * These SheetXmlWriter9 methods write parts of a sheet through an XmlTextWriter, mostly from data
 * held in afen. WriteRawSegments copies stored option values and raw segment strings into the
 * output verbatim. WriteElements writes a wrapper element with one child for each name definition
 * that has areas. WriteStyleAttributes writes one element of protection and flag attributes for
 * the current format record. WriteSheetItem writes an item element whose children come from
 * WriteCellItem, each with a single-column or single-row range cut from the item's region.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class SheetXmlWriter9
{
	private void WriteRawSegments(XmlTextWriter writer)
	{
		// The option block is written only when options exist, but raw segments are still written
		// afterwards whenever Pictures is not null.
		if (afen.Pictures != null && afen.Pictures.Options.Count > 0)
		{
			ArrayList arrayList = afen.Pictures.Options;
			writer.WriteRaw("");
			writer.WriteRaw("");
			writer.WriteRaw("");
			for (int i = 0; i < arrayList.Count; i++)
			{
				// WriteRaw does not escape the value, so each option Value must already be valid
				// XML text.
				string value = ((Option)arrayList[i]).Value;
				writer.WriteRaw(value);
			}
			writer.WriteRaw("");
			writer.WriteRaw("");
			writer.WriteRaw("");
		}
		// This null check is needed again because the option block above does not return when
		// Pictures is null.
		if (afen.Pictures == null)
		{
			return;
		}
		if (afen.Pictures.RawSegments.Count > 0)
		{
			ArrayList arrayList2 = afen.Pictures.RawSegments;
			for (int k = 0; k < arrayList2.Count; k++)
			{
				writer.WriteRaw((string)arrayList2[k]);
			}
		}
	}

	private void WriteElements(XmlTextWriter writer)
	{
		EntryCollection2 entries = afen.Columns();
		// With no entries the method returns before the wrapper element is started, so nothing is
		// written at all.
		if (entries.Count == 0)
		{
			return;
		}
		writer.WriteStartElement("");
		IEnumerator enumerator = entries.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				NameDefinition definition = (NameDefinition)enumerator.Current;
				// Definitions with null or empty Areas are skipped, so the wrapper can still end
				// up with no children.
				if (definition.Areas == null || definition.Areas.Count == 0)
				{
					continue;
				}
				writer.WriteStartElement("");
				// A SheetIndex of zero gets no attribute.
				if (definition.SheetIndex != 0)
				{
					writer.WriteAttributeString("", ValueConverter2.IntegerToTrimmedString(definition.SheetIndex));
				}
				// All areas, from index 0 up to Count, are joined into one attribute value.
				string value = EnumTextConverter2.JoinRangeWithSeparator(definition.Areas, 0, definition.Areas.Count);
				writer.WriteAttributeString("", value);
				writer.WriteAttributeString("", definition.Name);
				if (definition.Description != null)
				{
					writer.WriteAttributeString("", definition.Description);
				}
				writer.WriteEndElement();
			}
		}
		finally
		{
			// The enumerator is disposed in finally only if it implements IDisposable, which
			// matches what foreach does.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		writer.WriteEndElement();
	}

	private void WriteStyleAttributes(XmlTextWriter writer)
	{
		EntryRecord record = afen.CurrentFormat();
		if (record != null)
		{
			writer.WriteStartElement("");
			ProtocolCode code = record.Store;
			// When Title is set, the title, the Base64 CodeBytes and Salt, and the iteration count
			// are written. Otherwise a nonzero GetCode is written as an integer, and a zero code
			// writes nothing.
			if (code != null)
			{
				if (code.Title != null)
				{
					writer.WriteAttributeString("", code.Title);
					writer.WriteAttributeString("", Convert.ToBase64String(code.CodeBytes));
					writer.WriteAttributeString("", Convert.ToBase64String(code.Salt));
					writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(code.Iterations));
				}
				else if (code.GetCode() != 0)
				{
					writer.WriteAttributeString("", ValueConverter2.IntegerToTrimmedString(code.GetCode()));
				}
			}
			// The visible, enabled, pinned, favorite and marked attributes are written when their
			// getter returns false. Every other flag is written when its getter returns true.
			if (!record.GetIsVisible())
			{
				writer.WriteAttributeString("", "");
			}
			if (!record.GetIsEnabled())
			{
				writer.WriteAttributeString("", "");
			}
			if (!record.GetIsPinned())
			{
				writer.WriteAttributeString("", "");
			}
			if (record.GetIsSealed())
			{
				writer.WriteAttributeString("", "");
			}
			if (record.GetIsLocked())
			{
				writer.WriteAttributeString("", "");
			}
			if (record.GetIsHidden())
			{
				writer.WriteAttributeString("", "");
			}
			if (record.GetIsArchived())
			{
				writer.WriteAttributeString("", "");
			}
			if (record.GetIsSystem())
			{
				writer.WriteAttributeString("", "");
			}
			if (record.GetIsTemporary())
			{
				writer.WriteAttributeString("", "");
			}
			if (record.GetIsCompressed())
			{
				writer.WriteAttributeString("", "");
			}
			if (record.GetIsEncrypted())
			{
				writer.WriteAttributeString("", "");
			}
			if (!record.GetIsFavorite())
			{
				writer.WriteAttributeString("", "");
			}
			if (record.GetIsDeleted())
			{
				writer.WriteAttributeString("", "");
			}
			if (record.GetIsSigned())
			{
				writer.WriteAttributeString("", "");
			}
			if (record.GetHasExtra())
			{
				writer.WriteAttributeString("", "");
			}
			if (!record.GetIsMarked())
			{
				writer.WriteAttributeString("", "");
			}
			writer.WriteEndElement();
		}
	}

	internal static void WriteSheetItem(XmlTextWriter writer, ScreenModel item)
	{
		writer.WriteStartElement("");
		if (item.IsEnabled)
		{
			writer.WriteAttributeString("", "");
		}
		if (item.IsLocked)
		{
			writer.WriteAttributeString("", "");
		}
		RangeBounds region = item.CurrentRegion;
		writer.WriteAttributeString("", EnumTextConverter2.FormatRangeAddress(region));
		if (item.label != null && item.label != "")
		{
			writer.WriteAttributeString("", item.label);
		}
		foreach (FormulaCell2 entry in item.Entries)
		{
			// A locked item gives each entry one column over the region's rows. For example,
			// region rows 2 to 9 and Position 4 give FirstX = LastX = 4, FirstY = 2 and LastY = 9.
			// An unlocked item gives each entry one row, at Position, across the region's columns.
			RangeBounds bounds = default(RangeBounds);
			if (item.IsLocked)
			{
				bounds.FirstX = entry.Position;
				bounds.LastX = entry.Position;
				bounds.FirstY = region.FirstY;
				bounds.LastY = region.LastY;
			}
			else
			{
				bounds.FirstX = region.FirstX;
				bounds.LastX = region.LastX;
				bounds.FirstY = entry.Position;
				bounds.LastY = entry.Position;
			}
			WriteCellItem(writer, entry, bounds);
		}
		writer.WriteEndElement();
	}

	private static void WriteCellItem(XmlTextWriter writer, FormulaCell2 cell, RangeBounds bounds)
	{
		writer.WriteStartElement("");
		// Only cells in CellArea.Data get this extra attribute.
		if (cell.Area == CellArea.Data)
		{
			writer.WriteAttributeString("", "");
		}
		switch (cell.Kind)
		{
		case CellType2.Named:
			// Named cells with null or empty Text get a fixed attribute value instead of Text.
			if (cell.Text != null && cell.Text != "")
			{
				writer.WriteAttributeString("", cell.Text);
			}
			else
			{
				writer.WriteAttributeString("", "");
			}
			break;
		case CellType2.Absolute:
			writer.WriteAttributeString("", "");
			writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(cell.Rank));
			break;
		case CellType2.Relative:
			writer.WriteAttributeString("", "");
			writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(cell.Rank));
			break;
		case CellType2.Reference:
			writer.WriteAttributeString("", "");
			writer.WriteAttributeString("", EnumTextConverter2.FormatValueKind(cell.Row));
			// A Column of -1 means no column attribute is written.
			if (cell.Column != -1)
			{
				writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(cell.Column));
			}
			break;
		}
		// The range attribute comes after the kind-specific attributes for every cell kind,
		// including kinds that the switch does not handle.
		writer.WriteAttributeString("", EnumTextConverter2.FormatRangeAddress(bounds));
		writer.WriteEndElement();
	}
}
