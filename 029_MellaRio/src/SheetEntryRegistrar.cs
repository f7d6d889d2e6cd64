/*
 * Adds a view entry with the given title to the sheet context each time a document is set. It then
 * may clear the entry's enabled and visible flags, based on attributes of the document's single
 * matching element. The entry stays added even when no such element exists.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;


internal class SheetEntryRegistrar
{
	private ReaderContext readerContext;
	private SheetContext sheetContext;
	private String title;
	private XmlDocument document;

	internal SheetEntryRegistrar(ReaderContext context, String title)
	{
		readerContext = context;
		sheetContext = context.SheetContext;
		this.title = title;
	}

	internal void SetDocument(XmlDocument document)
	{
		this.document = document;
		ApplyViewSettings();
	}

	private void ApplyViewSettings()
	{
		ViewOptions options = new ViewOptions();
		options.Title = title;
		sheetContext.GetViews().Add(options);

		XmlNodeList nodes = document.GetElementsByTagName(RecordTableEnumerator.GetString("", 14));
		if (nodes == null)
		{
			return;
		}

		// Zero or several matching elements leave both flags unchanged.
		if (nodes.Count != 1)
		{
			return;
		}

		XmlElement element = (XmlElement)nodes[0];

		// Only an exact string match clears a flag; any other value leaves it as it was.
		String enabledValue = CellTokenMapper.GetAttributeValue(element, RecordTableEnumerator.GetString("", 14));
		if (enabledValue == RecordTableEnumerator.GetString("", 14))
		{
			options.EnabledFlag = false;
		}

		String visibleValue = CellTokenMapper.GetAttributeValue(element, RecordTableEnumerator.GetString("", 14));
		if (visibleValue == RecordTableEnumerator.GetString("", 14))
		{
			options.VisibleFlag = false;
		}
	}
}
