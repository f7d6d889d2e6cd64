/*
 * Serializes one worksheet's XML part through an XmlTextWriter. WriteDocument opens a standalone
 * document and a root element, then chooses one of two cached attribute values from
 * CellTokenMapper depending on IsReady. It then writes sections in a fixed order: sheet
 * properties, body, raw extra XML, margins, page setup, and up to three relationship-reference
 * elements. The helpers share state through sheetContext, pageSettings and partWriter, and mostly
 * write an attribute only when its value differs from a default.
 */
using System;
using System.Xml;

internal partial class PageSetupWriter2
{
	private Workbook3 workbook;
	private SheetContext sheetContext;
	private SheetPartWriter partWriter;
	/// <summary>
	/// Must be non-null before WriteDocument, because WritePageMargins and WriteSheetProperties
	/// read it directly. WritePageSetup checks it for null and skips its output.
	/// </summary>
	private PageMargins2 pageSettings;

	internal void WriteDocument(XmlTextWriter writer)
	{
		// Passing true writes standalone="yes" in the XML declaration.
		writer.WriteStartDocument(true);
		writer.WriteStartElement("");
		if (CellTokenMapper.IsReady)
		{
			writer.WriteAttributeString("", CellTokenMapper.CachedValue1);
		}
		else
		{
			writer.WriteAttributeString("", CellTokenMapper.CachedValue2);
		}
		writer.WriteAttributeString("", "", null, "");
		// The call order fixes the element order in the output. Each helper writes inside the root
		// element opened above.
		WriteSheetProperties(writer);
		WriteSheetBody(writer);
		WriteExtraXml(writer);
		WritePageMargins(writer);
		WritePageSetup(writer);
		// Each reference element is written only when its relation id is non-null. A sheet with no
		// shared strings, drawings or legacy drawing writes none of the three.
		if (partWriter.StringTable.RelationId != null)
		{
			writer.WriteStartElement("");
			writer.WriteAttributeString("", null, partWriter.StringTable.RelationId);
			writer.WriteEndElement();
		}
		if (partWriter.Drawings.RelationId != null)
		{
			writer.WriteStartElement("");
			writer.WriteAttributeString("", null, partWriter.Drawings.RelationId);
			writer.WriteEndElement();
		}
		if (partWriter.LegacyDrawingId != null)
		{
			writer.WriteStartElement("");
			writer.WriteAttributeString("", null, partWriter.LegacyDrawingId);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	private void WriteExtraXml(XmlTextWriter writer)
	{
		if (sheetContext.ExtraProperties != null && sheetContext.ExtraProperties.RawXml != null)
		{
			// WriteRaw inserts the text without escaping. It must already be well-formed XML that
			// fits at this position.
			writer.WriteRaw(sheetContext.ExtraProperties.RawXml);
		}
	}

	private void WritePageMargins(XmlTextWriter writer)
	{
		PageMargins2 settings = pageSettings;
		// Margins are written every time, as six attributes in the order left, right, top, bottom,
		// header, footer.
		writer.WriteStartElement("");
		writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(settings.GetLeftMargin()));
		writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(settings.GetRightMargin()));
		writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(settings.GetTopMargin()));
		writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(settings.GetBottomMargin()));
		writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(settings.GetHeaderMargin()));
		writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(settings.GetFooterMargin()));
		writer.WriteEndElement();
	}

	private void WritePageSetup(XmlTextWriter writer)
	{
		string header = null;
		string footer = null;
		PageMargins2 settings = pageSettings;
		// Returning here, before any element is opened, also skips the header and footer section
		// below.
		if (settings == null || !settings.HasPageSetup())
		{
			return;
		}
		writer.WriteStartElement("");
		if (settings.IsDraft())
		{
			writer.WriteAttributeString("", "");
		}
		// Default values are left out. For example, a scale of 75 writes "75", while 100 writes
		// nothing. The same rule applies to Letter paper, orientation 0, a fit value of 1,
		// comments position None and page order DownThenOver.
		if (settings.GetPageOrder() != AlignmentKind.DownThenOver)
		{
			writer.WriteAttributeString("", CellTokenMapper.GetAlignmentName(settings.GetPageOrder()));
		}
		if (settings.IsBlackAndWhite())
		{
			writer.WriteAttributeString("", "");
		}
		if (settings.GetCommentsPosition() != Alignment6.None)
		{
			writer.WriteAttributeString("", CellTokenMapper.GetPositionName(settings.GetCommentsPosition()));
		}
		if (!settings.IsAutoFirstPageNumber())
		{
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(settings.GetFirstPageNumber()));
			writer.WriteAttributeString("", "");
		}
		if (settings.GetFitToWidth() != 1)
		{
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(settings.GetFitToWidth()));
		}
		if (settings.GetFitToHeight() != 1)
		{
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(settings.GetFitToHeight()));
		}
		// A positive resolution is written twice with the same value.
		if (settings.GetResolution() > 0)
		{
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(settings.GetResolution()));
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(settings.GetResolution()));
		}
		// Copies is the one attribute in this element written without a condition.
		writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(settings.GetCopies()));
		if (settings.GetOrientation() != 0)
		{
			writer.WriteAttributeString("", CellTokenMapper.GetOrientationName(settings.GetOrientation()));
		}
		if (settings.GetPaperSize() != BorderStyle3.Letter)
		{
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString((int)settings.GetPaperSize()));
		}
		if (settings.GetScale() != 100)
		{
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(settings.GetScale()));
		}
		writer.WriteEndElement();
		// The three sections are joined in index order and then trimmed. A null section joins as
		// empty. For example, "", "Page", " " gives "Page", and sections that are all blank
		// produce no wrapper element.
		header = settings.GetHeaderSection(0) + settings.GetHeaderSection(1) + settings.GetHeaderSection(2);
		footer = settings.GetFooterSection(0) + settings.GetFooterSection(1) + settings.GetFooterSection(2);
		header = header.Trim();
		footer = footer.Trim();
		if (header.Length > 0 || footer.Length > 0)
		{
			writer.WriteStartElement("");
			if (header.Length > 0)
			{
				writer.WriteStartElement("");
				// WriteString escapes markup characters such as ampersands in header text.
				writer.WriteString(header);
				writer.WriteEndElement();
			}
			if (footer.Length > 0)
			{
				writer.WriteStartElement("");
				writer.WriteString(footer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}

	private void WriteSheetProperties(XmlTextWriter writer)
	{
		string codeName = null;
		string propertyValue = null;
		if (sheetContext.ExtraProperties != null)
		{
			propertyValue = sheetContext.ExtraProperties.PropertyValue;
		}
		codeName = sheetContext.GetCodeName();
		// Nothing is written only when all four are at their defaults: no property value, default
		// fit, no code name and an empty tab color.
		if (propertyValue == null && pageSettings.UsesDefaultFit() && codeName == null && sheetContext.TabColor.IsEmpty())
		{
			return;
		}
		writer.WriteStartElement("");
		if (codeName != null)
		{
			writer.WriteAttributeString("", codeName);
		}
		if (propertyValue != null)
		{
			writer.WriteAttributeString("", propertyValue);
		}
		// The nested fit element is written before the tab color element.
		if (!pageSettings.UsesDefaultFit())
		{
			writer.WriteStartElement("");
			writer.WriteAttributeString("", "");
			writer.WriteEndElement();
		}
		if (!sheetContext.TabColor.IsEmpty())
		{
			StylesheetWriter.WriteColorElement(writer, sheetContext.TabColor, "");
		}
		writer.WriteEndElement();
	}
}
