/*
 * Holds one workbook's state (its model object, inner Workbook2, shared strings, cell formats,
 * palette, file name, file version and format) and loads it from a file or stream. OpenFile and
 * OpenStream first apply the load options to the model. When the content kind is Auto they detect
 * it, and they decrypt a protected package where needed. InitializeVersion then sets FileVersion
 * and fileFormat, and the data goes to a reader picked by kind: PackageWorkbookReader,
 * WorkbookImporter, SheetRecordParser, BinaryWorkbookReader, PackageWriter3 or ReportLoader. The
 * version setters derive fileFormat from FileVersion through ResolveFormat and call ConvertFormat
 * when it changes. Save builds converter options from the document properties and forwards them to
 * a Save overload.
 */
using System;

internal partial class Workbook3
{
	/// <summary>
	/// Cleared together with CellFormats whenever Commit or ResetDirty finds HasPendingChanges set.
	/// </summary>
	internal SharedStringTable SharedStrings = new SharedStringTable();

	internal EntryIndex CellFormats = new EntryIndex();

	private ArrayOperation bookModel;

	private MellaRio.Core.Converter.Exporting.EMF.ConverterSetting exportSettings;

	private Workbook2 innerWorkbook;

	/// <summary>
	/// When true, Commit and ResetDirty set it back to false and empty SharedStrings and
	/// CellFormats.
	/// </summary>
	internal bool HasPendingChanges;

	private string fileName = "";

	internal OptionalPart ActiveSheet;

	private LoadOptions options;

	/// <summary>
	/// Default of 128, which Reset restores.
	/// </summary>
	private int maxRecordSize = 128;

	private ConverterOptionsBase documentProperties;

	/// <summary>
	/// Kept apart from bookModel.Palette(). SetPaletteColor and SetPalette set paletteModified, and
	/// InitializeVersion without keeping state replaces the palette and clears the flag.
	/// </summary>
	internal PaletteStore palette = new PaletteStore();

	internal bool paletteModified;

	private string baseDirectory;

	/// <summary>
	/// The parameterless constructor overrides these defaults through
	/// ApplyVersion(Version97to2003), which gives fileFormat XLS.
	/// </summary>
	internal RecordContext FileVersion = RecordContext.Version2007;

	private FileFormatKind fileFormat = FileFormatKind.XLSX;

	/// <summary>
	/// Taken from the load options' Format(). CheckProtection throws when it reports isDirty.
	/// </summary>
	private DirtyTracker protection;

	private CustomDataStore customData;

	private string title;

	internal ElementSnapshot Snapshot;

	private System.Collections.Hashtable tags = new System.Collections.Hashtable();

	/// <summary>
	/// Looks the key up in the model's localized string table and returns the key itself when there
	/// is no entry, so an unknown key "Total" comes back as "Total".
	/// </summary>
	internal string Localize(string A_0)
	{
		string text = (string)BookModel().LocalizedStrings()[A_0];
		if (text == null)
		{
			return A_0;
		}
		return text;
	}

	public ArrayOperation BookModel()
	{
		return bookModel;
	}

	public void BookModel(ArrayOperation A_0)
	{
		bookModel = A_0;
	}

	public MellaRio.Core.Converter.Exporting.EMF.ConverterSetting ExportSettings()
	{
		return exportSettings;
	}

	public void ExportSettings(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting A_0)
	{
		exportSettings = A_0;
	}

	/// <summary>
	/// The version is applied before the model and inner workbook are built, so fileFormat is
	/// already XLS when they receive this instance.
	/// </summary>
	public Workbook3()
	{
		ApplyVersion(RecordContext.Version97to2003);
		bookModel = new ArrayOperation(this, BorderStyle2.None);
		innerWorkbook = new Workbook2(this);
	}

	/// <summary>
	/// OpenFile builds a fresh model and inner workbook from the options, so the ones created here
	/// are replaced; the version applied first still decides fileFormat until a reader path calls
	/// InitializeVersion.
	/// </summary>
	public Workbook3(string A_0, RecordContext A_1)
	{
		ApplyVersion(A_1);
		bookModel = new ArrayOperation(this, BorderStyle2.None);
		innerWorkbook = new Workbook2(this);
		OpenFile(A_0, new FileLoadOptions());
	}

	/// <summary>
	/// No ApplyVersion runs first, so an empty file leaves FileVersion at the Version2007 default
	/// and fileFormat at XLSX.
	/// </summary>
	public Workbook3(string A_0)
	{
		OpenFile(A_0, new FileLoadOptions());
	}

	/// <summary>
	/// A_2 true makes OpenStream build its own model and inner workbook before applying the
	/// options.
	/// </summary>
	public Workbook3(System.IO.Stream A_0)
	{
		OpenStream(A_0, new FileLoadOptions(), A_2: true);
	}

	public Workbook3(string A_0, FileLoadOptions A_1)
	{
		OpenFile(A_0, A_1);
	}

	public Workbook3(System.IO.Stream A_0, FileLoadOptions A_1)
	{
		OpenStream(A_0, A_1, A_2: true);
	}

	/// <summary>
	/// The old inner workbook is released before it is replaced. FileVersion, fileFormat and the
	/// palette are not touched here.
	/// </summary>
	internal void Reset()
	{
		fileName = "";
		baseDirectory = null;
		innerWorkbook.Release();
		innerWorkbook = null;
		bookModel = new ArrayOperation(this, BorderStyle2.None);
		innerWorkbook = new Workbook2(this);
		ActiveSheet = null;
		options = LoadOptions.None;
		maxRecordSize = 128;
		ResetDirty();
		documentProperties = null;
	}

	internal void Flush()
	{
	}

	/// <summary>
	/// With A_1 true only the version changes and the loaded state stays. With A_1 false the
	/// document properties, file name, inner workbook, palette and pending changes are also
	/// discarded. ApplyVersion runs before SetVersion so the model receives the resolved
	/// fileFormat.
	/// </summary>
	private void InitializeVersion(RecordContext A_0, bool A_1)
	{
		if (A_1)
		{
			ApplyVersion(A_0);
			bookModel.SetVersion(A_0, fileFormat, true);
			return;
		}
		documentProperties = null;
		fileName = "";
		baseDirectory = null;
		innerWorkbook = new Workbook2(this);
		ApplyVersion(A_0);
		bookModel.SetVersion(A_0, fileFormat, false);
		ActiveSheet = null;
		palette = new PaletteStore();
		paletteModified = false;
		ResetDirty();
	}

	/// <summary>
	/// PrepareCommit runs before the pending-change cleanup, which matches ResetDirty.
	/// </summary>
	internal void Commit()
	{
		PrepareCommit();
		if (HasPendingChanges)
		{
			HasPendingChanges = false;
			SharedStrings.Clear();
			CellFormats.Clear();
		}
	}

	internal void ResetDirty()
	{
		if (HasPendingChanges)
		{
			HasPendingChanges = false;
			SharedStrings.Clear();
			CellFormats.Clear();
		}
	}

	/// <summary>
	/// The file is opened read-only with FileShare.ReadWrite, so it can be read while another
	/// process holds it open for writing. The stream is closed in finally on every path.
	/// </summary>
	private void OpenFile(string A_0, FileLoadOptions A_1)
	{
		bookModel = new ArrayOperation(this, A_1.Outline());
		innerWorkbook = new Workbook2(this);
		BookModel().ApplyOption(A_1.Label());
		BookModel().SetVisible(A_1.Visible());
		BookModel().SetStyle(A_1.Style());
		if (A_1.IsNameSet)
		{
			BookModel().SetName(A_1.Name());
		}
		if (A_1.IsHeightSet)
		{
			BookModel().SetHeight(A_1.Height());
		}
		bookModel.ParseMode = A_1.ParseMode();
		bookModel.MergeCells = A_1.Merged();
		protection = A_1.Format();
		System.IO.Stream stream = null;
		try
		{
			stream = System.IO.File.Open(A_0, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
			// An empty file returns from inside the try, so the model is configured but no content
			// is loaded and UpdateFileName is skipped.
			if (stream.Length == 0L)
			{
				return;
			}
			// An explicit content kind skips detection. A_2 false keeps the model set up above,
			// and OpenStream applies the options to it again.
			if (A_1.Content() != ContentKind.Auto)
			{
				OpenStream(stream, A_1, A_2: false);
			}
			else
			{
				bool detected = false;
				int code = 0;
				// The detected kind replaces Auto in the options, so every later check and the
				// OpenStream call see the real kind.
				A_1.SetContent(TextHelper.DetectFormat(A_0, stream, out detected, out code));
				if (!detected)
				{
					// The listed detector codes raise OldVersionNotSupport, and any other code
					// raises NotSupportFormat.
					switch (code)
					{
					case 9:
					case 521:
					case 1033:
					case 2057:
						throw new RecordException(ErrorCode.QtpFormat_OldVersionNotSupport, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
					default:
						throw new RecordException(ErrorCode.QtpFormat_NotSupportFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
					}
				}
				// Non-binary kinds go to OpenStream. Content is no longer Auto there, so it goes
				// straight to its kind switch.
				if (A_1.Content() != ContentKind.Binary)
				{
					OpenStream(stream, A_1, A_2: false);
				}
				else
				{
					// In a compound file, the presence of the named root stream marks an encrypted
					// package. It is decrypted and loaded as a package archive, and the presence
					// of a named part in that archive chooses XLSB over the 2007 path.
					CompoundFile3 compoundFile = new CompoundFile3(stream);
					if (compoundFile.Root().GetStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)) != null)
					{
						System.IO.Stream decrypted = DecryptStream(compoundFile);
						ContentKind kind = ContentKind.OpenXml;
						LoadWorkbookData(decrypted);
						OptionalPart part = ActiveSheet;
						PackageArchive archive = part.Container.Archive;
						string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
						if (archive.IndexOf(name, true) != -1)
						{
							kind = ContentKind.BinaryPackage;
						}
						if (kind == ContentKind.BinaryPackage)
						{
							// State is kept while the version becomes Xlsb. ActiveSheet is set
							// back to the captured part before PackageWriter3 runs.
							InitializeVersion(RecordContext.Xlsb, A_1: true);
							ActiveSheet = part;
							PackageWriter3 writer = new PackageWriter3(this);
							writer.WriteWorkbook();
						}
						else
						{
							InitializeVersion(RecordContext.Version2007, A_1: true);
							// Collapsed() selects WorkbookImporter with the formatting option
							// instead of PackageWorkbookReader on the loaded part.
							if (!A_1.Collapsed())
							{
								ActiveSheet = part;
								PackageWorkbookReader.Read(this);
							}
							else
							{
								WorkbookImporter.Import(this, archive, A_1.Formatting());
							}
						}
					}
					else
					{
						if (compoundFile.Root().GetStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)) == null && compoundFile.Root().GetStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)) != null)
						{
							throw new RecordException(ErrorCode.QtpFormat_NotSupportFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
						}
						// A plain compound file is read as 97–2003 binary. Without Collapsed,
						// Locked decides whether SheetRecordParser attaches the storage or
						// StripStorage trims it, and both hand the storage to the inner workbook.
						InitializeVersion(RecordContext.Version97to2003, A_1: true);
						if (!A_1.Collapsed())
						{
							if (!A_1.Locked())
							{
								SheetRecordParser parser = new SheetRecordParser(this);
								parser.AttachWorkbook(compoundFile);
								InnerWorkbook().SetStorage(compoundFile);
							}
							else
							{
								StripStorage(compoundFile);
								InnerWorkbook().SetStorage(compoundFile);
							}
						}
						else
						{
							BinaryWorkbookReader reader = new BinaryWorkbookReader(this, A_1.Formatting());
							reader.Read(compoundFile);
						}
					}
				}
			}
		}
		finally
		{
			if (stream != null)
			{
				stream.Close();
			}
		}
		// Reached only after a successful load, so a failed or empty open leaves the previous file
		// name in place.
		UpdateFileName(A_0);
	}

	/// <summary>
	/// A_2 true rebuilds the model and inner workbook. Unlike OpenFile, Outline() is also applied
	/// as a model option here.
	/// </summary>
	private void OpenStream(System.IO.Stream A_0, FileLoadOptions A_1, bool A_2)
	{
		if (A_2)
		{
			bookModel = new ArrayOperation(this, A_1.Outline());
			innerWorkbook = new Workbook2(this);
		}
		BookModel().ApplyOption(A_1.Label());
		BookModel().SetVisible(A_1.Visible());
		BookModel().SetStyle(A_1.Style());
		BookModel().ApplyOption(A_1.Outline());
		if (A_1.IsNameSet)
		{
			BookModel().SetName(A_1.Name());
		}
		if (A_1.IsHeightSet)
		{
			BookModel().SetHeight(A_1.Height());
		}
		bookModel.ParseMode = A_1.ParseMode();
		bookModel.MergeCells = A_1.Merged();
		protection = A_1.Format();
		// A zero-length stream returns with only the options applied.
		if (A_0.Length == 0L)
		{
			return;
		}
		if (A_1.Content() == ContentKind.Auto)
		{
			bool copied = false;
			// A non-seekable stream is copied into a MemoryStream so detection can rewind it.
			// copied records that the data is already in memory.
			if (!A_0.CanSeek)
			{
				byte[] array = new byte[(int)A_0.Length];
				int offset = 0;
				int read;
				while ((read = A_0.Read(array, offset, array.Length - offset)) > 0)
				{
					offset += read;
				}
				A_0 = new System.IO.MemoryStream(array);
				copied = true;
			}
			// Rewinds so detection starts at the first byte even when the caller's stream was
			// positioned elsewhere.
			A_0.Seek(0L, System.IO.SeekOrigin.Begin);
			bool detected = false;
			int code = 0;
			A_1.SetContent(TextHelper.DetectFormat((string)null, A_0, out detected, out code));
			// When detection fails, Content holds whatever DetectFormat returned and the kind
			// switch below handles it.
			if (detected)
			{
				if (A_1.Content() == ContentKind.OpenXml)
				{
					// A stream that was not copied is converted into a new MemoryStream, rewound
					// to 0 before LoadWorkbookData reads it.
					if (!copied)
					{
						System.IO.MemoryStream converted = new System.IO.MemoryStream();
						TextHelper.ConvertPackage(A_0, (System.IO.Stream)converted);
						converted.Position = 0L;
						A_0 = converted;
					}
					LoadWorkbookData(A_0);
					OptionalPart part = ActiveSheet;
					PackageArchive archive = part.Container.Archive;
					// The archive is probed for three named parts in turn: 2007 reader or
					// importer, then XLSB writer, then SpreadsheetML ReportLoader. The first match
					// returns, and with no match control falls through to the explicit OpenXml
					// handling below.
					if (archive.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), true) != -1)
					{
						InitializeVersion(RecordContext.Version2007, A_1: true);
						if (!A_1.Collapsed())
						{
							ActiveSheet = part;
							PackageWorkbookReader.Read(this);
						}
						else
						{
							WorkbookImporter.Import(this, archive, A_1.Formatting());
						}
						return;
					}
					if (archive.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), true) != -1)
					{
						InitializeVersion(RecordContext.Xlsb, A_1: true);
						ActiveSheet = part;
						PackageWriter3 writer = new PackageWriter3(this);
						writer.WriteWorkbook();
						return;
					}
					if (archive.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), true) != -1)
					{
						InitializeVersion(RecordContext.SpreadsheetML, A_1: true);
						ReportLoader loader = new ReportLoader(this);
						loader.Load(archive);
						return;
					}
				}
				else if (A_1.Content() == ContentKind.Binary)
				{
					// Same decision tree as the binary branch of OpenFile, and each path here
					// returns.
					CompoundFile3 compoundFile = new CompoundFile3(A_0);
					if (compoundFile.Root().GetStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) != null)
					{
						System.IO.Stream decrypted = DecryptStream(compoundFile);
						ContentKind kind = ContentKind.OpenXml;
						LoadWorkbookData(decrypted);
						OptionalPart part = ActiveSheet;
						PackageArchive archive = part.Container.Archive;
						string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
						if (archive.IndexOf(name, true) != -1)
						{
							kind = ContentKind.BinaryPackage;
						}
						if (kind == ContentKind.BinaryPackage)
						{
							InitializeVersion(RecordContext.Xlsb, A_1: true);
							ActiveSheet = part;
							PackageWriter3 writer = new PackageWriter3(this);
							writer.WriteWorkbook();
							return;
						}
						InitializeVersion(RecordContext.Version2007, A_1: true);
						if (!A_1.Collapsed())
						{
							ActiveSheet = part;
							PackageWorkbookReader.Read(this);
						}
						else
						{
							WorkbookImporter.Import(this, archive, A_1.Formatting());
						}
						return;
					}
					InitializeVersion(RecordContext.Version97to2003, A_1: true);
					if (!A_1.Collapsed())
					{
						if (!A_1.Locked())
						{
							SheetRecordParser parser = new SheetRecordParser(this);
							parser.AttachWorkbook(compoundFile);
							InnerWorkbook().SetStorage(compoundFile);
						}
						else
						{
							StripStorage(compoundFile);
							InnerWorkbook().SetStorage(compoundFile);
						}
					}
					else
					{
						BinaryWorkbookReader reader = new BinaryWorkbookReader(this, A_1.Formatting());
						reader.Read(compoundFile);
					}
					return;
				}
			}
		}
		// Reached for an explicit kind, for a failed detection, or when no probed part matched.
		ContentKind content = A_1.Content();
		if (content == ContentKind.OpenXml)
		{
			InitializeVersion(RecordContext.Version2007, A_1: true);
			// Reads the first 8 bytes as a little-endian Int64 and then rewinds. A match with the
			// fixed signature sends the stream through DecryptStream as compound storage before it
			// is read.
			long signature = new System.IO.BinaryReader(A_0).ReadInt64();
			A_0.Seek(0L, System.IO.SeekOrigin.Begin);
			if (-2226271756974174256L == signature)
			{
				A_0 = DecryptStream(new CompoundFile3(A_0));
			}
			if (!A_1.Collapsed())
			{
				LoadWorkbookData(A_0);
				PackageWorkbookReader.Read(this);
			}
			else
			{
				// The importer receives the raw stream rather than a loaded package.
				WorkbookImporter.Import(this, A_0, A_1.Formatting());
			}
			return;
		}
		switch (content)
		{
		case ContentKind.SpreadsheetXml:
		{
			InitializeVersion(RecordContext.SpreadsheetML, A_1: true);
			ReportLoader loader = new ReportLoader(this);
			loader.Load(A_0);
			return;
		}
		case ContentKind.BinaryPackage:
		{
			InitializeVersion(RecordContext.Xlsb, A_1: true);
			long signature = new System.IO.BinaryReader(A_0).ReadInt64();
			A_0.Seek(0L, System.IO.SeekOrigin.Begin);
			if (-2226271756974174256L == signature)
			{
				A_0 = DecryptStream(new CompoundFile3(A_0));
			}
			LoadWorkbookData(A_0);
			PackageWriter3 writer = new PackageWriter3(this);
			writer.WriteWorkbook();
			return;
		}
		// Any kind not handled above is read as 97–2003 binary.
		default:
			InitializeVersion(RecordContext.Version97to2003, A_1: true);
			if (!A_1.Collapsed())
			{
				if (!A_1.Locked())
				{
					SheetRecordParser parser = new SheetRecordParser(this);
					// The record parser opens the compound storage from the stream itself.
					CompoundFile3 storage = parser.OpenWorkbookStream(A_0);
					InnerWorkbook().SetStorage(storage);
				}
				else
				{
					CompoundFile3 compoundFile = new CompoundFile3(A_0);
					StripStorage(compoundFile);
					InnerWorkbook().SetStorage(compoundFile);
				}
			}
			else
			{
				CompoundFile3 compoundFile = new CompoundFile3(A_0);
				BinaryWorkbookReader reader = new BinaryWorkbookReader(this, A_1.Formatting());
				reader.Read(compoundFile);
			}
			return;
		}
	}

	/// <summary>
	/// Keeps only the root entries named by the decoded string and "_Lbt1" and removes all the
	/// others. Keys are collected first so the root collection is not changed while it is being
	/// enumerated.
	/// </summary>
	private void StripStorage(CompoundFile3 A_0)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		System.Collections.IEnumerator enumerator = A_0.Root().Keys.GetEnumerator();
		try
		{
			string text;
			while (enumerator.MoveNext())
			{
				text = (string)enumerator.Current;
				if (text != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) && text != "_Lbt1")
				{
					arrayList.Add(text);
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		for (int i = 0; i < arrayList.Count; i++)
		{
			A_0.Root().Remove(arrayList[i]);
		}
	}

	/// <summary>
	/// documentProperties is passed as is, so unlike DocumentProperties() it may still be null
	/// here.
	/// </summary>
	public void Save(System.IO.Stream A_0, TokenKind4 A_1)
	{
		ConverterOptionsBase tag = ConverterOptionsFactory.Create((string)null, A_1, documentProperties);
		tag.CopyFrom(documentProperties);
		Save(A_0, tag);
	}

	public void Save(string A_0, TokenKind4 A_1)
	{
		// FileMode.Create truncates an existing file, and FileShare.None blocks other access. The
		// stream is disposed in finally even when saving throws.
		System.IO.FileStream stream = new System.IO.FileStream(A_0, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
		try
		{
			Save((System.IO.Stream)stream, A_1);
		}
		finally
		{
			stream?.Dispose();
		}
	}

	public Workbook2 InnerWorkbook()
	{
		return innerWorkbook;
	}

	internal SheetItemList GetActiveView()
	{
		return innerWorkbook.GetItems();
	}

	/// <summary>
	/// The new shape is attached to the inner workbook with 15 before it is returned.
	/// </summary>
	internal SheetShape CreateStyleSheet()
	{
		SheetShape obj = new SheetShape(innerWorkbook);
		obj.Attach(innerWorkbook, 15);
		return obj;
	}

	public MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor GetCellsColor()
	{
		return new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(this);
	}

	public System.Drawing.Color[] PaletteColors()
	{
		return bookModel.Palette().GetColors();
	}

	/// <summary>
	/// Accepts 0..55 and stores at index + 8, so 0 maps to slot 8 and 55 to slot 63. Any other
	/// index throws ArgumentException.
	/// </summary>
	internal void SetColorIndex(System.Drawing.Color A_0, int A_1)
	{
		if (A_1 >= 0 && A_1 <= 55)
		{
			bookModel.Palette().SetColor(A_0, A_1 + 8);
			return;
		}
		string @string = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
		throw new System.ArgumentException(@string);
	}

	internal bool HasColor(System.Drawing.Color A_0)
	{
		return bookModel.Palette().Contains(A_0);
	}

	public void Recalculate()
	{
		Recalculate(false, (CalcState)null);
	}

	public void Recalculate(bool A_0)
	{
		Recalculate(A_0, (CalcState)null);
	}

	internal SheetShape StyleSheet()
	{
		return innerWorkbook.GetStyleSheet();
	}

	internal void StyleSheet(SheetShape A_0)
	{
		innerWorkbook.SetStyleSheet(A_0);
	}

	/// <summary>
	/// Needs at least two characters starting with '=', so "=" alone is false. "=sum(a1)" is parsed
	/// as "SUM(A1)". The result is node.isValid after Parse and ResolveChildren, and any exception
	/// gives false.
	/// </summary>
	internal bool IsFormula(string A_0)
	{
		if (A_0 != null && A_0.Length >= 2 && A_0[0] == '=')
		{
			A_0 = A_0.Substring(1);
			FormulaNode node = new FormulaNode(innerWorkbook);
			node.isValid = true;
			try
			{
				node.Parse(A_0.ToUpper());
				node.ResolveChildren();
				return node.isValid;
			}
			catch
			{
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// The storage route needs the named root entry, export data and no export lock. Otherwise the
	/// answer depends only on ActiveSheet having Data.
	/// </summary>
	internal bool CanExport()
	{
		if (innerWorkbook.Storage() != null && innerWorkbook.Storage().Root().Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) && innerWorkbook.HasExportData() && !innerWorkbook.IsExportLocked())
		{
			return true;
		}
		if (ActiveSheet == null || ActiveSheet.Data == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Same fallback as CanExport, but the storage route needs only the named entry.
	/// </summary>
	internal bool HasSheetSettings()
	{
		if (innerWorkbook.Storage() != null && innerWorkbook.Storage().Root().Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
		{
			return true;
		}
		if (ActiveSheet == null || ActiveSheet.Data == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// A loaded package part takes priority over storage. With neither present the answer is false.
	/// </summary>
	internal bool ContainsName()
	{
		if (ActiveSheet != null)
		{
			return ActiveSheet.HasNames;
		}
		if (InnerWorkbook().Storage() != null)
		{
			return InnerWorkbook().Storage().Root().ContainsKey(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		return false;
	}

	internal bool CanSave()
	{
		RecordKeyFinder obj = new RecordKeyFinder(this);
		return obj.ContainsRecordKey();
	}

	public string FileName()
	{
		return fileName;
	}

	public void FileName(string A_0)
	{
		UpdateFileName(A_0);
	}

	/// <summary>
	/// Path.GetDirectoryName returns null for a root path, and then baseDirectory stays null with
	/// no suffix.
	/// </summary>
	private void UpdateFileName(string A_0)
	{
		fileName = A_0;
		baseDirectory = System.IO.Path.GetDirectoryName(A_0);
		if (baseDirectory != null)
		{
			baseDirectory += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
		}
	}

	/// <summary>
	/// Each call replaces ActiveSheet with a new part, so callers read ActiveSheet right afterwards
	/// to capture the loaded archive.
	/// </summary>
	internal void LoadWorkbookData(System.IO.Stream A_0)
	{
		ActiveSheet = new OptionalPart(this);
		ActiveSheet.Container = new PackageContainer();
		ActiveSheet.Container.Load(A_0);
	}

	internal LoadOptions Options()
	{
		return options;
	}

	internal void Options(LoadOptions A_0)
	{
		options = A_0;
	}

	internal int MaxRecordSize()
	{
		return maxRecordSize;
	}

	internal void MaxRecordSize(int A_0)
	{
		maxRecordSize = A_0;
	}

	internal ConverterOptionsBase GetDocumentProperties()
	{
		return documentProperties;
	}

	/// <summary>
	/// Creates an empty properties object on first use, unlike GetDocumentProperties.
	/// </summary>
	internal ConverterOptionsBase DocumentProperties()
	{
		if (documentProperties == null)
		{
			documentProperties = new ConverterOptionsBase();
		}
		return documentProperties;
	}

	internal void DocumentProperties(ConverterOptionsBase A_0)
	{
		documentProperties = A_0;
	}

	internal bool IsPaletteModified()
	{
		return paletteModified;
	}

	/// <summary>
	/// The CellAddress value is cast to int and used as the palette index.
	/// </summary>
	public System.Drawing.Color GetPaletteColor(CellAddress A_0)
	{
		return palette.GetColor((int)A_0);
	}

	/// <summary>
	/// Changes the entry in place and marks the palette as modified.
	/// </summary>
	public void SetPaletteColor(CellAddress A_0, System.Drawing.Color A_1)
	{
		palette.Entries[(int)A_0].SetColor(A_1);
		paletteModified = true;
	}

	public string PaletteName()
	{
		return palette.Name;
	}

	/// <summary>
	/// Replaces the whole store, so earlier per-entry changes are lost.
	/// </summary>
	public void SetPalette(string A_0, System.Drawing.Color[] A_1)
	{
		palette = new PaletteStore(A_0, A_1);
		paletteModified = true;
	}

	internal string BaseDirectory2()
	{
		return baseDirectory;
	}

	internal void BaseDirectory2(string A_0)
	{
		baseDirectory = A_0;
	}

	/// <summary>
	/// Returns true as soon as any external reference has Kind Empty, and false when none does or
	/// the list is empty.
	/// </summary>
	public bool AllSheetsVisible()
	{
		for (int i = 0; i < InnerWorkbook().ExternalReferences().Count; i++)
		{
			ExternalReference2 reference = InnerWorkbook().ExternalReferences()[i];
			CellValueKind3 kind = reference.Kind();
			if (kind == CellValueKind3.Empty)
			{
				return true;
			}
		}
		return false;
	}

	internal CoreProperties GetDefinedNames()
	{
		return InnerWorkbook().GetCoreProperties();
	}

	internal DocumentWriter GetPrintSettings()
	{
		return InnerWorkbook().GetDocumentWriter();
	}

	internal RecordContext FileVersion2()
	{
		return FileVersion;
	}

	/// <summary>
	/// Ods and Ots resolve to XLS here. For example, with fileFormat XLSX, setting Version97
	/// resolves to XLS, and ConvertFormat(XLSX, XLS) runs ConvertToBinary before the format is
	/// stored.
	/// </summary>
	internal void FileVersion2(RecordContext A_0)
	{
		FileVersion = A_0;
		FileFormatKind format = ResolveFormat(A_0, fileFormat, A_2: true);
		if (format != fileFormat)
		{
			ConvertFormat(fileFormat, format);
		}
		fileFormat = format;
	}

	/// <summary>
	/// A_1 false makes Ods and Ots keep the current format, so no conversion happens for them.
	/// </summary>
	internal void SetFileVersionWithFlag(RecordContext A_0, bool A_1)
	{
		FileVersion = A_0;
		FileFormatKind format = ResolveFormat(A_0, fileFormat, A_1);
		if (format != fileFormat)
		{
			ConvertFormat(fileFormat, format);
		}
		fileFormat = format;
	}

	/// <summary>
	/// Stores the resolved format without calling ConvertFormat, even when the format changes.
	/// </summary>
	internal void SetFileVersion(RecordContext A_0)
	{
		FileVersion = A_0;
		FileFormatKind format = ResolveFormat(A_0, fileFormat, A_2: true);
		fileFormat = format;
	}

	internal FileFormatKind FileFormat()
	{
		return fileFormat;
	}

	/// <summary>
	/// Converts only when the requested format differs from the current one.
	/// </summary>
	internal void FileFormat(FileFormatKind A_0)
	{
		if (A_0 != fileFormat)
		{
			ConvertFormat(fileFormat, A_0);
		}
		fileFormat = A_0;
	}

	/// <summary>
	/// Sets version and format without conversion, for the construction and loading paths that read
	/// data in fresh.
	/// </summary>
	private void ApplyVersion(RecordContext A_0)
	{
		FileVersion = A_0;
		fileFormat = ResolveFormat(A_0, fileFormat, A_2: true);
	}

	/// <summary>
	/// Any version not listed returns A_1 unchanged. A_2 only affects Ods and Ots.
	/// </summary>
	private static FileFormatKind ResolveFormat(RecordContext A_0, FileFormatKind A_1, bool A_2)
	{
		switch (A_0)
		{
		case RecordContext.Version95:
		case RecordContext.Version97:
		case RecordContext.Version2000:
		case RecordContext.Version97to2003:
			return FileFormatKind.XLS;
		case RecordContext.Version2007:
		case RecordContext.Version2010:
		case RecordContext.Version2013:
		case RecordContext.Version2016:
		case RecordContext.Xlsb:
			return FileFormatKind.XLSX;
		case RecordContext.Ods:
		case RecordContext.Ots:
			if (!A_2)
			{
				return A_1;
			}
			return FileFormatKind.XLS;
		default:
			return A_1;
		}
	}

	internal bool IsExcel97()
	{
		return fileFormat == FileFormatKind.XLSX;
	}

	internal bool IsExcelFormat()
	{
		return fileFormat == FileFormatKind.XLSX;
	}

	/// <summary>
	/// Only XLS to XLSX and XLSX to XLS trigger a conversion, and every other pair does nothing.
	/// </summary>
	private void ConvertFormat(FileFormatKind A_0, FileFormatKind A_1)
	{
		switch (A_0)
		{
		case FileFormatKind.XLS:
			if (A_1 == FileFormatKind.XLSX)
			{
				ConvertToOpenXml();
			}
			break;
		case FileFormatKind.XLSX:
			if (A_1 == FileFormatKind.XLS)
			{
				ConvertToBinary();
			}
			break;
		}
	}

	/// <summary>
	/// The header must hold at least 36 bytes. An int at offset 8 gives a size n, and three uints
	/// come from offsets 20, 24 and 32. A length m is read at 12 + n. Two m-byte arrays follow,
	/// then 4 skipped bytes, then the remainder. Example: n = 32 and m = 16 put the arrays at 48
	/// and 64 and the remainder at 84. Each bounds check throws DEP_DocDecryptError.
	/// </summary>
	private System.IO.Stream DecryptPackage(CompoundFile3 A_0, byte[] A_1)
	{
		System.IO.Stream result = null;
		int A_2 = 16;
		int num = 8;
		if (A_1.Length < num + 28)
		{
			throw new RecordException(ErrorCode.DEP_DocDecryptError, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", A_2));
		}
		int num2 = System.BitConverter.ToInt32(A_1, num);
		uint num3 = System.BitConverter.ToUInt32(A_1, num + 12);
		uint num4 = System.BitConverter.ToUInt32(A_1, num + 16);
		uint num5 = System.BitConverter.ToUInt32(A_1, num + 24);
		if (num2 < 0 || 12L + num2 + 4L > A_1.Length)
		{
			throw new RecordException(ErrorCode.DEP_DocDecryptError, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", A_2));
		}
		num = 12 + num2;
		num2 = System.BitConverter.ToInt32(A_1, num);
		num += 4;
		if (num2 < 0 || (long)num + 2L * num2 + 4L > A_1.Length)
		{
			throw new RecordException(ErrorCode.DEP_DocDecryptError, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", A_2));
		}
		byte[] array = new byte[num2];
		byte[] array2 = new byte[num2];
		System.Array.Copy(A_1, num, array, 0, num2);
		num += num2;
		System.Array.Copy(A_1, num, array2, 0, num2);
		num += num2;
		num += 4;
		byte[] array3 = new byte[A_1.Length - num];
		System.Array.Copy(A_1, num, array3, 0, array3.Length);
		try
		{
			StandardDecryptor decryptor = null;
			string password = BookModel().Password();
			// A null or empty model password is replaced by the decoded string before
			// verification.
			if (password == null || password == "")
			{
				password = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", A_2);
			}
			decryptor = new StandardDecryptor(password, array, array2, array3, "", num5, 0u, num4, num3);
			if (!decryptor.VerifyPassword())
			{
				throw new RecordException(ErrorCode.DEP_DocDecryptError, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", A_2));
			}
			result = decryptor.Decrypt(A_0.Root().GetStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", A_2)));
		}
		catch
		{
			if (BookModel().Password() != null && !(BookModel().Password() == ""))
			{
				throw new RecordException(ErrorCode.DEP_DocDecryptError, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", A_2));
			}
			throw new RecordException(ErrorCode.DEP_DocDecryptError, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", A_2));
		}
		return result;
	}

	/// <summary>
	/// Reads the named root stream into a byte array, and fewer than 3 bytes is an error. When
	/// bytes 0 and 2 both equal 4, StringMatcher checks the password encoded as UTF-16 bytes; any
	/// other header goes to DecryptPackage.
	/// </summary>
	private System.IO.Stream DecryptStream(CompoundFile3 A_0)
	{
		int A_1 = 16;
		System.IO.MemoryStream memoryStream = A_0.Root().GetStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", A_1));
		byte[] array = new byte[(int)memoryStream.Length];
		memoryStream.Read(array, 0, array.Length);
		if (array.Length < 3)
		{
			throw new RecordException(ErrorCode.DEP_DocDecryptError, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", A_1));
		}
		if (array[0] != 4 || array[2] != 4)
		{
			return DecryptPackage(A_0, array);
		}
		string password = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", A_1);
		// The model's password is used only when it is non-null and non-empty.
		if (BookModel().Password() != null && BookModel().Password() != "")
		{
			password = BookModel().Password();
		}
		StringMatcher matcher = new StringMatcher(A_0, array, System.Text.Encoding.Unicode.GetBytes(password));
		if (!matcher.VerifyPassword())
		{
			throw new RecordException(ErrorCode.DEP_DocDecryptError, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", A_1));
		}
		return matcher.Decrypt();
	}

	internal void CheckProtection()
	{
		if (protection != null && protection.isDirty)
		{
			throw new RecordException(ErrorCode.DEP_DocProtected, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
	}

	public DirtyTracker Protection()
	{
		return protection;
	}

	public void Protection(DirtyTracker A_0)
	{
		protection = A_0;
	}

	/// <summary>
	/// Created on first access, so this never returns null.
	/// </summary>
	public CustomDataStore CustomData()
	{
		if (customData == null)
		{
			customData = new CustomDataStore();
		}
		return customData;
	}

	public string Title()
	{
		return title;
	}

	public void Title(string A_0)
	{
		title = A_0;
	}

	internal System.Collections.Hashtable Tags()
	{
		return tags;
	}
}
