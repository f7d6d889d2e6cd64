using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal partial class WorkbookOptions2
{
	private Workbook2 workbook;

	private FormatContext formatContext;

	internal short DefaultWidth;

	internal bool IsLocked;

	private bool isCompact;

	private ColorPalette2 palette;

	private bool isReadOnly;

	internal bool IsSaved;

	private bool isRecalcPending;

	internal Hashtable ResolveCache;

	internal byte Flags;

	private bool isBusy;

	private ObjectType saveMode;

	private bool isCalculated;

	private int iterations;

	private double tolerance;

	private CalcMode protection;

	private string label;

	private int bufferSize;

	private bool isPrinting;

	private bool isVisible;

	private bool showHeaders;

	private short padding;

	private bool hasGridlines;

	private bool showFormulas;

	private CellKind format;

	private Encoding textEncoding;

	internal bool IsEncodingDefault;

	private string activeSheetName;

	private bool showGrid;

	private bool hasValue;

	private ushort parsedValue;

	private bool isUpdating;

	private Hashtable nameMap;

	private bool isLoading;

	private bool isBatch;

	private bool isInitialized;

	private int maxRow;

	private int maxColumn;

	internal bool IsDisposed;

	private bool autoRecalc;

	private string title;

	private ushort widthTwips;

	private ushort marginTwips;

	private ushort offsetTwips;

	private ushort spacingTwips;

	private ushort heightTwips;

	private bool isTrackingChanges;

	internal bool IsClosing;

	internal bool IsOpen;

	private bool isPrepared;

	private bool isSaveEnabled;

	private CodeNameSet info;

	internal ColorPalette2 Styles()
	{
		return palette;
	}

	internal WorkbookOptions2(Workbook2 P_0, CellKind P_1)
	{
		DefaultWidth = 1200;
		Flags = 2;
		iterations = 100;
		tolerance = 0.001;
		label = "";
		bufferSize = 500;
		isVisible = true;
		showHeaders = true;
		padding = 600;
		hasGridlines = true;
		showFormulas = true;
		textEncoding = Encoding.Default;
		IsEncodingDefault = true;
		showGrid = true;
		isInitialized = true;
		maxRow = 1048575;
		maxColumn = 16383;
		autoRecalc = true;
		title = "";
		widthTwips = 200;
		marginTwips = 9225;
		offsetTwips = 14940;
		spacingTwips = 120;
		heightTwips = 240;
		isTrackingChanges = true;
		isPrepared = true;
		isSaveEnabled = true;
		workbook = P_0;
		palette = new ColorPalette2();
		formatContext = new FormatContext(P_1);
		formatContext.Host(new PaletteColorProvider(palette));
		formatContext.IsEnabled(isReadOnly);
		hasValue = false;
		parsedValue = 0;
		activeSheetName = null;
		new XlsWorkbookLoader(false);
	}

	public bool IsReadOnly()
	{
		return isReadOnly;
	}

	public void IsReadOnly(bool P_0)
	{
		isReadOnly = P_0;
		formatContext.IsEnabled(P_0);
	}

	// called by nothing built; the workbook's protection kind (WorkbookContext rin) is held by no member
#if MELLARIO_BOOKPROTECTIONKIND_UNUSED
	internal BookData BookData()
	{
		return workbook.Sheets().rin();
	}
#endif

	public bool IsRecalcPending()
	{
		return isRecalcPending;
	}

	public void IsRecalcPending(bool P_0)
	{
		isRecalcPending = P_0;
	}

	internal int ResolveSheetIndex(int P_0)
	{
		if (ResolveCache == null)
		{
			ResolveCache = new Hashtable();
		}
		int num = -1;
		if (P_0 == -1)
		{
			P_0 = 15;
		}
		if (ResolveCache[P_0] == null)
		{
			CellFormat7 obj = workbook.Sheets().rhv().yqz(P_0);
			string text = obj.Name();
			if (text == null || text == "")
			{
				switch (obj.OutlineLevel())
				{
				case 1:
				case 3:
				case 5:
				case 6:
					num = 0;
					break;
				case 2:
				case 4:
				case 7:
				case 8:
					num = 2;
					break;
				}
				if (num != -1)
				{
					ResolveCache[P_0] = num;
				}
			}
			else
			{
				string[] array = text.Split(';');
				int num3 = array[0].LastIndexOf('.');
				num = 0;
				if (num3 != -1)
				{
					for (num3++; num3 < array[0].Length; num3++)
					{
						if (array[0][num3] != '0' && array[0][num3] != '#')
						{
							break;
						}
						num++;
					}
				}
				ResolveCache[P_0] = num;
			}
		}
		else
		{
			num = (int)ResolveCache[P_0];
		}
		return num;
	}

	public bool UseCompatibility()
	{
		return (Flags & 2) != 0;
	}

	public void UseCompatibility(bool P_0)
	{
		if (P_0)
		{
			Flags |= 2;
		}
		else
		{
			Flags = (byte)(Flags & -3);
		}
	}

	public bool IsBusy()
	{
		return isBusy;
	}

	public void IsBusy(bool P_0)
	{
		isBusy = P_0;
	}

	public bool AutoFit()
	{
		return (Flags & 2) != 0;
	}

	public void AutoFit(bool P_0)
	{
		UseCompatibility(P_0);
	}

	public ObjectType SaveMode()
	{
		return saveMode;
	}

	public void SaveMode(ObjectType P_0)
	{
		saveMode = P_0;
	}

	public bool IsCalculated()
	{
		return isCalculated;
	}

	public void IsCalculated(bool P_0)
	{
		isCalculated = P_0;
	}

	public int Iterations()
	{
		return iterations;
	}

	public void Iterations(int P_0)
	{
		iterations = P_0;
	}

	public double Tolerance()
	{
		return tolerance;
	}

	public void Tolerance(double P_0)
	{
		tolerance = P_0;
	}

	internal CalcMode Protection()
	{
		return protection;
	}

	internal void Protection(CalcMode P_0)
	{
		protection = P_0;
	}

	public string Label()
	{
		return label;
	}

	public void Label(string P_0)
	{
		label = P_0;
	}

	public int BufferSize()
	{
		return bufferSize;
	}

	public void BufferSize(int P_0)
	{
		bufferSize = P_0;
	}

	internal bool IsPrinting()
	{
		return isPrinting;
	}

	internal void IsPrinting(bool P_0)
	{
		isPrinting = P_0;
	}

	public bool IsVisible()
	{
		return isVisible;
	}

	public void IsVisible(bool P_0)
	{
		isVisible = P_0;
	}

	internal int Padding()
	{
		return padding;
	}

	internal void Padding(int P_0)
	{
		padding = (short)P_0;
	}

	public bool ShowHeaders()
	{
		return showHeaders;
	}

	public void ShowHeaders(bool P_0)
	{
		showHeaders = P_0;
	}

	public int Zoom()
	{
		return workbook.Sheets().rhw();
	}

	public void Zoom(int P_0)
	{
		workbook.Sheets().rgr(P_0);
	}

	public bool HasGridlines()
	{
		return hasGridlines;
	}

	public void HasGridlines(bool P_0)
	{
		hasGridlines = P_0;
	}

	public bool ShowFormulas()
	{
		return showFormulas;
	}

	public void ShowFormulas(bool P_0)
	{
		showFormulas = P_0;
	}

	public bool IsCompact()
	{
		return isCompact;
	}

	public void IsCompact(bool P_0)
	{
		isCompact = P_0;
	}

	public CellKind Format()
	{
		return format;
	}

	public void Format(CellKind P_0)
	{
		format = P_0;
	}

	public CellKind FormatRules()
	{
		return format;
	}

	public void FormatRules(CellKind P_0)
	{
		format = P_0;
	}

	internal FormatContext Settings()
	{
		return formatContext;
	}

	public CellKind ActiveFormat()
	{
		return formatContext.LocaleId();
	}

	public void ActiveFormat(CellKind P_0)
	{
		formatContext.LocaleId(P_0);
	}

	public CultureInfo Culture()
	{
		return formatContext.Culture();
	}

	public void Culture(CultureInfo P_0)
	{
		formatContext.Culture(P_0);
	}

	public Encoding TextEncoding()
	{
		return textEncoding;
	}

	public void TextEncoding(Encoding P_0)
	{
		textEncoding = P_0;
		IsEncodingDefault = false;
	}

	public string ActiveSheetName()
	{
		return activeSheetName;
	}

	public void ActiveSheetName(string P_0)
	{
		activeSheetName = P_0;
		if (workbook.Sheets() != null)
		{
			workbook.Sheets().rfo((RecordCipher)null);
		}
	}

	public bool ShowGrid()
	{
		return showGrid;
	}

	public void ShowGrid(bool P_0)
	{
		showGrid = P_0;
	}

	public bool IsUpdating()
	{
		return isUpdating;
	}

	public void IsUpdating(bool P_0)
	{
		isUpdating = P_0;
		if (P_0)
		{
			HasValue(true);
		}
	}

	public bool HasValue()
	{
		return hasValue;
	}

	public void HasValue(bool P_0)
	{
		hasValue = P_0;
	}

	public void ParseValue(string P_0)
	{
		if (P_0 == "" || P_0 == null)
		{
			parsedValue = 0;
			hasValue = false;
		}
		else
		{
			parsedValue = (ushort)PasswordHasher.ComputePasswordHash(P_0);
			hasValue = true;
		}
	}

	internal ushort ParsedValue()
	{
		return parsedValue;
	}

	internal void ParsedValue(ushort P_0)
	{
		parsedValue = P_0;
		HasValue(true);
	}

	public bool CanSave()
	{
		return workbook.Sheets().rip();
	}

	internal Hashtable NameMap()
	{
		if (nameMap == null)
		{
			nameMap = new Hashtable();
			nameMap.Add("HLinkClick", "HLinkClick");
			nameMap.Add("HLinkMouseOver", "HLinkMouseOver");
		}
		return nameMap;
	}

	internal void NameMap(Hashtable P_0)
	{
		nameMap = P_0;
	}

	internal bool IsLoading()
	{
		return isLoading;
	}

	internal void IsLoading(bool P_0)
	{
		isLoading = P_0;
	}

	internal bool IsBatch()
	{
		return isBatch;
	}

	internal void IsBatch(bool P_0)
	{
		isBatch = P_0;
	}

	internal bool IsInitialized()
	{
		return isInitialized;
	}

	internal void IsInitialized(bool P_0)
	{
		isInitialized = P_0;
	}

	internal void CopyFrom(WorkbookOptions2 P_0)
	{
		isInitialized = P_0.isInitialized;
		padding = P_0.padding;
		heightTwips = P_0.heightTwips;
		spacingTwips = P_0.spacingTwips;
		offsetTwips = P_0.offsetTwips;
		marginTwips = P_0.marginTwips;
		isBatch = P_0.isBatch;
		isLoading = P_0.isLoading;
		hasGridlines = P_0.hasGridlines;
		showFormulas = P_0.showFormulas;
		isCompact = P_0.isCompact;
		palette.CopyFrom(P_0.palette);
		DefaultWidth = P_0.DefaultWidth;
		autoRecalc = P_0.autoRecalc;
		showGrid = P_0.showGrid;
		hasValue = P_0.hasValue;
		parsedValue = P_0.parsedValue;
		IsUpdating(P_0.IsUpdating());
		activeSheetName = P_0.activeSheetName;
		isReadOnly = P_0.isReadOnly;
		isRecalcPending = P_0.isRecalcPending;
		saveMode = P_0.saveMode;
		Flags = P_0.Flags;
		isCalculated = P_0.isCalculated;
		tolerance = P_0.tolerance;
		iterations = P_0.iterations;
		protection = P_0.protection;
		formatContext.CopyFrom(P_0.formatContext);
		format = P_0.format;
		textEncoding = P_0.textEncoding;
		IsEncodingDefault = P_0.IsEncodingDefault;
		maxRow = P_0.maxRow;
		maxColumn = P_0.maxColumn;
	}

	internal int MaxRow()
	{
		return maxRow;
	}

	internal int MaxColumn()
	{
		return maxColumn;
	}

	internal void MaxColumn(int P_0)
	{
		maxColumn = P_0;
	}

	public bool AutoRecalc()
	{
		return autoRecalc;
	}

	public void AutoRecalc(bool P_0)
	{
		autoRecalc = P_0;
	}

	internal string Title()
	{
		return title;
	}

	internal void Title(string P_0)
	{
		title = P_0;
	}

	internal ushort WidthTwips()
	{
		return widthTwips;
	}

	internal double WidthPoints()
	{
		return widthTwips / 20f;
	}

	internal void WidthPoints(double P_0)
	{
		widthTwips = (ushort)(P_0 * 20.0 + 0.5);
	}

	internal int HeightTwips()
	{
		return heightTwips;
	}

	internal void HeightTwips(int P_0)
	{
		heightTwips = (ushort)P_0;
	}

	internal double HeightPoints()
	{
		return HeightTwips() / 20.0;
	}

	internal void HeightPoints(double P_0)
	{
		HeightTwips((int)(P_0 * 20.0 + 0.5));
	}

	internal double HeightInches()
	{
		return HeightTwips() / 1440f;
	}

	internal void HeightInches(double P_0)
	{
		HeightTwips((int)(P_0 * 20.0 * 72.0 + 0.5));
	}

	internal double HeightCentimeters()
	{
		return HeightInches() * 2.54;
	}

	internal void HeightCentimeters(double P_0)
	{
		HeightInches(P_0 / 2.54);
	}

	internal int SpacingTwips()
	{
		return spacingTwips;
	}

	internal void SpacingTwips(int P_0)
	{
		spacingTwips = (ushort)P_0;
	}

	internal double SpacingPoints()
	{
		return SpacingTwips() / 20.0;
	}

	internal void SpacingPoints(double P_0)
	{
		SpacingTwips((int)(P_0 * 20.0 + 0.5));
	}

	internal double SpacingInches()
	{
		return SpacingTwips() / 1440f;
	}

	internal void SpacingInches(double P_0)
	{
		SpacingTwips((int)(P_0 * 20.0 * 72.0 + 0.5));
	}

	internal double SpacingCentimeters()
	{
		return SpacingInches() * 2.54;
	}

	internal void SpacingCentimeters(double P_0)
	{
		SpacingInches(P_0 / 2.54);
	}

	internal int OffsetTwips()
	{
		return offsetTwips;
	}

	internal void OffsetTwips(int P_0)
	{
		offsetTwips = (ushort)P_0;
	}

	internal double OffsetPoints()
	{
		return OffsetTwips() / 20.0;
	}

	internal void OffsetPoints(double P_0)
	{
		OffsetTwips((int)(P_0 * 20.0 + 0.5));
	}

	internal double OffsetInches()
	{
		return OffsetTwips() / 1440f;
	}

	internal void OffsetInches(double P_0)
	{
		OffsetTwips((int)(P_0 * 20.0 * 72.0 + 0.5));
	}

	internal double OffsetCentimeters()
	{
		return OffsetInches() * 2.54;
	}

	internal void OffsetCentimeters(double P_0)
	{
		OffsetInches(P_0 / 2.54);
	}

	internal int MarginTwips()
	{
		return marginTwips;
	}

	internal void MarginTwips(int P_0)
	{
		marginTwips = (ushort)P_0;
	}

	internal double MarginPoints()
	{
		return MarginTwips() / 20.0;
	}

	internal void MarginPoints(double P_0)
	{
		MarginTwips((int)(P_0 * 20.0 + 0.5));
	}

	internal double MarginInches()
	{
		return MarginTwips() / 1440f;
	}

	internal void MarginInches(double P_0)
	{
		MarginTwips((int)(P_0 * 20.0 * 72.0 + 0.5));
	}

	internal double MarginCentimeters()
	{
		return MarginInches() * 2.54;
	}

	internal void MarginCentimeters(double P_0)
	{
		MarginInches(P_0 / 2.54);
	}

	public bool IsTrackingChanges()
	{
		return isTrackingChanges;
	}

	public void IsTrackingChanges(bool P_0)
	{
		isTrackingChanges = P_0;
	}

	internal void Reset(Session P_0, ChangeState P_1, bool P_2)
	{
		if (P_2)
		{
			switch (P_1)
			{
			case ChangeState.xgx:
				maxColumn = 255;
				maxRow = 65535;
				break;
			case ChangeState.xp:
				maxColumn = 16383;
				maxRow = 1048575;
				break;
			}
			return;
		}
		showHeaders = true;
		padding = 600;
		isBatch = false;
		isLoading = false;
		hasGridlines = true;
		showFormulas = true;
		isCompact = false;
		marginTwips = 9225;
		offsetTwips = 14940;
		spacingTwips = 120;
		heightTwips = 240;
		palette = new ColorPalette2();
		IsDisposed = false;
		hasValue = false;
		parsedValue = 0;
		IsUpdating(false);
		isReadOnly = false;
		isRecalcPending = false;
		saveMode = ObjectType.xcp;
		Flags = 2;
		isCalculated = false;
		tolerance = 0.001;
		iterations = 100;
		protection = global::CalcMode.Automatic;
		switch (P_0)
		{
		case Session.xv:
		case Session.xw:
		case Session.xx:
		case Session.xy:
			Settings().Culture(null);
			FormatRules(default(CellKind));
			break;
		}
	}

	public bool IsPrepared()
	{
		return isPrepared;
	}

	public void IsPrepared(bool P_0)
	{
		isPrepared = P_0;
	}

	public bool IsSaveEnabled()
	{
		return isSaveEnabled;
	}

	public void IsSaveEnabled(bool P_0)
	{
		isSaveEnabled = P_0;
	}

	internal CodeNameSet Info()
	{
		if (info == null)
		{
			info = new CodeNameSet(true);
		}
		return info;
	}

	internal void Info(CodeNameSet P_0)
	{
		info = P_0;
	}

	internal CodeNameSet PeekInfo()
	{
		return info;
	}

	public string DocumentName()
	{
		return Info().ValueText;
	}

	public void DocumentName(string P_0)
	{
		Info().ValueText = P_0;
	}
}
