/*
 * Reads one pivot cache definition from XML into a new PivotCache2, registers it in the workbook's
 * pivot cache collection, and can then load the cache's record rows from a related part.
 * ReadCacheDefinition checks the root element, reads its attributes and hands each child element
 * to the source, field or calculated-item readers. Each reader walks its element the same way:
 * read attributes, return to the element, skip it if self-closing, otherwise step into the
 * children until the end tag. The readers share the definition being built, the namespace string
 * atomized by ReadRootElement, the resolved sourceSheet and the recordsId that LoadRecords
 * consumes. ReadCacheDefinition must therefore run before LoadRecords. When a source sheet, name
 * or range cannot be resolved, the cache is added as a LookupEntry to CellLinks and marked Copied
 * instead of being given areas.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;

internal class PivotCacheDefinitionReader
{
	/// <summary>
	/// Cache name given by the caller; it becomes the Value of the LookupEntry added when the
	/// source cannot be resolved.
	/// </summary>
	private string cacheName;

	/// <summary>
	/// The workbook's pivot cache collection; the new definition is inserted here, and its Count
	/// before insertion gives the definition's Offset.
	/// </summary>
	private ReferenceCollection references;

	/// <summary>
	/// The cache being built; each ReadCacheDefinition call replaces it with a fresh instance that
	/// every reader below fills in.
	/// </summary>
	private PivotCache2 definition;

	/// <summary>
	/// Sheet resolved from the source attributes; stays null until a lookup succeeds and can be
	/// replaced by the sheet of a workbook-level name.
	/// </summary>
	private Worksheet2 sourceSheet;

	private Workbook2 workbook;

	/// <summary>
	/// Atomized namespace string from the reader's NameTable, set by ReadRootElement. Several child
	/// checks compare it with ReferenceEquals, so it has to come from the same reader's name table,
	/// and it is null until the root has been read.
	/// </summary>
	private string namespaceUri;

	private RecordTable6 recordTable;

	/// <summary>
	/// Supplies the workbook Context and the Aliases table used to turn relationship ids into
	/// FilePathInfo paths.
	/// </summary>
	private RecordIndex recordIndex;

	/// <summary>
	/// Relationship id taken from a root attribute; LoadRecords does nothing while it is null.
	/// </summary>
	private string recordsId;

	/// <summary>
	/// Cache id as text; parsed into SourceId and used as the Name of any LookupEntry this reader
	/// adds.
	/// </summary>
	private string cacheId;

	private string tag;

	/// <summary>
	/// Exposes the cache being built; a value assigned through the setter is replaced by the next
	/// ReadCacheDefinition call.
	/// </summary>
	public PivotCache2 CurrentDefinition
	{
		get
		{
			return definition;
		}
		set
		{
			definition = value;
		}
	}

	/// <summary>
	/// Stores the caller's state; index.Context must be non-null because its Sheets() is called
	/// here to reach the pivot cache collection.
	/// </summary>
	internal PivotCacheDefinitionReader(RecordIndex index, string name, string id, RecordTable6 table, string cacheTag)
	{
		recordIndex = index;
		cacheName = name;
		references = index.Context.Sheets().PivotCaches();
		workbook = index.Context;
		cacheId = id;
		recordTable = table;
		tag = cacheTag;
	}

	/// <summary>
	/// Builds and registers the definition before any XML is read, so the cache is in the
	/// collection even when reading stops early or throws.
	/// </summary>
	internal void ReadCacheDefinition(XmlTextReader reader)
	{
		// The key selects the strings from RecordTableEnumerator.b that element names are compared
		// against in this method.
		int key = 15;
		definition = new PivotCache2(references);
		definition.SourceId = EnumTextConverter2.ParseInt(cacheId);
		// Offset is the zero-based position the entry will take: with two caches already
		// registered, Count is 2 and the new cache gets Offset 2.
		definition.Offset = references.Count;
		definition.Tag = tag;
		references.InsertEntry(definition);
		// IdCounter keeps the highest SourceId seen, so reading ids 3 and then 1 leaves it at 3.
		if (definition.SourceId > references.IdCounter)
		{
			references.IdCounter = definition.SourceId;
		}
		// Moves the reader onto the root element, checks its namespace and name, and records
		// namespaceUri for the child checks.
		ReadRootElement(reader);
		// A self-closing root has no children, so the definition keeps only the values set above.
		if (reader.IsEmptyElement)
		{
			return;
		}
		// ReadDefinitionAttributes ends with the reader back on the root element, so the Read that
		// follows steps into its first child.
		if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
		{
			ReadDefinitionAttributes(reader);
		}
		reader.Read();
		// The loop stops at the root's end tag, which is not consumed. Every branch has to move
		// the reader past the child it handled, or the loop would not advance.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				ReadCacheSource(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				ReadCacheFields(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				ReadCalculatedItems(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				// ReadOuterXml returns the child's complete markup as a string and moves the
				// reader past it, so no Skip is needed here.
				definition.Key = reader.ReadOuterXml();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Opens the records part that recordsId points to and reads its rows into the definition
	/// through RecordTableReader. It returns quietly when there is no alias table or no id, and
	/// throws CriteriaException with InvalidFormat when the id is not in the table.
	/// </summary>
	internal void LoadRecords()
	{
		int key = 9;
		Hashtable aliases = recordIndex.Aliases;
		if (aliases == null || recordsId == null)
		{
			return;
		}
		if (!aliases.ContainsKey(recordsId))
		{
			throw new CriteriaException(StatusCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + recordsId + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		FilePathInfo info = (FilePathInfo)aliases[recordsId];
		RecordTableReader rowReader = new RecordTableReader(recordIndex, definition, info.Path, recordTable);
		// Only the file name of the alias path is kept, so a path "a/b/records.xml" contributes
		// "records.xml" after the prefix string.
		string partName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + Path.GetFileName(info.Path);
		XmlTextReader recordsReader = PackageLoader.OpenXmlReader(recordTable, partName);
		// When no reader can be opened for the part, no rows are read and no error is raised.
		if (recordsReader != null)
		{
			// Clearing the resolver stops the reader from fetching external resources such as
			// DTDs.
			recordsReader.XmlResolver = null;
			rowReader.ReadRows(recordsReader);
		}
	}

	/// <summary>
	/// Walks the calculated items container and passes each matching child to ReadCalculatedItem; a
	/// self-closing container adds nothing.
	/// </summary>
	private void ReadCalculatedItems(XmlTextReader reader)
	{
		int key = 18;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				ReadCalculatedItem(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the container's end tag so the caller's loop resumes on the next sibling.
		reader.ReadEndElement();
	}

	/// <summary>
	/// Creates a FormulaCell4 for one calculated item and appends it to Items, which is created on
	/// first use. Its formula comes from an attribute, and its pivot areas come from child
	/// elements.
	/// </summary>
	private void ReadCalculatedItem(XmlTextReader reader)
	{
		int key = 6;
		FormulaCell4 item = new FormulaCell4(definition);
		if (definition.Items == null)
		{
			definition.Items = new EntryList2();
		}
		definition.Items.Add(item);
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI == "" && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					string formula = reader.Value;
					// The prefix is added only when missing, so SetText receives the formula with
					// exactly one copy of it.
					if (!formula.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
					{
						formula = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + formula;
					}
					item.SetText(formula);
				}
			}
			// Returns from the last attribute to the element, since IsEmptyElement and Read below
			// need to be positioned on the element.
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				ReadPivotArea(reader, item);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Reads one pivot area into a new RecordFlags2 and assigns it to item.Tokens; each call
	/// replaces the previous Tokens, so the item keeps the last area read.
	/// </summary>
	private void ReadPivotArea(XmlTextReader reader, FormulaCell4 item)
	{
		int key = 16;
		RecordFlags2 flags = new RecordFlags2();
		item.Tokens = flags;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				// Attributes with a namespace prefix are ignored; only unqualified names are
				// matched.
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					// Deleted is only set to true on a matching value; any other value leaves the
					// flag at its default.
					if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
					{
						flags.SetDeleted(true);
					}
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
					{
						flags.SetActive(true);
					}
					else
					{
						flags.SetActive(false);
					}
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					// The short is cast to byte, so values above 255 wrap: 300 becomes 44.
					flags.Index = (byte)EnumTextConverter2.ParseShort(reader.Value);
				}
			}
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Only elements whose namespace string is the atomized instance from the root count;
			// others are skipped.
			if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri) && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				ReadReferences(reader, flags, item);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Walks the references container of a pivot area and adds one CellFormat6 per matching child
	/// to flags.References.
	/// </summary>
	private void ReadReferences(XmlTextReader reader, RecordFlags2 flags, FormulaCell4 item)
	{
		int key = 13;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				ReadReference(reader, flags, item);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Reads one reference into a new CellFormat6 that is appended to flags.References before its
	/// attributes are parsed.
	/// </summary>
	private void ReadReference(XmlTextReader reader, RecordFlags2 flags, FormulaCell4 item)
	{
		int key = 9;
		CellFormat6 reference = new CellFormat6();
		flags.References.Add(reference);
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI == "" && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					reference.Span((ushort)EnumTextConverter2.ParseShort(reader.Value));
					item.SheetIndex = EnumTextConverter2.ParseShort(reader.Value);
					// The parsed index also becomes item.SheetIndex, and Options combines it with
					// 1024: index 5 gives 1029.
					reference.Options = (ushort)(item.SheetIndex | 1024);
					reference.ApplyFlags(1);
				}
			}
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Each matching child contributes one integer, taken from an attribute, to
			// reference.Items in document order; the list is created on the first one.
			if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri) && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				string value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				if (reference.Items == null)
				{
					reference.Items = new ArrayList();
				}
				reference.Items.Add(EnumTextConverter2.ParseInt(value));
				// Skip moves past the child after its attribute has been read; GetAttribute alone
				// does not advance the reader.
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Reads the fields container, adding a SheetRecord per matching child, and then sizes the item
	/// store from the counts that were read.
	/// </summary>
	private void ReadCacheFields(XmlTextReader reader)
	{
		int key = 6;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI == "" && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					EnumTextConverter2.ParseInt(reader.Value);
					// When this attribute is present, the parsed value is not kept and FieldCount
					// is reset to 0, so afterwards it grows by one for each field ReadCacheField
					// reads.
					definition.FieldCount = 0;
				}
			}
			reader.MoveToElement();
		}
		// A self-closing container returns here, before the item store is created.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				ReadCacheField(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// The store needs room for the larger of the item index and record count: MaxItemIndex 4,
		// RecordCount 10 and FieldCount 3 give CellBlock(definition, 10, 3).
		int size = Math.Max(definition.MaxItemIndex, definition.RecordCount);
		definition.ItemStoreData = new CellBlock(definition, size, definition.FieldCount);
	}

	/// <summary>
	/// Creates one SheetRecord, counts it, marks it deleted by default and appends it to Fields
	/// before reading its attributes, so it is registered even when parsing stops part way.
	/// </summary>
	private void ReadCacheField(XmlTextReader reader)
	{
		int key = 7;
		SheetRecord field = new SheetRecord(definition);
		definition.FieldCount++;
		field.SetDeleted(true);
		if (definition.Fields == null)
		{
			definition.Fields = new ArrayList();
		}
		definition.Fields.Add(field);
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					field.Name = reader.Value;
					// SharedItems is created only if the field is selected and not read-only at
					// this moment, so the result depends on the order of attributes: a formula
					// attribute read first marks it read-only and no list is created.
					if (field.IsSelected() && !field.IsReadOnly())
					{
						field.SharedItems = new ArrayList();
					}
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
					{
						field.IsExcluded = true;
						// An excluded field keeps its entry in Fields but is removed from
						// FieldCount: three fields with one excluded leave a count of 2.
						definition.FieldCount--;
					}
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					field.SetReadOnly(true);
					field.Formula = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + reader.Value;
					field.FormulaTokens = new ArrayList();
					try
					{
						WorkbookContext context = references.Document;
						// The definition is set as the formula source only for the duration of the
						// parse, and cleared afterwards.
						context.SetFormulaSource(definition);
						field.ParsedFormula = context.rhn().EncodeFormulaText(field.Formula, 0, 0, GridlineMode.None, OperandKind.Reference, false, false);
						context.SetFormulaSource(null);
					}
					catch (Exception)
					{
					}
				}
			}
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				// Shared item values go into the field's SharedItems list; a grouping element
				// instead attaches a PivotRange.
				ReadSharedItems(reader, field);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				ReadFieldGroup(reader, field);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Attaches a new PivotRange to the field as its Grouping, marks the field collapsed, then
	/// reads the group's index attributes and its child elements.
	/// </summary>
	private void ReadFieldGroup(XmlTextReader reader, SheetRecord field)
	{
		int key = 16;
		PivotRange range = new PivotRange(field);
		field.Grouping = range;
		field.SetCollapsed(true);
		if (reader.HasAttributes)
		{
			// Unlike most readers here, the attributes are matched by local name alone, without
			// checking their namespace.
			while (reader.MoveToNextAttribute())
			{
				string name = reader.LocalName;
				if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					range.parentIndex = EnumTextConverter2.ParseInt(reader.Value);
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					range.baseIndex = EnumTextConverter2.ParseInt(reader.Value);
				}
			}
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Children outside the atomized namespace are skipped before any name is compared.
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				// ReadRangeProperties reads only attributes and leaves the reader on the element,
				// so Skip moves past it here.
				ReadRangeProperties(reader, range);
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				// ReadDiscreteItems stops on its own end tag without consuming it, and this Skip
				// moves past that tag.
				ReadDiscreteItems(reader, range);
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				// ReadGroupItems consumes its own end tag, so no Skip follows it.
				ReadGroupItems(reader, range);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Collects one attribute string per matching child into groupTypeItems, which is created only
	/// for a non-empty element. An entry is null when the child lacks the attribute.
	/// </summary>
	private void ReadDiscreteItems(XmlTextReader reader, PivotRange range)
	{
		int key = 7;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		range.groupTypeItems = new ArrayList();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				range.groupTypeItems.Add(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Reads the numeric and date range settings of a grouping from attributes only and leaves the
	/// reader on the element for the caller to skip.
	/// </summary>
	private void ReadRangeProperties(XmlTextReader reader, PivotRange range)
	{
		int key = 8;
		if (!reader.HasAttributes)
		{
			return;
		}
		while (reader.MoveToNextAttribute())
		{
			if (reader.NamespaceURI != "")
			{
				continue;
			}
			string name = reader.LocalName;
			if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				range.groupLevel = EnumTextConverter2.ParseStyle(reader.Value);
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				// The auto flags are true only when the value equals the compared string; any
				// other value sets them false.
				range.autoEnd = reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				range.autoStart = reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				// DateTime.Parse uses the current culture and throws FormatException when the text
				// cannot be read as a date.
				range.startDate = DateTime.Parse(reader.Value);
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				range.endDate = DateTime.Parse(reader.Value);
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				range.startNumber = EnumTextConverter2.ParseDouble(reader.Value);
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				range.endNumber = EnumTextConverter2.ParseDouble(reader.Value);
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				range.groupInterval = EnumTextConverter2.ParseDouble(reader.Value);
			}
		}
		reader.MoveToElement();
	}

	/// <summary>
	/// Reads the group items into groupItems, one SharedState per recognized child. The payload
	/// type depends on the child: text, double, DateTime, bool, null for a missing value, or raw
	/// text. IsActive is set when a second attribute matches.
	/// </summary>
	private void ReadGroupItems(XmlTextReader reader, PivotRange range)
	{
		int key = 10;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		range.groupItems = new ArrayList();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				SharedState text = new SharedState();
				text.Payload = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					text.IsActive = true;
				}
				range.groupItems.Add(text);
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				SharedState number = new SharedState();
				number.Payload = EnumTextConverter2.ParseDouble(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
				if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					number.IsActive = true;
				}
				range.groupItems.Add(number);
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				SharedState date = new SharedState();
				// Convert.ToDateTime returns DateTime.MinValue when the attribute is absent,
				// because GetAttribute then returns null.
				date.Payload = Convert.ToDateTime(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
				if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					date.IsActive = true;
				}
				range.groupItems.Add(date);
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				SharedState flag = new SharedState();
				flag.Payload = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					flag.IsActive = true;
				}
				range.groupItems.Add(flag);
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				SharedState missing = new SharedState();
				missing.Payload = null;
				if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					missing.IsActive = true;
				}
				range.groupItems.Add(missing);
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				SharedState other = new SharedState();
				other.Payload = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					other.IsActive = true;
				}
				range.groupItems.Add(other);
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Applies the shared items attributes to the field's flags, then adds one SharedState per
	/// child in the atomized namespace to field.SharedItems.
	/// </summary>
	private void ReadSharedItems(XmlTextReader reader, SheetRecord field)
	{
		int key = 4;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					// Each flag is set true or false from a comparison with the matching string,
					// so a present attribute overrides any earlier value.
					field.SetOpen(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					field.SetProtected(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					field.SetActive(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					field.SetPinned(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					field.SetDeleted(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					field.HasLongText = reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				}
			}
			reader.MoveToElement();
		}
		// A self-closing element holds no items, so the field is marked not selected.
		if (reader.IsEmptyElement)
		{
			field.SetSelected(false);
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
				continue;
			}
			// The field counts as selected as soon as one namespaced child is found. From here on
			// SharedItems is expected to have been created by ReadCacheField.
			field.SetSelected(true);
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				SharedState text = new SharedState();
				string raw = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				// Text values pass through CellTokenMapper.UnescapeName before they are stored.
				text.Payload = CellTokenMapper.UnescapeName(raw);
				if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					text.IsActive = true;
				}
				field.SharedItems.Add(text);
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				SharedState number = new SharedState();
				string value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				// Values of up to 16 characters that contain a '.', or values containing either of
				// the other strings, go through ParseDouble. Anything else goes through
				// decimal.Parse with the invariant culture, so a 20-digit integer such as
				// 12345678901234567890 is parsed exactly and then converted to the nearest double.
				if ((value.Length <= 16 && value.IndexOf('.') != -1) || value.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1 || value.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1)
				{
					number.Payload = EnumTextConverter2.ParseDouble(value);
				}
				else
				{
					number.Payload = (double)decimal.Parse(value, CultureInfo.InvariantCulture);
				}
				if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					number.IsActive = true;
				}
				field.SharedItems.Add(number);
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				SharedState date = new SharedState();
				date.Payload = Convert.ToDateTime(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
				if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					date.IsActive = true;
				}
				field.SharedItems.Add(date);
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				SharedState flag = new SharedState();
				flag.Payload = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					flag.IsActive = true;
				}
				field.SharedItems.Add(flag);
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				SharedState missing = new SharedState();
				missing.Payload = null;
				if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					missing.IsActive = true;
				}
				field.SharedItems.Add(missing);
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				SharedState other = new SharedState();
				other.Payload = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					other.IsActive = true;
				}
				field.SharedItems.Add(other);
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Reads the root attributes into the definition; recordsId is kept for LoadRecords. The
	/// matching is by local name alone.
	/// </summary>
	private void ReadDefinitionAttributes(XmlTextReader reader)
	{
		int key = 11;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// The flag is set before the attributes are read, so a matching attribute further down can
		// clear it again.
		definition.SetFlag(true, 1);
		if (!reader.HasAttributes)
		{
			// With no attributes the reader is already on the element, so no MoveToElement is
			// needed.
			return;
		}
		while (reader.MoveToNextAttribute())
		{
			string name = reader.LocalName;
			if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				recordsId = reader.Value;
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				definition.Description = reader.Value;
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					definition.OptionFlag = true;
				}
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					definition.SetFlag(false, 1);
				}
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				definition.RecordCount = EnumTextConverter2.ParseInt(reader.Value);
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				definition.StreamIndex = EnumTextConverter2.ParseInt(reader.Value);
			}
		}
		reader.MoveToElement();
	}

	/// <summary>
	/// Decides from the source type whether the cache's data can be taken from the workbook. Types
	/// other than Worksheet and Consolidation are recorded in CellLinks, marked Copied, and the
	/// whole element is skipped.
	/// </summary>
	private void ReadCacheSource(XmlTextReader reader)
	{
		int key = 19;
		string type = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		definition.SourceKind = EnumTextConverter2.ParseArrowHeadStyle(type);
		if (definition.SourceKind != SourceKind.Worksheet && definition.SourceKind != SourceKind.Consolidation)
		{
			// The LookupEntry pairs cacheName with cacheId; the same entry is added at every point
			// below where the source cannot be resolved.
			workbook.adae.glu.CellLinks.Add(new LookupEntry
			{
				Value = cacheName,
				Name = cacheId
			});
			definition.Copied = true;
			reader.Skip();
			return;
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				ReadWorksheetSource(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				ReadConsolidation(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Reads a consolidation source. The attribute check comes first so that RetainItems is already
	/// set when ReadPages sizes ItemNames.
	/// </summary>
	private void ReadConsolidation(XmlTextReader reader)
	{
		int key = 15;
		if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
		{
			definition.RetainItems = false;
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				ReadPages(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				ReadRangeSets(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Reads the range sets of a consolidation. ItemIndexes is reset to an empty jagged array and
	/// grown one slot per set, so the set at position 2 grows it to length 3 before ReadRangeSet
	/// fills it.
	/// </summary>
	private void ReadRangeSets(XmlTextReader reader)
	{
		int key = 12;
		ArrayList areas = new ArrayList();
		int setIndex = 0;
		definition.ItemIndexes = new int[0][];
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				if (setIndex >= definition.ItemIndexes.Length)
				{
					int[][] grownSets = definition.ItemIndexes;
					Array.Resize(ref grownSets, setIndex + 1);
					definition.ItemIndexes = grownSets;
				}
				ReadRangeSet(reader, areas, setIndex);
				setIndex++;
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// With no resolved areas, the definition's existing Areas is left unchanged.
		if (areas.Count == 0)
		{
			return;
		}
		definition.Areas = new ReferenceToken2[areas.Count];
		for (int index = 0; index < areas.Count; index++)
		{
			definition.Areas[index] = (ReferenceToken2)areas[index];
		}
	}

	/// <summary>
	/// Reads the page name lists. When RetainItems is true, ItemNames has one slot and further
	/// pages are skipped, so three pages give length 1; otherwise the array grows to one slot per
	/// page, giving length 3.
	/// </summary>
	private void ReadPages(XmlTextReader reader)
	{
		int key = 0;
		int pageIndex = 0;
		if (definition.RetainItems)
		{
			definition.ItemNames = new string[1][];
		}
		else
		{
			definition.ItemNames = new string[0][];
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				if (pageIndex >= definition.ItemNames.Length)
				{
					if (definition.RetainItems)
					{
						reader.Skip();
						continue;
					}
					string[][] grownPages = definition.ItemNames;
					Array.Resize(ref grownPages, pageIndex + 1);
					definition.ItemNames = grownPages;
				}
				ReadPage(reader, pageIndex);
				pageIndex++;
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Sets the slot to an empty array first, so a self-closing page still leaves a non-null entry,
	/// then replaces it with the collected names, which can include nulls for children lacking the
	/// attribute.
	/// </summary>
	private void ReadPage(XmlTextReader reader, int pageIndex)
	{
		int key = 4;
		ArrayList names = new ArrayList();
		definition.ItemNames[pageIndex] = new string[0];
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				names.Add(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		definition.ItemNames[pageIndex] = (string[])names.ToArray(typeof(string));
	}

	/// <summary>
	/// Reads one range set: it sizes the set's index array, records the reference, name and sheet
	/// attributes, and resolves them to an area on a sheet.
	/// </summary>
	private void ReadRangeSet(XmlTextReader reader, ArrayList areas, int setIndex)
	{
		int key = 15;
		string reference = null;
		string name = null;
		string sheetName = null;
		if (reader.HasAttributes)
		{
			// The array length follows the first attribute found in this order, giving 4, 3, 2 or
			// 1 slots. An element without attributes leaves the slot null.
			if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != null)
			{
				definition.ItemIndexes[setIndex] = new int[4];
			}
			else if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != null)
			{
				definition.ItemIndexes[setIndex] = new int[3];
			}
			else if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != null)
			{
				definition.ItemIndexes[setIndex] = new int[2];
			}
			else
			{
				definition.ItemIndexes[setIndex] = new int[1];
			}
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				string attribute = reader.LocalName;
				if (attribute == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					definition.ItemIndexes[setIndex][0] = EnumTextConverter2.ParseInt(reader.Value);
				}
				else if (attribute == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					definition.ItemIndexes[setIndex][1] = EnumTextConverter2.ParseInt(reader.Value);
				}
				else if (attribute == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					definition.ItemIndexes[setIndex][2] = EnumTextConverter2.ParseInt(reader.Value);
				}
				else if (attribute == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					definition.ItemIndexes[setIndex][3] = EnumTextConverter2.ParseInt(reader.Value);
				}
				else if (attribute == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					reference = reader.Value;
				}
				else if (attribute == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					name = reader.Value;
				}
				else if (attribute == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					sheetName = reader.Value;
				}
			}
			reader.MoveToElement();
		}
		// The element's content is not used; the rest of the method works from the saved attribute
		// values.
		reader.Skip();
		// A sheet name without a defined name means a plain address on that sheet.
		if (name == null && sheetName != null)
		{
			sourceSheet = workbook.Sheets().FindByName(sheetName);
			if (sourceSheet == null)
			{
				workbook.adae.glu.CellLinks.Add(new LookupEntry
				{
					Value = cacheName,
					Name = cacheId
				});
				definition.Copied = true;
				return;
			}
			ReferenceToken2 token = new ReferenceToken2(definition, sourceSheet, reference);
			CellRange6 area = sourceSheet.Context().ResolveAddress(reference);
			token.Area = area;
			token.SecondArea = area;
			areas.Add(token);
			token.Name.SetSheetName(sheetName);
			int height = area.Height();
			// Each resolved set overwrites the counts, so the last one wins. For example, 10 rows
			// by 4 columns give FieldCount and RecordCount 10, MaxItemIndex 3 and an item store of
			// max(3, 10) = 10 by 10.
			definition.FieldCount = height;
			definition.RecordCount = height;
			definition.MaxItemIndex = area.Width() - 1;
			definition.Source = sourceSheet;
			definition.Fields = new ArrayList(definition.FieldCount);
			int size = Math.Max(definition.MaxItemIndex, definition.RecordCount);
			definition.ItemStoreData = new CellBlock(definition, size, definition.FieldCount);
			return;
		}
		bool noSheet = sheetName == null;
		if (!noSheet)
		{
			sourceSheet = workbook.Sheets().FindByName(sheetName);
			if (sourceSheet == null)
			{
				workbook.adae.glu.CellLinks.Add(new LookupEntry
				{
					Value = cacheName,
					Name = cacheId
				});
				definition.Copied = true;
				return;
			}
		}
		bool global = false;
		// A sheet-scoped lookup uses the sheet's row count, or -1 when no sheet is given; a miss
		// falls back to a workbook-level lookup.
		int rowCount = noSheet ? -1 : sourceSheet.RowCount();
		CellRecord named = workbook.Sheets().Names().Find(name, rowCount);
		if (named == null)
		{
			global = true;
			named = workbook.Sheets().Names().Find(name);
		}
		if (named == null)
		{
			workbook.adae.glu.CellLinks.Add(new LookupEntry
			{
				Value = cacheName,
				Name = cacheId
			});
			definition.Copied = true;
			return;
		}
		if (global)
		{
			// For a workbook-level name, the source sheet is the one the name's range points to.
			sourceSheet = named.ResolveRange.SheetData();
		}
		CellRange6 range = named.GetRange();
		if (range == null)
		{
			workbook.adae.glu.CellLinks.Add(new LookupEntry
			{
				Value = cacheName,
				Name = cacheId
			});
			definition.Copied = true;
			return;
		}
		ReferenceToken2 rangeToken = new ReferenceToken2(definition, sourceSheet, name);
		rangeToken.Area = range;
		rangeToken.SecondArea = range;
		areas.Add(rangeToken);
		int rangeHeight = range.Height();
		definition.FieldCount = rangeHeight;
		definition.RecordCount = rangeHeight;
		definition.MaxItemIndex = range.Width() - 1;
		definition.Source = sourceSheet;
		definition.Fields = new ArrayList(definition.FieldCount);
		definition.ItemStoreData = new CellBlock(definition, definition.MaxItemIndex, definition.FieldCount);
	}

	/// <summary>
	/// Reads a worksheet source. It takes the address, defined name, sheet and relationship id from
	/// attributes, then resolves them into an area on a sheet, a name or table range, or an
	/// external reference that is recorded in CellLinks.
	/// </summary>
	private void ReadWorksheetSource(XmlTextReader reader)
	{
		int key = 11;
		ArrayList areas = new ArrayList();
		ReferenceToken2 token = null;
		string reference = null;
		string name = null;
		string sheetName = null;
		string relationId = null;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					reference = reader.Value;
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					name = reader.Value;
					// The name loses its first character when it starts with the compared string.
					if (name.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
					{
						name = name.Substring(1);
					}
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					sheetName = reader.Value;
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					relationId = reader.Value;
				}
			}
			reader.MoveToElement();
		}
		reader.Skip();
		if (name == null && sheetName != null)
		{
			sourceSheet = workbook.Sheets().FindByName(sheetName);
			// A non-empty relationship id marks the data as external. The area keeps the raw
			// reference with no sheet, and the cache is recorded in CellLinks and marked Copied.
			if (relationId != null && relationId.Length > 0)
			{
				Hashtable aliases = recordIndex.Aliases;
				if (aliases == null)
				{
					// With no alias table, the method returns before any area or LookupEntry is
					// recorded.
					return;
				}
				if (!aliases.ContainsKey(relationId))
				{
					throw new CriteriaException(StatusCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + recordsId + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				}
				FilePathInfo info = (FilePathInfo)aliases[relationId];
				token = new ReferenceToken2(definition, null, reference);
				areas.Add(token);
				string path = info.Path;
				string prefix = "";
				if (path.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
				{
					path = path.Substring(1);
				}
				// The prefix is built only when the path passes both checks; otherwise it stays
				// empty and Literal is just the sheet name.
				if (path.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1 && path.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
				{
					int separator = path.LastIndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					prefix = path.Substring(0, separator + 1) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + path.Substring(separator + 1) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				}
				token.Literal = prefix.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) + sheetName;
				definition.Fields = new ArrayList(definition.FieldCount);
				if (areas.Count != 0)
				{
					definition.Areas = new ReferenceToken2[areas.Count];
					for (int index = 0; index < areas.Count; index++)
					{
						definition.Areas[index] = (ReferenceToken2)areas[index];
					}
				}
				workbook.adae.glu.CellLinks.Add(new LookupEntry
				{
					Value = cacheName,
					Name = cacheId
				});
				definition.Copied = true;
				return;
			}
			if (sourceSheet == null)
			{
				workbook.adae.glu.CellLinks.Add(new LookupEntry
				{
					Value = cacheName,
					Name = cacheId
				});
				definition.Copied = true;
				return;
			}
			// A missing address leaves no area and no change to the counts, although the sheet was
			// found.
			if (reference != null)
			{
				token = new ReferenceToken2(definition, sourceSheet, reference);
				CellRange6 area = sourceSheet.Context().ResolveAddress(reference);
				token.Area = area;
				token.SecondArea = area;
				// On this path relationId is null or empty.
				token.Alias = relationId;
				areas.Add(token);
				token.Name.SetSheetName(sheetName);
				int height = area.Height();
				definition.FieldCount = height;
				definition.RecordCount = height;
				definition.MaxItemIndex = area.Width() - 1;
				definition.Source = sourceSheet;
				definition.Fields = new ArrayList(definition.FieldCount);
			}
		}
		else if (name != null)
		{
			bool noSheet = sheetName == null;
			if (!noSheet)
			{
				sourceSheet = workbook.Sheets().FindByName(sheetName);
				if (sourceSheet == null)
				{
					workbook.adae.glu.CellLinks.Add(new LookupEntry
					{
						Value = cacheName,
						Name = cacheId
					});
					definition.Copied = true;
					return;
				}
			}
			bool global = false;
			int rowCount = noSheet ? -1 : sourceSheet.RowCount();
			// The name is looked up first in the sheet's scope (row count -1 when no sheet is
			// given), then in the workbook scope. If neither is found, the tables of every sheet
			// are searched.
			CellRecord named = workbook.Sheets().Names().Find(name, rowCount);
			CellRange6 range = null;
			if (named == null)
			{
				global = true;
				named = workbook.Sheets().Names().Find(name);
			}
			if (named != null)
			{
				if (global)
				{
					sourceSheet = named.ResolveRange.SheetData();
				}
				range = named.GetRange();
				if (range == null)
				{
					workbook.adae.glu.CellLinks.Add(new LookupEntry
					{
						Value = cacheName,
						Name = cacheId
					});
					definition.Copied = true;
					return;
				}
			}
			else
			{
				bool found = false;
				// The outer loop stops at the first match; the inner break ends the scan of the
				// current sheet's tables.
				for (int sheetIndex = 0; sheetIndex < workbook.Sheets().Count && !found; sheetIndex++)
				{
					Worksheet2 sheet = workbook.Sheets().GetAt(sheetIndex);
					for (int regionIndex = 0; regionIndex < sheet.Regions().Count; regionIndex++)
					{
						SheetRegion region = sheet.Regions().GetAt(regionIndex);
						// An exact match with a table's display name selects the whole table; its
						// width is LastColumn - FirstColumn + 1.
						if (name.Equals(region.DisplayName()))
						{
							range = sheet.Context().CreateRange(region.FirstRow(), region.FirstColumn(), region.LastRow() - region.FirstRow() + 1, region.LastColumn() - region.FirstColumn() + 1);
							range.SetRawName(region.BaseName());
							sourceSheet = region.CreateRangeInfo().SheetData();
							found = true;
							break;
						}
						// Otherwise the name must be at least as long as the table name, contain
						// ':' and end with the compared string before column names are parsed from
						// it.
						if (name.Length < region.DisplayName().Length || name.IndexOf(':') == -1 || !name.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
						{
							continue;
						}
						string cleaned = name.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)).Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
						string tableName = cleaned.Substring(0, region.DisplayName().Length);
						if (tableName != region.DisplayName())
						{
							continue;
						}
						int colon = cleaned.IndexOf(':');
						// The first column name runs from two characters after the table name to
						// one before the colon. The last runs from two after the colon to two
						// before the end. With a one-character table name and the colon at 5 in a
						// 10-character string, these are the single characters at 3 and 7.
						string firstColumnName = cleaned.Substring(tableName.Length + 2, colon - tableName.Length - 3);
						string lastColumnName = cleaned.Substring(colon + 2, cleaned.Length - colon - 4);
						int firstColumn = region.Cells().IndexOfName(firstColumnName);
						int lastColumn = region.Cells().IndexOfName(lastColumnName);
						// When either column name is missing from the table, the next table is
						// tried.
						if (firstColumn == -1 || lastColumn == -1)
						{
							continue;
						}
						range = sheet.Context().CreateRange(region.FirstRow(), firstColumn, region.LastRow() - region.FirstRow() + 1, lastColumn + 1);
						range.SetRawName(name);
						sourceSheet = region.CreateRangeInfo().SheetData();
						found = true;
						break;
					}
				}
				if (!found)
				{
					workbook.adae.glu.CellLinks.Add(new LookupEntry
					{
						Value = cacheName,
						Name = cacheId
					});
					definition.Copied = true;
					return;
				}
			}
			range.SetRawName(name);
			token = new ReferenceToken2(definition, sourceSheet, name);
			if (sheetName == null)
			{
				// Without a sheet name, the token is marked quoted.
				token.IsQuoted = true;
			}
			token.Area = range;
			token.SecondArea = range;
			areas.Add(token);
			// The counts follow the range as in the address case: FieldCount and RecordCount are
			// its height and MaxItemIndex is its width minus one.
			int rangeHeight = range.Height();
			definition.FieldCount = rangeHeight;
			definition.RecordCount = rangeHeight;
			definition.MaxItemIndex = range.Width() - 1;
			definition.Source = sourceSheet;
			definition.Fields = new ArrayList(definition.FieldCount);
		}
		if (areas.Count == 0)
		{
			return;
		}
		definition.Areas = new ReferenceToken2[areas.Count];
		for (int index = 0; index < areas.Count; index++)
		{
			definition.Areas[index] = (ReferenceToken2)areas[index];
		}
	}

	/// <summary>
	/// Positions the reader on the root element, checks its namespace and local name, and atomizes
	/// the namespace for later ReferenceEquals checks. An unknown namespace throws
	/// CriteriaException with InvalidFormat; a wrong root throws ApplicationException.
	/// </summary>
	private void ReadRootElement(XmlTextReader reader)
	{
		int key = 13;
		reader.XmlResolver = null;
		// Whitespace that is not significant is not reported, so MoveToContent and the NodeType
		// checks only meet content.
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		reader.MoveToContent();
		string uri = reader.NamespaceURI;
		if (!CellTokenMapper.IsPresent(uri))
		{
			throw new CriteriaException(StatusCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + uri);
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
		{
			throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		XmlNameTable nameTable = reader.NameTable;
		// NameTable.Add returns the instance the reader itself uses for this string, which is what
		// lets the children's namespace strings be compared by reference.
		namespaceUri = nameTable.Add(uri);
	}
}
