/*
 * Loads a workbook from a PackageArchive by reading its XML and binary entries in a fixed order
 * and passing each one to a reader that fills the shared SheetRegistry or the owner's active
 * sheet. Load drives the whole sequence. LoadWorkbookRelations stores the relationship table with
 * SetMappings, and later steps look it up through ReadMappings, so the order of steps matters.
 * Most parts are optional: a loader treats a result of -1 from fbb as the entry being absent and
 * skips it. LoadSheets then walks the registry's entries to load each sheet. OpenWorkbook is a
 * separate static entry point that rebuilds one part for a CellStyle9 without a loader instance.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal partial class WorkbookLoader
{
	/// <summary>
	/// Owner whose ActiveSheet receives most of what is read here.
	/// </summary>
	private Workbook3 workbook;

	/// <summary>
	/// Created over the owner and shared by every reader; it holds the relationship table that
	/// LoadWorkbookRelations stores and later steps read back.
	/// </summary>
	private SheetRegistry registry;

	/// <summary>
	/// Set by LoadRecords only when its part exists; LoadSheets creates one if it is still null, so
	/// sheet loading always has a reader.
	/// </summary>
	private SheetRecordReader2 recordReader;

	/// <summary>
	/// Taken from the owner's active sheet at construction; every part is read from this archive.
	/// </summary>
	private PackageArchive archive;

	private SheetContext2 sheetContext;

	/// <summary>
	/// Owner.ActiveSheet and its gix must be non-null here, or the archive lookup throws a
	/// NullReferenceException.
	/// </summary>
	internal WorkbookLoader(Workbook3 owner)
	{
		workbook = owner;
		registry = new SheetRegistry(owner);
		archive = owner.ActiveSheet.gix.lee;
	}

	/// <summary>
	/// Validation runs before any part except the sheet map is read, so an unusable package fails
	/// early. LoadWorkbookRelations must run before every step that calls ReadMappings, and
	/// LoadRecords must run before LoadSheets so its record reader is reused.
	/// </summary>
	internal void Load()
	{
		LoadSheetMap();
		ValidateWorkbookPart();
		LoadRootRelations();
		LoadWorkbookRelations();
		ReadSheetPart();
		LoadNotes();
		ReadWorksheetPart();
		LoadParts();
		LoadSharedPart();
		CheckFormatPart();
		LoadTheme();
		LoadSheetXml();
		LoadPropertyList();
		LoadElements();
		LoadRecords();
		LoadRecordListPart();
		LoadElementCopies();
		LoadValueGroups();
		LoadSheets();
		workbook.ActiveSheet.gjl();
		workbook.acym().rfy().pdx(workbook.acym().rds());
		workbook.acym().rdc().orz(true);
		avsg();
		LoadSheetDrawings();
		avsh();
		avsf();
	}

	/// <summary>
	/// Scans every archive entry, maps its name through akql and makes a ValueGroup2 for each entry
	/// whose mapped name matches one of the tested values. The companion part named by akqm fills
	/// Items when present; the group is added to gji either way.
	/// </summary>
	private void LoadValueGroups()
	{
		string text2 = null;
		string text3 = null;
		foreach (ZipEntry item in archive)
		{
			// Entries for which fhp is true are skipped before their names are read.
			if (item.fhp())
			{
				continue;
			}
			string text = item.fgz();
			text2 = CellTokenMapper.akql(text);
			if (text.EndsWith("".b(-1392234380)) || text.EndsWith("".b(-1392234380)))
			{
				continue;
			}
			if (text2.Equals("".b(-1392234380)) || text2.Equals("".b(-1392234380)) || text2.Equals("".b(-1392234380)) || text2.Equals("".b(-1392234380)) || text2.EndsWith("".b(-1392234380)))
			{
				ValueGroup2 group = new ValueGroup2();
				group.amuz = text;
				group.amuy = text2;
				text3 = CellTokenMapper.akqm(text);
				// With no companion entry, Items keeps its default value, but the group is still
				// recorded.
				if (archive.fbb(text3, true) != -1)
				{
					XmlTextReader reader = OpenXmlReader(archive, text3);
					group.Items = RecordXmlReader.ReadRecordList(reader);
					reader.Close();
				}
				workbook.ActiveSheet.gji.Add(group);
			}
		}
	}

	/// <summary>
	/// Optional part: gjh becomes the records collected under the first name, and records under the
	/// second name are then appended to that same list.
	/// </summary>
	private void LoadRootRelations()
	{
		string text = "".b(-1392234380);
		if (archive.fbb(text, true) == -1)
		{
			return;
		}
		XmlTextReader reader = OpenXmlReader(archive, text);
		Hashtable hashtable = RecordXmlReader.ReadRecordTable(reader);
		reader.Close();
		workbook.ActiveSheet.gjh = RecordXmlReader.CollectRecordsByName(hashtable, "".b(-1392234380));
		RecordXmlReader.CollectRecordsInto(hashtable, workbook.ActiveSheet.gjh, "".b(-1392234380));
	}

	/// <summary>
	/// Throws InvalidFile when neither the main entry (replaced by the registry's Locale when set)
	/// nor the second entry exists. The catch turns any failure during the lookups into that same
	/// error, so callers see one exception type.
	/// </summary>
	private void ValidateWorkbookPart()
	{
		string entry = "".b(-1392234380);
		string entry2 = "".b(-1385844202);
		if (registry.Locale != null)
		{
			entry = registry.Locale;
		}
		try
		{
			if (archive.fbb(entry, true) == -1 && archive.fbb(entry2, true) == -1)
			{
				throw new RecordException(ErrorCode.InvalidFile, "".b(-1392234140));
			}
		}
		catch
		{
			throw new RecordException(ErrorCode.InvalidFile, "".b(-1392234140));
		}
	}

	/// <summary>
	/// Prefers the Locale path, and falls back to the default path when OpenXmlReader returns null
	/// for it.
	/// </summary>
	private void ReadWorksheetPart()
	{
		string path = "".b(-1402260340);
		string text = "".b(-1402260340);
		if (registry.Locale != null)
		{
			path = registry.Locale;
		}
		SheetReader reader = new SheetReader(registry, archive);
		XmlTextReader dataPage = OpenXmlReader(archive, path);
		if (dataPage == null)
		{
			dataPage = OpenXmlReader(archive, text);
		}
		reader.ReadWorksheetElement(dataPage);
		dataPage.Close();
	}

	/// <summary>
	/// Same Locale-first lookup with fallback as ReadWorksheetPart, but the XML goes to
	/// ReadSheetElement.
	/// </summary>
	private void ReadSheetPart()
	{
		string path = "".b(-1402253532);
		string text = "".b(-1402253532);
		if (registry.Locale != null)
		{
			path = registry.Locale;
		}
		SheetReader reader = new SheetReader(registry, archive);
		XmlTextReader theDataPage = OpenXmlReader(archive, path);
		if (theDataPage == null)
		{
			theDataPage = OpenXmlReader(archive, text);
		}
		reader.ReadSheetElement(theDataPage);
		theDataPage.Close();
	}

	/// <summary>
	/// For each note part, reads its relationship table when one exists and passes null otherwise,
	/// then parses the note with that table.
	/// </summary>
	private void LoadNotes()
	{
		foreach (PartInfo item in registry.Notes)
		{
			if (item.akry.StartsWith("".b(-1385850972)))
			{
				// Drops the first four characters when the name has the tested prefix; this
				// changes the stored PartInfo, so later users of registry.Notes see the shortened
				// path.
				item.akry = item.akry.Substring(4);
			}
			string path = "".b(-1402245904) + item.akry;
			// The key is built from the directory and file name separately. For akry "x/y.z" the
			// pieces are "x" and "y.z", joined between the fixed strings.
			string key = "".b(-1402245904) + Path.GetDirectoryName(item.akry) + "".b(-1402245904) + Path.GetFileName(item.akry) + "".b(-1402245904);
			Hashtable hashtable = null;
			if (archive.fbb(key, true) != -1)
			{
				XmlTextReader relsPage = OpenXmlReader(archive, key);
				hashtable = RecordXmlReader.ReadRecordTable(relsPage);
				relsPage.Close();
			}
			XmlTextReader dataPage = OpenXmlReader(archive, path);
			WorksheetXmlReader4 reader = new WorksheetXmlReader4(registry, hashtable);
			reader.ReadDocument(dataPage);
			dataPage.Close();
		}
	}

	/// <summary>
	/// Mandatory part: unlike most parts, there is no existence check before opening it.
	/// </summary>
	private void LoadSheetMap()
	{
		string path = "".b(-1396011240);
		SheetMapWriter writer = new SheetMapWriter(registry);
		XmlTextReader rdr = OpenXmlReader(archive, path);
		writer.nmo(rdr);
		rdr.Close();
	}

	/// <summary>
	/// Picks the relationship entry, reads it into the registry's mappings and records the entry
	/// named by one relation in gja.
	/// </summary>
	private void LoadWorkbookRelations()
	{
		string text = "".b(-1402239860);
		string fallback = "".b(-1402237480);
		if (registry.Locale != null)
		{
			// For Locale "dir/book.xml", the last '/' is at index 3, so fileName becomes
			// "book.xml". With no '/', the whole Locale is used.
			int num = registry.Locale.LastIndexOf('/');
			string fileName = registry.Locale;
			if (num != -1)
			{
				fileName = fileName.Substring(num + 1);
			}
			text = "".b(-1402239860) + fileName + "".b(-1402239860);
		}
		XmlTextReader dataPage = OpenXmlReader(archive, text);
		if (dataPage == null)
		{
			dataPage = OpenXmlReader(archive, fallback);
		}
		Hashtable hashtable = RecordXmlReader.ReadRecordTable(dataPage);
		// Every later ReadMappings call returns this table, which is why this step comes early in
		// Load.
		registry.SetMappings(hashtable);
		dataPage.Close();
		FileLocation location = RecordXmlReader.FindRecordByName(hashtable, "".b(-1402239860));
		if (location != null)
		{
			workbook.ActiveSheet.gja = "".b(-1402239860) + location.path;
		}
		registry.PopulateColumns(workbook.ActiveSheet.gjg.njk);
	}

	/// <summary>
	/// With no matching relation, gjb is set to false. When the relation exists but its entry is
	/// missing, gjd is still recorded and gjb is left unchanged.
	/// </summary>
	private void LoadSharedPart()
	{
		FileLocation location = RecordXmlReader.FindRecordByName(registry.ReadMappings(), "".b(-1402234516));
		if (location == null)
		{
			workbook.ActiveSheet.gjb = false;
			return;
		}
		// Only the file name of the relation target is kept, under a fixed directory.
		string path = "".b(-1402231940) + Path.GetFileName(location.path);
		workbook.ActiveSheet.gjd = path;
		if (archive.fbb(path, true) == -1)
		{
			return;
		}
		workbook.ActiveSheet.gjb = true;
		ZipEntry node = archive.fcw(path);
		Stream stream = archive.fcd(node);
		XmlDocument rDoc = XmlHelper2.LoadDocumentFromStream(stream);
		stream.Close();
		SheetXmlLoader loader = new SheetXmlLoader(registry, path);
		loader.Load(rDoc);
	}

	/// <summary>
	/// MoveToContent positions the reader on the root element, skipping the declaration, so
	/// ReadOuterXml passes the whole root element to IsExcelFormat.
	/// </summary>
	private void CheckFormatPart()
	{
		string path = "".b(-1396056188);
		if (archive.fbb(path, true) != -1)
		{
			XmlTextReader xmlTextReader = OpenXmlReader(archive, path);
			xmlTextReader.MoveToContent();
			workbook.IsExcelFormat(xmlTextReader.ReadOuterXml());
			xmlTextReader.Close();
		}
	}

	/// <summary>
	/// Optional part read by a SheetPartReader into the registry.
	/// </summary>
	private void LoadRecordListPart()
	{
		string path = "".b(-1402225440);
		if (archive.fbb(path, true) != -1)
		{
			SheetPartReader reader = new SheetPartReader(registry);
			XmlTextReader rds = OpenXmlReader(archive, path);
			reader.ReadRecordList(rds);
			rds.Close();
		}
	}

	/// <summary>
	/// Optional theme part, passed to ThemeWriter.lgd.
	/// </summary>
	private void LoadTheme()
	{
		string path = "".b(-1402220496);
		if (archive.fbb(path, true) != -1)
		{
			ThemeWriter writer = new ThemeWriter(registry);
			XmlTextReader reader = OpenXmlReader(archive, path);
			writer.lgd(reader);
			reader.Close();
		}
	}

	/// <summary>
	/// Optional part read by a SheetXmlReader into the registry.
	/// </summary>
	private void LoadSheetXml()
	{
		string path = "".b(-1402213548);
		if (archive.fbb(path, true) != -1)
		{
			SheetXmlReader reader = new SheetXmlReader(registry);
			XmlTextReader xmlReader = OpenXmlReader(archive, path);
			reader.ReadSheetElement(xmlReader);
			xmlReader.Close();
		}
	}

	/// <summary>
	/// Optional part read by a PropertyListReader into the registry.
	/// </summary>
	private void LoadPropertyList()
	{
		string path = "".b(-1402210668);
		if (archive.fbb(path, true) != -1)
		{
			PropertyListReader reader = new PropertyListReader(registry);
			XmlTextReader doc = OpenXmlReader(archive, path);
			reader.ReadProperties(doc);
			doc.Close();
		}
	}

	/// <summary>
	/// XmlTextReader is forward-only, so the same part is opened twice: nle runs on the first pass
	/// and nlf on the second, both on the same ElementReader2.
	/// </summary>
	private void LoadElements()
	{
		string path = "".b(-1402207520);
		if (archive.fbb(path, true) != -1)
		{
			ElementReader2 reader = new ElementReader2(registry);
			XmlTextReader doc = OpenXmlReader(archive, path);
			reader.nle(doc);
			doc.Close();
			doc = OpenXmlReader(archive, path);
			reader.nlf(doc);
			doc.Close();
		}
	}

	/// <summary>
	/// Keeps the reader in the recordReader field so that sheet loading can reuse it.
	/// </summary>
	private void LoadRecords()
	{
		string path = "".b(-1402204884);
		if (archive.fbb(path, true) != -1)
		{
			recordReader = new SheetRecordReader2(registry);
			XmlTextReader doc = OpenXmlReader(archive, path);
			recordReader.ReadRecords(doc);
			doc.Close();
		}
	}

	/// <summary>
	/// Makes two passes over the registry entries: the first runs LoadSheetBasics and the second
	/// runs avta, so every qualifying entry gets its basics loaded before any second-pass work. An
	/// entry is skipped when gjs is null or equals the excluded value.
	/// </summary>
	private void LoadSheets()
	{
		if (recordReader == null)
		{
			recordReader = new SheetRecordReader2(registry);
		}
		Hashtable hashtable = registry.ReadMappings();
		IEnumerator enumerator = registry.GetEntries().Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ReaderContext context = (ReaderContext)enumerator.Current;
			if (context.gjs != null && context.gjs != "".b(-1387443490))
			{
				// Each gjs that is kept must be a key in the mappings; otherwise location is null
				// and reading its path throws.
				FileLocation location = (FileLocation)hashtable[context.gjs];
				string dataPage = Path.GetFileName(location.path);
				if (location.path.IndexOf("".b(-1402202332)) != -1)
				{
					LoadSheetBasics(context, dataPage);
				}
			}
		}
		enumerator = registry.GetEntries().Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ReaderContext context = (ReaderContext)enumerator.Current;
			if (context.gjs != null && context.gjs != "".b(-1387443490))
			{
				FileLocation location = (FileLocation)hashtable[context.gjs];
				string dataPage = Path.GetFileName(location.path);
				if (location.path.IndexOf("".b(-1402202332)) != -1)
				{
					avta(context, dataPage);
				}
				else if (location.path.IndexOf("".b(-1402202332)) != -1 && CellTokenMapper.IsActive)
				{
					LoadSheetContent(context, dataPage);
				}
			}
		}
	}

	/// <summary>
	/// Relations must load first because LoadSheetEntries and LoadSheetTables both read
	/// context.gju, which LoadSheetRelations sets.
	/// </summary>
	private void LoadSheetBasics(ReaderContext context, string fileName)
	{
		LoadSheetRelations(context, ChartFlag.Primary, fileName);
		LoadSheetEntries(context);
		LoadSheetTables(context);
	}

	/// <summary>
	/// For each matching relation, loads the target as a full XmlDocument and hands it to a
	/// SheetEntryRegistrar; missing targets are skipped.
	/// </summary>
	private void LoadSheetEntries(ReaderContext context)
	{
		ArrayList arrayList = RecordXmlReader.CollectRecordsByName(context.gju, "".b(-1402199388));
		for (int num = 0; num < arrayList.Count; num++)
		{
			FileLocation location = (FileLocation)arrayList[num];
			string mainContentDirectory = "".b(-1402199388) + Path.GetFileName(location.path);
			if (archive.fbb(mainContentDirectory, true) == -1)
			{
				continue;
			}
			ZipEntry node = archive.fcw(mainContentDirectory);
			Stream stream = archive.fcd(node);
			XmlDocument rDoc = XmlHelper2.LoadDocumentFromStream(stream);
			stream.Close();
			SheetEntryRegistrar registrar = new SheetEntryRegistrar(context, mainContentDirectory);
			registrar.SetDocument(rDoc);
		}
	}

	/// <summary>
	/// The part named by gjz goes to juh().txb. Each other entry in gka is stored in avqk under its
	/// prefix, and the entry whose prefix equals gjz is skipped because it was already handled.
	/// </summary>
	private void LoadEmbeddedBinaries(ReaderContext context)
	{
		if (context.gjz != null)
		{
			string text = context.gkf(context.gjz);
			if (text != null)
			{
				string path = CellTokenMapper.akrf(text);
				ZipEntry node = archive.fcw(path);
				Stream stream = archive.fcd(node);
				byte[] data = StreamUtil.ReadStreamBytes(stream, false);
				context.gjt.juh().txb(data);
			}
		}
		for (int i = 0; i < context.gka.Count; i++)
		{
			FileLocation location = (FileLocation)context.gka[i];
			if (location.prefix == context.gjz)
			{
				continue;
			}
			string path = CellTokenMapper.akrf(location.path);
			ZipEntry node = archive.fcw(path);
			Stream stream = archive.fcd(node);
			byte[] data = StreamUtil.ReadStreamBytes(stream, false);
			context.gjt.jrn.avqk.Add(location.prefix, data);
		}
	}

	/// <summary>
	/// A null reader means the table part is absent and it is skipped. After the sheet data is
	/// read, an optional companion relationship table is attached to CurrentSheet().osp.
	/// </summary>
	private void LoadSheetTables(ReaderContext context)
	{
		ArrayList arrayList = RecordXmlReader.CollectRecordsByName(context.gju, "".b(-1402197044));
		for (int i = 0; i < arrayList.Count; i++)
		{
			FileLocation location = (FileLocation)arrayList[i];
			string path = "".b(-1402200664) + Path.GetFileName(location.path);
			XmlTextReader reader = OpenXmlReader(archive, path);
			if (reader == null)
			{
				continue;
			}
			WorksheetReader sheetReader = new WorksheetReader(context);
			sheetReader.ReadSheetData(reader);
			reader.Close();
			string text = "".b(-1402200664) + Path.GetFileName(location.path) + "".b(-1402200664);
			if (archive.fbb(text, false) != -1)
			{
				reader = OpenXmlReader(archive, text);
				sheetReader.CurrentSheet().osp = RecordXmlReader.ReadRecordTable(reader);
				reader.Close();
			}
		}
	}

	/// <summary>
	/// Resolves each value in gkb through gkf and skips it when that gives null. The entry's raw
	/// bytes, sized by fgn, are decoded as UTF-16 little-endian and stored under the key.
	/// </summary>
	private void LoadSheetTexts(ReaderContext context)
	{
		foreach (DictionaryEntry item in context.gkb)
		{
			string text = (string)item.Key;
			string text2 = (string)item.Value;
			string mainContentDirectory = context.gkf(text2);
			if (mainContentDirectory == null)
			{
				continue;
			}
			mainContentDirectory = CellTokenMapper.akrf(mainContentDirectory);
			ZipEntry node = archive.fcw(mainContentDirectory);
			Stream stream = archive.fcd(node);
			byte[] array = new byte[(int)node.fgn()];
			stream.Read(array, 0, (int)node.fgn());
			string oxml = Encoding.Unicode.GetString(array);
			context.gjt.jvv().ypw(text, oxml);
		}
	}

	/// <summary>
	/// gjy must be non-null, which LoadSheetContent checks before calling. The raw bytes go to jsk,
	/// and the file name is added to gjf.
	/// </summary>
	private void LoadSheetBinary(ReaderContext context)
	{
		string text = CellTokenMapper.akrf(context.gkf(context.gjy));
		ZipEntry node = archive.fcw(text);
		Stream stream = archive.fcd(node);
		byte[] array = new byte[(int)node.fgn()];
		stream.Read(array, 0, (int)node.fgn());
		context.gjt.jsk(array);
		workbook.ActiveSheet.gjf.Add(Path.GetFileName(text));
	}

	/// <summary>
	/// Reads a list of PageSetup6 from the part named by gjw, then maps each header through the
	/// companion relationship table to an image entry. Setups with a null header are skipped. If
	/// the list is non-null and the companion exists, an empty table or an unknown header throws
	/// MissingPart.
	/// </summary>
	private void LoadPictures(ReaderContext context)
	{
		string text = context.gkf(context.gjw);
		if (text == null)
		{
			return;
		}
		text = CellTokenMapper.akrf(text);
		XmlTextReader rds = OpenXmlReader(archive, text);
		RecordListReader listReader = new RecordListReader();
		ArrayList arrayList = listReader.ReadRecords(rds);
		rds.Close();
		string text2 = "".b(-1387436260) + Path.GetFileName(text) + "".b(-1387436260);
		if (arrayList == null || archive.fbb(text2, true) == -1)
		{
			return;
		}
		rds = OpenXmlReader(archive, text2);
		Hashtable hashtable = RecordXmlReader.ReadRecordTable(rds);
		rds.Close();
		if (hashtable == null || hashtable.Count == 0)
		{
			throw new RecordException(ErrorCode.MissingPart, text2 + "".b(-1387442492));
		}
		int i = 0;
		for (int count = arrayList.Count; i < count; i++)
		{
			PageSetup6 setup = (PageSetup6)arrayList[i];
			if (setup.header == null)
			{
				continue;
			}
			if (hashtable.ContainsKey(setup.header))
			{
				FileLocation location = (FileLocation)hashtable[setup.header];
				string path = CellTokenMapper.akrf(location.path);
				ZipEntry node = archive.fcw(path);
				Stream stream = archive.fcd(node);
				byte[] array = new byte[(int)node.fgn()];
				stream.Read(array, 0, (int)node.fgn());
				// Creates the picture from the raw bytes, applies the setup to it and records the
				// image file name in gjf.
				Picture2 val = context.gjt.juh().tww(setup.srw(), array);
				setup.ApplyTo(val, workbook.acym().rfs());
				workbook.ActiveSheet.gjf.Add(Path.GetFileName(path));
				continue;
			}
			throw new RecordException(ErrorCode.MissingPart, text2 + "".b(-1387442492) + setup.header);
		}
	}

	/// <summary>
	/// Relations load first with the Secondary flag, and CheckProtection runs between the heavy
	/// steps. The binary and embedded parts load only when their fields are set.
	/// </summary>
	private void LoadSheetContent(ReaderContext context, string fileName)
	{
		LoadSheetRelations(context, ChartFlag.Secondary, fileName);
		workbook.CheckProtection();
		ReadWorksheet(context, fileName);
		workbook.CheckProtection();
		LoadPivots(context);
		workbook.CheckProtection();
		LoadSheetDocument(context);
		if (context.gjy != null)
		{
			LoadSheetBinary(context);
		}
		if (context.gjz != null)
		{
			LoadEmbeddedBinaries(context);
		}
	}

	/// <summary>
	/// Uses the shared recordReader as the reader's Context, so it must run after that field is
	/// assigned. The part path is recorded in avpq after reading.
	/// </summary>
	private void LoadSheetRecords(ReaderContext context, string fileName)
	{
		string path = "".b(-1396056188) + fileName;
		SheetReader3 reader = new SheetReader3(registry, context);
		XmlTextReader theDataPage = OpenXmlReader(archive, path);
		reader.Context = recordReader;
		reader.ReadRecord(theDataPage);
		theDataPage.Close();
		context.gjt.jrn.avpq = path;
	}

	/// <summary>
	/// Primary and Secondary build different relationship paths, and any other flag throws
	/// InvalidArgument. When the part is absent, context.gju keeps its previous value and gke is
	/// not called.
	/// </summary>
	private void LoadSheetRelations(ReaderContext context, ChartFlag flag, string fileName)
	{
		string mainContentDirectory = null;
		if (flag == ChartFlag.Primary)
		{
			mainContentDirectory = "".b(-1396056188) + fileName + "".b(-1396056188);
		}
		else
		{
			if (flag != ChartFlag.Secondary)
			{
				throw new RecordException(ErrorCode.InvalidArgument, "".b(-1396056188));
			}
			mainContentDirectory = "".b(-1396056188) + fileName + "".b(-1396056188);
		}
		if (archive.fbb(mainContentDirectory, true) != -1)
		{
			XmlTextReader rds = OpenXmlReader(archive, mainContentDirectory);
			context.gju = RecordXmlReader.ReadRecordTable(rds);
			rds.Close();
			context.gke(context.gjt.jrn.avqb);
		}
	}

	/// <summary>
	/// Follows the same lookup-then-load pattern as LoadSharedPart, but the document goes to
	/// XmlElementCopier.
	/// </summary>
	private void LoadElementCopies()
	{
		FileLocation location = RecordXmlReader.FindRecordByName(registry.ReadMappings(), "".b(-1396056188));
		if (location == null)
		{
			return;
		}
		string path = "".b(-1396056188) + Path.GetFileName(location.path);
		if (archive.fbb(path, true) != -1)
		{
			ZipEntry node = archive.fcw(path);
			Stream stream = archive.fcd(node);
			XmlDocument rDoc = XmlHelper2.LoadDocumentFromStream(stream);
			stream.Close();
			XmlElementCopier copier = new XmlElementCopier(registry, path);
			copier.SetDocument(rDoc);
		}
	}

	/// <summary>
	/// Skipped entirely when HasSections returns true. Otherwise it appends the matching relation
	/// records to njk and creates value groups for entries whose mapped name equals the single
	/// tested value, as LoadValueGroups does.
	/// </summary>
	private void LoadParts()
	{
		if (HasSections())
		{
			return;
		}
		Hashtable hashtable = registry.ReadMappings();
		ArrayList arrayList = RecordXmlReader.CollectRecordsByName(hashtable, "".b(-1392239748));
		if (arrayList.Count != 0)
		{
			workbook.ActiveSheet.gjg.njk.AddRange(arrayList);
		}
		foreach (ZipEntry item in archive)
		{
			if (item.fhp())
			{
				continue;
			}
			string text = item.fgz();
			string text2 = CellTokenMapper.akql(text);
			if (text.EndsWith("".b(-1396056188)) || text.EndsWith("".b(-1396056188)))
			{
				continue;
			}
			if (!text2.Equals("".b(-1396056188)))
			{
				continue;
			}
			ValueGroup2 group = new ValueGroup2();
			group.amuz = text;
			group.amuy = text2;
			string key = CellTokenMapper.akqm(text);
			if (archive.fbb(key, true) != -1)
			{
				XmlTextReader reader = OpenXmlReader(archive, key);
				group.Items = RecordXmlReader.ReadRecordList(reader);
				reader.Close();
			}
			workbook.ActiveSheet.gji.Add(group);
		}
	}

	/// <summary>
	/// Returns false when there are no matching relations. For each target that exists,
	/// SectionReader is tried first and the fallback reader runs on a fresh reader if it fails. The
	/// result comes only from the last existing part: with two parts giving true and then false, it
	/// returns false.
	/// </summary>
	private bool HasSections()
	{
		bool result = false;
		Hashtable hashtable = registry.ReadMappings();
		ArrayList arrayList = RecordXmlReader.CollectRecordsByName(hashtable, "".b(-1402191084));
		if (arrayList.Count == 0)
		{
			return false;
		}
		string path = null;
		for (int i = 0; i < arrayList.Count; i++)
		{
			FileLocation location = (FileLocation)arrayList[i];
			path = "".b(-1402191084) + Path.GetFileName(location.path);
			if (archive.fbb(path, true) == -1)
			{
				continue;
			}
			XmlTextReader rds = OpenXmlReader(archive, path);
			SectionReader sectionReader = new SectionReader(registry);
			result = sectionReader.TryReadSection(rds, arrayList.Count);
			rds.Close();
			if (!result)
			{
				rds = OpenXmlReader(archive, path);
				spr4135 fallbackReader = new spr4135(registry);
				result = fallbackReader.afaz(rds);
				rds.Close();
			}
		}
		return result;
	}

	/// <summary>
	/// Every SheetProperties in avrd must name an Author that is a key in the mappings, or
	/// MissingPart is thrown. Each drawing is read, given its alias table and then finished with
	/// afaj.
	/// </summary>
	private void LoadSheetDrawings()
	{
		Hashtable mappings = registry.ReadMappings();
		ArrayList properties = registry.avrd;
		for (int i = 0; i < properties.Count; i++)
		{
			SheetProperties item = (SheetProperties)properties[i];
			if (!mappings.ContainsKey(item.Author))
			{
				throw new RecordException(ErrorCode.MissingPart, "".b(-1402188716) + item.Author + "".b(-1402188716));
			}
			FileLocation location = (FileLocation)mappings[item.Author];
			string text = Path.GetFileName(location.path);
			spr5426 drawingReader = new spr5426(registry, location.path, item.Title, archive, text);
			Hashtable drawingHashTable = LoadDrawingMappings(text);
			string path = "".b(-1402191084) + text;
			XmlTextReader rds = OpenXmlReader(archive, path);
			drawingReader.afak(rds);
			drawingReader.afai().ajli = drawingHashTable;
			drawingReader.afaj();
		}
	}

	/// <summary>
	/// Stores the companion table as the registry's aliases when it exists. When it is absent, it
	/// returns the registry's current aliases unchanged.
	/// </summary>
	private Hashtable LoadDrawingMappings(string fileName)
	{
		string text = "".b(-1402186508) + fileName + "".b(-1402186508);
		if (archive.fbb(text, true) != -1)
		{
			XmlTextReader rds = OpenXmlReader(archive, text);
			Hashtable result = RecordXmlReader.ReadRecordTable(rds);
			registry.SetAliases(result);
			rds.Close();
		}
		return registry.GetAliases();
	}

	/// <summary>
	/// Returns at once when the sheet has no relations; otherwise it replaces jqx with a fresh
	/// ColumnSet2 before reading each related part.
	/// </summary>
	private void LoadWorksheetXml(ReaderContext context)
	{
		if (context.gju == null || context.gju.Count == 0)
		{
			return;
		}
		context.gjt.jqx = new ColumnSet2(context.gjt);
		ArrayList arrayList = RecordXmlReader.CollectRecordsByName(context.gju, "".b(-1402198284));
		for (int i = 0; i < arrayList.Count; i++)
		{
			FileLocation location = (FileLocation)arrayList[i];
			string text = "".b(-1402198284) + Path.GetFileName(location.path);
			XmlTextReader xmlTextReader = OpenXmlReader(archive, text);
			if (xmlTextReader != null)
			{
				WorksheetXmlReader reader = new WorksheetXmlReader(registry, context, location.path);
				reader.ReadWorksheet(xmlTextReader);
				xmlTextReader.Close();
			}
		}
	}

	/// <summary>
	/// The companion path is built from the file name before akrf maps the main path. The keys the
	/// reader saw go to avqh, and the mapped path is passed to gjn.
	/// </summary>
	private void LoadSheetDocument(ReaderContext context)
	{
		string text = context.gkf(context.gjv);
		if (text == null)
		{
			return;
		}
		string mainContentDirectory = "".b(-1402182212) + Path.GetFileName(text) + "".b(-1402182212);
		text = CellTokenMapper.akrf(text);
		Hashtable relations = null;
		if (archive.fbb(mainContentDirectory, true) != -1)
		{
			XmlTextReader rds = OpenXmlReader(archive, mainContentDirectory);
			relations = RecordXmlReader.ReadRecordTable(rds);
			rds.Close();
		}
		WorksheetXmlReader2 reader = new WorksheetXmlReader2(context, relations, archive, text);
		reader.ProcessDocumentElements();
		context.gjt.jrn.avqh = reader.GetSeenKeys();
		workbook.ActiveSheet.gjn(text);
	}

	/// <summary>
	/// The parameterless gke gives the part path, and a null result means there is nothing to read.
	/// </summary>
	private void LoadRecordTable(ReaderContext context)
	{
		string text = context.gke();
		if (text != null)
		{
			XmlTextReader rds = OpenXmlReader(archive, text);
			RecordXmlReader2 reader = new RecordXmlReader2(registry, context);
			reader.ReadRecordTable(rds);
			rds.Close();
		}
	}

	/// <summary>
	/// Reads the sheet's main part and then records its path in avpq.
	/// </summary>
	private void ReadWorksheet(ReaderContext context, string fileName)
	{
		string path = "".b(-1396056188) + fileName;
		WorksheetReader3 reader = new WorksheetReader3(registry, context);
		XmlTextReader rds = OpenXmlReader(archive, path);
		reader.ReadWorksheet(rds);
		rds.Close();
		context.gjt.jrn.avpq = path;
	}

	/// <summary>
	/// The optional relationship table and the main part, loaded with whitespace kept, go to
	/// PivotWriter. Its askl results are forwarded to juw().tow only when there is at least one.
	/// </summary>
	private void LoadPivots(ReaderContext context)
	{
		string text = context.gkf(context.gjx);
		if (text == null)
		{
			return;
		}
		string text2 = "".b(-1396056188) + Path.GetFileName(text) + "".b(-1396056188);
		text = CellTokenMapper.akrf(text);
		Hashtable hashtable = null;
		if (archive.fbb(text2, false) != -1)
		{
			XmlTextReader rds = OpenXmlReader(archive, text2);
			hashtable = RecordXmlReader.ReadRecordTable(rds);
			rds.Close();
		}
		ZipEntry node = archive.fcw(text);
		Stream stream = archive.fcd(node);
		XmlDocument pDoc = XmlHelper2.LoadDocumentPreservingWhitespace(stream);
		stream.Close();
		PivotWriter writer = new PivotWriter(context, pDoc, hashtable, archive);
		writer.askk();
		if (writer.askl().Count > 0)
		{
			context.gjt.juw().tow(writer.askl());
		}
		workbook.ActiveSheet.gjn(text);
	}

	/// <summary>
	/// Returns null when the owner has no active sheet or no gix. leg is called before the archive
	/// is taken from lee. A new SheetRegistry and ReaderContext are built so this works apart from
	/// any loader, and the companion is located from the file name in style.comment.
	/// </summary>
	internal static CellStyle9 OpenWorkbook(CellStyle9 style)
	{
		XmlTextReader xmlTextReader = null;
		Hashtable hashtable = null;
		PackageArchive package = null;
		Workbook3 owner = style.GetFormat().rdq();
		if (owner.ActiveSheet == null)
		{
			return null;
		}
		if (owner.ActiveSheet.gix == null)
		{
			return null;
		}
		owner.ActiveSheet.gix.leg();
		package = owner.ActiveSheet.gix.lee;
		string subFilePath = style.comment;
		string path = "".b(-1391403580) + Path.GetFileName(subFilePath) + "".b(-1391403580);
		subFilePath = CellTokenMapper.akrf(subFilePath);
		if (package.fbb(path, false) != -1)
		{
			xmlTextReader = OpenXmlReader(package, path);
			hashtable = RecordXmlReader.ReadRecordTable(xmlTextReader);
			xmlTextReader.Close();
		}
		ZipEntry node = package.fcw(subFilePath);
		Stream source = package.fcd(node);
		XmlDocument pDoc = XmlHelper2.LoadDocumentPreservingWhitespace(source);
		source.Close();
		SheetContext ownerBook = style.GetMetrics();
		SheetRegistry navigator = new SheetRegistry(owner);
		ReaderContext subFile = new ReaderContext(navigator, ownerBook);
		PivotWriter pivotWriter = new PivotWriter(subFile, pDoc, hashtable, package);
		pivotWriter.askh = new SheetContext2(ownerBook.jsn(), ownerBook, new ObjectRecord(ownerBook.jsn(), DrawingGroup.None), ownerBook, -1);
		return pivotWriter.askl(style);
	}

	/// <summary>
	/// Several callers treat a null result from this method as a missing entry and fall back or
	/// skip.
	/// </summary>
	internal static XmlTextReader OpenXmlReader(PackageArchive package, string path)
	{
		return XmlHelper.OpenXmlReader(package, path);
	}
}
