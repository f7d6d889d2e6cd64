using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Spire.License;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetContext
{
    internal ReferenceRecord Reference;
    internal ArrayList PendingItems;
    private Hashtable protectedRanges = null;
    private StyledCell styledCell = null;
    private ArrayList adjustCells;
    private bool hasChart = false;
    private bool storeCurrentRowsCols = false;
    private InternalLicense license = null;
    private byte flags = 2;
    private int zoom = -1;
    private string referenceText;
    private AlignKind alignKind;
    private WorkbookContext workbook;
    private Worksheet2 worksheet;
    private ShapeCollection shapes;
    private BlockMode blockMode;

    internal GroupItemCollection Groups;
    private FunctionId kind = FunctionId.Id14;
    private RecordList5 records;
    private TextBlock2 textBlock;
    private CellMargins margins;
    private BoundedValue boundedValue;
    private ChartElementFormat defaultFormat;
    private ChartElementFormat numberFormat;
    private ChartElementFormat secondaryNumberFormat;
    private ChartElementFormat secondaryDefaultFormat;
    private ChartElementFormat textFormat = null;
    private BinaryPart binaryPart = null;
    private NodeState nodeState;
    private bool isContentShown = true;
    private bool isHeaderShown = true;
    private bool isSelected = false;
    private bool isDirty = false;
    private ControlHost controlHost = null;
    private ThemedPanel panel;
    private ThemedPanel secondaryPanel;
    private int gapWidth = 150;
    private bool isFormOption;
    private int rotation = 20;
    private int elevation = 15;
    private bool rightAngleAxes = true;
    private bool autoScaling = true;
    private short heightPercent = 100;
    private short perspective = 30;
    private int depthPercent = 100;
    private ArrayList rowOrder;
    private ArrayList referenceStream;
    private double scaleX = 1;
    private double scaleY = 1;
    private PageSetup2 pageSetup = null;
    internal int Revision;
    private ContentMode contentMode;
    private StyleRecord styleRecord = null;
    #region Api
    internal int ZoomValue
    {
        get
        {
            return zoom;
        }
        set
        {
            if (value < 1 || value > 48)
                return;
            zoom = value;
        }
    }
    internal int GetZoom()
    {
        return zoom;
    }
    public int Zoom
    {
        get
        {
            return zoom;
        }
        set
        {
            if (value < 1 || value > 48)
                return;
            zoom = value;
            if (Reference != null)
            {
                Reference.Detail = null;
            }
        }
    }
    internal Hashtable ProtectedRanges
    {
        get
        {
            if (protectedRanges == null)
                protectedRanges = new Hashtable();
            return protectedRanges;
        }
    }
    public StyledCell StyledCell
    {
        get
        {
            return styledCell;
        }
    }
    internal ArrayList AdjustCells
    {
        get
        {
            if (adjustCells == null)
                adjustCells = new ArrayList();
            return adjustCells;
        }
    }
    internal ArrayList PeekAdjustCells()
    {
        return adjustCells;
    }
    public bool HasChart
    {
        get
        {
            return hasChart;
        }
        set
        {
            hasChart = value;
        }
    }
    public string ReferenceText
    {
        get
        {
            return referenceText;
        }
        set
        {
            referenceText = value;
        }
    }
    internal bool HasReferenceText
    {
        get
        {
            return ((referenceText != null) && (referenceText != ""));
        }
    }
    internal void SetReferenceText(string text)
    {
        referenceText = text;
    }
    private string BuildReference(bool isRange, string sheetName, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        StringBuilder value = new StringBuilder();
        value.Append('=');
        value.Append(sheetName);
        value.Append('!');
        value.Append(FormatDetector.FormatCellAddress(firstRow, firstColumn));
        if (isRange)
        {
            value.Append(':');
            value.Append(FormatDetector.FormatCellAddress(lastRow, lastColumn));
        }
        return value.ToString();
    }
    internal void UpdateRanges()
    {
        if (HasReferenceText)
        {
            ApplyReference();
            return;
        }
        bool flag = HasRangeFormula();
        for (int i = 0; i < Records.Count; i++)
        {
            CellEntry range = Records.GetAt(i);
            if (range.LowerBoundFormula() != null
                && range.LowerBoundFormula().Tokens != null
                && range.LowerBoundFormula().Tokens.Count > 0)
            {
                RebuildRangeRows(flag, range.LowerBoundFormula());
            }
            if (range.Formula() != null
                && range.Formula().Tokens != null
                && range.Formula().Tokens.Count > 0)
            {
                RebuildRanges(range.Formula());
            }
        }
    }
    private void RebuildRanges(FormulaBase formula)
    {
        bool flag1 = false;
        StringBuilder value = new StringBuilder(50);
        ArrayList otherConditionStrs = formula.ReadValues(true, false, ref flag1);
        if (otherConditionStrs != null && otherConditionStrs.Count != 0)
        {
            bool isFirst = true;
            for (int i = 0; i < otherConditionStrs.Count; i++)
            {
                CellValue2 range = (CellValue2)otherConditionStrs[i];
                if (IsWindowProtected && !range.IsVisible)
                    continue;
                string separateString = RecordTableEnumerator.GetString("", 16);
                if (range.ValueKind == ValueKind8.Reference
                    || range.ValueKind == ValueKind8.Range
                    || range.ValueKind == ValueKind8.Cell)
                {
                    separateString = range.FormatValue();
                }
                if (isFirst)
                    value.Append(separateString);
                else
                    value.Append(RecordTableEnumerator.GetString("", 16) + separateString);
                isFirst = false;
            }
            TrimEnd(value, ',');
        }
        string str = value.ToString();
        if (str.Length == 0)
        {
            formula.Load((ArrayList)null);
            return;
        }
        ArrayList otherRanges = new ArrayList();
        otherRanges.AddRange(str.Split(new char[] { ',' }));
        formula.Load(otherRanges);
    }
    private void RebuildRangeRows(bool includeHidden, FormulaBase formula)
    {
        int rowCount = 1;
        StringBuilder otherValue = new StringBuilder(50);
        ArrayList otherConditionStrs = formula.CollectValues(includeHidden, false, ref rowCount);
        if (otherConditionStrs != null && otherConditionStrs.Count != 0)
        {
            if (rowCount == 1)
            {
                bool isFirst = true;
                for (int i = 0; i < otherConditionStrs.Count; i++)
                {
                    CellValue2 range = (CellValue2)otherConditionStrs[i];
                    if (IsWindowProtected && !range.IsVisible)
                        continue;
                    string value = "";
                    if (!range.IsNull && range.GetText() != "")
                        value = range.GetText();
                    if (isFirst)
                        otherValue.Append(value);
                    else
                        otherValue.Append(RecordTableEnumerator.GetString("", 5) + value);
                    isFirst = false;
                }
                TrimEnd(otherValue, ',');
            }
            else
            {
                int abbrLength = otherConditionStrs.Count;
                int length = ((ArrayList)otherConditionStrs[0]).Count;
                ArrayList rowStrs = new ArrayList(length);
                for (int i = 0; i < length; i++)
                {
                    rowStrs.Add(new StringBuilder());
                }
                for (int row = abbrLength - 1; row >= 0; row--)
                {
                    ArrayList rangeList = (ArrayList)otherConditionStrs[row];
                    for (int j = 0; j < rangeList.Count; j++)
                    {
                        CellValue2 range = (CellValue2)rangeList[j];
                        string value = "";
                        if (!range.IsNull && range.GetText() != "")
                            value = range.GetText();
                        StringBuilder rowStr = (StringBuilder)rowStrs[j];
                        if (row == abbrLength - 1)
                            rowStr.Append(value);
                        else
                            rowStr.Append(RecordTableEnumerator.GetString("", 5) + value);
                    }
                }
                for (int i = 0; i < length; i++)
                {
                    StringBuilder rowStr = (StringBuilder)rowStrs[i];
                    TrimEnd(rowStr, '\n');
                    if (i == 0)
                        otherValue.Append(rowStr.ToString());
                    else
                        otherValue.Append(RecordTableEnumerator.GetString("", 5) + rowStr.ToString());
                }
            }
        }
        string str = otherValue.ToString();
        if (str.Length == 0)
        {
            formula.Load((ArrayList)null);
            return;
        }
        ArrayList ranges = new ArrayList();
        ranges.AddRange(str.Split(new char[] { ',' }));
        formula.Load(ranges);
    }
    private void TrimEnd(
        StringBuilder builder,
        char separator)
    {
        while (builder.Length > 0 &&
builder[builder.Length - 1] == separator)
            builder.Remove(builder.Length - 1,
                1);
    }
    private bool HasRangeFormula()
    {
        for (int i = 0; i < Records.Count; i++)
        {
            FormulaBase worksheet = Records.GetAt(i).Formula();
            if (worksheet != null && worksheet.IsVolatile)
            {
                return true;
            }
        }
        return false;
    }
    public void ApplyReference()
    {
        CellRangeScanner currPch = null;
        if (referenceText == null || referenceText == "")
            return;
        string reference = referenceText;
        int index = -1;
        if (reference[0] == '[')
        {
            index = reference.LastIndexOf(']');
            if (index == -1)
                return;
            reference = reference.Substring(index + 1);
        }
        index = reference.LastIndexOf('!');
        Worksheet2 sheet = worksheet;
        string sheetName = sheet.SheetName();
        if (index != -1)
        {
            sheetName = reference.Substring(0, index);
            if (sheetName[0] == '\'')
            {
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
            }
            sheet = workbook.FindWorksheet(sheetName);
            if (sheet == null)
                return;
            reference = reference.Substring(index + 1);
        }
        string sheetTab = sheetName;
        if (SpreadsheetUtilities.IsValidNamedRange(sheetName))
            sheetTab = "'" + sheetTab + "'";
        if (sheet.Colors != null)
        {
            for (int i = 0; i < sheet.Colors.Count; i++)
            {
                if (string.Compare(sheet.Colors.GetAt(i).GetOptionText(), reference, true) == 0)
                {
                    currPch = sheet.Colors.GetAt(i);
                    break;
                }
            }
        }
        if (currPch != null)
            currPch.UpdateTarget(this, sheetTab);
    }
    internal byte Flags
    {
        get
        {
            return flags;
        }
        set
        {
            flags = value;
        }
    }
    public AlignKind AlignKind
    {
        get
        {
            return alignKind;
        }
        set
        {
            alignKind = value;
        }
    }
    public bool IsWindowProtected
    {
        get
        {
            return !((flags & 0x02) == 0);
        }
        set
        {
            if (value)
                flags = (byte)(flags | (byte)0x02);
            else
                flags = (byte)(flags & (byte)0xFD);
        }
    }
    public string Key
    {
        get
        {
            return StyledCell.Key();
        }
        set
        {
            StyledCell.Key(value);
        }
    }
    public bool IsRefreshEnabled
    {
        get
        {
            return (Flags & (byte)0x04) == 0;
        }
        set
        {
            if (!value)
                Flags = (byte)(Flags | (byte)0x04);
            else
                Flags = (byte)(Flags & (byte)0xFB);
        }
    }
    internal bool StoreCurrentRowsCols
    {
        get
        {
            return storeCurrentRowsCols;
        }
        set
        {
            storeCurrentRowsCols = value;
        }
    }
    #endregion Api
    #region ConstructionMethods
    internal SheetContext(
        Worksheet2 sheet,
        FunctionId chartKind)
    {
        workbook = sheet.Records();
        worksheet = sheet;
        storeCurrentRowsCols = !sheet.Records().GetSettings().IsLoading();

        styledCell = new StyledCell(sheet.Sorting(), this);
        records = new RecordList5(this);
        boundedValue = new BoundedValue(this);
        margins = new CellMargins(this);
        margins.ApplyDefaults();
        defaultFormat = new ChartElementFormat(RowHeightMode.Skip, true, this);
        numberFormat = new ChartElementFormat(RowHeightMode.Number, true, this);
        numberFormat.LineOrCreate().SetVisible(true);
        secondaryNumberFormat = new ChartElementFormat(RowHeightMode.Number, false, this);
        secondaryDefaultFormat = new ChartElementFormat(RowHeightMode.Skip, false, this);

        secondaryNumberFormat.ValueMode2(ValueKind5.General);
        secondaryDefaultFormat.ValueMode2(ValueKind5.General);

        kind = chartKind;
        this.InitializeDefaults();
    }
    internal SheetContext(
        Worksheet2 sheet)
    {
        workbook = sheet.Records();
        worksheet = sheet;
        storeCurrentRowsCols = !sheet.Records().GetSettings().IsLoading();

        styledCell = new StyledCell(sheet.Sorting(), this);
        records = new RecordList5(this);
        boundedValue = new BoundedValue(this);
        margins = new CellMargins(this);
        defaultFormat = new ChartElementFormat(RowHeightMode.Skip, true, this);
        numberFormat = new ChartElementFormat(RowHeightMode.Number, true, this);
        secondaryNumberFormat = new ChartElementFormat(RowHeightMode.Number, false, this);
        secondaryDefaultFormat = new ChartElementFormat(RowHeightMode.Skip, false, this);
        Groups = new GroupItemCollection(this);
    }
    internal SheetContext(
        Worksheet2 sheet,
        ShapeCollection sheetShapes)
    {
        workbook = sheet.Records();
        worksheet = sheet;
        storeCurrentRowsCols = !sheet.Records().GetSettings().IsLoading();

        styledCell = new StyledCell(sheetShapes, this);
        records = new RecordList5(this);
        boundedValue = new BoundedValue(this);
        margins = new CellMargins(this);
        defaultFormat = new ChartElementFormat(RowHeightMode.Skip, true, this);
        numberFormat = new ChartElementFormat(RowHeightMode.Number, true, this);
        secondaryNumberFormat = new ChartElementFormat(RowHeightMode.Number, false, this);
        secondaryDefaultFormat = new ChartElementFormat(RowHeightMode.Skip, false, this);
        Groups = new GroupItemCollection(this);
    }
    private void InitializeDefaults()
    {
        if (worksheet.PrintMode() == BoundSheetType.Chart)
            flags = (byte)(flags | 0x04);
        if (ShapeCollection2.IsTextBased(kind))
        {
            margins.GetSurface().SetVisible(false);
            margins.GetLayer().ColorType(ColorKind.Hidden);
        }
        else if (ShapeCollection2.IsFormType(kind) && !ShapeCollection2.IsGroupType(kind))
        {
            panel = new ThemedPanel(this);
        }
        switch (kind)
        {
            case FunctionId.Id3:
            case FunctionId.Id43:
            case FunctionId.Id69:
            case FunctionId.Id70:
                rightAngleAxes = false;
                break;
            case FunctionId.Id45:
            case FunctionId.Id48:
                rotation = 0;
                rightAngleAxes = false;
                break;
            case FunctionId.Id71:
            case FunctionId.Id72:
                rightAngleAxes = false;
                elevation = 90;
                rotation = 0;
                perspective = 0;
                break;
        }
        Groups = new GroupItemCollection(this);
        ChartOptions cellStyleCondition;
        switch (kind)
        {
            case FunctionId.Id65:
                cellStyleCondition = new ChartOptions(Groups, FunctionId.Id37, false);
                cellStyleCondition.IsEditable(true);
                Groups.Add(cellStyleCondition);
                return;
            case FunctionId.Id66:
                cellStyleCondition = new ChartOptions(Groups, FunctionId.Id37, false);
                cellStyleCondition.IsEditable(true);
                cellStyleCondition.Hidden(true);
                Groups.Add(cellStyleCondition);
                return;
            case FunctionId.Id67:
                SecondaryNumberFormat.IsFilled(true);
                cellStyleCondition = new ChartOptions(Groups, FunctionId.Id14, false);
                Groups.Add(cellStyleCondition);
                cellStyleCondition = new ChartOptions(Groups, FunctionId.Id37, true);
                cellStyleCondition.IsEditable(true);
                Groups.Add(cellStyleCondition);
                return;
            case FunctionId.Id68:
                SecondaryNumberFormat.IsFilled(true);
                cellStyleCondition = new ChartOptions(Groups, FunctionId.Id14, false);
                Groups.Add(cellStyleCondition);
                cellStyleCondition = new ChartOptions(Groups, FunctionId.Id37, true);
                cellStyleCondition.IsEditable(true);
                cellStyleCondition.ZoomPercent(100);
                cellStyleCondition.Hidden(true);
                Groups.Add(cellStyleCondition);
                return;
        }
        cellStyleCondition = new ChartOptions(Groups, kind, false);
        Groups.Add(cellStyleCondition);
    }
    #endregion ConstructionMethods
    #region Properties
    internal WorkbookContext Workbook
    {
        get
        {
            return workbook;
        }
    }
    internal Worksheet2 Worksheet
    {
        get
        {
            return worksheet;
        }
    }
    internal ShapeCollection2 Children
    {
        get
        {
            return worksheet.Children();
        }
    }
    public ShapeCollection Shapes
    {
        get
        {
            if (shapes == null)
            {
                shapes = new ShapeCollection(workbook, worksheet, workbook.DrawingGroup(), this, -1);
            }
            return shapes;
        }
    }
    internal ShapeCollection PeekShapes()
    {
        return shapes;
    }
    internal void SetShapes(ShapeCollection value)
    {
        shapes = value;
    }

    public BlockMode BlockMode
    {
        get
        {
            return blockMode;
        }
        set
        {
            blockMode = value;
        }
    }
    internal ContentMode ContentMode
    {
        get
        {
            return contentMode;
        }
        set
        {
            contentMode = value;
        }
    }
    internal StyleRecord StyleRecord
    {
        get
        {
            return styleRecord;
        }
        set
        {
            styleRecord = value;
        }
    }
    public FunctionId ChartKind
    {
        get
        {
            return kind;
        }
        set
        {
            if (kind == value)
                return;
            kind = value;
            if (binaryPart != null && binaryPart.PeekItems() != null)
                binaryPart.ClearItems();
            InitializeDefaults();
            switch (kind)
            {
                case FunctionId.Id65:
                    if (records.Count != 3)
                        throw new CriteriaException(StatusCode.WrongArgument, RecordTableEnumerator.GetString("", 9));
                    for (int i = 0; i < 3; i++)
                    {
                        records.GetAt(i).MinBound.SetVisible(false);
                        records.GetAt(i).SetCurrentRecord(Groups.GetAt(0));
                    }
                    records.GetAt(2).HorizontalAlign = FontWeight.Bold;
                    records.GetAt(2).BackColor = Color.Black;
                    records.GetAt(2).ForeColor = Color.Black;
                    return;
                case FunctionId.Id66:
                    if (records.Count != 4)
                        throw new CriteriaException(StatusCode.WrongArgument, RecordTableEnumerator.GetString("", 9));
                    for (int i = 0; i < 4; i++)
                    {
                        records.GetAt(i).MinBound.SetVisible(false);
                        records.GetAt(i).SetCurrentRecord(Groups.GetAt(0));
                    }
                    return;
                case FunctionId.Id67:
                    if (records.Count != 4)
                        throw new CriteriaException(StatusCode.WrongArgument, RecordTableEnumerator.GetString("", 9));
                    records.GetAt(0).SetCurrentRecord(Groups.GetAt(0));
                    for (int i = 1; i < 4; i++)
                    {
                        records.GetAt(i).MinBound.SetVisible(false);
                        records.GetAt(i).SetCurrentRecord(Groups.GetAt(1));
                    }
                    records.GetAt(3).HorizontalAlign = FontWeight.Bold;
                    records.GetAt(3).BackColor = Color.Black;
                    records.GetAt(3).ForeColor = Color.Black;
                    return;
                case FunctionId.Id68:
                    if (records.Count != 5)
                        throw new CriteriaException(StatusCode.WrongArgument, RecordTableEnumerator.GetString("", 9));
                    records.GetAt(0).SetCurrentRecord(Groups.GetAt(0));
                    for (int i = 1; i < 5; i++)
                    {
                        records.GetAt(i).MinBound.SetVisible(false);
                        records.GetAt(i).SetCurrentRecord(Groups.GetAt(1));
                    }
                    return;
                default:
                    foreach (CellEntry entry in records)
                    {
                        entry.SetCurrentRecord(Groups.GetAt(0));
                        entry.PeekMergeRegion();
                        entry.ResetTextRun();
                    }
                    return;
            }
        }
    }
    internal GroupItemCollection GroupItems
    {
        get
        {
            return Groups;
        }
    }
    internal void SetChartKind(FunctionId value)
    {
        kind = value;
    }
    public void SetBounds(int left, int top, int right, int bottom)
    {
        styledCell.SetBounds(left, top, right, bottom);
    }
    public RecordList5 Records
    {
        get
        {
            return records;
        }
    }

    public TextBlock2 TextBlock
    {
        get
        {
            if (textBlock == null)
            {
                textBlock = new TextBlock2(this);
                textBlock.GetSurface().SetVisible(false);
                textBlock.GetLayer().ColorType(ColorKind.Hidden);
            }
            return textBlock;
        }
    }
    internal TextBlock2 PeekTextBlock()
    {
        return textBlock;
    }
    public ViewNode MarginNode
    {
        get
        {
            ViewNode node = new ViewNode(this);
            node.SetBounds(margins.Left, margins.Top, margins.Right, margins.Bottom);
            return node;
        }
    }
    public CellMargins Margins
    {
        get
        {
            return margins;
        }
    }
    public BoundedValue BoundedValue
    {
        get
        {
            return boundedValue;
        }
    }
    public ChartElementFormat DefaultFormat
    {
        get
        {
            return defaultFormat;
        }
    }
    public ChartElementFormat NumberFormat
    {
        get
        {
            return numberFormat;
        }
    }
    public ChartElementFormat SecondaryNumberFormat
    {
        get
        {
            return secondaryNumberFormat;
        }
    }
    public ChartElementFormat SecondaryDefaultFormat
    {
        get
        {
            return secondaryDefaultFormat;
        }
    }
    public ChartElementFormat TextFormat
    {
        get
        {
            if (textFormat == null)
                textFormat = new ChartElementFormat(RowHeightMode.Text, true, this);
            return textFormat;
        }
    }
    internal ChartElementFormat PeekTextFormat()
    {
        return textFormat;
    }
    internal void ReplaceFormat(bool secondary, ChartElementFormat format)
    {
        if (secondary)
        {
            switch (format.Kind())
            {
                case RowHeightMode.Skip: secondaryDefaultFormat = format; break;
                case RowHeightMode.Number: secondaryNumberFormat = format; break;
            }
            return;
        }
        switch (format.Kind())
        {
            case RowHeightMode.Skip: defaultFormat = format; break;
            case RowHeightMode.Number: numberFormat = format; break;
            case RowHeightMode.Text: textFormat = format; break;
        }
    }
    public BinaryPart BinaryPart
    {
        get
        {
            if (binaryPart == null)
                binaryPart = new BinaryPart(this);
            return binaryPart;
        }
    }
    internal BinaryPart PeekBinaryPart()
    {
        return binaryPart;
    }
    public NodeState NodeState
    {
        get
        {
            if (nodeState == null)
                nodeState = new NodeState(this);
            return nodeState;
        }
    }
    internal NodeState PeekNodeState()
    {
        return nodeState;
    }
    public bool IsContentShown
    {
        get
        {
            return isContentShown;
        }
        set
        {
            isContentShown = value;
        }
    }
    public bool IsContentVisible
    {
        get
        {
            return isContentShown;
        }
        set
        {
            isContentShown = value;
        }
    }
    public bool IsHeaderShown
    {
        get
        {
            return isHeaderShown;
        }
        set
        {
            isHeaderShown = value;
        }
    }
    public bool IsSelected
    {
        get
        {
            return isSelected;
        }
        set
        {
            isSelected = value;
        }
    }
    public bool IsMarked
    {
        get
        {
            return isSelected;
        }
        set
        {
            isSelected = value;
        }
    }
    
    public int DefaultRotation
    {
        get
        {
            return Groups.GetAt(0).Rotation();
        }
        set
        {
            if (value < 0 || value > 360)
                throw new System.ArgumentException(
RecordTableEnumerator.GetString("", 0)
                    );
            ChartOptions style = Groups.GetAt(0);
            style.Rotation(value);
        }
    }
    public int DefaultZoomPercent
    {
        get
        {
            return Groups.GetAt(0).ZoomPercent();
        }
        set
        {
            if (value < 0 || value > 500)
                throw new System.ArgumentException(
RecordTableEnumerator.GetString("", 18)
                    );
            ChartOptions style = Groups.GetAt(0);
            style.ZoomPercent(value);
        }
    }
    public int GapWidth
    {
        get
        {
            return gapWidth;
        }
        set
        {
            if (value < 0 || value > 500)
                throw new System.ArgumentException(
RecordTableEnumerator.GetString("", 8)
                    );
            gapWidth = value;
        }
    }

    public void Refresh()
    {
        Invalidate(true, false);
    }

    internal void
SetDirty(bool value)
    {
        isDirty = value;
    }

    internal void Invalidate(bool all, bool force)
    {
    }

    internal void Serialize()
    {
    }

    internal void
CopyFrom(SheetContext source,
        PropertyBag bag)
    {
        if (bag.Lookup == null)
        {
            Hashtable protectedSheetRangeDict = new Hashtable();
            Worksheet2 clonedWorkbook = source.Worksheet;
            int[] indexs = clonedWorkbook.Records().GetReferences().FindIndex(
clonedWorkbook.Records().GetBookIndex(), clonedWorkbook.RowCount());
            int newIndex = Workbook.GetReferences().AddIndex(
Workbook.GetBookIndex(), Worksheet.RowCount());
            for (int i = 0; i < indexs.Length; i++)
            {
                protectedSheetRangeDict.Add(indexs[i], newIndex);
            }
            int externIndex = Workbook.GetReferences().FindIndex(Workbook.GetBookIndex(), 65535, 65535);
            if (externIndex == -1)
                Workbook.GetReferences().AddIndex((ushort)Workbook.GetBookIndex(), (ushort)65535, (ushort)65535);
            bag.Lookup = protectedSheetRangeDict;
            bag.Cache = new Hashtable();
            if (workbook != clonedWorkbook.Records() && bag.GetIsActive())
            {
                for (int i = 0; i < clonedWorkbook.Records().Count; i++)
                {
                    Worksheet2 sheet = clonedWorkbook.Records().GetWorksheet(i);
                    if (sheet == clonedWorkbook)
                        continue;
                    Worksheet2 target = workbook.FindWorksheet(sheet.SheetName());
                    if (target == null)
                        continue;
                    int[] sheetIndexes = clonedWorkbook.Records().GetReferences().FindIndex(
clonedWorkbook.Records().GetBookIndex(), sheet.RowCount());
                    int targetIndex = Workbook.GetReferences().AddIndex(Workbook.GetBookIndex(), target.RowCount());
                    for (int j = 0; j < sheetIndexes.Length; j++)
                    {
                        protectedSheetRangeDict[sheetIndexes[j]] = targetIndex;
                    }
                }
            }
        }
        isHeaderShown = source.isHeaderShown;
        Revision = source.Revision;
        defaultFormat.CopyFrom(source.defaultFormat, bag);
        numberFormat.CopyFrom(source.numberFormat, bag);
        secondaryDefaultFormat.CopyFrom(source.secondaryDefaultFormat, bag);
        secondaryNumberFormat.CopyFrom(source.secondaryNumberFormat, bag);
        zoom = source.zoom;
        if (source.Reference != null && source.Reference.Detail != null)
        {
            Reference = new ReferenceRecord();
            Reference.Detail = source.Reference.Detail;
        }
        if (source.Groups != null)
        {
            Groups.Clear();
            foreach (ChartOptions style in source.Groups)
            {
                ChartOptions styleClone = new ChartOptions(Groups);
                styleClone.CopyFrom(
style);
                Groups.Add(styleClone);
            }
        }
        if (source.textFormat == null)
            textFormat = null;
        else
            TextFormat.CopyFrom(source.textFormat, bag);
        boundedValue.CopyFrom(source.boundedValue);
        isSelected = source.isSelected;
        isContentShown = source.isContentShown;
        if (source.binaryPart != null)
        {
            if (binaryPart == null)
                binaryPart = new BinaryPart(this);
            binaryPart.CopyFrom(source.binaryPart);
        }
        kind = source.kind;
        if (source.nodeState == null)
        {
            nodeState = null;
        }
        else
        {
            nodeState = new NodeState(this);
            nodeState.CopyFrom(source.nodeState);
        }
        if (source.textBlock == null)
        {
            textBlock = null;
        }
        else
        {
            if (textBlock == null)
                textBlock = new TextBlock2(this);
            textBlock.CopyFrom(source.textBlock, bag);
        }
        margins.CopyFrom(source.margins);
        records.CopyFrom(source.records, bag);
        rotation = source.rotation;
        depthPercent = source.depthPercent;
        isFormOption = source.isFormOption;
        rightAngleAxes = source.rightAngleAxes;
        autoScaling = source.autoScaling;
        elevation = source.elevation;
        heightPercent = source.heightPercent;
        if (source.panel == null)
        {
            panel = null;
        }
        else
        {
            panel = new ThemedPanel(this);
            panel.CopyFrom(source.panel);
        }
        if (source.controlHost == null)
        {
            controlHost = null;
        }
        else
        {
            controlHost = new ControlHost(this);
            controlHost.CopyFrom((ShapeColorFormat)source.controlHost);
        }
        flags = source.flags;
        if (source.shapes != null && source.shapes.Count != 0)
        {
            shapes = null;
            Shapes.CopyFrom(source.Shapes, bag);
        }
        else
        {
            shapes = null;
        }
        pageSetup = null;
        if (source.pageSetup != null)
        {
            PageSetup.
CopyFrom(source.pageSetup, bag);
        }
        referenceText = source.referenceText;
        hasChart = source.hasChart;
        scaleX = source.scaleX;
        scaleY = source.scaleY;
    }
    public ControlHost ControlHost
    {
        get
        {
            if (controlHost == null && ShapeCollection2.IsFormType(kind))
                controlHost = new ControlHost(this);
            return controlHost;
        }
    }
    internal ControlHost ControlHostOrCreate
    {
        get
        {
            if (controlHost == null)
                controlHost = new ControlHost(this);
            return controlHost;
        }
    }
    internal ControlHost PeekControlHost()
    {
        return controlHost;
    }
    public ThemedPanel Panel
    {
        get
        {
            if (panel == null && ShapeCollection2.IsFormType(kind))
                panel = new ThemedPanel(this);
            return panel;
        }
    }
    internal ThemedPanel FormPanel
    {
        get
        {
            if (panel == null && ShapeCollection2.IsFormType(kind))
                panel = new ThemedPanel(this);
            return panel;
        }
    }
    internal ThemedPanel SecondaryPanel
    {
        get
        {
            if (secondaryPanel == null && ShapeCollection2.IsFormType(kind))
                secondaryPanel = new ThemedPanel(this);
            return secondaryPanel;
        }
    }
    internal ThemedPanel PeekPanel()
    {
        return panel;
    }
    internal ThemedPanel GetPanel()
    {
        return panel;
    }
    internal ThemedPanel PanelOrCreate
    {
        get
        {
            if (panel == null)
                panel = new ThemedPanel(this);
            return panel;
        }
    }
    internal ThemedPanel PeekSecondaryPanel()
    {
        return secondaryPanel;
    }
    internal ThemedPanel SecondaryPanelOrCreate
    {
        get
        {
            if (secondaryPanel == null)
                secondaryPanel = new ThemedPanel(this);
            return secondaryPanel;
        }
    }
    internal ThemedPanel EnsuredPanel
    {
        get
        {
            if (panel == null)
                panel = new ThemedPanel(this);
            return panel;
        }
    }
    public bool IsFormOption
    {
        get
        {
            if (!ShapeCollection2.IsFormType(kind))
                isFormOption = false;
            return isFormOption;
        }
        set
        {
            if (ShapeCollection2.IsFormType(kind))
                isFormOption = value;
        }
    }
    public int Rotation
    {
        get
        {
            return rotation;
        }
        set
        {
            if (kind == FunctionId.Id11 || kind == FunctionId.Id9 || kind == FunctionId.Id10)
            {
                if (value < 0 || value > 44)
                    throw new System.ArgumentException();
            }
            else if (value < 0 || value > 360)
                throw new System.ArgumentException();
            rotation = value;
        }
    }
    public int RotationValue
    {
        get
        {
            return rotation;
        }
        set
        {
            Rotation = value;
        }
    }
    public int Elevation
    {
        get
        {
            return elevation;
        }
        set
        {
            if (kind == FunctionId.Id11 || kind == FunctionId.Id9 || kind == FunctionId.Id10)
            {
                if (value < 0 || value > 44)
                    throw new System.ArgumentException();
            }
            else if (value < -90 || value > 90)
                throw new System.ArgumentException();
            elevation = value;
        }
    }
    public bool RightAngleAxes
    {
        get
        {
            return rightAngleAxes;
        }
        set
        {
            rightAngleAxes = value;
        }
    }
    public bool AutoScaling
    {
        get
        {
            return autoScaling;
        }
        set
        {
            autoScaling = value;
        }
    }
    public short HeightPercent
    {
        get
        {
            return heightPercent;
        }
        set
        {
            if (value < 5 || value > 500)
                throw new CriteriaException(StatusCode.WrongArgument, 
RecordTableEnumerator.GetString("", 5)
                    );
            heightPercent = value;
        }
    }
    public short Perspective
    {
        get
        {
            return perspective;
        }
        set
        {
            if (value < 0 || value > 100)
                throw new CriteriaException(StatusCode.WrongArgument, 
RecordTableEnumerator.GetString("", 7)
                    );
            perspective = value;
        }
    }
    public bool IsFormKind
    {
        get
        {
            return ShapeCollection2.IsFormType(kind);
        }
    }
    public int DepthPercent
    {
        get
        {
            return depthPercent;
        }
        set
        {
            if (value < 20)
                throw new System.ArgumentException();
            if (value > 2000)
                throw new System.ArgumentException();
            depthPercent = value;
        }
    }
    public ScaleMode State
    {
        get
        {
            return StyledCell.State();
        }
        set
        {
            StyledCell.State(value);
        }
    }
    public PageSetup2 PageSetup
    {
        get
        {
            if (pageSetup == null)
            {
                pageSetup = new PageSetup2(worksheet);
                pageSetup.ResetOrientation();
            }
            return pageSetup;
        }
    }
    internal double ScaleX
    {
        get
        {
            return scaleX;
        }
        set
        {
            scaleX = value;
        }
    }
    internal double ScaleY
    {
        get
        {
            return scaleY;
        }
        set
        {
            scaleY = value;
        }
    }
    internal ArrayList RowOrder
    {
        get
        {
            if (rowOrder == null)
                rowOrder = new System.Collections.ArrayList();
            return rowOrder;
        }
    }
    #endregion Properties
    #region Methods
    internal void SetLicense(
InternalLicense value)
    {
        license = value;
    }
    public System.Drawing.Bitmap ToBitmap()
    {
        using (EntryIndexer exporting = new EntryIndexer(null))
        {
            exporting.SetLicense(license);

            return exporting.RenderBitmap(this);
        }
    }
    public void SaveToFile(string fileName)
    {
        using (EntryIndexer exporting = new EntryIndexer(null))
        {
            exporting.Save(fileName,
this);
        }
    }
    public void SaveToFile(string fileName, System.Drawing.Imaging.ImageFormat format)
    {
        using (EntryIndexer exporting = new EntryIndexer(null))
        {
            exporting.SaveAs(fileName, format,
this);
        }
    }
    public void SaveToFile(string fileName, long quality)
    {
        using (EntryIndexer exporting = new EntryIndexer(null))
        {
            exporting.SaveAsJpeg(fileName, quality,
this);
        }
    }
    public void SaveToStream(System.IO.Stream stream, long quality)
    {
        using (EntryIndexer exporting = new EntryIndexer(null))
        {
            exporting.WriteJpeg(stream, quality,
this);
        }
    }
    public void SaveToStream(System.IO.Stream stream, System.Drawing.Imaging.ImageFormat format)
    {
        MellaRio.Core.Converter.Exporting.EMF.ConverterSetting settings = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        if (HasBrightness())
            settings.SaveFormat = BuiltinFormat.Bmp;

        using (EntryIndexer exporting = new EntryIndexer(settings))
        {
            exporting.WriteImage(stream, format,
this);
        }
    }
    public System.Drawing.Bitmap ToBitmap(
MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting)
    {
        using (EntryIndexer exporting = new EntryIndexer(setting))
        {
            return exporting.RenderBitmap(this);
        }
    }
    public void SaveToFile(string fileName, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting)
    {
        using (EntryIndexer exporting = new EntryIndexer(setting))
        {
            exporting.Save(fileName, this);
        }
    }
    public void SaveToStream(System.IO.Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting)
    {
        System.Drawing.Imaging.ImageFormat imageType = setting.ImageFormat;
        using (EntryIndexer exporting = new EntryIndexer(setting))
        {
            exporting.WriteImage(stream, imageType, this);
        }
    }
    internal ShapeGroup ExportPreview()
    {
        using (EntryIndexer exporting = new EntryIndexer(null))
        {
            return exporting.RenderPreview(this);
        }
    }
    internal void AddToRowOrder(
FontInfo2 entry,
        System.Collections.ArrayList output)
    {
        if (entry.HasRichData)
            this.AddRootEntry(entry, output);
        else
            this.AddReferencedEntry(entry, output);
    }
    // called by nothing built; the shape list has no row-order completion (CompleteRowOrder())
#if MELLARIO_BUILDROWORDER_UNUSED
    internal void
BuildRowOrder(System.Collections.ArrayList output)
    {
        if (Workbook.GetSettings().IsLoading())
            return;
        referenceStream = new ArrayList();
        if (rowOrder == null)
            rowOrder = new ArrayList();
        this.CollectEntries(output);
        referenceStream = null;
        if (shapes != null)
            shapes.CompleteRowOrder();
    }
#endif
    internal void AddRootEntry(
FontInfo2 entry,
        System.Collections.ArrayList output)
    {
        LayoutCursor sht = (LayoutCursor)entry.Tag();
        if (sht == null)
            return;
        foreach (LayoutCursor st in rowOrder)
        {
            if (st.IsSameAs(sht, entry))
            {
                entry.Index(st.FontIndex);
                sht.FontIndex = entry.Index();
                return;
            }
        }
        output.Add(entry);
        entry.Index(output.Count);
        LayoutCursor newItem = (LayoutCursor)entry.Tag();
        rowOrder.Add(newItem);
        newItem.FontIndex = entry.Index();
    }
    internal int FindOrAppend(
FontInfo2 entry,
        System.Collections.ArrayList output,
        int start,
        ref bool appended)
    {
        appended = false;
        int j = start;
        while (j < output.Count)
        {
            FontInfo2 item = (FontInfo2)output[j];
            bool sameRoot = entry.HasRichData && item.HasRichData && entry.Tag() == item.Tag();
            if (!sameRoot && entry.IsFormatEqual(item))
            {
                entry.Index(item.Index());
                return j;
            }
            j++;
        }
        output.Add(entry);
        entry.Index(output.Count);
        appended = true;
        return j;
    }
    internal void
AddReferencedEntry(
        FontInfo2 entry,
        System.Collections.ArrayList output)
    {
        foreach (FontInfo2 item in referenceStream)
        {
            if (item.IsFormatEqual(entry))
            {
                entry.Index(item.Index());
                return;
            }
        }
        int index = -1;
        bool appended = false;
        bool found = false;
        while (true)
        {
            index = FindOrAppend(entry, output, index + 1, ref appended);
            if (appended)
            {
                referenceStream.Add(entry);
                return;
            }
            foreach (LayoutCursor st in rowOrder)
            {
                if (st.FontIndex == entry.Index())
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                referenceStream.Add(entry);
                return;
            }
            found = false;
        }
    }
    internal
LayoutCursor FindRowOrderItem(
        int position)
    {
        if (rowOrder == null)
            return null;
        foreach (LayoutCursor st in rowOrder)
        {
            if (st.FontIndex == position)
            {
                return st;
            }
        }
        return null;
    }
    internal void
AddBoundedValue(
System.Collections.ArrayList output)
    {
        if (workbook.GetWorkbook().IsPendingState() && boundedValue.ResolveDisplay() == null)
            return;
        if (boundedValue.ResolveDisplay() == null && boundedValue.GetIndex() != -1 && boundedValue.Priority != -1)
            return;
        if (boundedValue.GetIsEnabled())
        {
            FontInfo2 display = boundedValue.BuildDisplay();
            AddRootEntry(display, output);
            RowOrder.Remove(display.Tag());
            RowOrder.Insert(0, display.Tag());
            LayoutCursor cursor = new LayoutCursor(this, 0, false);
            cursor.CopyFrom((LayoutCursor)display.Tag());
            cursor.Step = 0;
            FontInfo2 compoundEntry = new FontInfo2(Workbook, (object)cursor, true);
            compoundEntry.CopyFrom(display);
            compoundEntry.Tag(cursor);
            AddRootEntry(compoundEntry, output);
            RowOrder.Remove(compoundEntry.Tag());
            RowOrder.Insert(0, compoundEntry.Tag());
        }
        else
        {
            AddToRowOrder(boundedValue.BuildDisplay(), output);
        }
        boundedValue.SetIndex(boundedValue.BuildDisplay().Index());
        boundedValue.Priority = -1;
    }
    internal void
CollectEntries(System.Collections.ArrayList output)
    {
        AddBoundedValue(output);
        if (isSelected && nodeState != null && nodeState.ResolveItem() != null)
            AddToRowOrder(nodeState.ResolveItem(), output);
        AddToRowOrder(textBlock, output);
        if (binaryPart != null)
        {
            AddToRowOrder((ViewNode)binaryPart, output);
            if (isContentShown && binaryPart.PeekItems() != null)
            {
                PageCollection pages = binaryPart.Items;
                for (int i = 0; i < pages.Count; i++)
                {
                    CellRef cell = pages.GetAt(i);
                    if (cell != null && cell.FindCurrent() != null)
                        AddToRowOrder(cell.FindCurrent(), output);
                }
            }
        }
        AddToRowOrder(defaultFormat, output);
        AddToRowOrder(numberFormat, output);
        AddToRowOrder(secondaryNumberFormat, output);
        AddToRowOrder(SecondaryDefaultFormat, output);
        AddToRowOrder(numberFormat, SecondaryNumberFormat, output);
        if (PeekTextFormat() != null)
            AddToRowOrder(PeekTextFormat(), output);
        for (int i = 0; i < records.Count; i++)
        {
            CellEntry entry = records.GetAt(i);
            AddToRowOrder((ViewNode)entry.PeekMergeRegion(), output);
            if (entry.PeekTextRun() != null)
            {
                ItemList4 runs = entry.TextRun();
                for (int j = 0; j < runs.Count; j++)
                    AddToRowOrder((ViewNode)runs.GetAt(j).CurrentAdapter(), output);
            }
            if (entry.PeekStyleList() != null && entry.StyleList().Count != 0)
            {
                for (int j = 0; j < entry.StyleList().Count; j++)
                {
                    SpreadsheetShape shape = entry.StyleList()[j];
                    AddToRowOrder((ViewNode)shape.CurrentShapeData(), output);
                }
            }
        }
    }
    internal void AddToRowOrder(TextBlock2 block, System.Collections.ArrayList output)
    {
        if (block == null)
            return;
        if (block.ResolveDisplay() != null)
        {
            AddToRowOrder(block.BuildDisplay(), output);
            block.SetIndex(block.BuildDisplay().Index());
        }
        if (block.GetCharacterRuns() == null)
            return;
        if (block.ResolveDisplay() == null && block.GetIndex() == -1)
            AddToRowOrder(block.BuildDisplay(), output);
        foreach (CellReference run in block.GetCharacterRuns())
        {
            if (run.CurrentTarget() != null)
                AddToRowOrder(run.CurrentTarget(), output);
        }
    }
    internal void AddToRowOrder(ViewNode node, System.Collections.ArrayList output)
    {
        if (node != null && node.ResolveDisplay() != null)
        {
            AddToRowOrder(node.BuildDisplay(), output);
            node.SetIndex(node.BuildDisplay().Index());
        }
    }
    internal void AddToRowOrder(ChartElementFormat format, System.Collections.ArrayList output)
    {
        if (format == null)
            return;
        if (format.GlowOrNull() != null && format.Glow().GetSelected() != null)
        {
            AddToRowOrder(format.Glow().BuildRecords(), output);
            format.Glow().SetSelectedIndex(format.Glow().BuildRecords().Index());
        }
        if (format.DataLabelsRaw() != null && format.DataLabelsRaw().ResolveDisplay() != null)
        {
            AddToRowOrder(format.DataLabels().BuildDisplay(), output);
            format.DataLabels().SetIndex(format.DataLabels().BuildDisplay().Index());
        }
        AddToRowOrder(format.TextFormatOrNull(), output);
    }
    internal void AddToRowOrder(ChartElementFormat first, ChartElementFormat second, System.Collections.ArrayList output)
    {
        FontInfo2 display = null;
        bool linked = first.Kind() == RowHeightMode.Number && first.LinkedSeries() != 0 && first.IsEnabled();
        if (linked)
        {
            display = first.DataLabels().BuildDisplay();
            AddToRowOrder(display, output);
            if (first.DataLabels().GetIsEnabled())
                ((LayoutCursor)display.Tag()).FontIndex = display.Index();
            first.DataLabels().SetIndex(display.Index());
        }
        linked = second.Kind() == RowHeightMode.Number && second.LinkedSeries() != 0 && second.IsEnabled();
        if (linked)
        {
            display = second.DataLabels().BuildDisplay();
            AddToRowOrder(display, output);
            if (second.DataLabels().GetIsEnabled())
                ((LayoutCursor)display.Tag()).FontIndex = display.Index();
            second.DataLabels().SetIndex(display.Index());
        }
    }
#if MELLARIO_RESOLVESOURCES_UNUSED // called by no file; the workbook-side ResolveSource(string) it passes format strings and labels through is declared nowhere
    internal void ResolveSources()
    {
        foreach (ChartElementFormat format in new ChartElementFormat[] { defaultFormat, numberFormat, SecondaryNumberFormat, textFormat, SecondaryDefaultFormat })
        {
            if (format == null)
                continue;
            CellEditor editor = format.GlowOrNull();
            if (editor != null && editor.FormatString() != null && !editor.FormatIsAuto())
                editor.SetFormatString(workbook.ResolveSource(editor.FormatString()));
        }
        foreach (CellEntry entry in records)
        {
            CellFormat3 format = null;
            if (entry.PeekTextRun() != null)
            {
                foreach (TabState tab in entry.PeekTextRun().Items)
                {
                    if (tab.CurrentAdapter() == null || !tab.CurrentAdapter().HasAnyStateOrFormat())
                        continue;
                    format = tab.CurrentAdapter();
                    if (!format.AutoSize() && format.Label() != null)
                        format.Label(workbook.ResolveSource(format.Label()));
                }
            }
            format = entry.PeekMergeRegion();
            if (format != null && format.HasAnyStateOrFormat() && !format.AutoSize() && format.Label() != null)
                format.Label(workbook.ResolveSource(format.Label()));
        }
    }
#endif
    internal void EncodeParsedData()
    {
        if (PeekShapes() != null && PeekShapes().Count > 0)
            Shapes.PrepareShapeData();
        TextBlock2 block = PeekTextBlock();
        if (block != null && block.Payload != null)
            block.Payload = RecordSerializer2.EncodeBlock(block.Payload, -1, 0, 0, false);
        block = defaultFormat.TextFormatOrNull();
        if (block != null && block.Payload != null)
            block.Payload = RecordSerializer2.EncodeBlock(block.Payload, -1, 0, 0, false);
        block = numberFormat.TextFormatOrNull();
        if (block != null && block.Payload != null)
            block.Payload = RecordSerializer2.EncodeBlock(block.Payload, -1, 0, 0, false);
        for (int i = 0; i < records.Count; i++)
        {
            CellEntry entry = records.GetAt(i);
            object value = entry.CellValue();
            if (value != null && value is byte[])
                entry.CellValue(RecordSerializer2.EncodeBlock((byte[])value, -1, 0, 0, false));
            if (entry.LowerBoundFormula() != null)
                entry.SetLowerBoundFormula((FormulaBase)((ParsedFormula)(object)entry.LowerBoundFormula()).Clone());
            if (entry.Formula() != null)
                entry.SetFormula((FormulaBase)((ParsedFormula)(object)entry.Formula).Clone());
            if (entry.UpperBoundFormula() != null)
                entry.SetUpperBoundFormula((FormulaBase)((ParsedFormula)(object)entry.UpperBoundFormula()).Clone());
            CellFormulaSettings settings = entry.PeekPrimaryFormulaSettings();
            if (settings != null)
            {
                if (settings.ArrayFormula != null)
                    settings.ArrayFormula = (FormulaBase)((ParsedFormula)(object)settings.ArrayFormula).Clone();
                if (settings.Formula != null)
                    settings.Formula = (FormulaBase)((ParsedFormula)(object)settings.Formula).Clone();
            }
            settings = entry.PeekSecondaryFormulaSettings();
            if (settings != null)
            {
                if (settings.ArrayFormula != null)
                    settings.ArrayFormula = (FormulaBase)((ParsedFormula)(object)settings.ArrayFormula).Clone();
                if (settings.Formula != null)
                    settings.Formula = (FormulaBase)((ParsedFormula)(object)settings.Formula).Clone();
            }
            if (entry.PeekTextRun() != null)
            {
                ArrayList tabs = entry.PeekTextRun().Items;
                for (int j = 0; j < tabs.Count; j++)
                {
                    TabState tab = (TabState)tabs[j];
                    if (tab.CurrentAdapter() == null)
                        continue;
                    CellFormat3 format = tab.CurrentAdapter();
                    if (format.payloadData != null)
                        format.payloadData = RecordSerializer2.EncodeBlock(format.payloadData, -1, 0, 0, false);
                }
            }
        }
    }
    internal void EncodeBuiltData()
    {
        if (PeekShapes() != null && PeekShapes().Count > 0)
            Shapes.EncodeShapeData();
        TextBlock2 block = PeekTextBlock();
        if (block != null && block.Payload != null)
            block.Payload = StreamEncoder.EncodeRecords(block.Payload, -1);
        block = defaultFormat.TextFormatOrNull();
        if (block != null && block.Payload != null)
            block.Payload = StreamEncoder.EncodeRecords(block.Payload, -1);
        block = numberFormat.TextFormatOrNull();
        if (block != null && block.Payload != null)
            block.Payload = StreamEncoder.EncodeRecords(block.Payload, -1);
        for (int i = 0; i < records.Count; i++)
        {
            CellEntry entry = records.GetAt(i);
            object value = entry.CellValue();
            if (value != null && value is byte[])
                entry.CellValue(StreamEncoder.EncodeRecords((byte[])value, -1));
            if (entry.LowerBoundFormula() != null)
                entry.SetLowerBoundFormula((FormulaBase)((FormulaBuilder)(object)entry.LowerBoundFormula()).CreateCopy());
            if (entry.Formula() != null)
                entry.SetFormula((FormulaBase)((FormulaBuilder)(object)entry.Formula).CreateCopy());
            if (entry.UpperBoundFormula() != null)
                entry.SetUpperBoundFormula((FormulaBase)((FormulaBuilder)(object)entry.UpperBoundFormula()).CreateCopy());
            CellFormulaSettings settings = entry.PeekPrimaryFormulaSettings();
            if (settings != null)
            {
                if (settings.ArrayFormula != null)
                    settings.ArrayFormula = (FormulaBase)((FormulaBuilder)(object)settings.ArrayFormula).CreateCopy();
                if (settings.Formula != null)
                    settings.Formula = (FormulaBase)((FormulaBuilder)(object)settings.Formula).CreateCopy();
            }
            settings = entry.PeekSecondaryFormulaSettings();
            if (settings != null)
            {
                if (settings.ArrayFormula != null)
                    settings.ArrayFormula = (FormulaBase)((FormulaBuilder)(object)settings.ArrayFormula).CreateCopy();
                if (settings.Formula != null)
                    settings.Formula = (FormulaBase)((FormulaBuilder)(object)settings.Formula).CreateCopy();
            }
            if (entry.PeekTextRun() != null)
            {
                ArrayList tabs = entry.PeekTextRun().Items;
                for (int j = 0; j < tabs.Count; j++)
                {
                    TabState tab = (TabState)tabs[j];
                    if (tab.CurrentAdapter() == null)
                        continue;
                    CellFormat3 format = tab.CurrentAdapter();
                    if (format.payloadData != null)
                        format.payloadData = StreamEncoder.EncodeRecords(format.payloadData, -1);
                }
            }
        }
    }
    internal void WritePageSetup(BinaryStreamWriter writer)
    {
        if (pageSetup == null)
        {
            writer.Write(20);
            writer.Write(21);
            writer.Write(131203);
            writer.WriteInt16(0);
            writer.Write(131204);
            writer.WriteInt16(0);
            return;
        }
        if (pageSetup.GetExistingHeaderFooterShapes() != null && pageSetup.GetExistingHeaderFooterShapes().Count != 0)
        {
            FragmentedFrame frame = new FragmentedFrame();
            frame.ConfigureTiming(pageSetup.GetExistingHeaderFooterShapes());
            frame.WriteTiming(writer);
        }
        SharedStringTable header = new SharedStringTable(true);
        header.BuildTable(pageSetup.headerSections);
        header.WriteTo(writer);
        SharedStringTable footer = new SharedStringTable(false);
        footer.BuildTable(pageSetup.footerSections);
        footer.WriteTo(writer);
        writer.WriteInt16(131);
        writer.WriteInt16(2);
        writer.WriteInt16(pageSetup.CenterHorizontally() ? 1 : 0);
        writer.WriteInt16(132);
        writer.WriteInt16(2);
        writer.WriteInt16(pageSetup.CenterVertically() ? 1 : 0);
        if (pageSetup.LeftMargin() >= 0d)
        {
            writer.WriteInt16(38);
            writer.WriteInt16(8);
            writer.Write(pageSetup.LeftMargin());
        }
        if (pageSetup.RightMargin() >= 0d)
        {
            writer.WriteInt16(39);
            writer.WriteInt16(8);
            writer.Write(pageSetup.RightMargin());
        }
        if (pageSetup.TopMargin() >= 0d)
        {
            writer.WriteInt16(40);
            writer.WriteInt16(8);
            writer.Write(pageSetup.TopMargin());
        }
        if (pageSetup.BottomMargin() >= 0d)
        {
            writer.WriteInt16(41);
            writer.WriteInt16(8);
            writer.Write(pageSetup.BottomMargin());
        }
        if (pageSetup.PrinterData != null)
        {
            ContinuePacket record = new ContinuePacket();
            record.SetData(pageSetup.PrinterData);
            record.WriteTo(writer);
        }
        MarkerPacket packet = new MarkerPacket();
        packet.SetPayload(pageSetup.GetSetupRecord());
        packet.WriteTo(writer);
    }
    private bool HasBrightness()
    {
        if (Margins != null && Margins.GetLayer() != null && Margins.GetLayer().Brightness() != 0d)
            return true;
        for (int i = 0; i < Records.Count; i++)
        {
            CellEntry entry = Records.GetAt(i);
            if (entry.FormatData() != null && entry.FormatData().Brightness() != 0d)
                return true;
        }
        if (FormPanel != null && FormPanel.Brightness() != 0d)
            return true;
        if (ControlHost != null && ControlHost.Brightness() != 0d)
            return true;
        if (BinaryPart != null && BinaryPart.GetLayer() != null && BinaryPart.GetLayer().Brightness() != 0d)
            return true;
        if (TextBlock != null && TextBlock.GetLayer() != null && TextBlock.GetLayer().Brightness() != 0d)
            return true;
        return false;
    }
    #endregion Methods
}
