/*
 * Builds, for one sheet, the list of relationship entries its package part will need, handing out
 * "rId"+number identifiers as each kind of sheet content is scanned. The constructor runs a fixed
 * chain of collectors (picture records, hyperlinks, rows, embedded objects, captioned shapes,
 * regions, header/footer shapes, the sheet image, media payloads, formula documents, color
 * references), and each appends to the shared Relationships list. Numbers come from NextId, which
 * skips numbers already reserved in UsedIds, so the constructor's call order decides which item
 * gets which id. WriteSheetEntries is then called separately to merge collected names into the
 * workbook's active sheet and rewrite ids inside raw picture markup.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

internal class PackageWriter4
{
	internal Worksheet2 Workbook;

	internal Workbook2 ContentRegistry;

	/// <summary>
	/// Picture property key to the relationship id allocated for it in AddMediaRelations;
	/// ReplaceResourceIds reads it first when resolving ids.
	/// </summary>
	internal Hashtable ResourceIds = new Hashtable();

	internal int SheetIndex;

	internal int OutputIndex;

	internal PackageWriter5 PackageState;

	internal ArrayList FormatEntries;

	internal ImageRelationsBuilder DefinedNames = new ImageRelationsBuilder();

	internal string SheetPath;

	internal ArrayList Relationships;

	/// <summary>
	/// Last number issued by NextId; it starts at zero, so the first new id is rId1 unless 1 is
	/// reserved.
	/// </summary>
	internal int IdCounter;

	/// <summary>
	/// Numbers taken by existing picture records through RegisterPart; NextId never issues these.
	/// </summary>
	private ArrayList UsedIds;

	internal string LinkTarget;

	internal PictureCache PrimaryPart;

	internal ImageRelationsBuilder ImageRelations;

	internal ArrayList ImageDescriptors = new ArrayList();

	internal ArrayList SourceRecords;

	internal string ImageTarget;

	internal string ImageRelationId;

	internal string MediaRelationId;

	/// <summary>
	/// Payload bytes keyed by their media target; Hashtable.Add throws if the same target is added
	/// twice.
	/// </summary>
	internal Hashtable PartMap = new Hashtable();

	internal ArrayList Documents = new ArrayList();

	/// <summary>
	/// Region object to the relationship id registered for it by RegisterNames.
	/// </summary>
	internal Hashtable EntryNames = new Hashtable();

	/// <summary>
	/// RegisterPictureEntries must run first: it fills UsedIds, and any NextId call made before
	/// that could issue a number an existing record already uses.
	/// </summary>
	internal PackageWriter4(PackageWriter5 state, Worksheet2 sheet, int sheetIndex, int outputIndex) : base()
	{
		this.PackageState = state;
		this.ContentRegistry = state.Workbook;
		this.Workbook = sheet;
		this.SheetIndex = sheetIndex;
		this.OutputIndex = outputIndex;
		this.Relationships = new ArrayList();
		this.UsedIds = new ArrayList();
		this.RegisterPictureEntries();
		this.CollectLinks();
		this.PrepareSheetPath();
		this.CollectImageDescriptors();
		this.CollectSourceRecords();
		this.CreateImageRelations();
		this.RegisterNames();
		this.PreparePrimaryPart();
		this.RegisterShapeRelations();
		this.PrepareImage();
		this.AddMediaRelations();
		// Formula documents are gathered only for sheets whose print mode is the worksheet type.
		if (this.Workbook.PrintMode() == BoundSheetType.Worksheet)
			this.AddFormulaDocuments();
		this.RegisterColorReferences();
	}

	/// <summary>
	/// Only regions with a null or empty payload get an entry; each target takes the next image
	/// number from the shared PackageState, and the id is remembered per region in EntryNames.
	/// </summary>
	internal void RegisterNames()
	{
		RecordList8 regions = this.Workbook.Regions();
		if (regions == null || regions.Count == 0)
		{
			return;
		}
		for (int i = 0; i < regions.Count; i++)
		{
			SheetRegion region = regions.GetRegion(i);
			if (region.Payload == null || region.Payload.Length <= 0)
			{
				string target = " r:id=\"" + this.PackageState.NextImageId() + this.PackageState.Suffix;
				string id = this.AddPartWithId(" r:id=\"", target);
				this.EntryNames[region] = id;
			}
		}
	}

	/// <summary>
	/// Does nothing when the registry has no active sheet; otherwise merges sorting relations, each
	/// child's reference names and picture extras into that sheet, and rewrites raw markup only
	/// when some exists.
	/// </summary>
	internal void WriteSheetEntries()
	{
		if (this.ContentRegistry.ActiveSheet == null)
		{
			return;
		}
		if (this.Workbook.CurrentSorting() != null)
		{
			this.ContentRegistry.ActiveSheet.MergeCollection(this.Workbook.CurrentSorting().Relations);
		}
		for (int i = 0; i < this.Workbook.Children().Count; i++)
		{
			SheetContext child = this.Workbook.Children()[i];
			if (child.Reference != null)
			{
				this.ContentRegistry.ActiveSheet.MergeCollection(child.Reference.Names);
			}
		}
		if (this.Workbook.Pictures != null)
		{
			this.ContentRegistry.ActiveSheet.MergeCollection(this.Workbook.Pictures.Extras);
			if (this.Workbook.Pictures.RawXml != null)
			{
				this.ReplaceResourceIds();
			}
		}
	}

	/// <summary>
	/// Scans the markup one character at a time; at each six-character " r:id=" marker it reads the
	/// value from seven characters on (past the opening quote) up to the next quote. The value is
	/// resolved through ResourceIds, then FindDrive, and the resolved text (or the value itself if
	/// neither matches) is written between single spaces in place of the whole attribute.
	/// </summary>
	private void ReplaceResourceIds()
	{
		string markup = this.Workbook.Pictures.RawXml;
		int length = markup.Length;
		StringBuilder stringBuilder = new StringBuilder(length);
		for (int i = 0; i < length; i++)
		{
			char c = markup[i];
			if (c == ' ' && markup[i + 1] == 'r' && markup[i + 2] == ':' && markup[i + 3] == 'i' && markup[i + 4] == 'd' && markup[i + 5] == '=')
			{
				StringBuilder idBuilder = new StringBuilder(3);
				int j = i + 7;
				while (j < length && markup[j] != '"')
				{
					idBuilder.Append(markup[j]);
					j++;
				}
				string text = (string)this.ResourceIds[idBuilder.ToString()];
				if (text == null)
				{
					text = this.FindDrive(idBuilder.ToString());
				}
				if (text == null)
				{
					stringBuilder.Append(" ").Append(idBuilder.ToString()).Append(" ");
				}
				else
				{
					stringBuilder.Append(" ").Append(text).Append(" ");
				}
				// Setting i to the closing quote lets the loop's increment step past it.
				i = j;
			}
			else
			{
				stringBuilder.Append(c);
			}
		}
		this.Workbook.Pictures.RawXml = stringBuilder.ToString();
	}

	/// <summary>
	/// Linear search returning the Drive of the first record whose FullName matches, or null when
	/// none does.
	/// </summary>
	private string FindDrive(string fullName)
	{
		ArrayList paths = this.Workbook.Pictures.Records;
		for (int i = 0; i < paths.Count; i++)
		{
			FilePathInfo info = (FilePathInfo)paths[i];
			if (info.FullName == fullName)
			{
				return info.Drive;
			}
		}
		return null;
	}

	/// <summary>
	/// Each formula becomes one DocumentData whose extension uses the next pivot number, gets a
	/// sheet relationship, and is also added as a LinkInfo to the shared RelationEntries.
	/// </summary>
	private void AddFormulaDocuments()
	{
		if (this.Workbook.CurrentFormulas() == null)
		{
			return;
		}
		int count = this.Workbook.CurrentFormulas().Count;
		for (int i = 0; i < count; i++)
		{
			LabeledValue item = this.Workbook.Formulas()[i];
			DocumentData document = new DocumentData();
			document.Title = item.Label();
			document.Extension = "rId" + this.PackageState.NextPivotId();
			document.Path = this.AddPartWithId(" r:id=\"", " r:id=\"" + document.Extension);
			// Encoding.Unicode stores the text as UTF-16 little-endian bytes.
			document.Data = Encoding.Unicode.GetBytes(item.Text());
			this.Documents.Add(document);
			LinkInfo link = new LinkInfo();
			link.Text = " r:id=\"";
			link.Id = " r:id=\"" + document.Extension;
			this.PackageState.RelationEntries.Add(link);
		}
	}

	/// <summary>
	/// Skipped when the sheet data is null or an ArrayList; otherwise the bytes are decoded only to
	/// learn the image format, and Image.FromStream throws if they are not a readable image.
	/// </summary>
	private void PrepareImage()
	{
		object data = this.Workbook.Data();
		if (data == null || data is ArrayList)
		{
			return;
		}
		Image image = Image.FromStream(new MemoryStream((byte[])data));
		int num = this.PackageState.NextUniqueId();
		// BMP images get a plain numbered target; other formats get a file name built from the
		// number and format.
		if (image.RawFormat.Equals(ImageFormat.Bmp))
		{
			this.ImageTarget = " r:id=\"" + num + "\"";
		}
		else
		{
			this.ImageTarget = EnumTextConverter2.FormatFileName(" r:id=\"", num, image.RawFormat);
		}
		this.ImageRelationId = this.AddPartWithId(" r:id=\"", " r:id=\"" + this.ImageTarget);
	}

	/// <summary>
	/// Each payload (printer data first, then every picture property) takes the next GroupCount
	/// number, post-incremented so the numbers run consecutively.
	/// </summary>
	private void AddMediaRelations()
	{
		if (this.PackageState.Suffix == " r:id=\"")
		{
			return;
		}
		byte[] data = this.Workbook.ActiveCell().PrinterData;
		bool added = false;
		if (data != null && data.Length > 0)
		{
			string text = " r:id=\"" + this.PackageState.GroupCount++ + "\"";
			this.MediaRelationId = this.AddPartWithId(" r:id=\"", " r:id=\"" + text);
			added = true;
			this.PartMap.Add(" r:id=\"" + text, data);
			if (this.PackageState.HasLinks)
			{
				this.PackageState.RelationEntries.Add(new LinkInfo
				{
					Id = " r:id=\"" + text,
					Text = " r:id=\"",
					IsExternal = false
				});
			}
		}
		if (this.Workbook.Pictures != null && this.Workbook.Pictures.Properties != null && this.Workbook.Pictures.Properties.Count > 0)
		{
			foreach (string key in this.Workbook.Pictures.Properties.Keys)
			{
				string text2 = " r:id=\"" + this.PackageState.GroupCount++ + "\"";
				string id = this.AddPartWithId(" r:id=\"", " r:id=\"" + text2);
				// Hashtable.Add throws on a repeated key, so each property key can be registered
				// once per writer.
				this.ResourceIds.Add(key, id);
				this.PartMap.Add(" r:id=\"" + text2, this.Workbook.Pictures.Properties[key]);
				if (this.PackageState.HasLinks)
				{
					this.PackageState.RelationEntries.Add(new LinkInfo
					{
						Id = " r:id=\"" + text2,
						Text = " r:id=\"",
						IsExternal = false
					});
				}
			}
			added = true;
		}
		// With HasLinks set, each payload already got its own LinkInfo; otherwise, if anything was
		// added, one shared external entry is appended below.
		if (!added || this.PackageState.HasLinks)
		{
			return;
		}
		// The loop returns early when a matching external entry already exists, so repeated calls
		// across writers add it only once.
		for (int i = 0; i < this.PackageState.RelationEntries.Count; i++)
		{
			LinkInfo entry = (LinkInfo)this.PackageState.RelationEntries[i];
			if (entry.IsExternal && entry.Text == " r:id=\"" && entry.Target != null && entry.Target.ToLower() == " r:id=\"")
			{
				return;
			}
		}
		this.PackageState.RelationEntries.Add(new LinkInfo
		{
			Target = " r:id=\"",
			Text = " r:id=\"",
			IsExternal = true
		});
	}

	/// <summary>
	/// Runs only when the sheet has rows; the relationship id is discarded and only SheetPath is
	/// kept.
	/// </summary>
	private void PrepareSheetPath()
	{
		if (!this.HasPendingItems())
		{
			return;
		}
		this.SheetPath = " xmlns=\"" + EnumTextConverter2.ToInvariantString(this.SheetIndex) + this.PackageState.Suffix;
		this.AddPartWithId(" xmlns=\"", " xmlns=\"" + this.SheetPath);
	}

	/// <summary>
	/// SourceRecords stays null when no shape has a caption, so readers must check for null; Detail
	/// is looked up only for shapes with a nonzero PartCount.
	/// </summary>
	private void CollectSourceRecords()
	{
		for (int i = 0; i < this.Workbook.PictureShapes().Count; i++)
		{
			PictureShape shape = this.Workbook.PictureShapes().GetShape(i);
			if (shape.Caption2() == null)
			{
				continue;
			}
			if (this.SourceRecords == null)
			{
				this.SourceRecords = new ArrayList();
			}
			SourceRecord record = new SourceRecord();
			record.Source = shape;
			if (shape.PartCount() != 0)
			{
				record.Detail = (string)this.PackageState.StringIndex[shape.PartCount()];
			}
			this.SourceRecords.Add(record);
		}
	}

	/// <summary>
	/// Every embedded object yields exactly one descriptor in order, so descriptor positions match
	/// EmbeddedObjects indexes; locked objects get no relationship and keep a null ImagePath.
	/// </summary>
	private void CollectImageDescriptors()
	{
		int count = this.Workbook.EmbeddedObjects().Count;
		for (int i = 0; i < count; i++)
		{
			EmbeddedObject item = this.Workbook.EmbeddedObjects().GetItem(i);
			ImageDescriptor descriptor = new ImageDescriptor();
			descriptor.Owner = item;
			if (!item.IsLocked3())
			{
				if (item.IsSupportedExtension())
				{
					descriptor.ImageTitle = Path.GetFileName(item.FilePath());
				}
				else if (item.IsLinked() || item.FilePath() == null || item.FilePath() == "")
				{
					descriptor.ImageTitle = this.Workbook.RowCount() + "[" + i + "]";
				}
				else
				{
					descriptor.ImageTitle = item.FilePath();
				}
				descriptor.ImagePath = this.AddPartWithId(" r:id=\"", " r:id=\"" + descriptor.ImageTitle);
			}
			if (item.GetEntryIndex() != -1)
			{
				descriptor.ImageNote = (string)this.PackageState.StringIndex[item.GetEntryIndex()];
			}
			this.ImageDescriptors.Add(descriptor);
		}
	}

	private void CreateImageRelations()
	{
		this.ImageRelations = new ImageRelationsBuilder(this);
	}

	internal bool HasSheets()
	{
		return this.Workbook.EmbeddedObjects().Count > 0;
	}

	/// <summary>
	/// Uses the same caption test as CollectSourceRecords, so it is true exactly when SourceRecords
	/// would be non-null.
	/// </summary>
	internal bool HasUnlinkedItems()
	{
		for (int i = 0; i < this.Workbook.PictureShapes().Count; i++)
		{
			if (this.Workbook.PictureShapes().GetShape(i).Caption2() != null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Every color item must already have an entry in the shared ReferenceIds; a missing one makes
	/// the unboxing cast fail.
	/// </summary>
	private void RegisterColorReferences()
	{
		if (this.Workbook.Colors == null || this.Workbook.Colors.Count == 0)
		{
			return;
		}
		for (int i = 0; i < this.Workbook.Colors.Count; i++)
		{
			CellRangeScanner item = this.Workbook.Colors.GetItem(i);
			int num = (int)this.PackageState.ReferenceIds[item];
			string target = " r:locID=\"" + num + "\"";
			this.AddPartWithId(" r:locID=\"", target);
		}
	}

	/// <summary>
	/// Existing records keep their own ids and reserve those numbers (Drive "rId4" reserves 4);
	/// FullName is set to Drive so FindDrive can match on it. References instead receive fresh ids
	/// stored in Suffix.
	/// </summary>
	private void RegisterPictureEntries()
	{
		if (this.Workbook.Pictures == null)
		{
			return;
		}
		ArrayList paths = this.Workbook.Pictures.Records;
		for (int i = 0; i < paths.Count; i++)
		{
			FilePathInfo info = (FilePathInfo)paths[i];
			info.FullName = info.Drive;
			this.RegisterPart(info.Drive, info.Share, info.Path);
		}
		ArrayList entries = this.Workbook.Pictures.References;
		for (int i = 0; i < entries.Count; i++)
		{
			ReferenceEntry entry = (ReferenceEntry)entries[i];
			entry.Suffix = this.AddPartWithId(" . r: embed=\"", entry.Target);
		}
	}

	private void PreparePrimaryPart()
	{
		this.PrimaryPart = new PictureCache(this);
		if (this.PrimaryPart.PictureMarkup != null)
		{
			this.PrimaryPart.MarkupRelationId = this.AddPartWithId(" r:id=\"", " r:id=\"" + this.PrimaryPart.PictureMarkup);
		}
	}

	/// <summary>
	/// One relation per distinct PartCount that appears in the shared RowStyles, deduplicated
	/// through FormatIds; the builder is reset so a later call starts empty.
	/// </summary>
	private void RegisterShapeRelations()
	{
		if (this.PackageState.RowStyles == null || this.PackageState.RowStyles.Count == 0)
		{
			return;
		}
		this.DefinedNames = new ImageRelationsBuilder();
		ShapeCollection shapes = this.Workbook.ActiveCell().GetExistingHeaderFooterShapes();
		if (shapes == null || shapes.Count == 0)
		{
			return;
		}
		foreach (object item in shapes)
		{
			PictureShape shape = (PictureShape)item;
			if (this.PackageState.RowStyles.ContainsKey(shape.PartCount()) && !this.DefinedNames.FormatIds.ContainsKey(shape.PartCount()))
			{
				string target = " r:id=\"" + (string)this.PackageState.RowStyles[shape.PartCount()];
				string id = this.DefinedNames.AddRelation(" r:id=\"", target);
				this.DefinedNames.FormatIds.Add(shape.PartCount(), id);
			}
		}
		// With no matches the builder is reset and no sheet-level relationship is made; otherwise
		// one relationship, numbered from the next drawing id, points to the builder's part.
		if (this.DefinedNames.Relations.Count == 0)
		{
			this.DefinedNames = new ImageRelationsBuilder();
			return;
		}
		this.DefinedNames.IdSuffix = " r:id=\"" + EnumTextConverter2.ToInvariantString(this.PackageState.NextDrawingId()) + "\"";
		this.DefinedNames.Output = this.AddPartWithId(" r:id=\"", " r:id=\"" + this.DefinedNames.IdSuffix);
	}

	internal bool HasPendingItems()
	{
		return this.Workbook.Rows() != null && this.Workbook.Rows().Count > 0;
	}

	internal bool HasStringEntries()
	{
		return this.ImageRelations.Shapes.Count > 0;
	}

	internal bool HasRelatedContent()
	{
		return this.Workbook.Pictures != null && this.Workbook.Pictures.VmlDrawingTarget != null;
	}

	/// <summary>
	/// FormatEntries stays null when there are no links; otherwise it holds one CellLink per link
	/// in order, and only validation results 0 and 1 receive a relationship, others keeping a null
	/// Reference.
	/// </summary>
	private void CollectLinks()
	{
		if (this.Workbook.Workbook() == null || this.Workbook.Workbook().Count < 1)
		{
			return;
		}
		int count = this.Workbook.Workbook().Count;
		this.FormatEntries = new ArrayList(count);
		for (int i = 0; i < count; i++)
		{
			Hyperlink link = this.Workbook.Workbook().GetLink(i);
			CellLink cellLink = new CellLink();
			cellLink.Target = link;
			cellLink.Index = link.ValidateAddress(this.ContentRegistry.Sheets());
			if (cellLink.Index == 0 || cellLink.Index == 1)
			{
				string address = link.Address().Replace(" r:id=\"", " r:id=\"");
				if (cellLink.Index == 1 && address.IndexOf(" r:id=\"") != -1)
				{
					address = " r:id=\"" + address;
				}
				// This is the only call here that passes a mode value into the entry.
				cellLink.Reference = this.AddPartWithTarget(" r:id=\"", address, " r:id=\"");
			}
			this.FormatEntries.Add(cellLink);
		}
	}

	/// <summary>
	/// The id must be three characters followed by an integer, e.g. "rId12" reserves 12; int.Parse
	/// throws on anything else.
	/// </summary>
	internal void RegisterPart(string id, string type, string target)
	{
		int num = int.Parse(id.Substring(3, id.Length - 3));
		this.UsedIds.Add(num);
		FilePathInfo item = new FilePathInfo(id, type, target, null);
		this.Relationships.Add(item);
	}

	internal string AddPartWithId(string type, string target)
	{
		string text = "rId" + this.NextId();
		FilePathInfo item = new FilePathInfo(text, type, target, null);
		this.Relationships.Add(item);
		return text;
	}

	/// <summary>
	/// Same as AddPartWithId but returns the entry itself, for callers that need more than its id.
	/// </summary>
	internal FilePathInfo CreateEntry(string type, string target)
	{
		string text = "rId" + this.NextId();
		FilePathInfo entry = new FilePathInfo(text, type, target, null);
		this.Relationships.Add(entry);
		return entry;
	}

	private string AddPartWithTarget(string type, string target, string mode)
	{
		string text = "rId" + this.NextId();
		FilePathInfo item = new FilePathInfo(text, type, target, mode);
		this.Relationships.Add(item);
		return text;
	}

	/// <summary>
	/// Pre-increments and then skips reserved numbers, e.g. with UsedIds {1, 2} and the counter at
	/// 0 the result is 3; skipped numbers are never reused.
	/// </summary>
	private int NextId()
	{
		int num = ++this.IdCounter;
		while (this.UsedIds.Contains(num))
		{
			num = ++this.IdCounter;
		}
		return num;
	}
}
