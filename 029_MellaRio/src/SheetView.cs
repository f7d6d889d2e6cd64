using System;
using System.Collections;

internal class SheetView
{
    private string displayText;
    private bool isVisible = true;
    private float zoomLevel;
    private bool isLocked;
    private bool isDirty;
    private CellFormat7 cellRange;
    internal Hashtable attributes;
    private BorderFormat firstBand;
    private BorderFormat secondBand;
    private BorderFormat thirdBand;
    private BorderFormat fourthBand;
    public BorderFormat LeftPane;
    public BorderFormat RightPane;
    private CellItem parentSheet;
    private int index;
    private bool isReadOnly;
    private Alignment2 kind;
    private Alignment2 altKind;
    private EvaluationContext2 sourceRange;
    private CellKind6 blockInfo;
    private string identifier;
    private int firstRow;
    private int lastRow;
    private int rowStep;
    private int colStep;
#if MELLARIO_SHAPE_RECORDS_B
    // Out with CellGeometry (MellaRio.csproj group "Sheet engine B: the drawing-shape records"): no built file calls these.
    private CellGeometry filter;
#endif
    private bool isEnabled;
    private FormatInfo4 metrics;
    private CellReference2 cacheEntry;
    private string tag;
    private ArrayList items;
    private int level;
    internal string placeholder = "";
    internal int direction = 1;

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsVisible()
    {
        return this.isVisible;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsVisible(bool value)
    {
        this.isVisible = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float ZoomLevel()
    {
        return this.zoomLevel;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetZoomLevel(float value)
    {
        this.zoomLevel = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string DisplayText()
    {
        if (!(this.displayText == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13)) || this.isVisible)
            return this.displayText;
        return "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetDisplayText(string value)
    {
        this.displayText = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsLocked()
    {
        return this.isLocked;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIsLocked(bool value)
    {
        this.isLocked = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsDirty()
    {
        return this.isDirty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIsDirty(bool value)
    {
        this.isDirty = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CellFormat7 CellRange()
    {
        return this.cellRange;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetCellRange(CellFormat7 value)
    {
        this.cellRange = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BorderFormat FirstBand()
    {
        return this.firstBand;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFirstBand(BorderFormat value)
    {
        this.firstBand = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BorderFormat SecondBand()
    {
        return this.secondBand;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSecondBand(BorderFormat value)
    {
        this.secondBand = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BorderFormat ThirdBand()
    {
        return this.thirdBand;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetThirdBand(BorderFormat value)
    {
        this.thirdBand = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BorderFormat FourthBand()
    {
        return this.fourthBand;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFourthBand(BorderFormat value)
    {
        this.fourthBand = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CellItem ParentSheet()
    {
        return this.parentSheet;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetParentSheet(CellItem value)
    {
        this.parentSheet = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasAnyBand()
    {
        if (this.firstBand != null && (int)this.firstBand.Style() != 0 || this.secondBand != null && (int)this.secondBand.Style() != 0 || this.fourthBand != null && (int)this.fourthBand.Style() != 0)
            return true;
        return this.thirdBand != null && (int)this.thirdBand.Style() != 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Index()
    {
        return this.index;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIndex(int value)
    {
        this.index = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsReadOnly()
    {
        return this.isReadOnly;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsReadOnly(bool value)
    {
        this.isReadOnly = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Alignment2 Kind()
    {
        return this.kind;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetKind(Alignment2 value)
    {
        this.kind = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Alignment2 AltKind()
    {
        return this.altKind;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetAltKind(Alignment2 value)
    {
        this.altKind = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public EvaluationContext2 SourceRange()
    {
        return this.sourceRange;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSourceRange(EvaluationContext2 value)
    {
        this.sourceRange = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CellKind6 BlockInfo()
    {
        return this.blockInfo;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetBlockInfo(CellKind6 value)
    {
        this.blockInfo = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Identifier()
    {
        return this.identifier;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIdentifier(string value)
    {
        this.identifier = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasName()
    {
        return this.identifier != null && this.identifier != "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int FirstRow()
    {
        return this.firstRow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFirstRow(int value)
    {
        this.firstRow = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int LastRow()
    {
        return this.lastRow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLastRow(int value)
    {
        this.lastRow = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int RowStep()
    {
        return this.rowStep;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetRowStep(int value)
    {
        this.rowStep = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ColStep()
    {
        return this.colStep;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetColStep(int value)
    {
        this.colStep = value;
    }

#if MELLARIO_SHAPE_RECORDS_B
    [System.Runtime.CompilerServices.SpecialName]
    public bool HasFilter()
    {
        return this.filter != null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CellGeometry Filter()
    {
        return this.filter;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFilter(CellGeometry value)
    {
        this.filter = value;
    }
#endif

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEnabled()
    {
        return this.isEnabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsEnabled(bool value)
    {
        this.isEnabled = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FormatInfo4 Metrics()
    {
        return this.metrics;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetMetrics(FormatInfo4 value)
    {
        this.metrics = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CellReference2 CacheEntry()
    {
        return this.cacheEntry;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetCacheEntry(CellReference2 value)
    {
        this.cacheEntry = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Tag()
    {
        return this.tag;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetTag(string value)
    {
        this.tag = value;
    }

    internal SheetView(int firstRow, int lastRow)
    {
        this.firstRow = firstRow;
        this.lastRow = lastRow;
        this.rowStep = 1;
        this.colStep = 1;
        this.index = -1;
    }

    internal SheetView()
    {
        this.rowStep = 1;
        this.colStep = 1;
        this.index = -1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasSourceRange()
    {
        return this.SourceRange() != null && this.SourceRange().llz() != (CellDataType2)7;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ArrayList Items()
    {
        return this.items;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetItems(ArrayList value)
    {
        this.items = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Level()
    {
        return this.level;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLevel(int value)
    {
        this.level = value;
    }

    internal bool IsInRange(int candidate, CellFormat7 fallback)
    {
        CellFormat7 range = this.cellRange == null ? fallback : this.cellRange;
        if (range.apbx())
            return true;
        if (candidate <= this.level)
            return false;
        return true;
    }

    internal bool CanRender()
    {
        if (this.isReadOnly)
            return false;
        if (this.HasSourceRange())
            return false;
        if (!this.IsEnabled())
        {
            if (this.Kind() != (Alignment2)8)
                return true;
        }
        return false;
    }

    internal bool IsSameAs(SheetView other, CellFormat7 format)
    {
        if (other.IsReadOnly())
            return false;
        if (this.HasSourceRange())
            return false;
        return !this.IsDirty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int ComputeExtent()
    {
        int num = this.lastRow;
        if (this.IsEnabled())
            num = this.metrics.ovp;
        return num;
    }

    internal double SumWidths(WorkbookContext context, int start, int end, int count)
    {
        context.ardu().xkp();
        double num = 0.0;
        for (int index = start; index < start + count; ++index)
        {
            NameValidator.adjr(index);
            if (index > end)
                break;
            num += context.ardu().xlt(index);
        }
        return num;
    }

    internal int CountItems(WorkbookContext context, int start, int end, int count)
    {
        context.ardu().xkp();
        int num = 0;
        for (int index = start; index < start + count; ++index)
        {
            NameValidator.adjr(index);
            if (index > end)
                break;
            num += context.ardu().xlq(index);
        }
        return num;
    }

    internal double TotalHeight(Worksheet2 sheet)
    {
        double num = sheet.xlg(this.LastRow()) * 72.0;
        int counted = 1;
        for (int index = this.LastRow() + 1; counted < this.ColStep(); ++index)
        {
            if (index > sheet.xlf((short)0))
                break;
            if (sheet.xlg(index) != 0.0)
            {
                num += sheet.xlg(index) * 72.0;
                ++counted;
            }
        }
        return num;
    }

    internal int CountRows(Worksheet2 sheet)
    {
        int start = this.LastRow();
        if (this.direction < 0)
        {
            start = this.LastRow() - (this.ColStep() - 1);
            if (start < 0)
                start = 0;
        }
        int num = 0;
        if (this.direction > 0)
        {
            int skipped = 0;
            for (int index = start; index < this.LastRow() + this.ColStep() + skipped && index <= 16383; ++index)
            {
                if (sheet.xlk(index) == 0)
                    ++skipped;
                num += sheet.xlk(index);
            }
        }
        else
        {
            for (int index = start; index <= this.LastRow() && index <= 16383; ++index)
                num += sheet.xlk(index);
        }
        return num;
    }
}
