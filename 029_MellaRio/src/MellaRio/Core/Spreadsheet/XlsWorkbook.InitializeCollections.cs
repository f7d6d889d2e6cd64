namespace MellaRio.Core.Spreadsheet
{
	using System;
	using Spire;
	using System.Text;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.CompilerServices;

	using MellaRio.Core.Parser;
	using MellaRio.Core.Parser.Biff_Records;
	using MellaRio.Core.Parser.Biff_Records.MsoDrawing;


	using MellaRio;
	using MellaRio.Core;
	using MellaRio.Core.Spreadsheet;
	using MellaRio.Core.Spreadsheet.Charts;
	using MellaRio.Core.Spreadsheet.Shapes;
	using MellaRio.Core.Spreadsheet.PivotTables;
	using MellaRio.Core.Spreadsheet.Collections;
	using MellaRio.Collections;

	using System.Xml;
	using System.Drawing;

	/// <summary>
	/// Presents the Microsoft Excel workbook.
	/// </summary>
	public partial class XlsWorkbook : XlsObject, IWorkbook
	{
		#region constructors
		internal XlsWorkbook(IApplicationContext A_0, object A_1, int A_2, ExcelVersion A_3) : base(A_0, A_1)
		{
			this.ContainsMacros = true;
			this.externSheet = (ExternSheetRecord)RecordFactory.CreateRecord(TBIFFRecord.ExternSheet);
			this.defaultName = RecordTableEnumerator.GetString("", 12);
			this.throwOnUnknownNames = true;
			this.maxOutlineLevel = 0x8;
			this.useDefaultSettings = true;
			this.firstSheetIndex = -0x1;
			this.lastSheetIndex = -0x1;
			this.fMaxRowCount = 0x10000;
			this.fMaxColCount = 0x100;
			this.fMaxXFCount = 0xfff;
			this.fMaxIndent = 0xf;
			this.sourceExcelVersion = ExcelVersion.Version97to2003;
			this.defaultXfIndex = 0xf;
			this.savedPalette = new List<Color>(DefaultPaletteColors);
			this.maxTableIndex = 1;
			this.activeSheetIndex = 1;
			this.sheetIndexMap = new Dictionary<int, int>();
			this.customTableStyles = new Dictionary<string, MellaRio.Core.Spreadsheet.PivotTables.PivotTableStyle>();
			this.chartSheets = new List<ChartSheet>();
			this.InitializeCollections();
			this.Version = A_3;
			this.InitializeFonts();
			this.SetupDefaultFormats();
			this.isDirty = false;
			this.isCreated = true;
			int num = A_2;
			this.mWorksheets.EnsureCapacity(num);
			for (int i = 0; i < num; i++)
			{
				this.mWorksheets.Add(string.Format(RecordTableEnumerator.GetString("", 12), i + 1));
			}
			this.mWorksheets[0].Activate();
		}

		internal XlsWorkbook(IApplicationContext A_0, object A_1, string A_2, ExcelVersion A_3) : this(A_0, A_1, A_2, ExcelParseOptions.Default, A_3)
		{
		}

		internal XlsWorkbook(IApplicationContext A_0, object A_1, string A_2, ExcelParseOptions A_3, ExcelVersion A_4) : this(A_0, A_1, A_2, A_3, false, null, A_4)
		{
		}

		internal XlsWorkbook(IApplicationContext A_0, object A_1, string A_2, ExcelParseOptions A_3, bool A_4, string A_5, ExcelVersion A_6) : base(A_0, A_1)
		{
			this.ContainsMacros = true;
			this.externSheet = (ExternSheetRecord)RecordFactory.CreateRecord(TBIFFRecord.ExternSheet);
			this.defaultName = RecordTableEnumerator.GetString("", 15);
			this.throwOnUnknownNames = true;
			this.maxOutlineLevel = 0x8;
			this.useDefaultSettings = true;
			this.firstSheetIndex = -0x1;
			this.lastSheetIndex = -0x1;
			this.fMaxRowCount = 0x10000;
			this.fMaxColCount = 0x100;
			this.fMaxXFCount = 0xfff;
			this.fMaxIndent = 0xf;
			this.sourceExcelVersion = ExcelVersion.Version97to2003;
			this.defaultXfIndex = 0xf;
			this.savedPalette = new List<Color>(DefaultPaletteColors);
			this.maxTableIndex = 1;
			this.activeSheetIndex = 1;
			this.sheetIndexMap = new Dictionary<int, int>();
			this.customTableStyles = new Dictionary<string, MellaRio.Core.Spreadsheet.PivotTables.PivotTableStyle>();
			this.chartSheets = new List<ChartSheet>();
			this.fReadOnly = A_0.IsReadOnly();
			this.InitializeCollections();
			this.Version = A_6;
			this.LoadFromFile(A_2, A_5, A_6, A_3);
			this.UpdateChartSheet();
			this.mFullFileName = Path.GetFullPath(A_2);
		}

		internal XlsWorkbook(IApplicationContext A_0, object A_1, Stream A_2, string A_3, int A_4, int A_5, ExcelVersion A_6, string A_7, Encoding A_8) : this(A_0, A_1, 1, A_6)
		{
			if (A_2 == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.GetString("", 16));
			}
			if (A_3 == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.GetString("", 16));
			}
			if (A_3.Length == 0)
			{
				throw new ArgumentException(RecordTableEnumerator.GetString("", 16));
			}
			if (A_8 == null)
			{
				A_8 = System.Text.Encoding.Default;
			}
			this.isCompressed = true;
			StreamReader reader = new StreamReader(A_2, A_8);
			this.fLoading = true;
			if (this.activeWorksheet != null)
			{
				bool byteAsSepLow = this.ContainsUnquotedText(A_2, A_8, A_3);
				((XlsWorksheet)this.activeWorksheet).ParseCsv(reader, A_3, A_4, A_5, byteAsSepLow);
				if (A_7 != null)
				{
					if (A_7.Length > 0)
					{
						this.activeWorksheet.Name = System.IO.Path.GetFileNameWithoutExtension(A_7);
					}
				}
			}
			this.fLoading = false;
		}

		internal XlsWorkbook(IApplicationContext A_0, object A_1, Stream A_2, ExcelVersion A_3) : this(A_0, A_1, A_2, ExcelParseOptions.Default, A_3)
		{
		}

		internal XlsWorkbook(IApplicationContext A_0, object A_1, Stream A_2, ExcelParseOptions A_3, ExcelVersion A_4) : base(A_0, A_1)
		{
			this.ContainsMacros = true;
			this.externSheet = (ExternSheetRecord)RecordFactory.CreateRecord(TBIFFRecord.ExternSheet);
			this.defaultName = RecordTableEnumerator.GetString("", 18);
			this.throwOnUnknownNames = true;
			this.maxOutlineLevel = 0x8;
			this.useDefaultSettings = true;
			this.firstSheetIndex = -0x1;
			this.lastSheetIndex = -0x1;
			this.fMaxRowCount = 0x10000;
			this.fMaxColCount = 0x100;
			this.fMaxXFCount = 0xfff;
			this.fMaxIndent = 0xf;
			this.sourceExcelVersion = ExcelVersion.Version97to2003;
			this.defaultXfIndex = 0xf;
			this.savedPalette = new List<Color>(DefaultPaletteColors);
			this.maxTableIndex = 1;
			this.activeSheetIndex = 1;
			this.sheetIndexMap = new Dictionary<int, int>();
			this.customTableStyles = new Dictionary<string, MellaRio.Core.Spreadsheet.PivotTables.PivotTableStyle>();
			this.chartSheets = new List<ChartSheet>();
			if (A_2 == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.GetString("", 18));
			}
			this.fReadOnly = A_0.IsReadOnly();
			this.parseOptions = A_3;
			this.InitializeCollections();
			this.Version = A_4;
			this.LoadFromStream(A_2, null, A_4, A_3);
		}

#if MELLARIO_XMLREADER_UNUSED // the SpreadsheetML (XmlOpenType.MSExcel) load over BorderReader (out); no file calls this constructor (AppHost and Workbook make XlsWorkbook from files and streams only)
		internal XlsWorkbook(IApplicationContext A_0, object A_1, XmlReader A_2, XmlOpenType A_3) : base(A_0, A_1)
		{
			this.ContainsMacros = true;
			this.externSheet = (ExternSheetRecord)RecordFactory.CreateRecord(TBIFFRecord.ExternSheet);
			this.defaultName = RecordTableEnumerator.GetString("", 12);
			this.throwOnUnknownNames = true;
			this.maxOutlineLevel = (byte)0x8;
			this.useDefaultSettings = true;
			this.firstSheetIndex = -0x1;
			this.lastSheetIndex = -0x1;
			this.fMaxRowCount = 0x10000;
			this.fMaxColCount = 0x100;
			this.fMaxXFCount = 0xfff;
			this.fMaxIndent = 0xf;
			this.sourceExcelVersion = ExcelVersion.Version97to2003;
			this.defaultXfIndex = 0xf;
			this.savedPalette = new List<Color>(DefaultPaletteColors);
			this.maxTableIndex = 1;
			this.activeSheetIndex = 1;
			this.sheetIndexMap = new Dictionary<int, int>();
			this.customTableStyles = new Dictionary<string, MellaRio.Core.Spreadsheet.PivotTables.PivotTableStyle>();
			this.chartSheets = new List<ChartSheet>();
			if (A_2 == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.GetString("", 12));
			}
			this.InitializeCollections();
			this.Version = (A_0 as AppHost).GetDefaultVersion();
			this.InitializeFonts();
			this.SetupDefaultFormats();
			this.isDirty = false;
			XmlOpenType type = A_3;
			if (type != XmlOpenType.MSExcel)
			{
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 12));
			}
			this.fLoading = true;
			BorderReader reader = new BorderReader(this.ReservedHandle, this);
			bool throwOnUnknown = this.throwOnUnknownNames;
			this.throwOnUnknownNames = false;
			reader.ReadWorkbook2(A_2, this);
			this.throwOnUnknownNames = throwOnUnknown;
			this.fLoading = false;
		}
#endif

		internal XlsWorkbook(IApplicationContext A_0, object A_1, Stream A_2, ExcelParseOptions A_3, bool A_4, string A_5, ExcelVersion A_6) : base(A_0, A_1)
		{
			this.ContainsMacros = true;
			this.externSheet = (ExternSheetRecord)RecordFactory.CreateRecord(TBIFFRecord.ExternSheet);
			this.defaultName = RecordTableEnumerator.GetString("", 2);
			this.throwOnUnknownNames = true;
			this.maxOutlineLevel = 0x8;
			this.useDefaultSettings = true;
			this.firstSheetIndex = -0x1;
			this.lastSheetIndex = -0x1;
			this.fMaxRowCount = 0x10000;
			this.fMaxColCount = 0x100;
			this.fMaxXFCount = 0xfff;
			this.fMaxIndent = 0xf;
			this.sourceExcelVersion = ExcelVersion.Version97to2003;
			this.defaultXfIndex = 0xf;
			this.savedPalette = new List<Color>(DefaultPaletteColors);
			this.maxTableIndex = 1;
			this.activeSheetIndex = 1;
			this.sheetIndexMap = new Dictionary<int, int>();
			this.customTableStyles = new Dictionary<string, MellaRio.Core.Spreadsheet.PivotTables.PivotTableStyle>();
			this.chartSheets = new List<ChartSheet>();
			this.fReadOnly = A_0.IsReadOnly();
			this.InitializeCollections();
			this.Version = A_6;
			this.LoadFromStream(A_2, A_5, A_6, A_3);
		}

		#endregion

		#region object initializations 
		protected void InitializeCollections()
		{
			this.CreateMeasurementGraphics();
			this.objects = new WorkbookObjectsCollection(this.ReservedHandle as ExcelObjectFactory, this);
			this.mWorksheets = new MellaRio.Collections.WorksheetsCollection(this.ReservedHandle as ExcelObjectFactory, this);
			this.mStyles = new StylesCollection(this.ReservedHandle as ExcelObjectFactory, this);
			this.palette = new List<Color>(XlsWorkbook.DefaultColors);
			this.fNames = new NameRangeCollection2(this.ReservedHandle, this);
			this.charts = new ChartsCollection(this.ReservedHandle, this);
			this.mDictionary = new SSTDictionary(this);
			this.mFonts = new XlsFontsCollection(this.ReservedHandle as ExcelObjectFactory, this);
			this.mExtBooks = new ExternBookCollection(this.ReservedHandle as ExcelObjectFactory, this);
			this.mAddInUdfs = new AddInFunctionsCollection(this.ReservedHandle as ExcelObjectFactory, this);
			this.fCalcProp = new ExternBookCollectionView(this.ReservedHandle as ExcelObjectFactory, this);
			this.mExtFormats = new RecordWrapper(this.ReservedHandle as ExcelObjectFactory, this);
			this.mShapeData = new XlsWorkbookShapeData(this.ReservedHandle, this, new XlsWorkbook.SaveOperation(this.GetSheetShapes));
			this.fDocumentSummary = new CustomDocumentProperties(this.ReservedHandle, this);
			this.fUserInfo = new BuiltInDocumentProperties((ExcelObjectFactory)this.ReservedHandle, this);
			this.fUserInfo[BuiltInPropertyType.Author].Text = Environment.UserName;
			this.mNameRecords = new List<global::NameRecord>();
			this.mFormats = new DefinedNameCollection(this.AppImplementation, this);
			this.mRecords = new List<BoundSheet2>();
			this.mCellValueWriters = new List<IRefreshable>();
			this.mExtendedFormats = new List<ExtendedFormatRecord>();
			this.mSecondaryShapeData = new XlsWorkbookShapeData(this.AppImplementation, this, new XlsWorkbook.SaveOperation(this.GetHeaderFooterShapes));
			this.mWorkBookGroup = new XlsWorksheetCollection(this.AppImplementation, this);
			this.WindowOne.SetFlags(0xffff);
		}

		private void CreateMeasurementGraphics()
		{
			Image image = new Bitmap(1, 1);
			this.mGraphics = Graphics.FromImage(image);
		}
		#endregion

		#region workbook initializations


		internal void SetupDefaultFormats()
		{
			this.mFormats.InitializeRecords();
			this.InsertDefaultExtFormats();
			this.InsertDefaultStyles();
		}


		[CLSCompliant(false)]
		protected void InsertDefaultExtFormats()
		{
			int count = this.mExtFormats.Count;
			ExtendedFormatRecord defaultXF = null;
			if (count <= 0)
			{
				defaultXF = this.CreateExtendedFormat(0);
				this.mExtFormats.AddEntry(new ExtendedFormat2(this.ReservedHandle, this, defaultXF));
			}
			if (count <= 1)
			{
				defaultXF = this.CreateExtendedFormat(1);
				this.mExtFormats.AddEntry(new ExtendedFormat2(this.ReservedHandle, this, defaultXF));
			}
			if (count <= 2)
			{
				defaultXF = this.CreateExtendedFormat(2);
				this.mExtFormats.AddEntry(new ExtendedFormat2(this.ReservedHandle, this, defaultXF));
			}
			if (count <= 3)
			{
				defaultXF = this.CreateExtendedFormat(3);
				this.mExtFormats.AddEntry(new ExtendedFormat2(this.ReservedHandle, this, defaultXF));
			}
			if (count <= 4)
			{
				defaultXF = this.CreateExtendedFormat(4);
				this.mExtFormats.AddEntry(new ExtendedFormat2(this.ReservedHandle, this, defaultXF));
			}
			if (count <= 5)
			{
				defaultXF = this.CreateExtendedFormat(5);
				this.mExtFormats.AddEntry(new ExtendedFormat2(this.ReservedHandle, this, defaultXF));
				for (int i = 0; i < 9; i++)
				{
					this.mExtFormats.AddEntry(new ExtendedFormat2(this.ReservedHandle, this, (ExtendedFormatRecord)defaultXF.Clone()));
				}
			}
			while (this.mExtFormats.Count < 15)
			{
				defaultXF = this.CreateExtendedFormat(5);
				this.mExtFormats.AddEntry(new ExtendedFormat2(this.ReservedHandle, this, (ExtendedFormatRecord)defaultXF.Clone()));
			}
			while (this.mExtFormats.Count < 21)
			{
				defaultXF = this.CreateExtendedFormat(this.mExtFormats.Count);
				this.mExtFormats.AddEntry(new ExtendedFormat2(this.ReservedHandle, this, defaultXF));
			}
		}

		protected void InsertDefaultStyles()
		{
			this.AddDefaultStyles(null);
		}

		internal void AddDefaultStyles(List<StyleRecord2> A_0)
		{
			XlsStyle style = null;
			StyleRecord2 xfrecord = (StyleRecord2)RecordFactory.CreateRecord(TBIFFRecord.Style);
			xfrecord.SetXfIndex(0x0);
			xfrecord.SetNameLength(0x0);
			xfrecord = this.FindMatchingStyle(A_0, xfrecord);
			style = ((AppHost)this.AppImplementation).CreateStyle(this, xfrecord);
			if (!this.mStyles.Contains(style.Name))
			{
				this.mStyles.Add(style, true);
			}
			xfrecord = (StyleRecord2)RecordFactory.CreateRecord(TBIFFRecord.Style);
			xfrecord.SetXfIndex(0x10);
			xfrecord.SetNameLength(0x3);
			xfrecord = this.FindMatchingStyle(A_0, xfrecord);
			style = ((AppHost)this.AppImplementation).CreateStyle(this, xfrecord);
			this.RegisterStyle(style);
			xfrecord = (StyleRecord2)RecordFactory.CreateRecord(TBIFFRecord.Style);
			xfrecord.SetXfIndex(0x11);
			xfrecord.SetNameLength(0x6);
			xfrecord = this.FindMatchingStyle(A_0, xfrecord);
			style = ((AppHost)this.AppImplementation).CreateStyle(this, xfrecord);
			this.RegisterStyle(style);
			xfrecord = (StyleRecord2)RecordFactory.CreateRecord(TBIFFRecord.Style);
			xfrecord.SetXfIndex(0x12);
			xfrecord.SetNameLength(0x4);
			xfrecord = this.FindMatchingStyle(A_0, xfrecord);
			style = ((AppHost)this.AppImplementation).CreateStyle(this, xfrecord);
			this.RegisterStyle(style);
			xfrecord = (StyleRecord2)RecordFactory.CreateRecord(TBIFFRecord.Style);
			xfrecord.SetXfIndex(0x13);
			xfrecord.SetNameLength(0x7);
			xfrecord = this.FindMatchingStyle(A_0, xfrecord);
			style = ((AppHost)this.AppImplementation).CreateStyle(this, xfrecord);
			this.RegisterStyle(style);
			xfrecord = (StyleRecord2)RecordFactory.CreateRecord(TBIFFRecord.Style);
			xfrecord = this.FindMatchingStyle(A_0, xfrecord);
			style = ((AppHost)this.AppImplementation).CreateStyle(this, xfrecord);
			this.RegisterStyle(style);
			xfrecord = (StyleRecord2)RecordFactory.CreateRecord(TBIFFRecord.Style);
			xfrecord.SetXfIndex(0x14);
			xfrecord.SetNameLength(0x5);
			xfrecord = this.FindMatchingStyle(A_0, xfrecord);
			style = ((AppHost)this.AppImplementation).CreateStyle(this, xfrecord);
			this.RegisterStyle(style);
			(this.Styles[RecordTableEnumerator.GetString("", 1)].Font as FontWrapper).AfterChangeEvent += new EventHandler(this.RecalculateDigitMetrics);
		}

		private void RegisterStyle(XlsStyle A_0)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.GetString("", 12));
			}
			int index = A_0.ExtendedFormatIndex;
			if (this.InnerExtFormats.GetAt(index).IsExtendedFormatShared())
			{
				ExtendedFormat2 newXF = this.CopyExtFormat((IExtendedFormat)this.InnerExtFormats.GetAt(0));
				newXF = this.ConvertRecord(newXF, true);
				A_0.SetFormatIndex(newXF.GetExtendedIndex());
			}
			if (!this.mStyles.Contains(A_0.Name))
			{
				this.mStyles.Add(A_0);
			}
		}

		[CLSCompliant(false)]
		internal ExtendedFormatRecord CreateExtendedFormat(int A_0)
		{
			ExtendedFormatRecord record = null;
			switch (A_0)
			{
				case 0:
					{
						record = (ExtendedFormatRecord)RecordFactory.CreateRecord(TBIFFRecord.ExtendedFormat);
						record.SetIsLocked(true);
						record.SetParentIndex((ushort)this.MaxXFCount);
						record.SetXFType(ExtendedFormatRecord.TXFType.XF_CELL);
						record.SetFillForeground(0x41);
						record.SetFillBackground(0x40);
						break;
					}
				case 1:
				case 2:
					{
						record = (ExtendedFormatRecord)RecordFactory.CreateRecord(TBIFFRecord.ExtendedFormat);
						record.SetFontIndex(0x1);
						record.SetIsLocked(true);
						record.SetXFType(ExtendedFormatRecord.TXFType.XF_CELL);
						record.SetParentIndex((ushort)this.MaxXFCount);
						record.SetVAlignment(VerticalAlignType.Bottom);
						record.SetIgnoreFormat(true);
						record.SetIgnoreAlignment(true);
						record.SetIgnoreBorder(true);
						record.SetIgnorePattern(true);
						record.SetIgnoreProtection(true);
						break;
					}
				case 3:
				case 4:
					{
						record = (ExtendedFormatRecord)RecordFactory.CreateRecord(TBIFFRecord.ExtendedFormat);
						record.SetFontIndex(0x2);
						record.SetIsLocked(true);
						record.SetXFType(ExtendedFormatRecord.TXFType.XF_CELL);
						record.SetParentIndex((ushort)this.MaxXFCount);
						record.SetVAlignment(VerticalAlignType.Bottom);
						record.SetIgnoreFormat(true);
						record.SetIgnoreAlignment(true);
						record.SetIgnoreBorder(true);
						record.SetIgnorePattern(true);
						record.SetIgnoreProtection(true);
						break;
					}
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
					{
						record = (ExtendedFormatRecord)RecordFactory.CreateRecord(TBIFFRecord.ExtendedFormat);
						record.SetIsLocked(true);
						record.SetXFType(ExtendedFormatRecord.TXFType.XF_CELL);
						record.SetParentIndex((ushort)this.MaxXFCount);
						record.SetVAlignment(VerticalAlignType.Bottom);
						record.SetIgnoreFormat(true);
						record.SetIgnoreAlignment(true);
						record.SetIgnoreBorder(true);
						record.SetIgnorePattern(true);
						record.SetIgnoreProtection(true);
						break;
					}
				case 15:
					{
						record = (ExtendedFormatRecord)RecordFactory.CreateRecord(TBIFFRecord.ExtendedFormat);
						record.SetIsLocked(true);
						record.SetHAlignment(HorizontalAlignType.General);
						record.SetVAlignment(VerticalAlignType.Bottom);
						record.SetFillForeground(0x41);
						record.SetFillBackground(0x40);
						break;
					}
				case 0x10:
					{
						record = (ExtendedFormatRecord)RecordFactory.CreateRecord(TBIFFRecord.ExtendedFormat);
						record.SetIgnoreFont(true);
						record.SetIgnoreAlignment(true);
						record.SetIgnoreBorder(true);
						record.SetIgnorePattern(true);
						record.SetIgnoreProtection(true);
						record.SetFontIndex(0x1);
						record.SetFormatIndex(0x2b);
						record.SetXFType(ExtendedFormatRecord.TXFType.XF_CELL);
						record.SetParentIndex((ushort)this.MaxXFCount);
						break;
					}
				case 0x11:
					{
						record = (ExtendedFormatRecord)RecordFactory.CreateRecord(TBIFFRecord.ExtendedFormat);
						record.SetIgnoreFont(true);
						record.SetIgnoreAlignment(true);
						record.SetIgnoreBorder(true);
						record.SetIgnorePattern(true);
						record.SetIgnoreProtection(true);
						record.SetFontIndex(0x1);
						record.SetFormatIndex(0x29);
						record.SetParentIndex((ushort)this.MaxXFCount);
						record.SetXFType(ExtendedFormatRecord.TXFType.XF_CELL);
						break;
					}
				case 0x12:
					{
						record = (ExtendedFormatRecord)RecordFactory.CreateRecord(TBIFFRecord.ExtendedFormat);
						record.SetIsLocked(true);
						record.SetParentIndex((ushort)this.MaxXFCount);
						record.SetXFType(ExtendedFormatRecord.TXFType.XF_CELL);
						record.SetIgnoreFont(true);
						record.SetIgnoreAlignment(true);
						record.SetIgnoreBorder(true);
						record.SetIgnorePattern(true);
						record.SetIgnoreProtection(true);
						record.SetFontIndex(0x1);
						record.SetFormatIndex(0x2c);
						break;
					}
				case 0x13:
					{
						record = (ExtendedFormatRecord)RecordFactory.CreateRecord(TBIFFRecord.ExtendedFormat);
						record.SetIsLocked(true);
						record.SetParentIndex((ushort)this.MaxXFCount);
						record.SetXFType(ExtendedFormatRecord.TXFType.XF_CELL);
						record.SetIgnoreFont(true);
						record.SetIgnoreAlignment(true);
						record.SetIgnoreBorder(true);
						record.SetIgnorePattern(true);
						record.SetIgnoreProtection(true);
						record.SetFontIndex(0x1);
						record.SetFormatIndex(0x2a);
						break;
					}
				case 0x14:
					{
						record = (ExtendedFormatRecord)RecordFactory.CreateRecord(TBIFFRecord.ExtendedFormat);
						record.SetIsLocked(true);
						record.SetParentIndex((ushort)this.MaxXFCount);
						record.SetXFType(ExtendedFormatRecord.TXFType.XF_CELL);
						record.SetIgnoreFont(true);
						record.SetIgnoreAlignment(true);
						record.SetIgnoreBorder(true);
						record.SetIgnorePattern(true);
						record.SetIgnoreProtection(true);
						record.SetFontIndex(0x1);
						record.SetFormatIndex(0x9);
						break;
					}
			}
			return record;
		}

		private StyleRecord2 FindMatchingStyle(List<StyleRecord2> A_0, StyleRecord2 A_1)
		{
			if (A_0 != null)
			{
				for (int i = 0; i < A_0.Count; i++)
				{
					StyleRecord2 record = A_0[i];
					if (this.StylesEqual(record, A_1))
					{
						return record;
					}
				}
			}
			return A_1;
		}

		private bool StylesEqual(StyleRecord2 A_0, StyleRecord2 A_1)
		{
			if (!A_0.GetIsBuiltIn())
			{
				return false;
			}
			if (!A_1.GetIsBuiltIn())
			{
				return false;
			}
			return (A_0.GetNameLength() == A_1.GetNameLength());
		}

		internal void InitializeFonts()
		{
			this.mFonts.InsertDefaultFonts();
		}




		#endregion


	}
}
