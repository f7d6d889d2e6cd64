/*
 * Reads one part of a package archive with an XmlTextReader and applies the view and option
 * settings it finds to the evaluation context's workbook contexts and worksheet options.
 * ReadStylesPart finds the part, walks the reader down to one nested element and checks an
 * attribute on it before calling ReadSection. ReadSection sends each child element to ReadOptions
 * or ReadExtension, and ReadExtension can go on to ReadViews and ReadView. Every method works
 * through the single shared reader field, so each handler must start with the reader on the
 * element it handles. The name-to-case dictionaries are built on first use and kept in static
 * fields of ColorIndexTable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet;

class XmlStyleReader
{
	private ImportContext importContext;

	/// <summary>
	/// Taken from importContext in the constructor; every setting read here is applied through it.
	/// </summary>
	private EvaluationContext context;

	/// <summary>
	/// Assigned in ReadStylesPart and used as the shared cursor by every Read method.
	/// </summary>
	private XmlTextReader reader;

	internal XmlStyleReader(ImportContext A_0)
	{
		importContext = A_0;
		context = importContext.ajbi;
	}

	internal void ReadStylesPart(PackageArchive A_0)
	{
		string text = null;
		// A lookup result of -1 means there is nothing to read, and the method returns before the
		// reader is created.
		if (A_0.fbb("styleSheet" + "\u0003", true) == -1)
		{
			return;
		}
		reader = SubReaderFactory.ruv(A_0, "styleSheet" + "\u0003");
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// Three Read calls step the reader down toward a nested element, and reading stops as soon
		// as ColorParser.aywd returns false.
		for (int num = 0; num < 3; num++)
		{
			reader.Read();
			if (!ColorParser.aywd(reader))
			{
				return;
			}
		}
		// The name is lowered before the comparison, and an element with any other name is skipped
		// whole.
		string text2 = reader.LocalName.ToLower();
		if (text2 != "cellXfs" + "\u0003")
		{
			reader.Skip();
			return;
		}
		// If more than one attribute matches, the value of the last one is kept; MoveToElement
		// puts the reader back on the element so Skip and ReadSection act on it.
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == "xf" + "\u0003")
				{
					text = reader.Value;
				}
			}
			reader.MoveToElement();
		}
		// A value that starts with "x:" loses its first four characters, so "x:abcd" becomes "cd".
		if (text != null && text.StartsWith("x:"))
		{
			text = text.Substring(4);
		}
		if (text != "dxfs" + "\u0003")
		{
			reader.Skip();
			return;
		}
		ReadSection();
	}

	/// <summary>
	/// Each pass of the loop consumes one child, either through a handler or through Skip, so the
	/// loop moves forward until ColorParser.aywd returns false.
	/// </summary>
	private void ReadSection()
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (ColorParser.aywd(reader))
		{
			string text = reader.LocalName;
			if (text == ExcelStyle.CellsColor.b("", 5))
			{
				ReadOptions();
			}
			else if (text == ExcelStyle.CellsColor.b("", 5))
			{
				ReadExtension();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// The element is processed only when the matching attribute has the expected value; otherwise
	/// the whole element is skipped.
	/// </summary>
	private void ReadExtension()
	{
		bool flag = false;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == ExcelStyle.CellsColor.b("", 6))
				{
					flag = reader.Value == ExcelStyle.CellsColor.b("", 6);
				}
			}
			reader.MoveToElement();
		}
		if (!flag || reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		if (!ColorParser.aywd(reader))
		{
			return;
		}
		// If the first child has another name, it is skipped and ReadEndElement then expects the
		// closing tag of this element.
		if (reader.LocalName != ExcelStyle.CellsColor.b("", 6))
		{
			reader.Skip();
			reader.ReadEndElement();
			return;
		}
		reader.Read();
		while (ColorParser.aywd(reader))
		{
			string text = reader.LocalName;
			if (text == ExcelStyle.CellsColor.b("", 6))
			{
				ReadOptions();
			}
			else if (text == ExcelStyle.CellsColor.b("", 6))
			{
				ReadViews();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Goes through the children and passes each matching one to ReadView; every other child is
	/// skipped.
	/// </summary>
	private void ReadViews()
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (ColorParser.aywd(reader))
		{
			if (reader.LocalName == ExcelStyle.CellsColor.b("", 6))
			{
				ReadView();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private void ReadView()
	{
		WorkbookContext workbookContext = null;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName.ToLower() == ExcelStyle.CellsColor.b("", 2))
				{
					// The attribute value selects the target workbook context through
					// context.ahgx().fep.
					workbookContext = context.ahgx().fep(reader.Value);
				}
			}
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// These defaults stay in place for any setting the element does not supply; for example,
		// zoom stays 100 and showState stays -1, which means visibility is left alone.
		string text = null;
		string text2 = null;
		int columnIndex = 0;
		int rowIndex = 0;
		int splitMode = 0;
		int paneState = 0;
		int horizontalSplit = 0;
		int verticalSplit = 0;
		int activePane = 2;
		int layoutMode = 0;
		int zoom = 100;
		int alternateZoom = 60;
		int firstColumn = 0;
		int verticalOffset = 0;
		int firstRow = 0;
		int horizontalOffset = 0;
		int showState = -1;
		reader.Read();
		while (ColorParser.aywd(reader))
		{
			// An empty child ends ReadView at once, and none of the values collected so far are
			// applied.
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			if (reader.LocalName != ExcelStyle.CellsColor.b("", 2))
			{
				reader.Skip();
				continue;
			}
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					if (reader.LocalName.ToLower() == ExcelStyle.CellsColor.b("", 2))
					{
						text = reader.Value;
					}
				}
				reader.MoveToElement();
			}
			// ReadElementString takes the child's text and moves past the child; a child without
			// the name attribute is then ignored.
			text2 = reader.ReadElementString();
			if (text == null)
			{
				continue;
			}
			// The dictionary is built once and maps 15 names to switch cases 0 to 14.
			if (ColorIndexTable.baad == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
				dictionary.Add(ExcelStyle.CellsColor.b("", 2), 0);
				dictionary.Add(ExcelStyle.CellsColor.b("", 2), 1);
				dictionary.Add(ExcelStyle.CellsColor.b("", 2), 2);
				dictionary.Add(ExcelStyle.CellsColor.b("", 2), 3);
				dictionary.Add(ExcelStyle.CellsColor.b("", 2), 4);
				dictionary.Add(ExcelStyle.CellsColor.b("", 2), 5);
				dictionary.Add(ExcelStyle.CellsColor.b("", 2), 6);
				dictionary.Add(ExcelStyle.CellsColor.b("", 2), 7);
				dictionary.Add(ExcelStyle.CellsColor.b("", 2), 8);
				dictionary.Add(ExcelStyle.CellsColor.b("", 2), 9);
				dictionary.Add(ExcelStyle.CellsColor.b("", 2), 10);
				dictionary.Add(ExcelStyle.CellsColor.b("", 2), 11);
				dictionary.Add(ExcelStyle.CellsColor.b("", 2), 12);
				dictionary.Add(ExcelStyle.CellsColor.b("", 2), 13);
				dictionary.Add(ExcelStyle.CellsColor.b("", 2), 14);
				ColorIndexTable.baad = dictionary;
			}
			int num;
			if (!ColorIndexTable.baad.TryGetValue(text, out num))
			{
				continue;
			}
			switch (num)
			{
			case 0:
				// int.Parse throws FormatException on text that is not a number, and the exception
				// leaves ReadView.
				paneState = int.Parse(text2);
				break;
			case 1:
				splitMode = int.Parse(text2);
				break;
			case 2:
				columnIndex = int.Parse(text2);
				break;
			case 3:
				rowIndex = int.Parse(text2);
				break;
			case 4:
				activePane = int.Parse(text2);
				break;
			case 5:
				verticalSplit = int.Parse(text2);
				break;
			case 6:
				horizontalSplit = int.Parse(text2);
				break;
			case 7:
				firstColumn = int.Parse(text2);
				break;
			case 8:
				verticalOffset = int.Parse(text2);
				break;
			case 9:
				verticalOffset = int.Parse(text2);
				break;
			case 10:
				horizontalOffset = int.Parse(text2);
				break;
			case 11:
				layoutMode = int.Parse(text2);
				break;
			case 12:
				zoom = int.Parse(text2);
				break;
			case 13:
				alternateZoom = zoom;
				break;
			case 14:
				// Sets showState to 1 when the text matches the constant and to 0 otherwise.
				showState = (text2 == ExcelStyle.CellsColor.b("", 2)) ? 1 : 0;
				break;
			}
		}
		if (showState != -1)
		{
			workbookContext.areh(showState == 1);
		}
		// A nonzero layoutMode turns on ardt and applies alternateZoom in place of zoom.
		if (layoutMode == 0)
		{
			workbookContext.aref(zoom);
		}
		else
		{
			workbookContext.ardt(true);
			workbookContext.aref(alternateZoom);
		}
		// When there is neither a split nor a pane state, only the position and offsets are set,
		// and the method returns before the pane setup and the final arfx call.
		if (splitMode == 0 && paneState == 0)
		{
			workbookContext.ardn(DateConverter.anfe(rowIndex, columnIndex));
			workbookContext.ardp(horizontalOffset);
			workbookContext.ardn(firstColumn);
			return;
		}
		// The view counts as frozen when either paneState or splitMode is 1, and ardp is given the
		// opposite value.
		bool frozen = paneState == 1 || splitMode == 1;
		workbookContext.ardp(!frozen);
		ParagraphBorder border = workbookContext.ardp();
		if (paneState == 0)
		{
			if (!frozen)
			{
				// When not frozen, the first value is the split and the third is the split minus
				// firstColumn plus one; for example, split 4 and firstColumn 1 give 4.
				border.SetBoundsSwapped(horizontalSplit, 0, horizontalSplit - firstColumn + 1, 0);
			}
			else
			{
				// When frozen, the split is multiplied by 15; for example, horizontalSplit 4 gives
				// 60.
				border.SetBounds(horizontalSplit * 15, 0, horizontalOffset, 0);
			}
			border.BuildRuns();
			// Values of activePane that are not listed leave the border style unchanged.
			switch (activePane)
			{
			case 2:
				border.Style(3);
				break;
			case 3:
				border.Style(1);
				break;
			}
		}
		else if (splitMode == 0)
		{
			if (!frozen)
			{
				border.SetBoundsSwapped(0, verticalSplit, 0, verticalSplit - firstRow + 1);
			}
			else
			{
				border.SetBounds(0, verticalSplit * 15, 0, verticalOffset);
			}
			border.BuildRuns();
			switch (activePane)
			{
			case 0:
				border.Style(3);
				break;
			case 2:
				border.Style(2);
				break;
			}
		}
		else
		{
			if (!frozen)
			{
				// With both splits set, the span is split minus first index, with no plus one.
				border.SetBoundsSwapped(horizontalSplit, verticalSplit, horizontalSplit - firstColumn, verticalSplit - firstRow);
			}
			else
			{
				border.SetBounds(horizontalSplit * 15, verticalSplit * 15, horizontalOffset, verticalOffset);
			}
			border.BuildRuns();
			switch (activePane)
			{
			case 0:
				border.Style(3);
				break;
			case 1:
				border.Style(1);
				break;
			case 2:
				border.Style(2);
				break;
			case 3:
				border.Style(0);
				break;
			}
		}
		// The active cell is set from DateConverter.anfe of the collected row and column.
		workbookContext.arfx().nch(DateConverter.anfe(rowIndex, columnIndex));
	}

	private void ReadOptions()
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		string text = null;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName.ToLower() == ExcelStyle.CellsColor.b("", 11))
				{
					text = reader.Value;
				}
			}
			reader.MoveToElement();
		}
		// The element is consumed before the name is looked up, so the reader moves forward even
		// when the name is unknown.
		string text2 = reader.ReadElementString();
		if (text == null)
		{
			return;
		}
		// Maps 14 names to cases 0 to 13; cases 2 to 5 have no branch, so those settings are read
		// and then ignored.
		if (ColorIndexTable.baae == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
			dictionary.Add(ExcelStyle.CellsColor.b("", 11), 0);
			dictionary.Add(ExcelStyle.CellsColor.b("", 11), 1);
			dictionary.Add(ExcelStyle.CellsColor.b("", 11), 2);
			dictionary.Add(ExcelStyle.CellsColor.b("", 11), 3);
			dictionary.Add(ExcelStyle.CellsColor.b("", 11), 4);
			dictionary.Add(ExcelStyle.CellsColor.b("", 11), 5);
			dictionary.Add(ExcelStyle.CellsColor.b("", 11), 6);
			dictionary.Add(ExcelStyle.CellsColor.b("", 11), 7);
			dictionary.Add(ExcelStyle.CellsColor.b("", 11), 8);
			dictionary.Add(ExcelStyle.CellsColor.b("", 11), 9);
			dictionary.Add(ExcelStyle.CellsColor.b("", 11), 10);
			dictionary.Add(ExcelStyle.CellsColor.b("", 11), 11);
			dictionary.Add(ExcelStyle.CellsColor.b("", 11), 12);
			dictionary.Add(ExcelStyle.CellsColor.b("", 11), 13);
			ColorIndexTable.baae = dictionary;
		}
		int num;
		if (!ColorIndexTable.baae.TryGetValue(text, out num))
		{
			return;
		}
		switch (num)
		{
		case 0:
			if (text2 != ExcelStyle.CellsColor.b("", 11))
			{
				// The flag is cleared on every workbook context, one index at a time.
				for (int i = 0; i < context.ahgx().Count; i++)
				{
					context.ahgx().few(i).aree(false);
				}
			}
			break;
		case 1:
		{
			WorksheetOptions options = context.ahgo();
			// Gives view mode 0 when the text matches and 2 otherwise, cast to FillPattern3.
			int viewMode = (text2 == ExcelStyle.CellsColor.b("", 11)) ? 0 : 2;
			options.SetViewMode((FillPattern3)viewMode);
			break;
		}
		case 6:
		{
			// Changes the current workbook context by name, and does nothing when no context has
			// that name.
			WorkbookContext workbookContext = context.ahgx().fep(text2);
			if (workbookContext != null)
			{
				context.ahgx().fel(workbookContext.argb());
			}
			break;
		}
		case 7:
			if (text2 == ExcelStyle.CellsColor.b("", 11))
			{
				context.ahgo().SetShowGrid(false);
			}
			break;
		case 8:
			if (text2 != ExcelStyle.CellsColor.b("", 11))
			{
				context.ahgo().SetDefaultRowHeight(int.Parse(text2));
			}
			else
			{
				context.ahgo().SetShowFormulas(false);
			}
			break;
		case 9:
		{
			// The text is read as a packed ARGB integer; 0 leaves the colors unchanged, and
			// -16777216 (0xFF000000) is opaque black.
			int argb = int.Parse(text2);
			if (argb != 0)
			{
				Color color = Color.FromArgb(argb);
				for (int i = 0; i < context.ahgx().Count; i++)
				{
					context.ahgx().few(i).ardo(color);
				}
			}
			break;
		}
		case 10:
			if (text2 != ExcelStyle.CellsColor.b("", 11))
			{
				context.ahgo().SetShowHeaders(false);
			}
			break;
		case 11:
			if (text2 != ExcelStyle.CellsColor.b("", 11))
			{
				for (int i = 0; i < context.ahgx().Count; i++)
				{
					context.ahgx().few(i).arej(false);
				}
			}
			break;
		case 12:
			if (text2 != ExcelStyle.CellsColor.b("", 11))
			{
				for (int i = 0; i < context.ahgx().Count; i++)
				{
					context.ahgx().few(i).ared(false);
				}
			}
			break;
		case 13:
			if (text2 != ExcelStyle.CellsColor.b("", 11))
			{
				for (int i = 0; i < context.ahgx().Count; i++)
				{
					context.ahgx().few(i).areh(false);
				}
			}
			break;
		}
	}
}
