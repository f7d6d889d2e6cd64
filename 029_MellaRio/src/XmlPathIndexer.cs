/*
 * Builds worksheet columns from an XML file. LoadSheetFromXml loads the document, and
 * WalkXmlElement recurses through its elements, grouping attribute and text values into ScanState
 * records keyed by element path. CountRows and AccumulateLengths then size those records. The
 * paths are replayed in first-seen order: AddPackagePart makes each record a named series, and its
 * values are written down the sheet before the region's bounds and tags are set. All of this
 * shares static tables and counters that nothing in this class clears, so a later load still sees
 * the paths from earlier ones.
 */
using System;
using System.Collections;
using System.Xml;

internal class XmlPathIndexer
{
	/// <summary>
	/// Deepest record depth seen so far. InitNodeRecord, AddRootRecord and AddNestedRecord raise
	/// it, and CountRows reads it to pick which records are treated as deepest.
	/// </summary>
	internal static int MaxDepth;

	internal static int ReservedCounter;

	/// <summary>
	/// Sequence number given to each newly registered path, which fixes the column order used by
	/// LoadSheetFromXml.
	/// </summary>
	internal static int NextPathIndex;

	/// <summary>
	/// Expression of the record group CountRows is currently counting. It is static, so it carries
	/// over between calls.
	/// </summary>
	internal static string CurrentPath;

	/// <summary>
	/// Maps each element path to its ArrayList of ScanState records, one record per distinct
	/// attribute or text name.
	/// </summary>
	internal static Hashtable PathNodes;

	/// <summary>
	/// Holds the same keys as PathNodes with their sequence numbers. Both are always added
	/// together.
	/// </summary>
	internal static Hashtable PathIndices;

	internal static ArrayList RootRecords;

	internal static ArrayList NestedRecords;

	static XmlPathIndexer()
	{
		MaxDepth = 0;
		ReservedCounter = 0;
		NextPathIndex = 0;
		CurrentPath = "";
		PathNodes = new Hashtable();
		PathIndices = new Hashtable();
		RootRecords = new ArrayList();
		NestedRecords = new ArrayList();
	}

	/// <summary>
	/// Adds a series to the region's cells, anchored at info.Priority with an eleven-space text.
	/// With an empty name, the series is named from parentPath after its last eleven-space run. If
	/// there is no such run, LastIndexOf returns -1, Substring starts at 0 and the whole path is
	/// used.
	/// </summary>
	internal static void AddPackagePart(ConditionalFormatInfo info, SheetRegion region, string parentPath, int index, string name)
	{
		int num = 11;
		ChartSeries5 series = new ChartSeries5(region.Cells(), name, index);
		series.Subtitle(name);
		series.Anchor = new TextLocation();
		series.Anchor.Offset = info.Priority;
		series.Anchor.Text = "".PadLeft(num);
		if (name.Length <= 0)
		{
			series.AssignName(parentPath.Substring(parentPath.LastIndexOf("".PadLeft(num)) + 1));
			series.Anchor.Label = parentPath;
		}
		else
		{
			series.Anchor.Label = parentPath + "".PadLeft(num) + name;
		}
		region.Cells().AddItem(series);
	}

	/// <summary>
	/// Fills a record with its first value and takes Expression as the path before its last '/'.
	/// The path must contain a '/', or Substring receives -1 and throws.
	/// </summary>
	internal static void InitNodeRecord(string alias, object value, int depth, string path, ScanState state)
	{
		state.Alias = alias;
		state.Items.Add(value);
		state.Position = depth;
		state.Literal = path;
		int num = path.LastIndexOf('/');
		state.Expression = path.Substring(0, num);
		if (depth > MaxDepth)
		{
			MaxDepth = depth;
		}
	}

	/// <summary>
	/// Creates the column, then stores a one-value record in RootRecords. Unlike InitNodeRecord, it
	/// leaves Expression unset.
	/// </summary>
	internal static void AddRootRecord(ConditionalFormatInfo info, SheetRegion region, int index, string path, int depth, string name, object value)
	{
		AddPackagePart(info, region, path, index, name);
		ScanState state = new ScanState();
		state.Alias = name;
		state.Items.Add(value);
		state.Position = depth;
		state.Literal = path;
		if (depth > MaxDepth)
		{
			MaxDepth = depth;
		}
		RootRecords.Add(state);
	}

	/// <summary>
	/// Same steps as AddRootRecord, but the record goes to NestedRecords.
	/// </summary>
	internal static void AddNestedRecord(ConditionalFormatInfo info, SheetRegion region, int index, string path, int depth, string name, object value)
	{
		AddPackagePart(info, region, path, index, name);
		ScanState state = new ScanState();
		state.Alias = name;
		state.Items.Add(value);
		state.Position = depth;
		state.Literal = path;
		if (depth > MaxDepth)
		{
			MaxDepth = depth;
		}
		NestedRecords.Add(state);
	}

	/// <summary>
	/// Linear search returning the index of the first record matching both alias and position. It
	/// returns -1 when none matches, including for an empty list.
	/// </summary>
	internal static int FindRecordIndex(ArrayList records, string alias, int position)
	{
		for (int i = 0; i < records.Count; i++)
		{
			ScanState state = (ScanState)records[i];
			if (state.Alias == alias && state.Position == position)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// True only for exactly one attribute whose name starts with num's decimal text, "3".
	/// </summary>
	internal static bool HasSingleXmlnsAttribute(XmlAttributeCollection attributes)
	{
		int num = 3;
		if (attributes.Count != 1)
		{
			return false;
		}
		XmlAttribute attribute = attributes[0];
		return attribute.Name.StartsWith(num.ToString());
	}

	/// <summary>
	/// Appends the seven-space separator and the local name to path. Attributes become records for
	/// that path, unless HasSingleXmlnsAttribute accepts them; otherwise a single text child
	/// becomes one record named after the element. Child elements recurse at depth + 1. sheet,
	/// startRow, startColumn and index are only passed down and never change what is recorded.
	/// </summary>
	internal static void WalkXmlElement(ConditionalFormatInfo info, SheetRegion region, XmlElement element, int index, string path, Worksheet2 sheet, int startRow, int startColumn, int depth)
	{
		ArrayList arrayList = new ArrayList();
		// Set by the first merge and never reset in this call. After that, unmatched values are
		// skipped instead of getting new records.
		bool flag = false;
		path = path + "".PadLeft(7) + element.LocalName;
		XmlAttributeCollection attributes = element.Attributes;
		XmlNodeList childNodes = element.ChildNodes;
		if (attributes.Count > 0 && !HasSingleXmlnsAttribute(attributes))
		{
			startRow = 0;
			for (int i = 0; i < attributes.Count; i++)
			{
				XmlAttribute xmlAttribute = attributes[i];
				_ = region.Cells().Count;
				// On the first visit to a path, each attribute gets a record in the local list,
				// which is registered below.
				if (!PathNodes.Contains(path))
				{
					ScanState state = new ScanState();
					InitNodeRecord(xmlAttribute.Name, xmlAttribute.Value, depth, path, state);
					arrayList.Add(state);
					continue;
				}
				// On a repeat visit, the value is appended to the record with the same name, so
				// repeated elements stack values as rows.
				ArrayList records = (ArrayList)PathNodes[path];
				for (int j = 0; j < records.Count; j++)
				{
					ScanState record = (ScanState)records[j];
					if (record.Alias == xmlAttribute.Name)
					{
						record.Items.Add(xmlAttribute.Value);
						flag = true;
						break;
					}
				}
				if (flag)
				{
					continue;
				}
				string value = xmlAttribute.Value;
				// Empty values, and values containing the separator, get no new record.
				if (value.Length <= 0 || value.IndexOf("".PadLeft(7)) != -1)
				{
					continue;
				}
				ScanState newState = new ScanState();
				InitNodeRecord(xmlAttribute.Name, value, depth, path, newState);
				records.Add(newState);
			}
			// Registers the path with the next sequence number, so columns follow first
			// appearance.
			if (arrayList.Count > 0)
			{
				PathNodes.Add(path, arrayList);
				PathIndices.Add(path, NextPathIndex);
				NextPathIndex++;
			}
		}
		else if (childNodes != null && childNodes.Count == 1 && childNodes[0] is XmlText)
		{
			// The record for a text-only element is registered once the child loop reaches its
			// text node.
			ScanState textState = new ScanState();
			InitNodeRecord(element.Name, element.InnerText, depth, path, textState);
			arrayList.Add(textState);
		}
		for (int i = 0; i < childNodes.Count; i++)
		{
			XmlNode child = childNodes[i];
			// Comments are skipped; only elements recurse.
			if (child is XmlElement || child is XmlComment)
			{
				if (child is XmlElement)
				{
					XmlElement itemOf = (XmlElement)child;
					WalkXmlElement(info, region, itemOf, index, path, sheet, startRow, startColumn, depth + 1);
				}
				continue;
			}
			// For a non-element child at an unregistered path, any pending records are registered
			// and nothing more is done for that node.
			if (!PathNodes.Contains(path))
			{
				if (arrayList.Count > 0)
				{
					PathNodes.Add(path, arrayList);
					PathIndices.Add(path, NextPathIndex);
					NextPathIndex++;
				}
				continue;
			}
			if (!(child is XmlText))
			{
				continue;
			}
			// Text merges by parent element name, the same way attributes merge.
			string parentName = ((XmlText)child).ParentNode.Name;
			ArrayList records = (ArrayList)PathNodes[path];
			for (int j = 0; j < records.Count; j++)
			{
				ScanState record = (ScanState)records[j];
				if (record.Alias == parentName)
				{
					record.Items.Add(((XmlText)child).Value);
					flag = true;
					break;
				}
			}
			if (flag)
			{
				continue;
			}
			string text = ((XmlText)child).Value;
			if (text.Length <= 0 || text.IndexOf("".PadLeft(7)) != -1)
			{
				continue;
			}
			ScanState newState = new ScanState();
			InitNodeRecord(parentName, text, depth, path, newState);
			records.Add(newState);
		}
	}

	/// <summary>
	/// For each path whose first record has count &gt; 1 values, count is added to Length on every
	/// one-value record at a related path. A path is related when the first record's Expression
	/// contains it, or when its part before the last '/' equals Expression. For example, counts of
	/// 3 and 2 from two related paths give Length 5. PathNodes is read directly and nodes is
	/// unused.
	/// </summary>
	private static void AccumulateLengths(Hashtable nodes)
	{
		ArrayList keys = new ArrayList(PathNodes.Keys);
		keys.Sort();
		for (int i = 0; i < keys.Count; i++)
		{
			string key = (string)keys[i];
			ArrayList records = (ArrayList)PathNodes[key];
			ScanState first = (ScanState)records[0];
			int count = first.Items.Count;
			if (count <= 1)
			{
				continue;
			}
			string expression = first.Expression;
			for (int j = 0; j < keys.Count; j++)
			{
				string otherKey = (string)keys[j];
				string otherParent = otherKey.Substring(0, otherKey.LastIndexOf('/'));
				if (expression.IndexOf(otherKey) == -1 && otherParent != expression)
				{
					continue;
				}
				ArrayList otherRecords = (ArrayList)PathNodes[otherKey];
				for (int k = 0; k < otherRecords.Count; k++)
				{
					ScanState record = (ScanState)otherRecords[k];
					if (record.Items.Count == 1)
					{
						record.Length += count;
					}
				}
			}
		}
	}

	/// <summary>
	/// Estimates the number of data rows. When MaxDepth is 2, value counts at depth 2 are summed,
	/// so counts of 3 and 4 give 7. Otherwise the deepest records give their largest count.
	/// Shallower records under CurrentPath raise a maximum only when above 1, while a new
	/// Expression adds its count and becomes current.
	/// </summary>
	private static int CountRows(Hashtable nodes)
	{
		int nestedCount = 0;
		int topCount = 0;
		ArrayList keys = new ArrayList(PathNodes.Keys);
		keys.Sort();
		for (int i = 0; i < keys.Count; i++)
		{
			string key = (string)keys[i];
			ArrayList records = (ArrayList)PathNodes[key];
			for (int j = 0; j < records.Count; j++)
			{
				ScanState record = (ScanState)records[j];
				int count = record.Items.Count;
				if (MaxDepth == 2)
				{
					if (record.Position == MaxDepth)
					{
						topCount += count;
					}
				}
				else if (record.Position >= MaxDepth)
				{
					if (topCount < count)
					{
						topCount = count;
					}
				}
				else if (record.Expression == CurrentPath || record.Expression.IndexOf(CurrentPath) != -1)
				{
					if (nestedCount < count && count > 1)
					{
						nestedCount = count;
						CurrentPath = record.Expression;
					}
				}
				else
				{
					nestedCount += count;
					CurrentPath = record.Expression;
				}
			}
		}
		return topCount + nestedCount;
	}

	private static string GetRangeAddress(SheetRegion region)
	{
		// A one-row region gets LastX + 1, so the address covers at least two rows.
		RangeBounds structure = default(RangeBounds);
		structure.FirstX = region.FirstRow();
		structure.FirstY = region.FirstColumn();
		structure.LastX = region.LastRow();
		if (region.LastRow() - region.FirstRow() == 0)
		{
			structure.LastX = structure.LastX + 1;
		}
		structure.LastY = region.LastColumn();
		return EnumTextConverter2.FormatRangeAddress(structure);
	}

	/// <summary>
	/// Returns early if there is no root element. Otherwise it sets the prefix and title from the
	/// root, walks the tree and writes one column per record from firstRow + 1, with series names
	/// in row 0. Finally it sets the region's bounds, address and tags.
	/// </summary>
	internal static void LoadSheetFromXml(ConditionalFormatInfo info, string fileName, Worksheet2 sheet, SheetRegion region, int firstRow, int firstColumn)
	{
		int num = 14;
		// Any exception is caught and discarded, leaving the sheet and region as far as they got.
		try
		{
			int depth = 0;
			int row = 0;
			int column = 0;
			string previousPath = "";
			string previousParent = "";
			int blockSize = 0;
			int nextRow = firstRow + 1;
			XmlDocument xmlDocument = XmlHelper2.LoadXmlFile(fileName);
			XmlElement documentElement = xmlDocument.DocumentElement;
			if (documentElement == null)
			{
				return;
			}
			info.Prefix = documentElement.LocalName;
			info.titleText = documentElement.LocalName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\t\n\u0013\u000f", num);
			int index = 0;
			row = firstRow + 1;
			column = firstColumn;
			WalkXmlElement(info, region, documentElement, index, "", sheet, row, column, depth);
			// CountRows runs before AccumulateLengths. rowCount is the repeat fallback for single
			// values and becomes the region's last row.
			int rowCount = CountRows(PathNodes);
			AccumulateLengths(PathNodes);
			ArrayList pathIndexes = new ArrayList(PathIndices.Values);
			ArrayList orderedPaths = new ArrayList();
			// Looking up each sorted sequence number in PathIndices yields the paths in first-seen
			// order.
			pathIndexes.Sort();
			foreach (int pathIndex in pathIndexes)
			{
				IDictionaryEnumerator enumerator = PathIndices.GetEnumerator();
				while (enumerator.MoveNext())
				{
					if (pathIndex == (int)enumerator.Value)
					{
						orderedPaths.Add(enumerator.Key);
					}
				}
			}
			for (int i = 0; i < orderedPaths.Count; i++)
			{
				string path = (string)orderedPaths[i];
				if (i > 0)
				{
					previousPath = (string)orderedPaths[i - 1];
					previousParent = previousPath.Substring(0, previousPath.LastIndexOf('/'));
				}
				ArrayList records = (ArrayList)PathNodes[path];
				ScanState firstRecord = (ScanState)records[0];
				// A multi-valued path unrelated to the previous path's parent starts below the
				// last block. For example, with firstRow 0 and blockSize 3, nextRow goes from 1 to
				// 4. Any other path restarts at firstRow + 1.
				if (previousParent != firstRecord.Expression && firstRecord.Expression.IndexOf(previousParent) == -1 && firstRecord.Items.Count > 1)
				{
					nextRow += blockSize;
				}
				else
				{
					nextRow = firstRow + 1;
				}
				row = nextRow;
				for (int j = 0; j < records.Count; j++)
				{
					ScanState record = (ScanState)records[j];
					// For a repeated alias, the existing series' Order is bumped and the new
					// column gets the alias followed by Order + 1. If Order becomes 1, "id"
					// becomes "id2".
					ChartSeries5 existing = region.Cells().FindItem(record.Alias);
					if (existing != null)
					{
						existing.Order++;
						AddPackagePart(info, region, path, index, string.Concat(record.Alias, existing.Order + 1));
					}
					else
					{
						AddPackagePart(info, region, path, index, record.Alias);
					}
					ArrayList items = record.Items;
					// Multi-valued records write every value. A single value repeats for Length
					// rows when that is set, otherwise for rowCount rows.
					if (items.Count > 1)
					{
						for (int k = 0; k < items.Count; k++)
						{
							sheet.Context().CellAt(row, column).SetObject(items[k]);
							row++;
						}
					}
					else if (record.Length > 0)
					{
						for (int k = 0; k < record.Length; k++)
						{
							sheet.Context().CellAt(row, column).SetObject(items[0]);
							row++;
						}
					}
					else
					{
						for (int k = 0; k < rowCount; k++)
						{
							sheet.Context().CellAt(row, column).SetObject(items[0]);
							row++;
						}
					}
					index++;
					column++;
					row = nextRow;
					// blockSize keeps the last record's Length, or else its value count, for
					// placing the next path.
					if (record.Length != 0)
					{
						blockSize = record.Length;
					}
					else if (record.Items.Count > 0)
					{
						blockSize = record.Items.Count;
					}
				}
			}
			// Writes the series names into row 0 as headers.
			for (int i = 0; i < region.Cells().Count; i++)
			{
				sheet.Context().CellAt(0, i).ParseAndSetText(region.Cells().Item(i).Name());
			}
			sheet.ClearAll();
			region.SetFirstRow(firstRow);
			region.SetFirstColumn(firstColumn);
			// The region spans firstRow to rowCount, with one column per series.
			region.SetLastRow(rowCount);
			region.SetLastColumn(region.Cells().Count - 1);
			sheet.Records().rfg++;
			region.SetOrder(1);
			region.EnsureFormulas().SetAddress(GetRangeAddress(region));
			region.SetValueTag(FunctionCode2.XmlTable);
			region.SetBaseIndex(sheet.jwh().Count);
			region.SetHost(RecalcPolicy.Xml);
		}
		catch (Exception)
		{
		}
	}
}
