/*
 * Converts the child elements of an XML document's root into drawing objects in a shape
 * collection, recursing into nested row and column groups. The constructor used decides where
 * shapes come from and whether the reader is embedded in a sheet context; embedded readers also
 * add container captions to that context's name list. WriteElement is the central dispatch and is
 * re-entered by WriteRowCells and ConvertLayout for nested elements, which then attach the
 * collected child targets to their group in a single call.
 */
using System.Collections;
using System.ComponentModel;
using System.Xml;

internal partial class CellStyleReader
{
	private XmlDocument document;
	private Hashtable styles;
	private bool isEmbedded;
	/// <summary>
	/// Set to "repeat-rows" by the workbook-level constructor and "repeat-columns" by the embedded
	/// one.
	/// </summary>
	private string repeatName;
	private ArrayList items;
	private int offset;
	private ItemIndex itemIndex;
	private SheetContext sheetContext;
	private RecordTable6 recordTable;
	private Workbook2 workbook;
	internal ShapeCollection shapes;
	private bool hasPendingRow;
	private bool hasPendingColumn;

	/// <summary>
	/// Workbook-level reader: not embedded, so container captions are never added to a sheet
	/// context's names.
	/// </summary>
	internal CellStyleReader(ItemIndex index, XmlDocument xmlDocument, Hashtable styleTable, RecordTable6 table)
	{
		document = xmlDocument;
		styles = styleTable;
		isEmbedded = false;
		repeatName = "repeat-rows";
		itemIndex = index;
		shapes = itemIndex.Schema.Sorting();
		recordTable = table;
		workbook = index.Schema.jvg();
		offset = workbook.Sheets().rii();
		items = new ArrayList();
	}

	/// <summary>
	/// Embedded reader: shapes come from the sheet context, and container captions are added to its
	/// names.
	/// </summary>
	internal CellStyleReader(ItemIndex index, SheetContext context, XmlDocument xmlDocument, Hashtable styleTable, RecordTable6 table)
	{
		itemIndex = index;
		document = xmlDocument;
		styles = styleTable;
		isEmbedded = true;
		repeatName = "repeat-columns";
		sheetContext = context;
		shapes = sheetContext.puc();
		recordTable = table;
		workbook = context.Workbook.rgl();
		offset = workbook.Sheets().rii();
		items = new ArrayList();
	}

	/// <summary>
	/// The counter advances for every child node, text and comments included, so a root holding
	/// whitespace, element, element passes indices 1 and 2. Top-level elements are written as not
	/// visible.
	/// </summary>
	internal void WriteSheetRows()
	{
		int num = 0;
		foreach (XmlNode childNode in document.DocumentElement)
		{
			if (!(childNode is XmlElement))
			{
				num++;
				continue;
			}
			ShapeLayout2 layout = new ShapeLayout2();
			WriteElement((XmlElement)childNode, layout, num, false);
			num++;
		}
	}

	/// <summary>
	/// Searches direct children only, matching the local name regardless of namespace; returns the
	/// first match, or null.
	/// </summary>
	private static XmlElement FindChildElement(XmlNode parent, string name)
	{
		foreach (XmlNode childNode in parent.ChildNodes)
		{
			if (childNode is XmlElement && childNode.LocalName == name)
			{
				return (XmlElement)childNode;
			}
		}
		return null;
	}

	private void WriteElement(XmlElement element, ShapeLayout2 layout, int index, bool visible)
	{
		layout.IsVisible = visible;
		if (ReadElement(element, layout))
		{
			// Captured before any unwrapping below, so the stored Path keeps the element's
			// original markup.
			string text = element.OuterXml;
			bool flag = false;
			// Only a full subtable-cell, table-row, table-cell chain triggers unwrapping: the
			// first table-cell is moved up in place of the subtable-cell, which is then removed.
			XmlElement group = FindChildElement(element, "subtable-cell");
			if (group != null)
			{
				XmlElement row = FindChildElement(group, "table-row");
				if (row != null)
				{
					XmlElement cell = FindChildElement(row, "table-cell");
					if (cell != null)
					{
						element.InsertBefore(cell, group);
						element.RemoveChild(group);
						flag = true;
					}
				}
			}
			if (flag)
			{
				// Container is set first, but ReadChildren or ReadDimensions can change the mode,
				// so it is checked again afterwards.
				layout.Mode(ShapeKind.Container);
				ReadChildren(element, layout);
				ReadDimensions(element, layout);
				if (layout.Mode() == ShapeKind.Container)
				{
					ReadContainer(element, layout);
					if (isEmbedded)
					{
						sheetContext.pqx.Names.Add(layout.Caption);
					}
				}
				if (layout.Target == null)
				{
					return;
				}
				layout.Target.Offset = new SheetInfo(true);
				layout.Target.Offset.Index = index;
				layout.Target.Offset.Path = text;
				if (layout.Caption != null)
				{
					try
					{
						// A caption that does not parse leaves EndIndex unchanged, because the
						// exception is swallowed.
						layout.Target.Offset.EndIndex = EnumTextConverter2.ParseInt(layout.Caption);
					}
					catch
					{
					}
				}
				RegisterMatchingKeys(text);
				layout.Target.Offset.Id = layout.Kind;
				if (layout.Caption != null)
				{
					if (layout.Formula != null)
					{
						layout.Target.Key(layout.Formula);
					}
					if (layout.Hyperlink != null)
					{
						layout.Target.Expression(layout.Hyperlink);
					}
					if (layout.Comment != null)
					{
						layout.Target.AlternativeText(layout.Comment);
					}
					try
					{
						layout.Target.Offset.EndIndex = EnumTextConverter2.ParseInt(layout.Caption);
					}
					catch
					{
					}
				}
				layout.Target.Offset.Options.ClearFlags();
				return;
			}
			// ReadElement accepted the element but it had no unwrappable chain, so its original
			// markup goes to ApplyShapeStyle.
			ApplyShapeStyle(layout, text, index);
			return;
		}
		ReadChildren(element, layout);
		// Dimensions are read only when ReadChildren produced no caption.
		if (layout.Caption == null)
		{
			ReadDimensions(element, layout);
		}
		if (!IsSupported(layout))
		{
			ApplyShapeStyle(layout, element.OuterXml, index);
			return;
		}
		if (layout.Mode() == ShapeKind.Container)
		{
			ReadContainer(element, layout);
			if (isEmbedded)
			{
				sheetContext.pqx.Names.Add(layout.Caption);
			}
		}
		else if (layout.Mode() == ShapeKind.Variant)
		{
			ReadPartElements(element, layout);
		}
		else if (layout.Mode() != ShapeKind.Picture && layout.AnchorKind == (FunctionCode)188 && layout.alignment == CellErrorValue.None)
		{
			if (layout.Mode() == ShapeKind.Group)
			{
				WriteCellFormat(element, layout);
			}
		}
		else
		{
			ParseShapeElement(element, layout);
		}
		if (layout.Target == null)
		{
			return;
		}
		layout.Target.Offset.Index = index;
		layout.Target.Offset.Id = layout.Kind;
		// Formula, hyperlink, alternative text and end index are applied only to captioned targets
		// that have no hyperlink yet.
		if (layout.Caption != null && !layout.Target.HasHyperlink())
		{
			if (layout.Formula != null)
			{
				layout.Target.Key(layout.Formula);
			}
			if (layout.Hyperlink != null)
			{
				layout.Target.Expression(layout.Hyperlink);
			}
			if (layout.Comment != null)
			{
				layout.Target.AlternativeText(layout.Comment);
			}
			try
			{
				layout.Target.Offset.EndIndex = EnumTextConverter2.ParseInt(layout.Caption);
			}
			catch
			{
			}
		}
		layout.Target.Offset.Options.ClearFlags();
	}

	private void WriteCellFormat(XmlElement element, ShapeLayout2 layout)
	{
		// Later lines dereference Target directly, so they depend on this call creating one.
		TryCreateShape(layout);
		FeatureState options = layout.Target.Offset.Options;
		// A nested (visible) layout treats the whole element as one locked column group; a
		// top-level one scans its children instead.
		if (layout.IsVisible)
		{
			options.Context = new WorkbookOptions();
			options.Context.IsLocked = true;
			WriteRowCells(element, layout);
			return;
		}
		XmlNodeList childNodes = element.ChildNodes;
		for (int i = 0; i < childNodes.Count; i++)
		{
			if (!(childNodes[i] is XmlElement))
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)childNodes[i];
			string localName = xmlElement.LocalName;
			if (localName == "table-column-group")
			{
				options.Context = new WorkbookOptions();
				options.Context.IsLocked = true;
				WriteRowCells(xmlElement, layout);
			}
			else if (localName == "table-column")
			{
				// Column definitions are kept as serialized XML in the footer; a later
				// table-column overwrites an earlier one.
				options.Footer = XmlElementSerializer.ToXmlString(xmlElement);
			}
		}
	}

	private void WriteRowCells(XmlElement element, ShapeLayout2 layout)
	{
		WorkbookOptions context = layout.Target.Offset.Options.Context;
		ArrayList arrayList = new ArrayList();
		// Counts only recursed child elements, so column-group, cell, cell yields indices 0 and 1
		// for the two cells.
		int num = 0;
		foreach (XmlNode childNode in element)
		{
			if (!(childNode is XmlElement))
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)childNode;
			string localName = xmlElement.LocalName;
			if (localName == "table-column-group")
			{
				context.Settings = new LabelOptions();
				ParseBodyProperties(xmlElement, layout);
			}
			else if (localName == "table-column")
			{
				context.Options = new DocumentProperties();
				ParseSheetProperties(xmlElement, layout);
			}
			else
			{
				ShapeLayout2 childLayout = new ShapeLayout2();
				WriteElement(xmlElement, childLayout, num++, true);
				if (childLayout.Target != null)
				{
					arrayList.Add(childLayout.Target);
				}
			}
			// Runs once for each child element, whichever branch handled it.
			layout.Target.Title("table-column-group");
		}
		int count = arrayList.Count;
		// Collected targets are added to the group in one call, and only when at least one exists.
		if (count > 0)
		{
			DrawingObject[] array = new DrawingObject[count];
			int num2 = 0;
			foreach (object item in arrayList)
			{
				array[num2++] = (DrawingObject)item;
			}
			shapes.AddToGroup((ShapeGroup2)layout.Target, array);
		}
	}

	internal DrawingObject ConvertLayout(DrawingObject source)
	{
		ShapeGroup2 group = (ShapeGroup2)shapes.CreateShape(ShapeKind.Group);
		group.Context.SetTable(source.Context.aubk());
		// Each extent is divided by the collection's scale value, then converted as 72 points per
		// unit times EmusPerPoint; with a quotient of 1, the result is 72 × EmusPerPoint.
		group.GroupStyle().Left = (int)((double)source.ResolveWidth() / (double)shapes.trr().rii() * 72.0 * ExcelConstants.EmusPerPoint);
		group.GroupStyle().Right = (int)((double)source.GetFrozenExtent() / (double)shapes.trr().rii() * 72.0 * ExcelConstants.EmusPerPoint);
		group.GroupStyle().Top = (int)((double)source.GetWidthPixels() / (double)shapes.trr().rii() * 72.0 * ExcelConstants.EmusPerPoint);
		group.GroupStyle().Bottom = (int)((double)source.GetHeightPixels() / (double)shapes.trr().rii() * 72.0 * ExcelConstants.EmusPerPoint);
		ArrayList arrayList = new ArrayList();
		int num = 0;
		XmlNode xmlNode = null;
		// Only the first element under the root is converted; later top-level elements are
		// ignored.
		foreach (XmlNode childNode in document.DocumentElement)
		{
			if (childNode is XmlElement)
			{
				xmlNode = childNode;
				break;
			}
		}
		foreach (XmlNode childNode2 in xmlNode)
		{
			if (!(childNode2 is XmlElement))
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)childNode2;
			string localName = xmlElement.LocalName;
			// Template and group definitions are skipped and do not advance the index.
			if (localName == "table-column-template" || localName == "table-column-group")
			{
				continue;
			}
			ShapeLayout2 layout = new ShapeLayout2();
			WriteElement(xmlElement, layout, num++, true);
			if (layout.Target != null)
			{
				arrayList.Add(layout.Target);
			}
		}
		int count = arrayList.Count;
		if (count > 0)
		{
			DrawingObject[] array = new DrawingObject[count];
			int num2 = 0;
			foreach (object item in arrayList)
			{
				array[num2++] = (DrawingObject)item;
			}
			// Uses the relative variant of grouping, unlike WriteRowCells, which calls AddToGroup.
			shapes.AddToGroupRelative(group, array);
		}
		return group;
	}
}
