/*
 * Represents one entry of a CellList: it keeps its position, a raw value (a string or token
 * bytes), up to three parsed formula objects, and several sub-objects that are only created on
 * first access. Most formatting reads check a per-cell CellFormat12 override first and otherwise
 * fall back to the text body of cellValue, a ChartFormat taken from the owning sheet's styles list
 * that other cells can also reference. ParseFormula and SetHasText move the cell to another entry
 * of that list: they reuse a matching entry or add a new one, and they drop the old entry when
 * this cell was its only user. CopyFrom copies another cell's state, rebuilding formula objects
 * through CellFactory and remapping them. cellValue must be assigned through AssignCellValue,
 * SetFirstCell, CopyFrom or ParseFormula before most members are used, because the constructor
 * leaves it null.
 */
using System;
using System.Drawing;
internal class SheetCell {
    /// <summary>
    /// Position given at construction and returned by Index(); CopyFrom overwrites it with the
    /// source's value. FindIndex instead computes the cell's actual place in sheetRows.
    /// </summary>
    private int index;
    /// <summary>
    /// The value -1 means "not set", and CachedIndex() then falls back to index.
    /// </summary>
    private int cachedIndex = -1;
    private NodeList validation;
    /// <summary>
    /// Per-cell format override. It stays null until CellStyleOrCreate runs, and while it is null
    /// most getters read the shared text body instead.
    /// </summary>
    private CellFormat12 cellStyle;
    internal TextHolder annotations;
    private CellList sheetRows;
    /// <summary>
    /// Holds null, a string, or the byte[] returned by a parsed formula's Data(); TextValue and
    /// CopyFrom handle exactly these three cases.
    /// </summary>
    private object rawValue;
    /// <summary>
    /// ParseValue resets this to null and sets it to "" for blank input; CopyFrom copies it only
    /// when the source has a raw value.
    /// </summary>
    internal string displayText;
    private string label = "";
    /// <summary>
    /// The three formula objects below are null when unset; their string accessors then return
    /// null.
    /// </summary>
    private IRecordProperties formula = null;
    private IRecordProperties displayFormula = null;
    private IRecordProperties arrayFormula = null;
    private BorderSet2 borders = null;
    internal int recordIndex;
    private AttributeSet comments = null;
    /// <summary>
    /// Entry from the owning sheet's styles list. It is not set by the constructor, yet
    /// CellStyleOrCreate, ValueToken and the many pass-through accessors dereference it.
    /// </summary>
    private ChartFormat cellValue;
    /// <summary>
    /// SetFormula sets this to true when it stores a formula; CopyFrom copies it from the source
    /// cell.
    /// </summary>
    private bool dirty = false;
    private CellSource primaryStyle;
    private CellSource secondaryStyle;
    private bool inherited = true;
    private bool locked = false;
    private bool rowHidden = false;
    private bool mergedCell = false;
    /// <summary>
    /// -1 until assigned; CopyFrom copies it from the source cell.
    /// </summary>
    internal int linkIndex = -1;
    private CellRange2 linkTarget;
    private StyleSource2 cachedFont;
    private StyleFormat shapeProperties;
    private StyleFormat eventBinding;
    /// <summary>
    /// Stores only the position and the owning list and creates an empty TextHolder. The workbook
    /// and sheet are always looked up later through rows.
    /// </summary>
    internal SheetCell(Workbook2 workbook, CellList rows, int position) {
        index = position;
        sheetRows = rows;
        annotations = new TextHolder();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Index() {
        return index;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Index(int value) {
        index = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int CachedIndex() {
        if (cachedIndex == -1) {
            return Index();
        } else {
            return cachedIndex;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void CachedIndex(int value) {
        cachedIndex = value;
    }
    /// <summary>
    /// Moves this cell inside sheetRows by count, clamping at the list ends. For a cell at position
    /// 3 in a 5-item list, count -5 gives end -2, which is clamped to 0, so MoveItem(3,0) runs.
    /// Count 1 gives end 3+1+1=5, which is clamped to 4, so MoveItemTo(3,4) runs. The start
    /// position comes from FindIndex, which reports 0 when the cell is missing.
    /// </summary>
    public void ExpandRange(int count) {
        if (count < 0) {
            int start;
            int end;
            start = FindIndex();
            end = FindIndex() + count;
            if (end < 0) {
                end = 0;
            }
            // The backward case uses MoveItem with start+count, while the forward case below uses
            // MoveItemTo with an extra +1.
            sheetRows.MoveItem(start, end);
        } else {
            int start;
            int end;
            start = FindIndex();
            end = start + count + 1;
            if (end >= sheetRows.Count) {
                end = sheetRows.Count - 1;
            }
            sheetRows.MoveItemTo(start, end);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public NodeList Validation() {
        if (validation == null) {
            validation = new NodeList(this);
        }
        return validation;
    }
    internal NodeList ExistingValidation() {
        return validation;
    }
    internal void ClearValidation() {
        validation = null;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public Animator ChartElement() {
        return CellStyleOrCreate().mws();
    }
    internal Animator ChartElementOrNull() {
        if (cellStyle == null) {
            return null;
        } else {
            return cellStyle.mwv();
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public StyleSource2 Font() {
        return CellStyleOrCreate().mwt();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public StyleSource2 FontBase() {
        return CellStyleOrCreate().mwt();
    }
    internal StyleSource2 FontOrNull() {
        if (cellStyle == null) {
            return null;
        } else {
            return cellStyle.mwu();
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal CellFormat12 CellStyleOrCreate() {
        if (cellStyle == null) {
            cellStyle = new CellFormat12(this);
            if (cellValue.GetTextBody() != null) {
                cellStyle.mwm(cellValue.GetTextBody());
            }
        }
        return cellStyle;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void AssignCellStyle(CellFormat12 value) {
        cellStyle = value;
    }
    internal CellFormat12 CellStyle() {
        return cellStyle;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal CellList SheetRows() {
        return sheetRows;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal Workbook2 Workbook() {
        // Workbook and sheet are resolved through the owning CellList on each call rather than
        // stored on the cell.
        return sheetRows.Formats();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SheetContext Sheet() {
        return sheetRows.Styles();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string TextValue() {
        if (rawValue == null) {
            return "";
        }
        if (rawValue is byte[]) {
            byte[] data;
            data = (byte[]) rawValue;
            return Workbook().feb().EncodeSegment(-1, -1, data, 0, 0, false);
        }
        if (rawValue is string) {
            return (string) this.rawValue;
        }
        return "";
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void ParseValue(string value) {
        string text;
        this.displayText = null;
        if (value == null) {
            this.rawValue = null;
        } else {
            text = value.Trim();
            if (text == "") {
                this.rawValue = "";
                this.displayText = "";
            } else {
                if (text[0] == '=') {
                    text = text.Substring(1);
                    IRecordProperties parsed;
                    parsed = CellFactory.amnr(Workbook(), Sheet(), text);
                    this.rawValue = parsed.Data();
                } else {
                    this.rawValue = text;
                }
            }
        }
    }
    /// <summary>
    /// Stores the value directly, with no parsing and no reset of displayText.
    /// </summary>
    internal void AssignValue(object value) {
        this.rawValue = value;
    }
    internal object RawValue() {
        return rawValue;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Label() {
        return label;
    }
    internal void SetLabel(string value) {
        label = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int FormulaLength() {
        if (formula == null) {
            return 0;
        }
        int length;
        length = formula.Length();
        return length;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool FormulaDiffers() {
        return formula.Left() != formula.Width();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string FormulaText() {
        if (formula == null) {
            return null;
        }
        string text;
        text = this.formula.Title();
        return text;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetFormula(string value) {
        string text;
        text = NormalizeFormula(value);
        if (text == null || text == "") {
            this.formula = null;
        } else {
            this.formula = CellFactory.amnr(Workbook(), Sheet(), text);
            this.dirty = true;
            if (validation != null) {
                validation.RemoveTail();
            }
        }
    }
    /// <summary>
    /// Trims the text and strips one leading '=', returning null for null, blank or "=" alone. For
    /// example "=SUM(A1)" becomes "SUM(A1)", " = " becomes null, and "A1" stays "A1".
    /// </summary>
    private string NormalizeFormula(string text) {
        if (text == null) {
            return null;
        }
        text = text.Trim();
        if (text == "") {
            return null;
        } else {
            if (text[0] == '=') {
                text = text.Substring(1);
                if (text == "") {
                    return null;
                }
            }
        }
        return text;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal IRecordProperties FormulaObject() {
        return formula;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFormulaObject(IRecordProperties value) {
        formula = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string DisplayFormula() {
        if (displayFormula == null) {
            return null;
        }
        return this.displayFormula.Title();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetDisplayFormula(string value) {
        string text;
        text = NormalizeFormula(value);
        if (text == null) {
            this.displayFormula = null;
        } else {
            this.displayFormula = CellFactory.amnr(Workbook(), Sheet(), text);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal IRecordProperties DisplayFormulaObject() {
        return this.displayFormula;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetDisplayFormulaObject(IRecordProperties value) {
        displayFormula = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string ArrayFormula() {
        if (arrayFormula == null) {
            return null;
        }
        return this.arrayFormula.Title();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetArrayFormula(string value) {
        string text;
        text = NormalizeFormula(value);
        if (text == null) {
            this.arrayFormula = null;
        } else {
            this.arrayFormula = CellFactory.amnr(Workbook(), Sheet(), text);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal IRecordProperties ArrayFormulaObject() {
        return arrayFormula;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetArrayFormulaObject(IRecordProperties value) {
        arrayFormula = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public BorderSet2 Borders() {
        if (borders == null) {
            borders = new BorderSet2(this);
        }
        return borders;
    }
    internal BorderSet2 BordersOrNull() {
        return borders;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsWrapped() {
        if (cellStyle == null || !cellStyle.mxb()) {
            if (cellValue.GetTextBodyRef() != null) {
                return cellValue.GetTextBody().mxa();
            } else {
                return false;
            }
        } else {
            return CellStyleOrCreate().mxa();
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetWrapped(bool value) {
        CellStyleOrCreate().mwv(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsShrunk() {
        if (cellStyle == null) {
            return false;
        } else {
            return CellStyleOrCreate().mxe();
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetMerged(bool value) {
        CellStyleOrCreate().mxf(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsFilled() {
        if (!SegmentCollection2.IsPrintKind(ValueToken())) {
            return false;
        }
        if (cellStyle != null && cellStyle.mxd()) {
            return CellStyleOrCreate().mxc();
        }
        if (cellValue.GetTextBody() == null) {
            return false;
        }
        return cellValue.GetTextBody().mxc();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetFilled(bool value) {
        if (SegmentCollection2.IsPrintKind(ValueToken())) {
            CellStyleOrCreate().mwp(value);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public HorizontalAlignment3 Alignment() {
        if (!SegmentCollection2.IsNumericCode(ValueToken())) {
            return default(HorizontalAlignment3);
        }
        if (cellStyle != null) {
            return CellStyleOrCreate().mwq();
        }
        if (cellValue.GetTextBody() == null) {
            return default(HorizontalAlignment3);
        }
        return cellValue.GetTextBody().mwq();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetAlignment(HorizontalAlignment3 value) {
        if (!SegmentCollection2.IsNumericCode(ValueToken())) {
            return;
        }
        CellStyleOrCreate().mwo(value);
    }
    /// <summary>
    /// Skips the numeric-code check in SetAlignment and writes through mwm instead of mwo.
    /// </summary>
    internal void AssignAlignment(HorizontalAlignment3 value) {
        CellStyleOrCreate().mwm(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public HorizontalAlignment3 AlignmentValue() {
        return Alignment();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetAlignmentValue(HorizontalAlignment3 value) {
        SetAlignment(value);
    }
    /// <summary>
    /// Copies state from other into this cell. The shared format is chosen by the index the
    /// source's format has in its own list, so the two sheets' styles lists must line up by index.
    /// Objects held by the source are rebuilt for this cell rather than shared, except cachedFont.
    /// Fields such as label, rowHidden, mergedCell, linkTarget and eventBinding are not copied.
    /// </summary>
    internal void CopyFrom(SheetCell other, CopyOptions options) {
        // This runs first, because the shapeProperties copy further down builds its owner from the
        // newly assigned cellValue.
        AssignCellValue(sheetRows.Owner().styles[other.CellValue().FindOwnerIndex()]);
        if (other.cellStyle != null) {
            this.cellStyle = new CellFormat12(this);
            cellStyle.mwm(other.cellStyle);
        }
        if (other.primaryStyle != null) {
            // The primary and secondary style objects are created on this cell when needed and
            // filled from the source through aokb.
            PrimaryStyle().aokb(other.PrimaryStyle());
        }
        if (other.secondaryStyle != null) {
            SecondaryStyle().aokb(other.SecondaryStyle());
        }
        // When the source has no raw value, this cell keeps its current rawValue and displayText.
        if (other.rawValue != null) {
            displayText = other.displayText;
            // Strings are shared by reference. Token bytes are loaded into a parser bound to the
            // source workbook and sheet, then copied into a parser bound to this cell's workbook
            // and sheet, with remapping through the source sheet's jtv().
            if (other.rawValue is string) {
                rawValue = other.rawValue;
            } else if (other.rawValue is byte[]) {
                IRecordProperties source;
                IRecordProperties target;
                source = CellFactory.amnr(other.Workbook(), other.Sheet());
                source.SetTokenBytes((byte[]) other.rawValue);
                target = CellFactory.amnr(Workbook(), Sheet());
                target.CopyWithRemap(source, other.Sheet().jtv(), options);
                rawValue = target.Data();
            }
        }
        // Each formula is rebuilt on this cell's workbook and sheet and remapped through this
        // cell's Sheet().jtv(), not the source sheet's as for the raw value above.
        if (other.formula != null) {
            formula = CellFactory.amnr(Workbook(), Sheet());
            formula.CopyWithRemap(other.formula, Sheet().jtv(), options);
        }
        if (other.displayFormula != null) {
            displayFormula = CellFactory.amnr(Workbook(), Sheet());
            displayFormula.CopyWithRemap(other.displayFormula, Sheet().jtv(), options);
        }
        if (other.arrayFormula != null) {
            arrayFormula = CellFactory.amnr(Workbook(), Sheet());
            arrayFormula.CopyWithRemap(other.arrayFormula, Sheet().jtv(), options);
        }
        // A null source clears this cell's comments; otherwise the source's comments are merged
        // into this cell's set through abku, creating the set if needed.
        if (other.comments == null) {
            comments = null;
        } else {
            if (comments == null) {
                this.comments = new AttributeSet(this, SheetRows().Owner());
            }
            comments.abku(other.comments);
        }
        // Validation and borders are copied only when the source has entries. If the source has
        // none, whatever this cell already holds is kept.
        if (other.validation != null && other.validation.ItemCount() != 0) {
            Validation().CopyFrom(other.validation);
        }
        if (other.borders != null && other.borders.Count > 0) {
            Borders().fqf(other.Borders());
        }
        // These plain fields are copied as they are; cachedFont ends up as the same reference on
        // both cells.
        index = other.index;
        dirty = other.dirty;
        inherited = other.inherited;
        cachedFont = other.cachedFont;
        if (other.shapeProperties != null) {
            // Built from the owner of this cell's shared format, with ConnectorKind.Row, matching
            // ShapeProperties().
            this.shapeProperties = new StyleFormat(cellValue.GetOwner().GetOwner(), this, ConnectorKind.Row);
            shapeProperties.CopyAll(other.shapeProperties);
        }
        locked = other.locked;
        linkIndex = other.linkIndex;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public AttributeSet Comments() {
        if (comments == null) {
            this.comments = new AttributeSet(this, SheetRows().Owner());
        }
        return comments;
    }
    internal AttributeSet CommentsOrNull() {
        return comments;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int CellKind() {
        return cellValue.FindOwnerIndex();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public TokenKind3 ValueToken() {
        return cellValue.GetShapeType();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void ParseFormula(TokenKind3 kind) {
        SheetModel sheet;
        ChartFormat current;
        bool single;
        bool visible;
        if (cellValue.GetShapeType() == kind) {
            return;
        }
        sheet = sheetRows.Owner();
        // With a single row, or when either the new kind or the sheet's current Layout is a
        // numeric code, only sheet.Layout changes and cellValue is left alone.
        if (sheetRows.Count == 1) {
            sheet.Layout = kind;
            return;
        }
        if (SegmentCollection2.IsNumericCode(kind)) {
            sheet.Layout = kind;
            return;
        }
        if (SegmentCollection2.IsNumericCode(sheet.Layout)) {
            sheet.Layout = kind;
            return;
        }
        // Visible kinds are always rejected with a RecordException.
        if (SegmentCollection2.IsVisibleKind(kind)) {
            throw new RecordException(ErrorCode.RowUnusable, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        }
        // Switching between two link kinds only adjusts font visibility, wrapping and error kind.
        // For example, LinkOpenHigh sets the font visible, turns wrapping on and sets the error
        // kind to Automatic. No format is replaced.
        if (SegmentCollection2.IsLinkKind(kind) && SegmentCollection2.IsLinkKind(cellValue.GetShapeType())) {
            switch (kind) {
                case TokenKind3.LinkPlain:
                    Font().Visible = false;
                    SetErrorKind(AlignmentKind5.Automatic);
                    return;
                case TokenKind3.LinkOpen:
                    Font().Visible = true;
                    SetWrapped(true);
                    SetErrorKind(AlignmentKind5.None);
                    return;
                case TokenKind3.LinkOpenHigh:
                    Font().Visible = true;
                    SetWrapped(true);
                    SetErrorKind(AlignmentKind5.Automatic);
                    return;
                case TokenKind3.LinkClosed:
                case TokenKind3.LinkClosedHigh:
                    Font().Visible = true;
                    SetWrapped(false);
                    SetErrorKind(AlignmentKind5.Automatic);
                    return;
                default:
                    return;
            }
        }
        // Switching between a filter kind and its marked partner only flips the error kind:
        // Automatic when leaving the marked form, None when entering it. Any other combination
        // breaks out to the general path below.
        if (SegmentCollection2.IsFilterKind(kind)) {
            switch (kind) {
                case TokenKind3.Outline:
                    if (cellValue.GetShapeType() == TokenKind3.OutlineMarked) {
                        SetErrorKind(AlignmentKind5.Automatic);
                        return;
                    }
                    break;
                case TokenKind3.OutlineSplit:
                    if (cellValue.GetShapeType() == TokenKind3.OutlineSplitMarked) {
                        SetErrorKind(AlignmentKind5.Automatic);
                        return;
                    }
                    break;
                case TokenKind3.Grid:
                    if (cellValue.GetShapeType() == TokenKind3.GridMarked) {
                        SetErrorKind(AlignmentKind5.Automatic);
                        return;
                    }
                    break;
                case TokenKind3.OutlineMarked:
                    if (cellValue.GetShapeType() == TokenKind3.Outline) {
                        SetErrorKind(AlignmentKind5.None);
                        return;
                    }
                    break;
                case TokenKind3.OutlineSplitMarked:
                    if (cellValue.GetShapeType() == TokenKind3.OutlineSplit) {
                        SetErrorKind(AlignmentKind5.None);
                        return;
                    }
                    break;
                case TokenKind3.GridMarked:
                    if (cellValue.GetShapeType() == TokenKind3.Grid) {
                        SetErrorKind(AlignmentKind5.None);
                        return;
                    }
                    break;
            }
        }
        // For group kinds, a SurfaceFlat current format only gets a locked chart element and an
        // error kind. A SurfaceWire current format is retyped in place, which also affects other
        // cells that share it. The SurfaceWire request retypes in place and then still continues
        // to the general path.
        if (SegmentCollection2.IsGroupKind(cellValue.GetShapeType())) {
            switch (kind) {
                case TokenKind3.Surface:
                    switch (cellValue.GetShapeType()) {
                        case TokenKind3.SurfaceFlat:
                            ChartElement().muq(LockState.Locked);
                            SetErrorKind(AlignmentKind5.Automatic);
                            return;
                        case TokenKind3.SurfaceWire:
                            cellValue.SetShapeType(kind);
                            return;
                    }
                    break;
                case TokenKind3.SurfaceFlat:
                    switch (cellValue.GetShapeType()) {
                        case TokenKind3.SurfaceFlat:
                            ChartElement().muq(LockState.Locked);
                            SetErrorKind(AlignmentKind5.None);
                            return;
                        case TokenKind3.SurfaceWire:
                            cellValue.SetShapeType(kind);
                            return;
                    }
                    break;
                case TokenKind3.SurfaceWire:
                    cellValue.SetShapeType(kind);
                    break;
            }
        }
        // General path. It records whether this cell is the only user of its format and whether
        // that format is visible, and drops the validation list.
        current = cellValue;
        single = current.CountMatchingItems() == 1;
        visible = current.GetVisible();
        ClearValidation();
        // Kinds outside the current format's range cannot be applied to a visible format, which
        // raises a RecordException. Otherwise the target visibility becomes true. If nothing in
        // the styles list matches, an only user is retyped and made visible in place, and a shared
        // format is replaced by a new visible one. If there is a match, the first visible format
        // must be in range with the requested kind, or a RecordException is raised.
        if (!SegmentCollection2.IsInRange(current.GetShapeType(), kind)) {
            if (current.GetVisible()) {
                throw new RecordException(ErrorCode.RowUnusable, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
            }
            visible = true;
            if (!sheet.styles.AnyMatch()) {
                if (single) {
                    cellValue.SetShapeType(kind);
                    CellValue().SetVisible(true);
                    return;
                }
                cellValue.FindOwnerIndex();
                cellValue = new ChartFormat(sheet.styles, kind, true);
                sheet.styles.AddItem(cellValue);
                return;
            }
            if (!SegmentCollection2.IsInRange(sheet.styles.FindItem(true).GetShapeType(), kind)) {
                throw new RecordException(ErrorCode.RowUnusable, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
            }
        }
        // An only user's old format is removed before the search, so it is not left unused in the
        // list. cellValue keeps pointing at it until it is reassigned below.
        if (single) {
            sheet.styles.RemoveItem(cellValue);
        }
        // Reuses the first format with the target visibility and exactly this kind. Failing that,
        // it takes the first equivalent format and retypes it, which affects every cell sharing
        // it. If neither exists, a new format is added.
        foreach (ChartFormat item in sheet.styles) {
            if (item.GetVisible() != visible) {
                continue;
            }
            if (item.GetShapeType() == kind) {
                cellValue = item;
                return;
            }
            if (SegmentCollection2.AreEquivalent(item.GetShapeType(), kind)) {
                cellValue = item;
                item.SetShapeType(kind);
                return;
            }
        }
        cellValue = new ChartFormat(sheet.styles, kind, visible);
        sheet.styles.AddItem(cellValue);
    }
    internal void SetFirstCell(TokenKind3 kind) {
        // Points this cell at the first entry of the owning sheet's styles list.
        cellValue = sheetRows.Owner().styles[0];
    }
    internal TokenKind3 CurrentToken() {
        return cellValue.GetShapeType();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ChartFormat CellValue() {
        return cellValue;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void AssignCellValue(ChartFormat value) {
        cellValue = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsDirty() {
        return dirty;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetDirty(bool value) {
        dirty = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasDefinedFormula() {
        if (!sheetRows.Owner().IsHidden) {
            return true;
        }
        if (formula != null) {
            return formula.IsHidden();
        }
        return false;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ShapeFormat CellFormat() {
        return CellStyleOrCreate().mwx();
    }
    internal ShapeFormat CellFormatOrNull() {
        if (cellStyle == null) {
            return null;
        }
        return cellStyle.mwy();
    }
    /// <summary>
    /// Prefers the override's mwy(), then the shared text body's mwy(), and returns null when
    /// neither is available.
    /// </summary>
    internal ShapeFormat ResolvedCellFormat() {
        if (cellStyle != null && cellStyle.mwy() != null) {
            return cellStyle.mwy();
        }
        if (cellValue.GetTextBodyRef() != null) {
            return cellValue.GetTextBodyRef().mwy();
        }
        return null;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public AlignmentKind5 ErrorKind() {
        return CellFormat().Kind();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetErrorKind(AlignmentKind5 value) {
        CellFormat().SetKind(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Indent() {
        return CellFormat().ScaleLevel();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetIndent(int size) {
        if (size > 72 || size < 2) {
            return;
        }
        CellFormat().SetScaleLevel(size);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public Color TextColor() {
        return CellFormat().FillColor();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetTextColor(Color value) {
        CellFormat().SetFillColor(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public LockState PatternKind() {
        return CellFormat().FillType();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetPatternKind(LockState value) {
        CellFormat().SetFillType(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public Color BorderColor() {
        return CellFormat().LineColor();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetBorderColor(Color value) {
        CellFormat().SetLineColor(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public LockState BorderStyle() {
        return CellFormat().LineType();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetBorderStyle(LockState value) {
        CellFormat().SetLineType(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool HasText() {
        return cellValue.GetVisible();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetHasText(bool value) {
        SheetModel sheet;
        ChartFormat existing, created;
        if (cellValue.GetVisible() == value) {
            return;
        }
        if (SegmentCollection2.IsNumericCode(cellValue.GetShapeType())) {
            throw new RecordException(ErrorCode.RowUnusable, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        }
        if (!cellValue.GetVisible() && sheetRows.CountMatching(false) <= 1) {
            throw new RecordException(ErrorCode.RowUnusable, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        }
        sheet = sheetRows.Owner();
        if (cellValue.CountMatchingItems() == 1) {
            sheet.styles.RemoveItem(cellValue);
        }
        existing = sheet.styles.FindItem(value);
        // When no format with the requested visibility exists yet, the current one is cloned with
        // the new visibility and added to the list.
        if (existing == null) {
            created = new ChartFormat(sheet.styles);
            created.CopyFrom(cellValue);
            created.SetVisible(value);
            cellValue = created;
            sheet.styles.AddItem(created);
            // After that clone, the sheet's right border is set to Fixed when a cell becomes
            // visible, but only if neither the top nor the right border reports rzw() and the left
            // border's rzr() is 0.
            if (!value) {
                return;
            }
            if (sheet.TopBorder().rzw()) {
                return;
            }
            if (sheet.RightBorder().rzw()) {
                return;
            }
            if (sheet.LeftBorder().rzr() != 0) {
                return;
            }
            sheet.RightBorder().ryy(ValueKind5.Fixed);
            return;
        }
        // When a format with the requested visibility exists, its kind must be in range with this
        // cell's kind, or a RecordException is raised.
        if (!SegmentCollection2.IsInRange(existing.GetShapeType(), cellValue.GetShapeType())) {
            throw new RecordException(ErrorCode.RowUnusable, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        }
        // The search mirrors ParseFormula: an exact kind match first, then an equivalent format
        // that is retyped to this cell's kind, and otherwise a new clone added to the list.
        foreach (ChartFormat item in sheet.styles) {
            if (item.GetVisible() != value) {
                continue;
            }
            if (item.GetShapeType() == cellValue.GetShapeType()) {
                cellValue = item;
                return;
            }
            if (SegmentCollection2.AreEquivalent(item.GetShapeType(), cellValue.GetShapeType())) {
                item.SetShapeType(cellValue.GetShapeType());
                cellValue = item;
                return;
            }
        }
        created = new ChartFormat(sheet.styles);
        created.CopyFrom(cellValue);
        created.SetVisible(value);
        cellValue = created;
        sheet.styles.AddItem(created);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public CellSource PrimaryStyle() {
        if (primaryStyle == null) {
            primaryStyle = new CellSource(this, false);
        }
        return primaryStyle;
    }
    internal CellSource PrimaryStyleOrNull() {
        return primaryStyle;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public CellSource SecondaryStyle() {
        if (secondaryStyle == null) {
            secondaryStyle = new CellSource(this, true);
        }
        return secondaryStyle;
    }
    internal CellSource SecondaryStyleOrNull() {
        return secondaryStyle;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsBound() {
        return cellValue.IsResizable();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetBound(bool value) {
        cellValue.SetResizable(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public StyleSource2 PrimaryFont() {
        return cellValue.GetBorder();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsLinked() {
        return cellValue.GetLocked();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetLinked(bool value) {
        cellValue.SetLocked(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public StyleSource2 SecondaryFont() {
        return cellValue.GetShadow();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsSealed() {
        return cellValue.GetPrintable();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetSealed(bool value) {
        cellValue.SetPrintable(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public StyleSource2 TertiaryFont() {
        return cellValue.GetGlow();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsTertiary() {
        return cellValue.GetFlipped();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetTertiary(bool value) {
        cellValue.SetFlipped(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public BookRecord Decoration() {
        return cellValue.GetPosition();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public BookRecord Underline() {
        return cellValue.GetSize();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsUnderlined() {
        return cellValue.IsDirty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetUnderlined(bool value) {
        cellValue.SetDirty(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public short FontSize() {
        return (short) cellValue.GetSpacing();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetFontSize(short value) {
        cellValue.SetSpacing(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public short Weight() {
        return (short) cellValue.GetRotation();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetWeight(short value) {
        cellValue.SetRotation(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public short Rotation() {
        return (short) cellValue.GetOffsetX();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetRotation(short value) {
        cellValue.SetOffsetX(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public short Spacing() {
        return (short) cellValue.GetScalePercent();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetSpacing(short value) {
        cellValue.SetScalePercent(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ViewMode4 Margin() {
        return cellValue.GetColorScheme();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetMargin(ViewMode4 value) {
        cellValue.SetColorScheme(value);
        cellValue.SetAutoScale(false);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public double Scale() {
        return cellValue.GetScale();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetScale(double value) {
        cellValue.SetScale(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsAutoFit() {
        return cellValue.GetAutoScale();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Offset() {
        return cellValue.GetZoom();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetOffset(int value) {
        cellValue.SetZoom(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public GradientDirection Anchor() {
        return cellValue.GetStyleInfo();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetAnchor(GradientDirection value) {
        cellValue.SetStyleInfo(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsVisible() {
        return cellValue.GetTracking();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetVisible(bool value) {
        cellValue.SetTracking(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Priority() {
        return cellValue.GetTilt();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetPriority(int value) {
        cellValue.SetTilt(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int RowSpan() {
        if (cellStyle != null && cellStyle.mww() != null) {
            return cellStyle.mww().mxk();
        } else if (cellValue.GetTextBodyRef() == null) {
            return 0;
        } else if (cellValue.GetTextBody().mww() == null) {
            return 0;
        } else {
            return cellValue.GetTextBody().mwz().mxk();
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetRowSpan(int value) {
        if (SegmentCollection2.IsFormatKind(cellValue.GetShapeType()) || SegmentCollection2.IsBorderKind(cellValue.GetShapeType())) {
            CellStyleOrCreate().mwz().mxk(value);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasSpan() {
        if (cellStyle != null && cellStyle.mww() != null) {
            return false;
        }
        if (cellValue.GetTextBodyRef() == null) {
            return true;
        }
        if (cellValue.GetTextBody().mww() == null) {
            return true;
        }
        return false;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsHidden() {
        return cellValue.GetSnapToGrid();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetHidden(bool value) {
        cellValue.SetSnapToGrid(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsPrinted() {
        return cellValue.GetDrawingEnabled();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetPrinted(bool value) {
        cellValue.SetDrawingEnabled(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsLocked() {
        return locked;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLocked(bool value) {
        locked = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsRowHidden() {
        return rowHidden;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetRowHidden(bool value) {
        rowHidden = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsMergedCell() {
        return mergedCell;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetMergedCell(bool value) {
        mergedCell = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal CellRange2 LinkTarget() {
        return linkTarget;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLinkTarget(CellRange2 value) {
        linkTarget = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public StyleSource2 FontCopy() {
        return cellValue.GetFill();
    }
    internal StyleSource2 CachedFont() {
        return cachedFont;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal StyleFormat ShapeProperties() {
        if (shapeProperties == null) {
            shapeProperties = new StyleFormat(cellValue.GetOwner().GetOwner(), this, ConnectorKind.Row);
        }
        return shapeProperties;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int FindIndex() {
        int position;
        for (position = 0; position < SheetRows().Count; position += 1) {
            if (ReferenceEquals(sheetRows[position], this)) {
                return position;
            }
        }
        return 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public CellRecord4 CurrentItem() {
        ItemList items = SheetRows().Owner().Canvas.yru();
        return items[FindIndex()];
    }
    internal CellRecord4 CurrentItemOrNull() {
        if (SheetRows().Owner().Canvas.yrw() == null) {
            return null;
        }
        return SheetRows().Owner().Canvas.yru().pjd(FindIndex());
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsFiltered() {
        if (cellStyle == null) {
            if (cellValue.GetTextBodyRef() == null) {
                return false;
            }
            return cellValue.GetTextBody().mwf;
        }
        return cellStyle.mwf;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public StyleFormat EventBinding() {
        if (eventBinding == null) {
            eventBinding = new StyleFormat(sheetRows.Owner(), this, ConnectorKind.Column);
        }
        return eventBinding;
    }
    internal StyleFormat EventBindingOrNull() {
        return eventBinding;
    }
}
