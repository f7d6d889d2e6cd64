/*
 * Holds one sheet's view, print, calculation and formatting options, mostly as plain fields behind
 * get/set method pairs. A few accessors pass through to the evaluation context or to the owned
 * locale formatter instead of keeping their own state. Margins and default width are stored as
 * integer twentieths of a point, and the points, inches and centimetre methods convert on every
 * call. ResolveStyleIndex works out how many decimal places a cell style shows and caches the
 * answer. Reset and CopyFrom restore defaults or copy another instance's settings into this one.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal class WorksheetOptions
{
	private EvaluationContext evaluationContext;

	private LocaleFormatter localeFormatter;

	internal short DefaultColumnWidth = 1200;

	internal bool UseDefaults;

	private bool isLocked;

	private Palette styles;

	private bool isDirty;

	internal bool IsReadOnly;

	private bool isCalculated;

	/// <summary>
	/// Cache from style index to its decimal count, filled by ResolveStyleIndex and created on
	/// first use there; null until then.
	/// </summary>
	internal Hashtable StyleIndexes;

	/// <summary>
	/// Only the bit with value 2 is read here, by both IsFlagSet and IsExtendedFlagSet; the initial
	/// value 2 means that bit starts out set.
	/// </summary>
	internal byte Flags = 2;

	private bool hasBackground;

	private LayoutKind layoutMode;

	private bool isCompact;

	private int zoomPercent = 100;

	private double tolerance = 0.001;

	private FillPattern3 viewMode;

	private string fontName = "#,##0.00";

	private int maxRecentItems = 500;

	private bool hasChanges;

	private bool isAutoFit = true;

	private bool showHeaders = true;

	private short defaultRowHeight = 600;

	private bool showFormulas = true;

	private bool showGrid = true;

	private CultureCode locale;

	/// <summary>
	/// Stays paired with UsesDefaultEncoding: SetTextEncoding clears that flag even when it is
	/// handed the same encoding.
	/// </summary>
	private Encoding textEncoding = Encoding.Default;

	internal bool UsesDefaultEncoding = true;

	private string sheetName;

	private bool printGridlines = true;

	private bool hasNumberFormat;

	private ushort numberFormatId;

	private bool isFrozen;

	private Hashtable cellNames;

	private bool isInitialized;

	private bool isRightToLeft;

	private bool isLoaded = true;

	/// <summary>
	/// These initial limits equal the Excel2007 values that Reset applies when limitsOnly is true.
	/// </summary>
	private int maxRowCount = 1048575;

	private int maxColumnCount = 16383;

	internal bool IsModified;

	private bool isAutoCalc = true;

	private string headerText = "";

	private ushort defaultWidth = 200;

	/// <summary>
	/// Margins are kept as twentieths of a point: the Points methods divide by 20 and the Inches
	/// methods by 1440 (20 × 72).
	/// </summary>
	private ushort leftMargin = 9225;

	private ushort rightMargin = 14940;

	private ushort topMargin = 120;

	private ushort bottomMargin = 240;

	private bool isWrapped = true;

	internal bool ShowColumnHeaders;

	internal bool ShowRowHeaders;

	private bool printFormulas = true;

	private bool printHeaders = true;

	/// <summary>
	/// Stays null until GetPageMetadata or SetPageMetadata assigns it.
	/// </summary>
	private PageMetadata pageMetadata;

	internal Palette Styles()
	{
		return styles;
	}

	/// <summary>
	/// The formatter gets an observer over this instance's palette, and its custom flag starts in
	/// step with isDirty, which is still false here.
	/// </summary>
	internal WorksheetOptions(EvaluationContext context, CultureCode cultureCode)
	{
		evaluationContext = context;
		styles = new Palette();
		localeFormatter = new LocaleFormatter(cultureCode);
		localeFormatter.SetContext(new StyleObserver(styles));
		localeFormatter.SetIsCustom(isDirty);
		hasNumberFormat = false;
		numberFormatId = 0;
		sheetName = null;
		new SpreadsheetStyleLoader(false);
	}

	public bool IsDirty()
	{
		return isDirty;
	}

	/// <summary>
	/// Also updates the locale formatter, so isDirty and the formatter's custom flag stay equal
	/// when changes go through this method.
	/// </summary>
	public void SetDirty(bool value)
	{
		isDirty = value;
		localeFormatter.SetIsCustom(value);
	}

	internal DocumentInfo GetDocumentInfo()
	{
		return evaluationContext.ahgx().fgy();
	}

	public bool IsCalculated()
	{
		return isCalculated;
	}

	public void SetIsCalculated(bool value)
	{
		isCalculated = value;
	}

	/// <summary>
	/// Returns the decimal places for a style: explicit format text is parsed, otherwise a built-in
	/// format number is mapped, and -1 means unknown. For example, "#,##0.00;[Red]-#,##0.00" keeps
	/// only the first section "#,##0.00", finds its last '.', and counts the two '0' characters
	/// after it, giving 2. "0" has no '.' and gives 0.
	/// </summary>
	internal int ResolveStyleIndex(int styleIndex)
	{
		if (StyleIndexes == null)
		{
			StyleIndexes = new Hashtable();
		}
		int decimals = -1;
		// An index of -1 is treated as style 15.
		if (styleIndex == -1)
		{
			styleIndex = 15;
		}
		// A cached hit returns at once, so later changes to the style's format are not seen for
		// this index.
		if (StyleIndexes[styleIndex] != null)
		{
			return (int)StyleIndexes[styleIndex];
		}
		CellFormat7 format = evaluationContext.ahgx().fgg().atsg(styleIndex);
		string numberFormat = format.apbu();
		if (numberFormat != null && numberFormat != "")
		{
			string[] sections = numberFormat.Split(';');
			int position = sections[0].LastIndexOf('.');
			decimals = 0;
			if (position != -1)
			{
				position++;
				// Counting stops at the first character that is neither '0' nor '#', so "0.00%"
				// gives 2.
				while (position < sections[0].Length && (sections[0][position] == '0' || sections[0][position] == '#'))
				{
					decimals++;
					position++;
				}
			}
			StyleIndexes[styleIndex] = decimals;
			return decimals;
		}
		// Used only when the style has no format text. Numbers 1, 3, 5 and 6 give 0 decimals, and
		// 2, 4, 7 and 8 give 2.
		switch (format.apbs())
		{
		case 1:
		case 3:
		case 5:
		case 6:
			decimals = 0;
			break;
		case 2:
		case 4:
		case 7:
		case 8:
			decimals = 2;
			break;
		}
		// A -1 result is not cached, so unmapped formats are looked up again on each call.
		if (decimals != -1)
		{
			StyleIndexes[styleIndex] = decimals;
		}
		return decimals;
	}

	public bool IsFlagSet()
	{
		return (Flags & 2) != 0;
	}

	public void SetFlagSet(bool value)
	{
		if (value)
		{
			Flags |= 2;
		}
		else
		{
			// The mask 0xFD clears only the bit with value 2 and keeps the other bits.
			Flags = (byte)(Flags & 0xFDu);
		}
	}

	public bool HasBackground()
	{
		return hasBackground;
	}

	public void SetHasBackground(bool value)
	{
		hasBackground = value;
	}

	/// <summary>
	/// Reads the same bit as IsFlagSet, and SetExtendedFlag writes it through SetFlagSet, so the
	/// two pairs always agree.
	/// </summary>
	public bool IsExtendedFlagSet()
	{
		return (Flags & 2) != 0;
	}

	public void SetExtendedFlag(bool value)
	{
		SetFlagSet(value);
	}

	public LayoutKind LayoutMode()
	{
		return layoutMode;
	}

	public void SetLayoutMode(LayoutKind value)
	{
		layoutMode = value;
	}

	public bool IsCompact()
	{
		return isCompact;
	}

	public void SetCompact(bool value)
	{
		isCompact = value;
	}

	public int ZoomPercent()
	{
		return zoomPercent;
	}

	public void SetZoomPercent(int value)
	{
		zoomPercent = value;
	}

	public double Tolerance()
	{
		return tolerance;
	}

	public void SetTolerance(double value)
	{
		tolerance = value;
	}

	internal FillPattern3 ViewMode()
	{
		return viewMode;
	}

	internal void SetViewMode(FillPattern3 value)
	{
		viewMode = value;
	}

	public string FontName()
	{
		return fontName;
	}

	public void SetFontName(string value)
	{
		fontName = value;
	}

	public int MaxRecentItems()
	{
		return maxRecentItems;
	}

	public void SetMaxRecentItems(int value)
	{
		maxRecentItems = value;
	}

	internal bool HasChanges()
	{
		return hasChanges;
	}

	internal void SetHasChanges(bool value)
	{
		hasChanges = value;
	}

	public bool IsAutoFit()
	{
		return isAutoFit;
	}

	public void SetAutoFit(bool value)
	{
		isAutoFit = value;
	}

	internal int DefaultRowHeight()
	{
		return defaultRowHeight;
	}

	internal void SetDefaultRowHeight(int value)
	{
		// The int is narrowed to short, so values outside the short range wrap unless the code
		// runs in a checked context.
		defaultRowHeight = (short)value;
	}

	public bool ShowHeaders()
	{
		return showHeaders;
	}

	public void SetShowHeaders(bool value)
	{
		showHeaders = value;
	}

	/// <summary>
	/// The page count is not stored here; both methods go through the evaluation context on each
	/// call.
	/// </summary>
	public int DocumentPageCount()
	{
		return evaluationContext.ahgx().fgh();
	}

	public void SetDocumentPageCount(int value)
	{
		evaluationContext.ahgx().ffa(value);
	}

	public bool ShowFormulas()
	{
		return showFormulas;
	}

	public void SetShowFormulas(bool value)
	{
		showFormulas = value;
	}

	public bool ShowGrid()
	{
		return showGrid;
	}

	public void SetShowGrid(bool value)
	{
		showGrid = value;
	}

	public bool IsLocked()
	{
		return isLocked;
	}

	public void SetLocked(bool value)
	{
		isLocked = value;
	}

	public CultureCode Locale()
	{
		return locale;
	}

	public void SetLocale(CultureCode value)
	{
		locale = value;
	}

	/// <summary>
	/// Shares the locale field with Locale/SetLocale, so setting either one changes both.
	/// </summary>
	public CultureCode DefaultLocale()
	{
		return locale;
	}

	public void SetDefaultLocale(CultureCode value)
	{
		locale = value;
	}

	internal LocaleFormatter Settings()
	{
		return localeFormatter;
	}

	/// <summary>
	/// These Settings* methods read and write the locale formatter's own culture, not the locale
	/// field above.
	/// </summary>
	public CultureCode SettingsLocale()
	{
		return localeFormatter.GetCultureCode();
	}

	public void SetSettingsLocale(CultureCode value)
	{
		localeFormatter.SetCultureCode(value);
	}

	public CultureInfo SettingsCulture()
	{
		return localeFormatter.GetCulture();
	}

	public void SetSettingsCulture(CultureInfo value)
	{
		localeFormatter.SetCulture(value);
	}

	public Encoding TextEncoding()
	{
		return textEncoding;
	}

	public void SetTextEncoding(Encoding value)
	{
		textEncoding = value;
		UsesDefaultEncoding = false;
	}

	public string SheetName()
	{
		return sheetName;
	}

	/// <summary>
	/// After storing the name, the context object's fea is called with null, but only when ahgx()
	/// returns non-null.
	/// </summary>
	public void SetSheetName(string value)
	{
		sheetName = value;
		if (evaluationContext.ahgx() != null)
		{
			evaluationContext.ahgx().fea(null);
		}
	}

	public bool PrintGridlines()
	{
		return printGridlines;
	}

	public void SetPrintGridlines(bool value)
	{
		printGridlines = value;
	}

	public bool IsFrozen()
	{
		return isFrozen;
	}

	/// <summary>
	/// Freezing also turns hasNumberFormat on, while unfreezing leaves it unchanged.
	/// </summary>
	public void SetFrozen(bool value)
	{
		isFrozen = value;
		if (value)
		{
			SetHasNumberFormat(true);
		}
	}

	public bool HasNumberFormat()
	{
		return hasNumberFormat;
	}

	public void SetHasNumberFormat(bool value)
	{
		hasNumberFormat = value;
	}

	/// <summary>
	/// A null or empty format resets the id to 0 and clears the flag. Any other text is mapped
	/// through CodeTable.ljb and narrowed to ushort.
	/// </summary>
	public void SetNumberFormat(string format)
	{
		if (string.IsNullOrEmpty(format))
		{
			numberFormatId = 0;
			hasNumberFormat = false;
			return;
		}
		numberFormatId = (ushort)CodeTable.ljb(format);
		hasNumberFormat = true;
	}

	internal ushort NumberFormatId()
	{
		return numberFormatId;
	}

	/// <summary>
	/// Setting an id always marks a number format as present, even when the id is 0.
	/// </summary>
	internal void SetNumberFormatId(ushort value)
	{
		numberFormatId = value;
		SetHasNumberFormat(true);
	}

	public bool IsWorkbookReady()
	{
		return evaluationContext.ahgx().fha();
	}

	/// <summary>
	/// Created on first access with two fixed entries; SetCellNames replaces the whole table.
	/// </summary>
	internal Hashtable CellNames()
	{
		if (cellNames == null)
		{
			cellNames = new Hashtable();
			cellNames.Add("Name1", "Value1");
			cellNames.Add("Name2", "Value2");
		}
		return cellNames;
	}

	internal void SetCellNames(Hashtable value)
	{
		cellNames = value;
	}

	internal bool IsInitialized()
	{
		return isInitialized;
	}

	internal void SetInitialized(bool value)
	{
		isInitialized = value;
	}

	internal bool IsRightToLeft()
	{
		return isRightToLeft;
	}

	internal void SetRightToLeft(bool value)
	{
		isRightToLeft = value;
	}

	internal bool IsLoaded()
	{
		return isLoaded;
	}

	internal void SetLoaded(bool value)
	{
		isLoaded = value;
	}

	/// <summary>
	/// Copies settings field by field into this instance. The palette goes through qip and the
	/// formatter through its own CopyFrom rather than by sharing references. Fields not listed,
	/// such as showHeaders, isAutoFit, fontName, headerText, defaultWidth, cellNames and
	/// pageMetadata, keep this instance's values.
	/// </summary>
	internal void CopyFrom(WorksheetOptions source)
	{
		isLoaded = source.isLoaded;
		defaultRowHeight = source.defaultRowHeight;
		bottomMargin = source.bottomMargin;
		topMargin = source.topMargin;
		rightMargin = source.rightMargin;
		leftMargin = source.leftMargin;
		isRightToLeft = source.isRightToLeft;
		isInitialized = source.isInitialized;
		showFormulas = source.showFormulas;
		showGrid = source.showGrid;
		isLocked = source.isLocked;
		styles.qip(source.styles);
		DefaultColumnWidth = source.DefaultColumnWidth;
		isAutoCalc = source.isAutoCalc;
		printGridlines = source.printGridlines;
		hasNumberFormat = source.hasNumberFormat;
		numberFormatId = source.numberFormatId;
		// Runs after hasNumberFormat is copied, so a frozen source leaves hasNumberFormat true
		// here even if the source's flag was false.
		SetFrozen(source.IsFrozen());
		sheetName = source.sheetName;
		isDirty = source.isDirty;
		isCalculated = source.isCalculated;
		layoutMode = source.layoutMode;
		Flags = source.Flags;
		isCompact = source.isCompact;
		tolerance = source.tolerance;
		zoomPercent = source.zoomPercent;
		viewMode = source.viewMode;
		localeFormatter.CopyFrom(source.localeFormatter);
		locale = source.locale;
		textEncoding = source.textEncoding;
		UsesDefaultEncoding = source.UsesDefaultEncoding;
		maxRowCount = source.maxRowCount;
		maxColumnCount = source.maxColumnCount;
	}

	internal int MaxRowCount()
	{
		return maxRowCount;
	}

	internal int MaxColumnCount()
	{
		return maxColumnCount;
	}

	internal void SetMaxColumnCount(int value)
	{
		maxColumnCount = value;
	}

	public bool IsAutoCalc()
	{
		return isAutoCalc;
	}

	public void SetAutoCalc(bool value)
	{
		isAutoCalc = value;
	}

	internal string HeaderText()
	{
		return headerText;
	}

	internal void SetHeaderText(string value)
	{
		headerText = value;
	}

	internal ushort DefaultWidth()
	{
		return defaultWidth;
	}

	internal double DefaultWidthPoints()
	{
		// Converts twentieths to points. The default 200 gives 10.
		return defaultWidth / 20f;
	}

	internal void SetDefaultWidthPoints(double value)
	{
		// Adding 0.5 before truncating rounds non-negative inputs to the nearest twentieth, so
		// 10.03 points becomes 201. Results beyond the ushort range wrap.
		defaultWidth = (ushort)(value * 20.0 + 0.5);
	}

	internal int BottomMargin()
	{
		return bottomMargin;
	}

	internal void SetBottomMargin(int value)
	{
		bottomMargin = (ushort)value;
	}

	internal double BottomMarginPoints()
	{
		return (double)BottomMargin() / 20.0;
	}

	internal void SetBottomMarginPoints(double value)
	{
		// For example, 12 points gives 12 × 20 + 0.5 = 240.5, stored as 240.
		SetBottomMargin((int)(value * 20.0 + 0.5));
	}

	internal double BottomMarginInches()
	{
		// Divides by a float, so the result has float precision before it is widened to double.
		return BottomMargin() / 1440f;
	}

	internal void SetBottomMarginInches(double value)
	{
		// For example, 0.5 inch gives 0.5 × 1440 + 0.5 = 720.5, stored as 720.
		SetBottomMargin((int)(value * 20.0 * 72.0 + 0.5));
	}

	internal double BottomMarginCentimeters()
	{
		return BottomMarginInches() * 2.54;
	}

	internal void SetBottomMarginCentimeters(double value)
	{
		// Goes through inches, so 2.54 cm becomes 1 inch and is stored as 1440.
		SetBottomMarginInches(value / 2.54);
	}

	internal int TopMargin()
	{
		return topMargin;
	}

	internal void SetTopMargin(int value)
	{
		topMargin = (ushort)value;
	}

	internal double TopMarginPoints()
	{
		return (double)TopMargin() / 20.0;
	}

	internal void SetTopMarginPoints(double value)
	{
		SetTopMargin((int)(value * 20.0 + 0.5));
	}

	internal double TopMarginInches()
	{
		return TopMargin() / 1440f;
	}

	internal void SetTopMarginInches(double value)
	{
		SetTopMargin((int)(value * 20.0 * 72.0 + 0.5));
	}

	internal double TopMarginCentimeters()
	{
		return TopMarginInches() * 2.54;
	}

	internal void SetTopMarginCentimeters(double value)
	{
		SetTopMarginInches(value / 2.54);
	}

	internal int RightMargin()
	{
		return rightMargin;
	}

	internal void SetRightMargin(int value)
	{
		rightMargin = (ushort)value;
	}

	internal double RightMarginPoints()
	{
		return (double)RightMargin() / 20.0;
	}

	internal void SetRightMarginPoints(double value)
	{
		SetRightMargin((int)(value * 20.0 + 0.5));
	}

	internal double RightMarginInches()
	{
		return RightMargin() / 1440f;
	}

	internal void SetRightMarginInches(double value)
	{
		SetRightMargin((int)(value * 20.0 * 72.0 + 0.5));
	}

	internal double RightMarginCentimeters()
	{
		return RightMarginInches() * 2.54;
	}

	internal void SetRightMarginCentimeters(double value)
	{
		SetRightMarginInches(value / 2.54);
	}

	internal int LeftMargin()
	{
		return leftMargin;
	}

	internal void SetLeftMargin(int value)
	{
		leftMargin = (ushort)value;
	}

	internal double LeftMarginPoints()
	{
		return (double)LeftMargin() / 20.0;
	}

	internal void SetLeftMarginPoints(double value)
	{
		SetLeftMargin((int)(value * 20.0 + 0.5));
	}

	internal double LeftMarginInches()
	{
		return LeftMargin() / 1440f;
	}

	internal void SetLeftMarginInches(double value)
	{
		SetLeftMargin((int)(value * 20.0 * 72.0 + 0.5));
	}

	internal double LeftMarginCentimeters()
	{
		return LeftMarginInches() * 2.54;
	}

	internal void SetLeftMarginCentimeters(double value)
	{
		SetLeftMarginInches(value / 2.54);
	}

	public bool IsWrapped()
	{
		return isWrapped;
	}

	public void SetWrapped(bool value)
	{
		isWrapped = value;
	}

	/// <summary>
	/// With limitsOnly set, only the row and column limits change for the two listed reference
	/// kinds, and any other kind leaves them as they were. Without it, the view, margin, style and
	/// calculation settings go back to their initial values but the limits are not touched.
	/// </summary>
	internal void Reset(SheetContext context, ReferenceKind referenceKind, bool limitsOnly)
	{
		if (limitsOnly)
		{
			switch (referenceKind)
			{
			case ReferenceKind.Excel97To2003:
				maxColumnCount = 255;
				maxRowCount = 65535;
				break;
			case ReferenceKind.Excel2007:
				maxColumnCount = 16383;
				maxRowCount = 1048575;
				break;
			}
			return;
		}
		showHeaders = true;
		defaultRowHeight = 600;
		isRightToLeft = false;
		isInitialized = false;
		showFormulas = true;
		showGrid = true;
		isLocked = false;
		leftMargin = 9225;
		rightMargin = 14940;
		topMargin = 120;
		bottomMargin = 240;
		// Puts a new palette in place of the old one instead of clearing it.
		styles = new Palette();
		IsModified = false;
		hasNumberFormat = false;
		numberFormatId = 0;
		// Unfreezing does not clear hasNumberFormat, which is why the line above clears it first.
		SetFrozen(false);
		isDirty = false;
		isCalculated = false;
		layoutMode = LayoutKind.man;
		Flags = 2;
		isCompact = false;
		tolerance = 0.001;
		zoomPercent = 100;
		viewMode = FillPattern3.ok;
		// Only these four contexts also clear the formatter's culture and set the locale to cqp;
		// other contexts keep both.
		switch (context)
		{
		case SheetContext.ill:
		case SheetContext.jm:
		case SheetContext.eje:
		case SheetContext.lzj:
			Settings().SetCulture(null);
			SetDefaultLocale(CultureCode.cqp);
			break;
		}
	}

	public bool IsPrintFormulas()
	{
		return printFormulas;
	}

	public void SetPrintFormulas(bool value)
	{
		printFormulas = value;
	}

	public bool IsPrintHeaders()
	{
		return printHeaders;
	}

	public void SetPrintHeaders(bool value)
	{
		printHeaders = value;
	}

	/// <summary>
	/// Creates the metadata the first time it is needed. PeekPageMetadata returns the field without
	/// creating it, so it can return null.
	/// </summary>
	internal PageMetadata GetPageMetadata()
	{
		if (pageMetadata == null)
		{
			pageMetadata = new PageMetadata(true);
		}
		return pageMetadata;
	}

	internal void SetPageMetadata(PageMetadata value)
	{
		pageMetadata = value;
	}

	internal PageMetadata PeekPageMetadata()
	{
		return pageMetadata;
	}

	/// <summary>
	/// Both page-setup name accessors go through GetPageMetadata, so even a read creates the
	/// metadata object.
	/// </summary>
	public string PageSetupName()
	{
		return GetPageMetadata().iya;
	}

	public void SetPageSetupName(string value)
	{
		GetPageMetadata().iya = value;
	}
}
