/*
 * Reads the XML of a pivot cache definition into an XlsPivotCache. The public entry point sends
 * each child element either to a private reader or to a routine that keeps the raw element as a
 * stream in the cache's PreservedElements. All readers share one forward-only XmlReader, so each
 * must leave the cursor past the element it consumed, because the next sibling's handling depends
 * on that position. Cache fields are appended to cache.CacheFields in document order, and group
 * parsing resolves field positions against that growing list. Record values become per-record byte
 * buffers through cache.AddRecordValue, and small helpers read typed attributes, with a default
 * when an attribute is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

/// <summary>
/// Holds no state of its own: everything read lives in the XmlReader position and in the cache,
/// field and rule objects passed in.
/// </summary>
internal class PivotCacheXmlParser
{
	
	#region Cache
	
	/// <summary>
	/// Precondition: the reader is on the definition element, with its attributes still reachable.
	/// Throws ArgumentNullException for a null reader, cache or book; preservedRelationId starts as
	/// null and takes the relation id attribute when it is present.
	/// </summary>
	public static void ReadPivotCacheDefinition(XmlReader reader, XlsPivotCache cache, IWorkbook book, string rsId,
	                       RelationsCollection relations, out string preservedRelationId)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		if(cache == null)
			throw new ArgumentNullException("cache");
		
		if(book == null)
			throw new ArgumentNullException("book");
		
		preservedRelationId = null;
		// The book must be an XlsWorkbook, since its Options and PreservesPivotCache are reached
		// only through this cast.
		XlsWorkbook book2 = book as XlsWorkbook;
		
		// When pivot parsing is switched off, the whole element is handed to
		// ShapeParser.ReadNodeAsStream and the returned stream is kept in PreservesPivotCache,
		// with nothing copied to cache.
		if(book2.Options == ExcelParseOptions.DoNotParsePivotTable) {
			book2.PreservesPivotCache.Add(ShapeParser.ReadNodeAsStream(reader));
			return;
		}
		
		string idTag = "id";
		if(reader.MoveToAttribute(idTag, "")) {
			cache.RelationId = reader.Value;
			preservedRelationId = reader.Value;
		}
		
		// RefreshDate can be set twice: here through UtilityMethods.DoubleToDate and again below
		// through DateTime.FromOADate, and when both attributes are present the later assignment
		// wins.
		if(reader.MoveToAttribute("")) {
			double number = XmlConvert.ToDouble(reader.Value);
			cache.RefreshDate = UtilityMethods.DoubleToDate(number);
		}
		
		// Absent boolean attributes become false and absent integer ones become 0, except
		// IsSaveData, whose default is true.
		cache.IsBackgroundQuery = ReadBooleanAttribute(reader, "");
		cache.CreatedVersion = ReadIntAttribute(reader, "");
		cache.EnableRefresh = ReadBooleanAttribute(reader, "");
		cache.IsInvalidData = ReadBooleanAttribute(reader, "");
		cache.MinRefreshableVersion = ReadIntAttribute(reader, "");
		cache.IsOptimizedCache = ReadBooleanAttribute(reader, "");
		
		if(reader.MoveToAttribute(""))
			cache.RefreshedBy = reader.Value;
		
		if(reader.MoveToAttribute("")) {
			double date = XmlConvert.ToDouble(reader.Value);
			cache.RefreshDate = DateTime.FromOADate(date);
		}
		
		cache.RefreshedVersion = ReadIntAttribute(reader, "");
		cache.IsRefreshOnLoad = ReadBooleanAttribute(reader, "");
		cache.IsSaveData = ReadBooleanAttribute(reader, "", true);
		cache.SupportAdvancedDrill = ReadBooleanAttribute(reader, "");
		cache.IsSupportSubQuery = ReadBooleanAttribute(reader, "");
		cache.IsUpgradeOnRefresh = ReadBooleanAttribute(reader, "");
		
		// Steps from the start tag to its first child so the loop sees child nodes; each branch
		// must consume its whole child, or the loop meets the same node again.
		reader.Read();
		
		// Stops on the definition's end tag, which is left unread for the caller.
		while(reader.NodeType != XmlNodeType.EndElement) {
			string name = reader.LocalName;
			
			if(name == "")
				ReadCacheSource(reader, cache, book, relations);
			else if(name == "")
				ReadCacheFieldDefinitions(reader, cache);
			else if(name == "")
				ReadCalculatedItems(reader, cache.CacheFields);
			else if(name == "extLst")
				ReadExtensionList(reader, cache);
			else if(name == "cacheHierarchies")
				ReadCacheHierarchies(reader, cache);
			else if(name == "dTable")
				ReadDataTable(reader, cache);
			else if(name == "plcView")
				ReadPlcView(reader, cache);
			else if(name == "cacheSource")
				PreserveCacheSource(reader, cache);
			else if(name == "") {
				// XmlWriter.WriteNode copies the current element and its subtree into a UTF-8
				// stream and advances the reader past it; Flush pushes buffered output into the
				// stream before it is stored as cache.ExtStream.
				MemoryStream extStream = new MemoryStream();
				XmlWriter writer = UtilityMethods.CreateWriter(extStream, Encoding.UTF8);
				writer.WriteNode(reader, false);
				writer.Flush();
				cache.ExtStream = extStream;
			}
			else
				reader.Skip();
		}
	}
	
	/// <summary>
	/// Looks up the relation by id, calls Validate on it, and asks the workbook's DataHolder for a
	/// reader over the related part at itemPath, which also reports the preserved relation id.
	/// Throws ArgumentNullException for a null rsId, book or relations.
	/// </summary>
	private static XmlReader GetRelationReader(string rsId, string itemPath, XlsWorkbook book,
	                       RelationsCollection relations, out string preservedRelationId)
	{
		if(rsId == null)
			throw new ArgumentNullException("rsId");
		
		if(book == null)
			throw new ArgumentNullException("book");
		
		if(relations == null)
			throw new ArgumentNullException("relations");
		
		NamedFlag relation = relations[rsId];
		relation.Validate();
		
		return book.DataHolder.CreateReader(relation, itemPath, out preservedRelationId);
	}
	
	/// <summary>
	/// Reads the source type attribute, then lets the type choose the handling: a worksheet source
	/// steps into its child and parses it, external and consolidation sources are kept raw, and a
	/// scenario source is only stepped over.
	/// </summary>
	private static void ReadCacheSource(XmlReader reader, XlsPivotCache cache, IWorkbook book,
	                RelationsCollection relations)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		if(cache == null)
			throw new ArgumentNullException("cache");
		if (book == null)
			throw new ArgumentNullException("book");
		string idTag = "";
		
		if(reader.MoveToAttribute(idTag))
			cache.SourceType = ParseDataSourceType(reader.Value);
		
		// When the type attribute is absent, the type the cache already holds decides the branch.
		DataSourceType type = cache.SourceType;
		
		switch(type) {
			case DataSourceType.Worksheet: {
				reader.Read();
				ReadWorksheetSource(reader, cache, book, relations);
				break;
			}
			case DataSourceType.ExternalData: {
				ReadExternalSource(reader, cache, book, relations);
				break;
			}
			case DataSourceType.ScenarioPivotTable:{
				reader.Read();
				break;
			}
			case DataSourceType.Consolidation:
				ReadConsolidationSource(reader, cache, book, relations);
				break;
		}
		
		// Returns from any attribute to the element so LocalName names the element; if the reader
		// is still on the source element, one Read moves past it.
		reader.MoveToElement();
		if(reader.LocalName == idTag)
			reader.Read();
	}
	
	/// <summary>
	/// Keeps the consolidation source element as a preserved stream instead of parsing it. When
	/// PreservedElements is null it returns without moving the reader.
	/// </summary>
	private static void ReadConsolidationSource(XmlReader reader, XlsPivotCache cache, IWorkbook book,
	                RelationsCollection relations)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		if(cache == null)
			throw new ArgumentNullException("cache");
		
		if(book == null)
			throw new ArgumentNullException("book");
		
		if(cache.PreservedElements == null)
			return;
		
		reader.MoveToElement();
		Stream sourceStream = ShapeParser.ReadNodeAsStream(reader);
		
		cache.PreservedElements.Add("", sourceStream);
	}
	
	/// <summary>
	/// Reads the worksheet source child through its relation id, reference, name and sheet
	/// attributes, and sets cache.SourceRange from whichever of them applies.
	/// </summary>
	private static void ReadWorksheetSource(XmlReader reader, XlsPivotCache cache, IWorkbook book,
	                RelationsCollection relations)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		if(cache == null)
			throw new ArgumentNullException("cache");
		
		if(book == null)
			throw new ArgumentNullException("book");
		
		XlsWorkbook book2 = book as XlsWorkbook;
		
		IXLSRange range = null;
		
		string relationId, reference, title, sheetName;
		relationId = reference = title = sheetName = null;
		
		string idTag = "id";
		if(reader.MoveToAttribute(idTag, ""))
			relationId = reader.Value;
		
		if(reader.MoveToAttribute(""))
			reference = reader.Value;
		
		if(reader.MoveToAttribute(""))
			title = reader.Value;
		
		if(reader.MoveToAttribute(""))
			sheetName = reader.Value;
		
		// The attributes are taken in priority order: a relation id wins over a name, and a name
		// wins over a reference plus sheet. With a relation id, the external relation and the raw
		// element are kept, and SourceRange stays null.
		if(relationId != null) {
			cache.RelationId = relationId;
			cache.PreservedExtenalRelation = relations[relationId];
			
			reader.MoveToElement();
			Stream buffer = ShapeParser.ReadNodeAsStream(reader);
			
			cache.PreservedElements.Add(idTag, buffer);
		}
		else if(title != null) {
			// A name not found in book.Names leaves range null, while RangeName is still recorded.
			INamedRange namedRange = book.Names[title];
			if(namedRange != null)
				range = namedRange.RefersToRange;
			
			cache.RangeName = title;
		}
		else {
			// The reference text is parsed with the workbook's FormulaUtil and only the first
			// token is used; it must implement IRangeProvider to give the range on the named
			// sheet.
			FormulaUtil filter = book2.DataHolder.GetWorkbook().FormulaUtil;
			
			Ptg[] tokens = filter.ParseFormulaString(reference);
			
			IRangeProvider provider = tokens[0] as IRangeProvider;
			
			IWorksheet sheet = book.Worksheets[sheetName];
			
			if(sheet != null) {
				range = provider.GetRange(book, sheet);
			}
			else {
				// When the sheet is not in the workbook, the element is kept raw and SourceRange
				// stays null.
				reader.MoveToElement();
				Stream sourceStream = ShapeParser.ReadNodeAsStream(reader);
				
				cache.PreservedElements.Add("", sourceStream);
			}
		}
		
		cache.SourceRange = range;
		
		// Moves on unless the reader already stands on an end tag.
		if(reader.NodeType != XmlNodeType.EndElement)
			reader.Read();
	}
	
	/// <summary>
	/// Keeps the external source element raw, as ReadConsolidationSource does, and returns without
	/// moving the reader when PreservedElements is null.
	/// </summary>
	private static void ReadExternalSource(XmlReader reader, XlsPivotCache cache, IWorkbook book,
	                RelationsCollection relations)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		if(cache == null)
			throw new ArgumentNullException("cache");
		
		if(book == null)
			throw new ArgumentNullException("book");
		
		if(cache.PreservedElements == null)
			return;
		
		reader.MoveToElement();
		Stream sourceStream = ShapeParser.ReadNodeAsStream(reader);
		
		cache.PreservedElements.Add("", sourceStream);
	}
	
	/// <summary>
	/// Reads the fields container. The reader must be on the expected element, or XmlException is
	/// thrown; an empty container is stepped over and no fields are added.
	/// </summary>
	private static void ReadCacheFieldDefinitions(XmlReader reader, XlsPivotCache cache)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		if(cache == null)
			throw new ArgumentNullException("cache");
		
		if(reader.LocalName != "")
			throw new XmlException("");
		
		if(reader.IsEmptyElement) {
			reader.Read();
			return;
		}
		
		reader.Read();
		
		while(reader.NodeType != XmlNodeType.EndElement) {
			if(reader.NodeType == XmlNodeType.Element) {
				// Each field is added only after ReadCacheField returns, so while it is being read
				// CacheFields.Count equals its future index, which ReadFieldSharedItems relies on.
				if(reader.LocalName == "") {
					XlsPivotCacheField field = new XlsPivotCacheField();
					ReadCacheField(reader, field, cache);
					cache.CacheFields.Add(field);
				}
				
				reader.Read();
			}
		}
		
		// Consumes the container's end tag.
		reader.Read();
	}
	
	/// <summary>
	/// Fills one field from its attributes, then reads its shared items and then its grouping. That
	/// order works because each child reader returns at once, without moving, when the reader is
	/// not on its own element.
	/// </summary>
	private static void ReadCacheField(XmlReader reader, XlsPivotCacheField field, XlsPivotCache cache)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		if(field == null)
			throw new ArgumentNullException("field");
		
		if(reader.MoveToAttribute(""))
			field.Name = reader.Value;
		
		field.IsDataBaseField = ReadBooleanAttribute(reader, "");
		
		if(reader.MoveToAttribute(""))
			field.Formula = reader.Value;
		
		// NumFormatIndex is parsed as Int16, so values outside -32768 to 32767 throw
		// OverflowException.
		if(reader.MoveToAttribute(""))
			field.NumFormatIndex = XmlConvert.ToInt16(reader.Value);
		
		if(reader.MoveToAttribute(""))
			field.Caption = reader.Value;
		
		if(reader.MoveToAttribute(""))
			field.Hierarchy = ReadIntAttribute(reader, "");
		
		if(reader.MoveToAttribute(""))
			field.Level = ReadIntAttribute(reader, "");
		
		// The attribute helpers leave the reader on an attribute node, where IsEmptyElement is
		// false, so the reader must return to the element before that test.
		reader.MoveToElement();
		
		if(reader.IsEmptyElement)
			return;
		
		reader.Read();
		ReadSharedItems(reader, field);
		ReadFieldSharedItems(reader, field, cache);
		
		// Skips any child still left after shared items and grouping when the reader is not on the
		// expected element.
		if(reader.LocalName != "")
			reader.Skip();
	}
	
	/// <summary>
	/// Returns without moving when the reader is not on the shared items element. The six boolean
	/// attributes are combined into one PivotDataType; for example, with the number and integer
	/// flags true the type is Number | Integer.
	/// </summary>
	private static void ReadSharedItems(XmlReader reader, XlsPivotCacheField field)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		if(field == null)
			throw new ArgumentNullException("field");
		
		if(reader.LocalName != "")
			return;
		
		PivotDataType type = 0;
		
		if(ReadBooleanAttribute(reader, ""))
			type |= PivotDataType.Blank;
		
		if(ReadBooleanAttribute(reader, ""))
			type |= PivotDataType.Number;
		
		if(ReadBooleanAttribute(reader, ""))
			type |= PivotDataType.Date;
		
		if(ReadBooleanAttribute(reader, ""))
			type |= PivotDataType.String;
		
		if(ReadBooleanAttribute(reader, ""))
			type |= PivotDataType.Integer;
		
		if(ReadBooleanAttribute(reader, ""))
			type |= PivotDataType.LongText;
		
		field.DataType = type;
		reader.MoveToElement();
		
		if(!reader.IsEmptyElement)
			reader.Read();
		
		string value = null;
		// IsParsed becomes true once any child carries the value attribute, or when the branch
		// that adds a null item runs.
		field.IsParsed = false;
		
		if(reader.LocalName != "") {
			while(reader.NodeType != XmlNodeType.EndElement) {
				string name = reader.LocalName;
				
				if(reader.MoveToAttribute("")) {
					value = reader.Value;
					field.IsParsed = true;
				}
				
				if(name == "") {
					// The numeric branch stores an Int32 when the text form of DataType contains
					// the name of Integer, as in a combined value whose string lists Integer, and
					// stores a Double otherwise.
					if(field.DataType.ToString().Contains(PivotDataType.Integer.ToString()))
						field.AddSharedItem(XmlConvert.ToInt32(value));
					else
						field.AddSharedItem(XmlConvert.ToDouble(value));
				}
				else if(name == "") {
					field.AddSharedItem(value);
				}
				else if(name == "") {
					DateTime time = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Unspecified);
					field.AddSharedItem(time);
				}
				else if(name == "") {
					field.AddSharedItem(XmlConvert.ToBoolean(value));
				}
				else if(name == "") {
					field.IsParsed = true;
					field.AddSharedItem(null);
				}
				else if(name == "") {
					field.AddSharedItem(value);
				}
				
				reader.Read();
			}
		}
		
		// Consumes the node the loop stopped on.
		reader.Read();
	}
	
	/// <summary>
	/// Reads the grouping of one field. parentIndex and baseIndex stay -1 when their attributes are
	/// missing.
	/// </summary>
	public static void ReadFieldSharedItems(XmlReader reader, XlsPivotCacheField field, XlsPivotCache cache)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		const string tag = "v";
		
		if(reader.LocalName != tag)
			return;
		
		if(cache == null)
			throw new ArgumentNullException("cache");
		
		XlsPivotCacheField baseField = null;
		int parentIndex = -1;
		int baseIndex = -1;
		
		if(reader.MoveToAttribute(tag))
			parentIndex = XmlConvert.ToInt32(reader.Value);
		
		if(reader.MoveToAttribute(tag)) {
			baseIndex = XmlConvert.ToInt32(reader.Value);
			
			// A base index equal to CacheFields.Count names the field being read, which is not in
			// the list yet. With three fields already added, an index of 3 refers to field itself,
			// and any other index selects an earlier field.
			if(baseIndex != cache.CacheFields.Count)
				baseField = cache.CacheFields[baseIndex];
			else
				baseField = field;
		}
		
		// With a parent index but no base index, only ParentFeildGroupIndex is stored, and the
		// element is stepped over without reading its children.
		if(parentIndex != -1) {
			if(baseIndex == -1) {
				field.ParentFeildGroupIndex = parentIndex;
				reader.Read();
				return;
			}
			
			// FieldGroup must be created before ReadFieldGroup runs, because that method writes
			// into the existing field.FieldGroup.
			field.FieldGroup = new PivotCacheFieldEntry(baseField, parentIndex);
		}
		else {
			field.FieldGroup = new PivotCacheFieldEntry(baseField);
		}
		
		int[] indexes = null;
		string[] strings = null;
		
		reader.Read();
		
		// The three child readers run in this fixed order, and each returns without moving when
		// its element is not current, so absent parts are passed over.
		indexes = ReadIndexArray(reader, field);
		ReadFieldGroup(reader, field);
		strings = ReadStringItems(reader, field);
		
		// Paired indexes and strings go to SetItems; otherwise only the strings go to
		// AddGroupItems, and that array is null when no string items were read.
		if(indexes != null && strings != null)
			field.FieldGroup.SetItems(indexes, strings);
		else
			field.FieldGroup.AddGroupItems(strings);
		
		// These Reads move past nodes the child readers leave behind, such as the string list's
		// end tag, which ReadStringItems does not consume.
		reader.Read();
		reader.Read();
	}
	
	/// <summary>
	/// Collects the attribute of each matching child until the list's end tag, then consumes that
	/// tag. Values go through XmlConvert.ToByte, so anything outside 0 to 255 throws
	/// OverflowException; returns null without moving when the reader is not on the list.
	/// </summary>
	public static int[] ReadIndexArray(XmlReader reader, XlsPivotCacheField field)
	{
		const string tag = "x";
		
		if(reader.LocalName != tag)
			return null;
		
		List<int> backingFields = new List<int>();
		
		while(reader.NodeType != XmlNodeType.EndElement) {
			if(reader.LocalName == tag && reader.MoveToAttribute(tag))
				backingFields.Add(XmlConvert.ToByte(reader.Value));
			
			reader.Read();
		}
		
		reader.Read();
		return backingFields.ToArray();
	}
	
	/// <summary>
	/// Steps into the list and collects the attribute of each matching child; the loop stops on the
	/// end tag without consuming it. Returns null without moving when the reader is not on the
	/// list.
	/// </summary>
	public static string[] ReadStringItems(XmlReader reader, XlsPivotCacheField field)
	{
		const string tag = "v";
		
		if(reader.LocalName != tag)
			return null;
		
		reader.Read();
		
		List<string> backingFields = new List<string>();
		
		while(reader.NodeType != XmlNodeType.EndElement) {
			if(reader.LocalName == tag && reader.MoveToAttribute(tag))
				backingFields.Add(reader.Value);
			
			reader.Read();
		}
		
		return backingFields.ToArray();
	}
	
	/// <summary>
	/// Sets grouping properties on the field's existing FieldGroup, so FieldGroup must already be
	/// assigned. Dates go through Convert.ToDateTime, which uses the current culture, while numbers
	/// use culture-invariant XmlConvert, and the group type is parsed ignoring case.
	/// </summary>
	public static void ReadFieldGroup(XmlReader reader, XlsPivotCacheField field)
	{
		const string tag = "fieldGroup";
		
		if(reader.LocalName != tag)
			return;
		
		PivotCacheFieldEntry oldFieldGroup = field.FieldGroup;
		
		if(reader.MoveToAttribute(tag))
			oldFieldGroup.IsRangeGrouped = XmlConvert.ToBoolean(reader.Value);
		
		if(reader.MoveToAttribute(tag))
			oldFieldGroup.GroupEndDate = Convert.ToDateTime(reader.Value);
		
		if(reader.MoveToAttribute(tag))
			oldFieldGroup.GroupInterval = XmlConvert.ToDouble(reader.Value);
		
		if(reader.MoveToAttribute(tag))
			oldFieldGroup.GroupType = (PivotFieldGroupType)Enum.Parse(typeof(PivotFieldGroupType), reader.Value, true);
		
		if(reader.MoveToAttribute(tag))
			oldFieldGroup.GroupMinimum = XmlConvert.ToDouble(reader.Value);
		
		if(reader.MoveToAttribute(tag))
			oldFieldGroup.GroupStartDate = Convert.ToDateTime(reader.Value);
		
		if(reader.MoveToAttribute(tag))
			oldFieldGroup.GroupMaximum = XmlConvert.ToDouble(reader.Value);
		
		// Moves past the grouping element.
		reader.Read();
	}
	
	/// <summary>
	/// Reads the records with a record index of 0.
	/// </summary>
	public static void ReadCacheFieldsRoot(XmlReader reader, XlsPivotCache cache)
	{
		ReadCacheFields(reader, cache, 0);
	}
	
	/// <summary>
	/// Steps into the records container and reads each matching child as a record, sizing every
	/// record buffer by GetFieldCount. The same recordIndex is passed for every record, and the
	/// returned buffers are not kept here.
	/// </summary>
	public static void ReadCacheFields(XmlReader reader, XlsPivotCache cache, int recordIndex)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		if(cache == null)
			throw new ArgumentNullException("cache");
		
		reader.Read();
		
		int count = cache.CacheFields.GetFieldCount();
		
		while(reader.NodeType != XmlNodeType.EndElement) {
			if(reader.LocalName == "") {
				ReadRecordValues(reader, cache, recordIndex, count);
				reader.Read();
			}
		}
	}
	
	#endregion
	
	/// <summary>
	/// Builds one byte per field for a single record, in child order. An index child stores its
	/// number directly, and each value child is passed to cache.AddRecordValue with its field
	/// position, and the byte it returns is stored.
	/// </summary>
	public static byte[] ReadRecordValues(XmlReader reader, XlsPivotCache cache, int recordIndex, int count)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		if(cache == null)
			throw new ArgumentNullException("cache");
		
		int index = 0;
		string value = null;
		byte[] buffer = new byte[count];
		
		reader.Read();
		
		while(reader.NodeType != XmlNodeType.EndElement) {
			string name = reader.LocalName;
			
			if(reader.MoveToAttribute(""))
				value = reader.Value;
			
			// Children beyond count are counted but not stored: with a count of 3 and four
			// children, the fourth only advances index and the reader.
			if(index >= buffer.Length) {
				index++;
				reader.Read();
				continue;
			}
			
			switch(name) {
				case "x":
					buffer[index] = (byte)XmlConvert.ToUInt32(value);
					break;
				case "n":
					double number = XmlConvert.ToDouble(value);
					buffer[index] = cache.AddRecordValue(index, number);
					break;
				case "s":
					buffer[index] = cache.AddRecordValue(index, value);
					break;
				case "d":
					DateTime time = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Unspecified);
					buffer[index] = cache.AddRecordValue(index, time);
					break;
				case "b":
					bool boolean = XmlConvert.ToBoolean(value);
					buffer[index] = cache.AddRecordValue(index, boolean);
					break;
				case "m":
					buffer[index] = cache.AddRecordValue(index, null);
					break;
			}
			
			index++;
			reader.Read();
		}
		
		// Slots with no child, or whose child has a name outside the switch, keep 0.
		return buffer;
	}
	
	/// <summary>
	/// Reads calculated items and adds each one to the CalculatedItems of the field it belongs to.
	/// Returns without moving when the reader is not on the expected element; fields[0] is used
	/// until an item names another field, so the collection must not be empty.
	/// </summary>
	private static void ReadCalculatedItems(XmlReader reader, CacheFieldCollection fields)
	{
		const string tag = "item";
		
		if(reader.LocalName != tag)
			return;
		
		if(fields == null)
			throw new ArgumentNullException("fields");
		
		reader.Read();
		
		string lastName = null;
		int lastPosition = -1;
		XlsPivotCacheField field = fields[0];
		
		while(reader.NodeType != XmlNodeType.EndElement) {
			if(reader.LocalName == tag) {
				lastPosition = ReadUIntAttribute(reader, tag, -1);
				
				if(reader.MoveToAttribute(tag))
					lastName = reader.Value;
				
				// When an item has no position, the field is found by the name ExtractFieldName
				// takes from the item name, and that field's Index becomes the position.
				if(lastPosition == -1) {
					string nameField = ExtractFieldName(lastName);
					field = fields[nameField];
					lastPosition = field.Index;
				}
				
				PivotCacheFieldInfo item = new PivotCacheFieldInfo(field);
				ConditionalFormatRule rule = item.Items;
				
				if(lastName != null)
					item.Name = lastName;
				
				// The pivot area is parsed before the fallback below, because that fallback reads
				// the first parsed reference.
				ReadPivotFieldProperties(reader, rule);
				
				// Reached with -1 only when the looked-up field's Index is itself -1; the field
				// then comes from the FieldIndex of the first reference, which must exist.
				if(lastPosition == -1) {
					int fieldIndex = rule.References[0].FieldIndex;
					field = fields[fieldIndex];
					item.Index = fieldIndex;
				}
				
				field.CalculatedItems.Add(item);
				reader.Read();
			}
		}
	}
	
	/// <summary>
	/// Reads one pivot area's attributes into rule, stepping into the element first when the reader
	/// is not on it. FieldIndex and FieldPosition default to -1, IsOutline and
	/// CollapsedLevelsAreSubtotals default to true, and the other booleans default to false.
	/// </summary>
	internal static void ReadPivotFieldProperties(XmlReader reader, ConditionalFormatRule rule)
	{
		const string tag = "item";
		
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		if(rule == null)
			throw new ArgumentNullException("rule");
		
		if(reader.LocalName != tag)
			reader.Read();
		
		// The axis text is parsed case-insensitively as PivotAxisTypes2007 and converted to
		// AxisTypes by its underlying value.
		if(reader.MoveToAttribute(tag))
			rule.Axis = (AxisTypes)Enum.Parse(typeof(PivotAxisTypes2007), reader.Value, true);
		
		rule.IsDataOnly = ReadBooleanAttribute(reader, tag);
		rule.IsLabelOnly = ReadBooleanAttribute(reader, tag);
		rule.FieldIndex = ReadUIntAttribute(reader, tag, -1);
		rule.FieldPosition = ReadUIntAttribute(reader, tag, -1);
		rule.IsGrandRow = ReadBooleanAttribute(reader, tag);
		rule.IsGrandColumn = ReadBooleanAttribute(reader, tag);
		rule.IsCacheIndex = ReadBooleanAttribute(reader, tag);
		rule.IsOutline = ReadBooleanAttribute(reader, tag, true);
		rule.CollapsedLevelsAreSubtotals = ReadBooleanAttribute(reader, tag, true);
		
		// AreaType is parsed case-sensitively, so the text must match a member name exactly.
		if(reader.MoveToAttribute(tag))
			rule.AreaType = (PivotAreaType)Enum.Parse(typeof(PivotAreaType), reader.Value, false);
		
		// Read moves to the first child before the references are read, and the final Read moves
		// past the node left after them.
		reader.Read();
		ReadReferences(reader, rule);
		
		reader.Read();
	}
	
	/// <summary>
	/// Steps into the references list, adds a PivotItemDefinition for each matching child, and then
	/// consumes the list's end tag.
	/// </summary>
	private static void ReadReferences(XmlReader reader, ConditionalFormatRule itemObject)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		if(itemObject == null)
			throw new ArgumentNullException("itemObject");
		
		const string tag = "r";
		
		reader.Read();
		
		while(reader.NodeType != XmlNodeType.EndElement) {
			if(reader.LocalName == tag) {
				PivotItemDefinition reference = new PivotItemDefinition();
				ReadReference(reader, reference);
				itemObject.References.Add(reference);
				
				reader.Read();
			}
		}
		
		reader.Read();
	}
	
	/// <summary>
	/// Reads one reference's attributes, with FieldIndex defaulting to -1 and the subtotal flags
	/// taken from PivotTableReader.ReadSubtotalTypes.
	/// </summary>
	private static void ReadReference(XmlReader reader, PivotItemDefinition field)
	{
		const string tag = "r";
		
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		if(field == null)
			throw new ArgumentNullException("field");
		
		field.FieldIndex = ReadUIntAttribute(reader, tag, -1);
		field.Subtotals = PivotTableReader.ReadSubtotalTypes(reader);
		field.IsSelected = ReadBooleanAttribute(reader, tag);
		field.IsByPosition = ReadBooleanAttribute(reader, tag);
		field.IsRelative = ReadBooleanAttribute(reader, tag);
		
		// Returns to the element so IsEmptyElement reports on it; an empty reference has no items
		// to read.
		reader.MoveToElement();
		
		if(reader.IsEmptyElement)
			return;
		
		reader.Read();
		
		// A non-empty reference must begin with a matching child, or XmlException is thrown.
		if(reader.LocalName != tag)
			throw new XmlException(tag);
		
		while(reader.NodeType != XmlNodeType.EndElement) {
			// Each child's integer attribute is added to Items, as 0 when missing; the loop stops
			// on the end tag and leaves it for the caller.
			int item = ReadIntAttribute(reader, tag);
			field.Items.Add(item);
			
			reader.Read();
		}
	}
	
	/// <summary>
	/// Keeps the extension list element raw under its own tag name. Returns without moving when the
	/// reader is on another element or PreservedElements is null.
	/// </summary>
	private static void ReadExtensionList(XmlReader reader, XlsPivotCache cache)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		const string tag = "extLst";
		
		if(reader.LocalName != tag)
			return;
		
		if(cache == null)
			throw new ArgumentNullException("cache");
		
		if(cache.PreservedElements == null)
			return;
		
		reader.MoveToElement();
		Stream extStream = ShapeParser.ReadNodeAsStream(reader);
		
		cache.PreservedElements.Add(tag, extStream);
	}
	
	/// <summary>
	/// Keeps the cache hierarchies element raw under its tag name, with the same early returns as
	/// ReadExtensionList.
	/// </summary>
	private static void ReadCacheHierarchies(XmlReader reader, XlsPivotCache cache)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		const string tag = "cacheHierarchies";
		
		if(reader.LocalName != tag)
			return;
		
		if(cache == null)
			throw new ArgumentNullException("cache");
		
		if(cache.PreservedElements == null)
			return;
		
		reader.MoveToElement();
		Stream cacheHierachiesStream = ShapeParser.ReadNodeAsStream(reader);
		
		cache.PreservedElements.Add(tag, cacheHierachiesStream);
	}
	
	/// <summary>
	/// Keeps the data table element raw under its tag name, with the same early returns as
	/// ReadExtensionList.
	/// </summary>
	private static void ReadDataTable(XmlReader reader, XlsPivotCache cache)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		const string tag = "dTable";
		
		if(reader.LocalName != tag)
			return;
		
		if(cache == null)
			throw new ArgumentNullException("cache");
		
		if(cache.PreservedElements == null)
			return;
		
		reader.MoveToElement();
		Stream dTableStream = ShapeParser.ReadNodeAsStream(reader);
		
		cache.PreservedElements.Add(tag, dTableStream);
	}
	
	/// <summary>
	/// Keeps the view element raw under its tag name, with the same early returns as
	/// ReadExtensionList.
	/// </summary>
	private static void ReadPlcView(XmlReader reader, XlsPivotCache cache)
	{
		const string tag = "plcView";
		
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		if(reader.LocalName != tag)
			return;
		
		if(cache == null)
			throw new ArgumentNullException("cache");
		
		if(cache.PreservedElements == null)
			return;
		
		reader.MoveToElement();
		Stream viewStream = ShapeParser.ReadNodeAsStream(reader);
		
		cache.PreservedElements.Add(tag, viewStream);
	}
	
	/// <summary>
	/// Keeps a cacheSource element raw under its tag name, with the same early returns as
	/// ReadExtensionList.
	/// </summary>
	private static void PreserveCacheSource(XmlReader reader, XlsPivotCache cache)
	{
		const string tag = "cacheSource";
		
		if(reader == null)
			throw new ArgumentNullException("reader");
		
		if(reader.LocalName != tag)
			return;
		
		if(cache == null)
			throw new ArgumentNullException("cache");
		
		if(cache.PreservedElements == null)
			return;
		
		reader.MoveToElement();
		Stream sourceStream = ShapeParser.ReadNodeAsStream(reader);
		
		cache.PreservedElements.Add(tag, sourceStream);
	}
	
	#region Field
	/// <summary>
	/// Matching is case-sensitive, and any other text, including null, gives Worksheet.
	/// </summary>
	internal static DataSourceType ParseDataSourceType(string source)
	{
		switch(source) {
			case "worksheet":
				return DataSourceType.Worksheet;
			case "consolidation":
				return DataSourceType.Consolidation;
			case "external":
				return DataSourceType.ExternalData;
			case "scenario":
				return DataSourceType.ScenarioPivotTable;
			default:
				break;
		}
		
		DataSourceType type = DataSourceType.Worksheet;
		return type;
	}
	
	/// <summary>
	/// Returns 0 when the attribute is missing; present text that is not a valid Int32 makes
	/// XmlConvert throw FormatException. When the attribute is found, the reader is left on that
	/// attribute node.
	/// </summary>
	private static int ReadIntAttribute(XmlReader reader, string idTag)
	{
		int index;
		if(reader.MoveToAttribute(idTag)) {
			string value = reader.Value;
			index = XmlConvert.ToInt32(value);
		}else
		{
			index = 0;
		}
		
		return index;
	}
	/// <summary>
	/// Reads an <see cref="Int32"/> attribute.
	/// </summary>
	/// <param name="reader">The <see cref="XmlReader"/> reads the attribute.</param>
	/// <param name="idTag">The name of the attribute.</param>
	private static int ReadUIntAttribute(XmlReader reader, string idTag, int def)
	{
		// def is returned when the attribute is missing; the text is parsed as UInt32, so a
		// negative value throws OverflowException.
		if(reader.MoveToAttribute(idTag)) {
			string value;
			
			value = reader.Value;
			
			int index = (int)XmlConvert.ToUInt32(value);
			
			return index;
		}
		
		return def;
	}
	/// <summary>
	/// Reads a <see cref="Boolean"/> attribute.
	/// </summary>
	/// <param name="reader">The <see cref="XmlReader"/> reads the attribute.</param>
	/// <param name="idTag">The name of the attribute.</param>
	private static bool ReadBooleanAttribute(XmlReader reader, string idTag)
	{
		// Returns false when the attribute is missing; XmlConvert.ToBoolean accepts true, false, 1
		// and 0, and throws FormatException for other text.
		if(reader.MoveToAttribute(idTag)) {
			string value = reader.Value;
			
			return XmlConvert.ToBoolean(value);
		}
		
		return false;
	}
	
	/// <summary>
	/// Reads a <see cref="Boolean"/> attribute.
	/// </summary>
	/// <param name="reader">The <see cref="XmlReader"/> reads the attribute.</param>
	/// <param name="idTag">The name of the attribute.</param>
	private static bool ReadBooleanAttribute(XmlReader reader, string idTag, bool def)
	{
		// Same parsing as the overload above, but returns def when the attribute is missing.
		if(reader.MoveToAttribute(idTag)) {
			string value = reader.Value;
			
			return XmlConvert.ToBoolean(value);
		}
		
		return def;
	}
	
	/// <summary>
	/// Reads a <see cref="String"/> attribute.
	/// </summary>
	/// <param name="reader">The <see cref="XmlReader"/> reads the attribute.</param>
	/// <param name="idTag">The name of the attribute.</param>
	private static string ReadStringAttribute(XmlReader reader, string idTag)
	{
		// Returns null when the attribute is missing.
		if(reader.MoveToAttribute(idTag))
			return reader.Value;
		return null;
	}
	
	/// <summary>
	/// Takes the text before the first '[' and, when that part holds ']', the text between its
	/// first and second single quotes. For example, "Sales[1]" gives "Sales", while "x]'Region'[2]"
	/// gives "x]'Region'" and then "Region". A part with ']' but no quote throws
	/// IndexOutOfRangeException, and a null argument throws NullReferenceException.
	/// </summary>
	static string ExtractFieldName(string tokenAddress)
	{
		string address = tokenAddress.Split('[')[0];
		
		if(address.Contains("]")) {
			char halver = '\'';
			
			address = address.Split(halver)[1];
		}
		
		return address;
	}
	#endregion
}
