/*
 * Plans the parts and relationships of a spreadsheet package before any sheet is written. The
 * constructors store the workbook, the optional source archive and the mode flags, then call
 * Initialize, which runs a fixed sequence. It reserves ids already used by carried-over files,
 * names images, and numbers pivot caches and sheet items. It then creates one PackageWriter4 per
 * exported sheet, registers links in Links through AddLink, builds RelationEntries in full form
 * for the compact layout or partial form otherwise, and finally has each part write its entries.
 * The counters, id tables and lists are shared state that later steps read, so the order inside
 * Initialize matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds all package-wide numbering and lists for one export. An instance does its work in the
/// constructor and is then read by the PackageWriter4 parts it created, which each receive it as
/// their first argument.
/// </summary>
internal class PackageWriter5
{
	/// <summary>
	/// Builds the writer for the compact or non-compact layout. Compact picks the file name suffix
	/// and also switches on lookup target assignment and full relations in Initialize. The session
	/// field is left at its default value here.
	/// </summary>
	internal PackageWriter5(Workbook2 workbook, RecordTable6 source, bool exportAll, bool compact)
	{
		int a = 16;
		this.StringIndex = new Hashtable();
		this.ExportAll = true;
		// Every counter starts at 1, so the first value each Next method hands out is 1.
		this.nextUniqueId = 1;
		this.usedIds = new ArrayList();
		this.pendingItems = new ArrayList();
		this.RelationEntries = new ArrayList();
		this.Suffix = RecordTableEnumerator.b("", a);
		this.IsCompact = true;
		this.drawingCounter = 1;
		this.tableCounter = 1;
		this.imageCounter = 1;
		this.chartCounter = 1;
		this.pivotCounter = 1;
		this.ShapeNames = new Hashtable();
		this.GroupCount = 1;
		this.Workbook = workbook;
		this.Source = source;
		this.ExportAll = exportAll;
		string text;
		if (!compact)
		{
			text = RecordTableEnumerator.b("", a);
		}
		else
		{
			text = RecordTableEnumerator.b("", a);
		}
		this.Suffix = text;
		this.IsCompact = compact;
		// Initialize must run last: it reads Workbook, Source, ExportAll, Suffix and IsCompact,
		// all assigned just above.
		this.Initialize();
	}

	/// <summary>
	/// Builds the writer with an explicit session, which BuildFullRelations uses to choose between
	/// relation variants. Suffix and IsCompact keep the values set at the top, so this path always
	/// takes the compact branches in Initialize.
	/// </summary>
	internal PackageWriter5(Workbook2 workbook, RecordTable6 source, bool exportAll, Session session)
	{
		int a = 13;
		this.StringIndex = new Hashtable();
		this.ExportAll = true;
		this.nextUniqueId = 1;
		this.usedIds = new ArrayList();
		this.pendingItems = new ArrayList();
		this.RelationEntries = new ArrayList();
		this.Suffix = RecordTableEnumerator.b("", a);
		this.IsCompact = true;
		this.drawingCounter = 1;
		this.tableCounter = 1;
		this.imageCounter = 1;
		this.chartCounter = 1;
		this.pivotCounter = 1;
		this.ShapeNames = new Hashtable();
		this.GroupCount = 1;
		this.Workbook = workbook;
		this.Source = source;
		this.ExportAll = exportAll;
		this.session = session;
		this.Initialize();
	}

	/// <summary>
	/// Gives each item in the Colors collection of every worksheet a consecutive number, starting
	/// after the highest number already present in the source archive, so new parts do not collide
	/// with carried-over ones. Chart sheets and empty collections are skipped. Example: if the
	/// source holds numbers up to 3 and two worksheets hold 2 and 1 items, the items get 4, 5 and 6
	/// in sheet order.
	/// </summary>
	private void BuildReferenceIds()
	{
		this.ReferenceIds = new Hashtable();
		int num = this.GetNextReferenceNumber();
		int i = 0;
		Worksheet2 sheet;
		int j;
		while (i < this.Workbook.Sheets().Count)
		{
			sheet = this.Workbook.Sheets().GetSheet(i);
			PivotTableList colors = sheet.Colors;
			if (sheet.PrintMode() == BoundSheetType.Worksheet && colors != null && colors.Count > 0)
			{
				j = 0;
				while (j < colors.Count)
				{
					CellRangeScanner scanner = colors.GetItem(j);
					this.ReferenceIds[scanner] = num;
					num++;
					j++;
				}
			}
			i++;
		}
	}

	/// <summary>
	/// Scans the source archive for file entries whose names have a given prefix and suffix, strips
	/// the extension, reads the trailing integer and returns one more than the largest found.
	/// Directories are ignored, and the result is 1 when there is no source or no match. Example:
	/// matching entries ending in 2 and 7 give 8.
	/// </summary>
	private int GetNextReferenceNumber()
	{
		int a = 0;
		if (this.Source != null)
		{
			int num = 1;
			IEnumerator enumerator = this.Source.GetEnumerator();
			while (enumerator.MoveNext())
			{
				ArchiveEntry entry = (ArchiveEntry)enumerator.Current;
				if (entry.IsDirectory)
				{
					continue;
				}
				string text = Path.GetFileName(entry.GetName());
				if (!text.StartsWith(RecordTableEnumerator.b("", a)) || !text.EndsWith(RecordTableEnumerator.b("", a)))
				{
					continue;
				}
				int num2 = text.LastIndexOf('.');
				text = text.Substring(0, num2);
				int num3 = EnumTextConverter2.ParseTrailingInteger(text);
				if (num3 >= num)
				{
					num = num3 + 1;
				}
			}
			return num;
		}
		return 1;
	}

	/// <summary>
	/// Post-increment counter: each call returns the current value and then advances it, so
	/// successive calls yield 1, 2, 3.
	/// </summary>
	internal int NextDrawingId()
	{
		int num;
		this.drawingCounter = (num = this.drawingCounter) + 1;
		return num;
	}

	/// <summary>
	/// Same pattern as NextDrawingId; AddExternalParts uses it to number table parts.
	/// </summary>
	internal int NextTableId()
	{
		int num;
		this.tableCounter = (num = this.tableCounter) + 1;
		return num;
	}

	/// <summary>
	/// Returns BaseIndex plus the chart counter's current value, then advances the counter. With
	/// BaseIndex 2, the first calls return 3, 4 and 5.
	/// </summary>
	internal int NextChartIndex()
	{
		int result = this.BaseIndex;
		int num;
		this.chartCounter = (num = this.chartCounter) + 1;
		return result + num;
	}

	/// <summary>
	/// Returns the lowest value at or above nextUniqueId that is not in usedIds, and moves
	/// nextUniqueId past it. Example: with usedIds {1, 2} and nextUniqueId 1, the first call skips
	/// to 3 and returns 3, and the next returns 4. Returned values are not added to usedIds; they
	/// stay distinct only because nextUniqueId moves forward.
	/// </summary>
	internal int NextUniqueId()
	{
		int num = this.nextUniqueId;
		while (this.usedIds.Contains(num))
		{
			int num2;
			this.nextUniqueId = (num2 = this.nextUniqueId + 1);
			num = num2;
		}
		this.nextUniqueId++;
		return num;
	}

	/// <summary>
	/// Same post-increment pattern, for pivot ids.
	/// </summary>
	internal int NextPivotId()
	{
		int num;
		this.pivotCounter = (num = this.pivotCounter) + 1;
		return num;
	}

	/// <summary>
	/// Same post-increment pattern, for image ids.
	/// </summary>
	internal int NextImageId()
	{
		int num;
		this.imageCounter = (num = this.imageCounter) + 1;
		return num;
	}

	/// <summary>
	/// Creates one PackageWriter4 per exported sheet, in workbook order, and registers a link for
	/// each. The second constructor argument counts all exported sheets, while the third counts
	/// worksheets and chart sheets separately and also goes into the link path. Example: worksheet,
	/// chart, worksheet gives (1,1), (2,1), (3,2). A chart sheet is exported only when its children
	/// pass the check or it has pictures; other sheets consume no number.
	/// </summary>
	private void CreateSheetParts()
	{
		int a = 19;
		int num = 1;
		int num2 = 1;
		int num3 = 1;
		for (int i = 0; i < this.Workbook.Sheets().Count; i++)
		{
			Worksheet2 sheet = this.Workbook.Sheets().GetSheet(i);
			if (sheet.PrintMode() == BoundSheetType.Worksheet)
			{
				PackageWriter4 item = new PackageWriter4(this, sheet, num, num2);
				this.Parts.Add(item);
				// Worksheet paths format the number with the invariant culture; the chart branch
				// below uses plain integer concatenation.
				string str = RecordTableEnumerator.b("", a) + EnumTextConverter2.ToInvariantString(num2) + this.Suffix;
				item.LinkTarget = this.AddLink(RecordTableEnumerator.b("", a), str);
				num++;
				num2++;
			}
			else if (sheet.PrintMode() == BoundSheetType.Chart && (EnumTextConverter2.AllItemsSucceeded(sheet.Children().ajws(0)) || sheet.Pictures != null))
			{
				PackageWriter4 item2 = new PackageWriter4(this, sheet, num, num3);
				this.Parts.Add(item2);
				string str2 = RecordTableEnumerator.b("", a) + num3 + this.Suffix;
				item2.LinkTarget = this.AddLink(RecordTableEnumerator.b("", a), str2);
				num++;
				num3++;
			}
		}
	}

	/// <summary>
	/// Maps each name of one of the three listed kinds to a new link id, numbering the qualifying
	/// names from 1 in collection order. AddShapeRelations repeats the same filter and numbering,
	/// so the nth link here lines up with the nth relation there.
	/// </summary>
	private void BuildShapeNames()
	{
		int a = 16;
		this.ShapeNames = new Hashtable();
		NameCollection names = this.Workbook.Sheets().GetNames();
		int idx = 0;
		for (int i = 0; i < names.Count; i++)
		{
			Hyperlink3 link = names.GetItem(i);
			if (link.Kind() == RecordKind2.AppendDataSourceRelationship || link.Kind() == RecordKind2.Normal || link.Kind() == RecordKind2.MergeDataSourceRelationship)
			{
				idx++;
				string text = this.AddLink(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a) + idx + this.Suffix);
				this.ShapeNames.Add(link, text);
			}
		}
	}

	/// <summary>
	/// Gives every cell link of the external data a link id whose path is the entry's own Value.
	/// </summary>
	private void AssignLookupTargets()
	{
		int a = 4;
		if (this.Workbook.ExternalData != null)
		{
			ArrayList entries = this.Workbook.ExternalData.Notifier.CellLinks;
			for (int i = 0; i < entries.Count; i++)
			{
				LookupEntry entry = (LookupEntry)entries[i];
				entry.Target = this.AddLink(RecordTableEnumerator.b("", a), entry.Value);
			}
		}
	}

	/// <summary>
	/// Runs the whole planning pass. Used ids are collected before the picture and row style steps
	/// call NextUniqueId, and pivot caches are mapped before their targets are assigned. Sheet
	/// parts exist before the relation lists enumerate them. UpdateLinkPaths appends its links
	/// after all the others, so its ids come last. Sheets are written only after every relation is
	/// known.
	/// </summary>
	private void Initialize()
	{
		int a = 15;
		this.Packager = new SegmentTable2(this.Workbook);
		this.Relations = PartBuilder.Create(this);
		// Sheet indexes are refreshed before any step iterates the sheets.
		this.Workbook.Sheets().UpdateIndexes();
		this.Parts = new ArrayList();
		this.Links = new ArrayList();
		this.HasLinks = this.DetectLinks();
		this.CollectUsedIds();
		this.CollectPictureNames();
		this.CollectRowStyleNames();
		this.BuildRangeMap();
		this.BuildReferenceIds();
		this.CreateSheetParts();
		// Only the compact layout assigns link ids to lookup cell links.
		if (this.IsCompact)
		{
			this.AssignLookupTargets();
		}
		this.AssignRangeTargets();
		if (this.ExportAll && this.Workbook.UsesCompoundStorage())
		{
			this.AddLink(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		}
		this.AddLink(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a) + this.Suffix);
		this.AddLink(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a) + this.Suffix);
		this.AddLink(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		this.AddDocumentLinks();
		this.BuildShapeNames();
		if (this.Workbook.ShapeData != null)
		{
			this.AddLink(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		}
		if (this.Workbook.Sheets().GetExternalLinks() != null && this.Workbook.Sheets().GetExternalLinks().Count > 0)
		{
			this.AddLink(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		}
		// Both branches share link path updates, external parts and sheet writing; they differ
		// only in which relation list is built.
		if (this.IsCompact)
		{
			this.UpdateLinkPaths();
			this.BuildFullRelations();
			this.AddExternalParts();
			this.WriteSheets();
		}
		else
		{
			this.UpdateLinkPaths();
			this.BuildPartialRelations();
			this.AddExternalParts();
			this.WriteSheets();
		}
	}

	/// <summary>
	/// Lets each part write its own entries, in the order the parts were created.
	/// </summary>
	private void WriteSheets()
	{
		for (int i = 0; i < this.Parts.Count; i++)
		{
			PackageWriter4 part = (PackageWriter4)this.Parts[i];
			part.WriteSheetEntries();
		}
	}

	/// <summary>
	/// Loads the source archive entry named by the pair's second path as XML and reports whether
	/// its root element has the expected local name. It needs a non-null Source and an entry that
	/// parses as XML.
	/// </summary>
	private bool IsMatchingPart(FilePair pair)
	{
		int a = 9;
		ArchiveEntry entry = this.Source.GetEntry(pair.Second);
		Stream stream = this.Source.OpenEntryStream(entry);
		XmlDocument document = XmlHelper2.LoadXmlStream(stream);
		stream.Close();
		return document.DocumentElement.LocalName == RecordTableEnumerator.b("", a);
	}

	/// <summary>
	/// Reserves the numbers already used by carried-over files of one kind, so NextUniqueId will
	/// not return them. The number is cut from the path starting six characters past the last
	/// slash, up to the extension, or to the end when no dot follows the slash. Entries whose slice
	/// does not parse as an integer are skipped.
	/// </summary>
	private void CollectUsedIds()
	{
		int a = 6;
		if (this.Workbook.ExternalData != null && this.Workbook.ExternalData.Files.Count != 0)
		{
			ArrayList files = this.Workbook.ExternalData.Files;
			for (int i = 0; i < files.Count; i++)
			{
				FilePair pair = (FilePair)files[i];
				if (!pair.First.Equals(RecordTableEnumerator.b("", a)))
				{
					continue;
				}
				string second = pair.Second;
				int num = second.LastIndexOf('/');
				int num2 = second.LastIndexOf('.');
				string str;
				if (num >= num2)
				{
					str = second.Substring(num + 6);
				}
				else
				{
					str = second.Substring(num + 6, num2 - num - 6);
				}
				try
				{
					this.usedIds.Add(int.Parse(str));
				}
				catch
				{
				}
			}
		}
	}

	/// <summary>
	/// Sets each carried-over external file's output path in Third. Files of the first kind get a
	/// table number and one of two relations, chosen by the root element of the source part. The
	/// second kind get a chart index offset by BaseIndex, and all others keep their original path.
	/// </summary>
	private void AddExternalParts()
	{
		int a = 12;
		if (this.Workbook.ExternalData != null && this.Workbook.ExternalData.Files.Count != 0)
		{
			ArrayList files = this.Workbook.ExternalData.Files;
			for (int i = 0; i < files.Count; i++)
			{
				FilePair pair = (FilePair)files[i];
				if (pair.First.Equals(RecordTableEnumerator.b("", a)))
				{
					int num = this.NextTableId();
					pair.Third = RecordTableEnumerator.b("", a) + num + RecordTableEnumerator.b("", a);
					if (this.IsMatchingPart(pair))
					{
						this.AddExternalRelation(RecordTableEnumerator.b("", a) + pair.Third, RecordTableEnumerator.b("", a));
					}
					else
					{
						this.AddExternalRelation(RecordTableEnumerator.b("", a) + pair.Third, RecordTableEnumerator.b("", a));
					}
				}
				else if (pair.First.Equals(RecordTableEnumerator.b("", a)))
				{
					int num2 = this.NextChartIndex();
					pair.Third = RecordTableEnumerator.b("", a) + num2 + RecordTableEnumerator.b("", a);
					this.AddExternalRelation(RecordTableEnumerator.b("", a) + pair.Third, RecordTableEnumerator.b("", a));
				}
				else if (pair.First.Equals(RecordTableEnumerator.b("", a)))
				{
					pair.Third = pair.Second;
				}
				else
				{
					pair.Third = pair.Second;
				}
			}
		}
	}

	/// <summary>
	/// Gives each pivot cache that is not a copy a link id. With no tag, the path is built from the
	/// entry's index and the suffix; with a tag, from the part before a marker plus the suffix.
	/// Iteration follows Hashtable order, so link ids are not assigned in cache order.
	/// </summary>
	private void AssignRangeTargets()
	{
		int a = 1;
		if (this.RangeMap != null && this.RangeMap.Count != 0)
		{
			IDictionaryEnumerator enumerator = this.RangeMap.GetEnumerator();
			while (enumerator.MoveNext())
			{
				LookupEntry entry = (LookupEntry)enumerator.Value;
				PivotCache2 cache = (PivotCache2)enumerator.Key;
				if (cache.Copied)
				{
					continue;
				}
				string text = null;
				if (cache.Tag == null)
				{
					text = RecordTableEnumerator.b("", a) + entry.Index + this.Suffix;
				}
				else
				{
					int num = cache.Tag.IndexOf(RecordTableEnumerator.b("", a));
					if (num != -1)
					{
						string str = cache.Tag.Substring(0, num) + this.Suffix;
						text = RecordTableEnumerator.b("", a) + str;
					}
				}
				entry.Target = this.AddLink(RecordTableEnumerator.b("", a), text);
			}
		}
	}

	/// <summary>
	/// Creates one LookupEntry per pivot cache, keyed by the cache. The index defaults to the
	/// 1-based position, but a cache with a tag takes the trailing integer of the tag without its
	/// extension, so a tag whose name part ends in 5 gives 5 wherever the cache sits. With no
	/// caches, RangeMap stays null.
	/// </summary>
	private void BuildRangeMap()
	{
		int num = 1;
		ReferenceCollection references = this.Workbook.Sheets().PivotCaches();
		int count = references.Count;
		if (count == 0)
		{
			return;
		}
		this.RangeMap = new Hashtable(count);
		for (int i = 0; i < count; i++)
		{
			PivotCache2 cache = references[i];
			int num2 = num + i;
			LookupEntry entry = new LookupEntry();
			entry.Value = cache.Tag;
			entry.Index = num2;
			if (entry.Value != null)
			{
				int length = entry.Value.LastIndexOf('.');
				string text = entry.Value.Substring(0, length);
				entry.Index = EnumTextConverter2.ParseTrailingInteger(text);
			}
			entry.Name = EnumTextConverter2.ToInvariantString(cache.SourceId);
			this.RangeMap[cache] = entry;
		}
	}

	/// <summary>
	/// Adds a relation entry flagged IsExternal and keyed by target, and skips it when any entry
	/// already has that target, so each target appears at most once.
	/// </summary>
	private void AddTargetRelation(string target, string text)
	{
		if (this.HasTarget(target))
		{
			return;
		}
		LinkInfo info = new LinkInfo();
		info.IsExternal = true;
		info.Target = target;
		info.Text = text;
		this.RelationEntries.Add(info);
	}

	/// <summary>
	/// Linear scan over all of RelationEntries, comparing Target by string equality, including
	/// entries added by AddExternalRelation.
	/// </summary>
	private bool HasTarget(string target)
	{
		for (int i = 0; i < this.RelationEntries.Count; i++)
		{
			LinkInfo info = (LinkInfo)this.RelationEntries[i];
			if (info.Target == target)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds a relation entry by id with IsExternal false. Unlike AddTargetRelation it does not
	/// check for duplicates, so callers control repetition.
	/// </summary>
	internal void AddExternalRelation(string id, string text)
	{
		LinkInfo info = new LinkInfo();
		info.IsExternal = false;
		info.Id = id;
		info.Text = text;
		this.RelationEntries.Add(info);
	}

	/// <summary>
	/// Feeds every pending item, image file name and row style file name through AddRelationTarget.
	/// Because that method deduplicates by extension, many files with the same extension yield one
	/// relation.
	/// </summary>
	private void AddPendingRelations()
	{
		if ((this.StringIndex != null && this.StringIndex.Count != 0) || (this.RowStyles != null && this.RowStyles.Count != 0) || this.pendingItems.Count != 0)
		{
			ArrayList arrayList = new ArrayList();
			arrayList.AddRange(this.pendingItems);
			if (this.StringIndex != null)
			{
				arrayList.AddRange(this.StringIndex.Values);
			}
			if (this.RowStyles != null)
			{
				arrayList.AddRange(this.RowStyles.Values);
			}
			for (int i = 0; i < arrayList.Count; i++)
			{
				string name = (string)arrayList[i];
				this.AddRelationTarget(name);
			}
		}
	}

	/// <summary>
	/// Maps a file name's extension, without the dot, to a relation text and registers it keyed by
	/// that extension. Names with no extension or only a dot return early, and unrecognised
	/// extensions add nothing. If the extension lookup throws, a name containing a marker string is
	/// given a fixed extension instead.
	/// </summary>
	internal void AddRelationTarget(string name)
	{
		int a = 17;
		string text = null;
		string text2 = null;
		try
		{
			text2 = Path.GetExtension(name);
			// A length below 2 means an empty extension or a bare dot.
			if (text2.Length < 2)
			{
				return;
			}
			text2 = text2.Substring(1);
			if (text2 == RecordTableEnumerator.b("", a))
			{
				text = RecordTableEnumerator.b("", a) + text2;
			}
			else if (text2 == RecordTableEnumerator.b("", a))
			{
				text = RecordTableEnumerator.b("", a) + text2;
			}
			else if (text2 == RecordTableEnumerator.b("", a))
			{
				text = RecordTableEnumerator.b("", a);
			}
			else if (text2 == RecordTableEnumerator.b("", a))
			{
				text = RecordTableEnumerator.b("", a);
			}
			else if (text2 == RecordTableEnumerator.b("", a))
			{
				text = RecordTableEnumerator.b("", a) + text2;
			}
		}
		catch
		{
			if (name.IndexOf(RecordTableEnumerator.b("", a)) != -1)
			{
				text2 = RecordTableEnumerator.b("", a);
				text = RecordTableEnumerator.b("", a) + text2;
			}
		}
		if (text != null)
		{
			this.AddTargetRelation(text2, text);
		}
	}

	/// <summary>
	/// Builds the complete relation list for the compact layout: fixed and pending file-type
	/// entries, entries for each worksheet, chart sheet and sheet path, and one per number up to
	/// BaseIndex. Document, pivot cache, sheet item, shape, carried-over link and image entries
	/// follow. ExportAll and the session choose between alternative entries.
	/// </summary>
	private void BuildFullRelations()
	{
		int a = 0;
		this.AddTargetRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		this.AddTargetRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		this.AddPendingRelations();
		this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		if (this.ExportAll)
		{
			if (this.session != Session.Version2013)
			{
				this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
			}
			else
			{
				this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
			}
			if (this.Workbook.UsesCompoundStorage())
			{
				this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
			}
		}
		else if (this.session != Session.Version2010)
		{
			this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		}
		else
		{
			this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		}
		this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		// The flag makes the shared target relation appear once, for the first part that has image
		// relation or defined name output.
		bool flag = false;
		for (int i = 0; i < this.Parts.Count; i++)
		{
			PackageWriter4 part = (PackageWriter4)this.Parts[i];
			if (part.Workbook.PrintMode() == BoundSheetType.Worksheet)
			{
				string str = RecordTableEnumerator.b("", a) + EnumTextConverter2.ToInvariantString(part.OutputIndex) + RecordTableEnumerator.b("", a);
				this.AddExternalRelation(str, RecordTableEnumerator.b("", a));
			}
			else if (part.Workbook.PrintMode() == BoundSheetType.Chart)
			{
				string str2 = RecordTableEnumerator.b("", a) + EnumTextConverter2.ToInvariantString(part.OutputIndex) + RecordTableEnumerator.b("", a);
				this.AddExternalRelation(str2, RecordTableEnumerator.b("", a));
			}
			if (part.SheetPath != null && part.SheetPath.Length > 0)
			{
				this.AddExternalRelation(RecordTableEnumerator.b("", a) + part.SheetPath, RecordTableEnumerator.b("", a));
			}
			if (!flag && (part.ImageRelations.Output != null || part.DefinedNames.Output != null))
			{
				this.AddTargetRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
				flag = true;
			}
			if (part.PrimaryPart.PictureMarkup != null)
			{
				string str3 = RecordTableEnumerator.b("", a) + part.PrimaryPart.PictureMarkup;
				this.AddExternalRelation(str3, RecordTableEnumerator.b("", a));
			}
		}
		// Adds one entry for each number from 1 to BaseIndex, the numbers just below those
		// NextChartIndex returns; none when BaseIndex is 0.
		for (int j = 1; j <= this.BaseIndex; j++)
		{
			string str4 = RecordTableEnumerator.b("", a) + EnumTextConverter2.ToInvariantString(j) + RecordTableEnumerator.b("", a);
			this.AddExternalRelation(str4, RecordTableEnumerator.b("", a));
		}
		this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		if (this.HasWorksheets())
		{
			this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		}
		if (this.Workbook.ShapeData != null)
		{
			this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		}
		this.AddDocumentRelations();
		this.AddReferenceRelations();
		this.AddShapeRelations();
		this.CollectLinkEntries();
		this.AddImageRelations();
	}

	/// <summary>
	/// Adds one relation per qualifying name, numbered exactly as BuildShapeNames numbered its
	/// links; compact mode chooses a different relation text.
	/// </summary>
	private void AddShapeRelations()
	{
		int a = 0;
		NameCollection names = this.Workbook.Sheets().GetNames();
		int idx = 0;
		for (int i = 0; i < names.Count; i++)
		{
			Hyperlink3 link = names.GetItem(i);
			if (link.Kind() == RecordKind2.AppendDataSourceRelationship || link.Kind() == RecordKind2.Normal || link.Kind() == RecordKind2.MergeDataSourceRelationship)
			{
				idx++;
				string text = RecordTableEnumerator.b("", a) + idx + this.Suffix;
				if (!this.IsCompact)
				{
					this.AddExternalRelation(text, RecordTableEnumerator.b("", a));
				}
				else
				{
					this.AddExternalRelation(text, RecordTableEnumerator.b("", a));
				}
			}
		}
	}

	/// <summary>
	/// Adds relations for the images of every part. An image whose title has a known extension adds
	/// one target relation per distinct extension, looked up case-sensitively. For an unknown or
	/// missing extension, an image whose owner is not linked gets its own relation built from its
	/// title.
	/// </summary>
	private void AddImageRelations()
	{
		int a = 18;
		int count = this.Parts.Count;
		for (int i = 0; i < count; i++)
		{
			PackageWriter4 part = (PackageWriter4)this.Parts[i];
			int count2 = part.ImageDescriptors.Count;
			for (int j = 0; j < count2; j++)
			{
				ImageDescriptor image = (ImageDescriptor)part.ImageDescriptors[j];
				string text = null;
				string str = null;
				if (image.ImageTitle != null && image.ImageTitle != "")
				{
					text = Path.GetExtension(image.ImageTitle);
					if (text.Length > 0)
					{
						text = text.Substring(1);
					}
					string key = text;
					if (key != null)
					{
						// Built on first use into a shared static field and reused by later
						// writers.
						if (LookupTables.LookupTable089 == null)
						{
							Dictionary<string, int> table = new Dictionary<string, int>(10);
							table.Add(RecordTableEnumerator.b("", a), 0);
							table.Add(RecordTableEnumerator.b("", a), 1);
							table.Add(RecordTableEnumerator.b("", a), 2);
							table.Add(RecordTableEnumerator.b("", a), 3);
							table.Add(RecordTableEnumerator.b("", a), 4);
							table.Add(RecordTableEnumerator.b("", a), 5);
							table.Add(RecordTableEnumerator.b("", a), 6);
							table.Add(RecordTableEnumerator.b("", a), 7);
							table.Add(RecordTableEnumerator.b("", a), 8);
							table.Add(RecordTableEnumerator.b("", a), 9);
							LookupTables.LookupTable089 = table;
						}
						int num;
						if (LookupTables.LookupTable089.TryGetValue(key, out num))
						{
							switch (num)
							{
							// The first three extensions share one relation text.
							case 0:
							case 1:
							case 2:
								str = RecordTableEnumerator.b("", a);
								break;
							case 3:
								str = RecordTableEnumerator.b("", a);
								break;
							case 4:
								str = RecordTableEnumerator.b("", a);
								break;
							case 5:
								str = RecordTableEnumerator.b("", a);
								break;
							case 6:
								str = RecordTableEnumerator.b("", a);
								break;
							case 7:
								str = RecordTableEnumerator.b("", a);
								break;
							case 8:
								str = RecordTableEnumerator.b("", a);
								break;
							case 9:
								str = RecordTableEnumerator.b("", a);
								break;
							}
						}
					}
				}
				if (str == null)
				{
					if (!image.Owner.IsLinked())
					{
						this.AddExternalRelation(RecordTableEnumerator.b("", a) + image.ImageTitle, RecordTableEnumerator.b("", a));
					}
				}
				else if (!this.HasTarget(text))
				{
					this.AddTargetRelation(text, str);
				}
			}
		}
	}

	/// <summary>
	/// Adds three document links when the workbook has document properties or Links already holds a
	/// matching share; AddDocumentRelations later tests the same condition.
	/// </summary>
	private void AddDocumentLinks()
	{
		int a = 10;
		bool flag = this.ContainsPartName(this.Links, RecordTableEnumerator.b("", a));
		if ((this.Workbook.DocumentProperties() != null && this.Workbook.DocumentProperties().Count > 0) || flag)
		{
			this.AddLink(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
			this.AddLink(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
			this.AddLink(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		}
	}

	/// <summary>
	/// Mirrors AddDocumentLinks, but runs after UpdateLinkPaths has added its links, so the share
	/// check can see links that did not exist when AddDocumentLinks ran.
	/// </summary>
	private void AddDocumentRelations()
	{
		int a = 12;
		bool flag = this.ContainsPartName(this.Links, RecordTableEnumerator.b("", a));
		if ((this.Workbook.DocumentProperties() != null && this.Workbook.DocumentProperties().Count > 0) || flag)
		{
			this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
			this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
			this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		}
	}

	/// <summary>
	/// Adds one entry per pivot cache, plus a second when the cache has item store data or the
	/// external data has any cell links. It then adds one entry per numbered sheet item from
	/// BuildReferenceIds. Both tables are walked in Hashtable order.
	/// </summary>
	private void AddReferenceRelations()
	{
		int a = 7;
		if (this.RangeMap != null && this.RangeMap.Count > 0)
		{
			IDictionaryEnumerator enumerator = this.RangeMap.GetEnumerator();
			while (enumerator.MoveNext())
			{
				LookupEntry entry = (LookupEntry)enumerator.Value;
				PivotCache2 cache = (PivotCache2)enumerator.Key;
				string str = RecordTableEnumerator.b("", a) + entry.Index + RecordTableEnumerator.b("", a);
				if (cache.ItemStoreData != null || (this.Workbook.ExternalData != null && this.Workbook.ExternalData.Notifier.CellLinks.Count > 0))
				{
					string str2 = RecordTableEnumerator.b("", a) + entry.Index + RecordTableEnumerator.b("", a);
					this.AddExternalRelation(str2, RecordTableEnumerator.b("", a));
				}
				this.AddExternalRelation(str, RecordTableEnumerator.b("", a));
			}
		}
		if (this.ReferenceIds != null && this.ReferenceIds.Count > 0)
		{
			IEnumerator enumerator2 = this.ReferenceIds.Values.GetEnumerator();
			while (enumerator2.MoveNext())
			{
				int num = (int)enumerator2.Current;
				string str3 = RecordTableEnumerator.b("", a) + num + RecordTableEnumerator.b("", a);
				this.AddExternalRelation(str3, RecordTableEnumerator.b("", a));
			}
		}
	}

	/// <summary>
	/// Builds the relation list for the non-compact layout. It adds one more fixed target entry
	/// than BuildFullRelations but omits the document, pivot cache, sheet item, shape data and
	/// image entries, and it makes no session-dependent choice.
	/// </summary>
	private void BuildPartialRelations()
	{
		int a = 14;
		this.AddTargetRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		this.AddTargetRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		this.AddTargetRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		this.AddPendingRelations();
		this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		if (this.ExportAll && this.Workbook.UsesCompoundStorage())
		{
			this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		}
		else
		{
			this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		}
		this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		bool flag = false;
		for (int i = 0; i < this.Parts.Count; i++)
		{
			PackageWriter4 part = (PackageWriter4)this.Parts[i];
			if (part.Workbook.PrintMode() == BoundSheetType.Worksheet)
			{
				string str = RecordTableEnumerator.b("", a) + EnumTextConverter2.ToInvariantString(part.OutputIndex) + RecordTableEnumerator.b("", a);
				this.AddExternalRelation(str, RecordTableEnumerator.b("", a));
			}
			else if (part.Workbook.PrintMode() == BoundSheetType.Chart)
			{
				string str2 = RecordTableEnumerator.b("", a) + EnumTextConverter2.ToInvariantString(part.OutputIndex) + RecordTableEnumerator.b("", a);
				this.AddExternalRelation(str2, RecordTableEnumerator.b("", a));
			}
			if (part.SheetPath != null && part.SheetPath.Length > 0)
			{
				this.AddExternalRelation(RecordTableEnumerator.b("", a) + part.SheetPath, RecordTableEnumerator.b("", a));
			}
			if (!flag && (part.ImageRelations.Output != null || part.DefinedNames.Output != null))
			{
				this.AddTargetRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
				flag = true;
			}
			if (part.PrimaryPart.PictureMarkup != null)
			{
				string str3 = RecordTableEnumerator.b("", a) + part.PrimaryPart.PictureMarkup;
				this.AddExternalRelation(str3, RecordTableEnumerator.b("", a));
			}
		}
		for (int j = 1; j <= this.BaseIndex; j++)
		{
			string str4 = RecordTableEnumerator.b("", a) + EnumTextConverter2.ToInvariantString(j) + RecordTableEnumerator.b("", a);
			this.AddExternalRelation(str4, RecordTableEnumerator.b("", a));
		}
		this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		if (this.HasWorksheets())
		{
			this.AddExternalRelation(RecordTableEnumerator.b("", a), RecordTableEnumerator.b("", a));
		}
		this.AddShapeRelations();
		this.CollectLinkEntries();
	}

	/// <summary>
	/// Reports whether any carried-over folder entry has a text other than one value and a target
	/// that matches another value when lower-cased.
	/// </summary>
	private bool DetectLinks()
	{
		int a = 10;
		if (this.Workbook.ExternalData != null)
		{
			ArrayList links = this.Workbook.ExternalData.Folders;
			for (int i = 0; i < links.Count; i++)
			{
				LinkInfo info = (LinkInfo)links[i];
				if (info.Text != RecordTableEnumerator.b("", a) && info.Target != null && info.Target.ToLower() == RecordTableEnumerator.b("", a))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Copies carried-over link entries into RelationEntries. External entries whose target is
	/// already present are skipped. Strict documents keep all the rest, while other documents also
	/// drop entries whose text is one of three values; entries without text are kept.
	/// </summary>
	private void CollectLinkEntries()
	{
		int a = 5;
		if (this.Workbook.ExternalData != null)
		{
			ArrayList links = this.Workbook.ExternalData.Folders;
			for (int i = 0; i < links.Count; i++)
			{
				LinkInfo info = (LinkInfo)links[i];
				if (info.IsExternal && this.HasTarget(info.Target))
				{
					continue;
				}
				if (this.Workbook.Document().IsStrict())
				{
					this.RelationEntries.Add(info);
					continue;
				}
				string text = info.Text;
				if (text == null || (text != RecordTableEnumerator.b("", a) && text != RecordTableEnumerator.b("", a) && text != RecordTableEnumerator.b("", a)))
				{
					this.RelationEntries.Add(info);
				}
			}
		}
	}

	/// <summary>
	/// Re-registers each carried-over defined-name path as a new link: the old id in Drive is kept
	/// in FullName, and Drive receives the new id. Outside strict documents, paths with either of
	/// two share values keep their old id.
	/// </summary>
	private void UpdateLinkPaths()
	{
		int a = 1;
		if (this.Workbook.ExternalData != null)
		{
			ArrayList paths = this.Workbook.ExternalData.Notifier.DefinedNames;
			for (int i = 0; i < paths.Count; i++)
			{
				FilePathInfo info = (FilePathInfo)paths[i];
				if (!this.Workbook.Document().IsStrict())
				{
					string text = info.Share;
					if (text != null && (text == RecordTableEnumerator.b("", a) || text == RecordTableEnumerator.b("", a)))
					{
						continue;
					}
				}
				info.FullName = info.Drive;
				info.Drive = this.AddLink(info.Share, info.Path);
			}
		}
	}

	/// <summary>
	/// Names the image files: each listed image with bytes gets a fresh unique id and a file name,
	/// keyed by its 1-based position, so images without bytes leave gaps in the keys. Shapes for
	/// which IsHidden4 is true then add their alternative text as both key and value, once per
	/// distinct text.
	/// </summary>
	private void CollectPictureNames()
	{
		int a = 15;
		this.StringIndex.Clear();
		RecordList list = new RecordList();
		list.AddLeftItems(this.Workbook.Sheets());
		int count = list.Count;
		this.StringIndex = new Hashtable();
		for (int i = 0; i < count; i++)
		{
			ImageData image = list[i];
			if (image.GetImageBytes() != null)
			{
				int id = this.NextUniqueId();
				string text = EnumTextConverter2.FormatFileName(RecordTableEnumerator.b("", a), id, image.GetImageFormat());
				this.StringIndex.Add(i + 1, text);
			}
		}
		for (int j = 0; j < this.Workbook.Sheets().Count; j++)
		{
			Worksheet2 sheet = this.Workbook.Sheets().GetSheet(j);
			RecordCollection2 shapes = sheet.GetRecordItems();
			for (int k = 0; k < shapes.Count; k++)
			{
				PictureShape shape = shapes.GetItem(k);
				if (!shape.IsHidden4())
				{
					continue;
				}
				if (!this.StringIndex.ContainsKey(shape.AlternativeText2()))
				{
					this.StringIndex.Add(shape.AlternativeText2(), shape.AlternativeText2());
				}
			}
		}
	}

	/// <summary>
	/// Same naming scheme as CollectPictureNames for the right-side items, stored in RowStyles,
	/// which stays null when the list is empty. Ids come from the same NextUniqueId sequence, so
	/// they follow the picture ids.
	/// </summary>
	private void CollectRowStyleNames()
	{
		int a = 9;
		this.RowStyles = null;
		RecordList list = new RecordList();
		list.AddRightItems(this.Workbook.Sheets());
		int count = list.Count;
		if (count == 0)
		{
			return;
		}
		this.RowStyles = new Hashtable(count);
		for (int i = 0; i < count; i++)
		{
			ImageData image = list[i];
			if (image.GetImageBytes() != null)
			{
				int id = this.NextUniqueId();
				string text = EnumTextConverter2.FormatFileName(RecordTableEnumerator.b("", a), id, image.GetImageFormat());
				this.RowStyles.Add(i + 1, text);
			}
		}
	}

	/// <summary>
	/// True when the sheets' custom property collection is non-empty.
	/// </summary>
	internal bool HasWorksheets()
	{
		if (this.Workbook.Sheets().GetCustomProperties().Count <= 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// True when any FilePathInfo in the list has a Share equal to name; false for a null or empty
	/// list.
	/// </summary>
	internal bool ContainsPartName(ArrayList list, string name)
	{
		if (list != null && list.Count != 0)
		{
			foreach (object obj in list)
			{
				FilePathInfo info = (FilePathInfo)obj;
				if (info.Share.Equals(name))
				{
					return true;
				}
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Registers a link and returns its id, formed from a prefix and the 1-based position in Links,
	/// so ids follow call order: the first call gets 1 and the fifth gets 5.
	/// </summary>
	private string AddLink(string share, string path)
	{
		int a = 0;
		string text = RecordTableEnumerator.b("", a) + (this.Links.Count + 1);
		FilePathInfo item = new FilePathInfo(text, share, path, null);
		this.Links.Add(item);
		return text;
	}

	/// <summary>
	/// True only when there are at least two names and a name of one of the three qualifying kinds
	/// has a non-blank base address.
	/// </summary>
	internal bool HasNonEmptyContent()
	{
		NameCollection names = this.Workbook.Sheets().GetNames();
		if (names != null)
		{
			if (names.Count > 1)
			{
				for (int i = 0; i < names.Count; i++)
				{
					Hyperlink3 link = names.GetItem(i);
					string text = link.BaseAddress();
					if (text != null && text.Trim().Length != 0)
					{
						if (link.Kind() == RecordKind2.AppendDataSourceRelationship || link.Kind() == RecordKind2.Normal || link.Kind() == RecordKind2.MergeDataSourceRelationship)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		return false;
	}

	internal Workbook2 Workbook;

	internal SegmentTable2 Packager;

	/// <summary>
	/// PackageWriter4 parts, in sheet order.
	/// </summary>
	internal ArrayList Parts;

	internal PartBuilder Relations;

	/// <summary>
	/// FilePathInfo links; each one's position sets its id.
	/// </summary>
	internal ArrayList Links;

	/// <summary>
	/// Image positions mapped to file names, plus the alternative text of shapes for which
	/// IsHidden4 is true.
	/// </summary>
	internal Hashtable StringIndex;

	internal Hashtable RowStyles;

	internal Hashtable RangeMap;

	/// <summary>
	/// Sheet item mapped to the number given by BuildReferenceIds.
	/// </summary>
	internal Hashtable ReferenceIds;

	/// <summary>
	/// Offset added by NextChartIndex.
	/// </summary>
	internal int BaseIndex;

	internal bool ExportAll;

	/// <summary>
	/// Next candidate value for NextUniqueId.
	/// </summary>
	private int nextUniqueId;

	/// <summary>
	/// Numbers NextUniqueId must not return.
	/// </summary>
	private ArrayList usedIds;

	internal RecordTable6 Source;

	internal ArrayList pendingItems;

	/// <summary>
	/// LinkInfo relation entries, keyed either by target or by id.
	/// </summary>
	internal ArrayList RelationEntries;

	internal string Suffix;

	internal bool IsCompact;

	private int drawingCounter;

	private int tableCounter;

	private int imageCounter;

	private int chartCounter;

	private int pivotCounter;

	internal int PartTotal;

	private Session session;

	/// <summary>
	/// Qualifying name mapped to its link id.
	/// </summary>
	internal Hashtable ShapeNames;

	internal int GroupCount;

	internal bool HasLinks;
}
