internal class CellProperties
{
    internal System.Collections.ArrayList Entries;
    private Worksheet2 sheet;
    private ValueKind7 kind;
    private Animator font;
    private object firstValue;
    private object secondValue;
    private double firstStep;
    private double secondStep;
    private StyleSource2 border;
    private double scale;
    internal bool IsDirty;
    private ValueKind5 valueKind;
    private bool hasChanges;
    private bool isFirstOption;
    private bool isHidden;
    private Coordinate2 extraPattern;
    private LegendPosition parent;
    private ShapeFormat2 comment;
    private TextBoxFormat shape;
    internal bool IsActive;
    private AlignmentKind2 validation;
    private Alignment3 brush;
    private Alignment3 foregroundBrush;
    private Alignment3 backgroundBrush;
    private bool isMerged;
    private StyleSource2 lineBorder;
    private StyleSource2 outlineBorder;
    private StyleFormat conditionList;
    private StyleFormat sourceList;
    private StyleFormat filterList;
    internal string Name = "";
    private ImageFormat3 mode = ImageFormat3.Automatic;
    private bool isEmptyValue = true;
    private bool isNumericFlag = true;
    private bool isAutoFirstStep = true;
    private bool isAutoSecondStep = true;
    private RowLayout2 fill = RowLayout2.Outside;
    private RowLayout2 pattern = RowLayout2.None;
    private SaveMode lineStyle = SaveMode.NextToAxis;
    private double tolerance = 10.0;
    private bool isSecondOption = true;
    private int priority = 1;
    private bool isAutoPriority = true;
    private int index = 1;
    private bool isCommentHidden = true;
    private bool isAutoBrush = true;
    private bool isFlagged = true;

    internal CellProperties(ValueKind7 kind, bool isMerged, Worksheet2 sheet)
    {
        this.sheet = sheet;
        this.kind = kind;
        if (kind == ValueKind7.Category)
        {
            scale = 1.0;
        }
        SetMerged(isMerged);
    }

    internal Worksheet2 Sheet()
    {
        return sheet;
    }

    internal ValueKind7 Kind()
    {
        return kind;
    }

    internal void SetKind(ValueKind7 newKind)
    {
        kind = newKind;
    }

    internal ImageFormat3 Mode()
    {
        return mode;
    }

    internal void SetMode(ImageFormat3 newMode)
    {
        mode = newMode;
    }

    public Animator Font()
    {
        if (font == null)
        {
            font = new Animator(sheet, this);
        }
        return font;
    }

    internal Animator CurrentFont()
    {
        return font;
    }

    internal bool IsValueEmpty()
    {
        return isEmptyValue;
    }

    public bool IsEmptyValue()
    {
        return isEmptyValue;
    }

    public void SetIsEmptyValue(bool empty)
    {
        isEmptyValue = empty;
    }

    public object ReadValue()
    {
        return firstValue;
    }

    public void WriteValue(object newValue)
    {
        if (newValue == null)
        {
            isEmptyValue = true;
            return;
        }
        switch (System.Type.GetTypeCode(newValue.GetType()))
        {
            case System.TypeCode.SByte:
                firstValue = (double)(sbyte)newValue;
                break;
            case System.TypeCode.Byte:
                firstValue = (double)(byte)newValue;
                break;
            case System.TypeCode.Int16:
                firstValue = (double)(short)newValue;
                break;
            case System.TypeCode.UInt16:
                firstValue = (double)(ushort)newValue;
                break;
            case System.TypeCode.Int32:
                firstValue = (double)(int)newValue;
                break;
            case System.TypeCode.UInt32:
                firstValue = (double)(uint)newValue;
                break;
            case System.TypeCode.Int64:
                firstValue = (double)(long)newValue;
                break;
            case System.TypeCode.UInt64:
                firstValue = (double)(ulong)newValue;
                break;
            case System.TypeCode.Single:
                firstValue = (double)(float)newValue;
                break;
            case System.TypeCode.Decimal:
                firstValue = (double)(decimal)newValue;
                break;
            case System.TypeCode.Double:
            case System.TypeCode.DateTime:
                firstValue = newValue;
                break;
            default:
                throw new RecordException(ErrorCode.InvalidValue, "");
        }
        isEmptyValue = false;
    }

    internal void SetValueRaw(object newValue)
    {
        firstValue = newValue;
    }

    internal void SetSecondValueRaw(object newValue)
    {
        secondValue = newValue;
    }

    public bool IsNumericFlag()
    {
        return isNumericFlag;
    }

    public void SetNumericFlag(bool flag)
    {
        isNumericFlag = flag;
    }

    internal bool HasNumericFlag()
    {
        return isNumericFlag;
    }

    public object SecondValue()
    {
        return secondValue;
    }

    public void SetSecondValue(object newValue)
    {
        if (newValue == null)
        {
            isNumericFlag = true;
            return;
        }
        switch (System.Type.GetTypeCode(newValue.GetType()))
        {
            case System.TypeCode.SByte:
                secondValue = (double)(sbyte)newValue;
                break;
            case System.TypeCode.Byte:
                secondValue = (double)(byte)newValue;
                break;
            case System.TypeCode.Int16:
                secondValue = (double)(short)newValue;
                break;
            case System.TypeCode.UInt16:
                secondValue = (double)(ushort)newValue;
                break;
            case System.TypeCode.Int32:
                secondValue = (double)(int)newValue;
                break;
            case System.TypeCode.UInt32:
                secondValue = (double)(uint)newValue;
                break;
            case System.TypeCode.Int64:
                secondValue = (double)(long)newValue;
                break;
            case System.TypeCode.UInt64:
                secondValue = (double)(ulong)newValue;
                break;
            case System.TypeCode.Single:
                secondValue = (double)(float)newValue;
                break;
            case System.TypeCode.Decimal:
                secondValue = (double)(decimal)newValue;
                break;
            case System.TypeCode.Double:
            case System.TypeCode.DateTime:
                secondValue = newValue;
                break;
            default:
                throw new RecordException(ErrorCode.InvalidValue, "");
        }
        isNumericFlag = false;
    }

    public bool IsAutoFirstStep()
    {
        return isAutoFirstStep;
    }

    public void SetAutoFirstStep(bool auto)
    {
        isAutoFirstStep = auto;
    }

    internal bool HasAutoFirstStep()
    {
        return isAutoFirstStep;
    }

    public double FirstStep()
    {
        return firstStep;
    }

    public void SetFirstStep(double step)
    {
        if (step <= 0.0)
        {
            throw new System.ArgumentException("");
        }
        else
        {
            firstStep = step;
            isAutoFirstStep = false;
        }
    }

    internal void SetFirstStepRaw(double step)
    {
        firstStep = step;
    }

    public bool IsAutoSecondStep()
    {
        return isAutoSecondStep;
    }

    public void SetAutoSecondStep(bool auto)
    {
        isAutoSecondStep = auto;
    }

    internal bool HasAutoSecondStep()
    {
        return isAutoSecondStep;
    }

    public double SecondStep()
    {
        return secondStep;
    }

    public void SetSecondStep(double step)
    {
        if (step <= 0.0)
        {
            throw new System.ArgumentException("");
        }
        else
        {
            secondStep = step;
            isAutoSecondStep = false;
        }
    }

    internal void SetSecondStepRaw(double step)
    {
        secondStep = step;
    }

    public StyleSource2 Border()
    {
        if (border == null)
        {
            border = new StyleSource2(sheet, this);
        }
        return border;
    }

    internal StyleSource2 BorderValue()
    {
        return border;
    }

    public RowLayout2 Fill()
    {
        return fill;
    }

    public void SetFill(RowLayout2 newFill)
    {
        fill = newFill;
        hasChanges = true;
    }

    public RowLayout2 Pattern()
    {
        return pattern;
    }

    public void SetPattern(RowLayout2 newPattern)
    {
        pattern = newPattern;
        hasChanges = true;
    }

    public SaveMode LineStyleValue()
    {
        return lineStyle;
    }

    public void SetLineStyle(SaveMode newLineStyle)
    {
        lineStyle = newLineStyle;
        hasChanges = true;
    }

    public double Scale()
    {
        return scale;
    }

    public void SetScale(double newScale)
    {
        IsDirty = false;
        switch (kind)
        {
            case ValueKind7.Category:
                {
                    if (SegmentCollection2.IsStyleKind(sheet.Layout()))
                    {
                        scale = newScale;
                        valueKind = ValueKind5.Custom;
                    }
                    else
                    {
                        int a = (int)newScale;
                        if (a >= 1 && a <= 31999)
                        {
                            scale = a;
                            valueKind = ValueKind5.Custom;
                        }
                    }
                    break;
                }
            case ValueKind7.Value:
                {
                    scale = newScale;
                    valueKind = ValueKind5.Custom;
                    break;
                }
        }
    }

    internal void SetScaleQuiet(double newScale)
    {
        scale = newScale;
        valueKind = ValueKind5.Custom;
        IsDirty = false;
    }

    public ValueKind5 GetValueKind()
    {
        return valueKind;
    }

    public void SetValueKind(ValueKind5 newValueKind)
    {
        valueKind = newValueKind;
        if (newValueKind != ValueKind5.Auto)
        {
            IsDirty = false;
        }
    }

    public ValueKind5 ValueKindValue()
    {
        return valueKind;
    }

    public void SetValueKindRaw(ValueKind5 newValueKind)
    {
        valueKind = newValueKind;
    }

    internal bool HasChanges()
    {
        return hasChanges;
    }

    public double Tolerance()
    {
        return tolerance;
    }

    public void SetTolerance(double newTolerance)
    {
        tolerance = newTolerance;
    }

    public bool IsFirstOption()
    {
        return isFirstOption;
    }

    public void SetFirstOption(bool option)
    {
        isFirstOption = option;
    }

    public bool IsHidden()
    {
        return isHidden;
    }

    public void SetHidden(bool hidden)
    {
        isHidden = hidden;
    }

    public bool IsSecondOption()
    {
        return isSecondOption;
    }

    public void SetSecondOption(bool option)
    {
        isSecondOption = option;
    }

    public Coordinate2 GetOrCreateExtraPattern()
    {
        if (extraPattern == null)
        {
            extraPattern = new Coordinate2(this);
            hasChanges = true;
        }
        return extraPattern;
    }

    internal Coordinate2 ExtraPattern()
    {
        return extraPattern;
    }

    public int Priority()
    {
        return priority;
    }

    public void SetPriority(int newPriority)
    {
        if (newPriority < 1 || newPriority > 31999)
        {
            throw new System.ArgumentException("");
        }
        else
        {
            priority = newPriority;
            isAutoPriority = false;
        }
    }

    internal void SetPriorityRaw(int newPriority)
    {
        priority = newPriority;
    }

    internal bool IsAutoPriority()
    {
        return isAutoPriority;
    }

    internal void SetAutoPriority(bool auto)
    {
        isAutoPriority = auto;
    }

    public int Index()
    {
        return index;
    }

    public void SetIndex(int newIndex)
    {
        if (newIndex >= 1 && newIndex <= 31999)
        {
            index = newIndex;
        }
    }

    public LegendPosition Parent()
    {
        return parent;
    }

#if MELLARIO_AXIS_TITLE_UNUSED // the axis title of this B rendering of ChartElementFormat (twin LinkedSeries/DataLabels, which build ChartLabel); its title class ShapeFormat2.2.cs is out (a repeat of ChartLabel, mtasm.cs) and no file calls these
    public void SetParent(LegendPosition newParent)
    {
        if (parent != newParent)
        {
            if (newParent == LegendPosition.None)
            {
                comment = null;
                parent = newParent;
            }
            else
            {
                if (parent == LegendPosition.None && isCommentHidden)
                {
                    comment = new ShapeFormat2(this);
                }
                parent = newParent;
            }
        }
    }

    public ShapeFormat2 Comment()
    {
        if (comment == null)
        {
            comment = new ShapeFormat2(this);
        }
        return comment;
    }

    internal ShapeFormat2 CommentValue()
    {
        return comment;
    }
#endif

    public bool IsCommentHidden()
    {
        return isCommentHidden;
    }

#if MELLARIO_AXIS_TITLE_UNUSED // the axis title switch (twin ChartElementFormat.IsEnabled(bool)); title class out as above, no file calls it
    public void SetCommentHidden(bool hidden)
    {
        switch (hidden)
        {
            case true:
                {
                    if (comment == null)
                    {
                        comment = new ShapeFormat2(this);
                    }
                    break;
                }
        }
        isCommentHidden = hidden;
    }
#endif

    internal void SetCommentHiddenRaw(bool hidden)
    {
        isCommentHidden = hidden;
    }

    internal TextBoxFormat Shape()
    {
        return shape;
    }

    public TextBoxFormat ShapeValue()
    {
        if (shape == null)
        {
            shape = new TextBoxFormat(this);
            if (kind == ValueKind7.Value)
            {
                shape.SetAngle(90);
            }
            shape.GetBindingTracker().IsAutomatic = false;
            shape.GetAnimator().muq(LockState.Locked);
        }
        return shape;
    }

    public AlignmentKind2 Validation()
    {
        return validation;
    }

    public void SetValidation(AlignmentKind2 newValidation)
    {
        validation = newValidation;
    }

    public Alignment3 Brush()
    {
        return brush;
    }

    public void SetBrush(Alignment3 newBrush)
    {
        brush = newBrush;
        isAutoBrush = false;
    }

    internal void SetBrushRaw(Alignment3 newBrush)
    {
        brush = newBrush;
    }

    internal bool IsAutoBrush()
    {
        return isAutoBrush;
    }

    internal void SetAutoBrush(bool auto)
    {
        isAutoBrush = auto;
    }

    public Alignment3 ForegroundBrushValue()
    {
        return foregroundBrush;
    }

    public void SetForegroundBrush(Alignment3 newBrush)
    {
        foregroundBrush = newBrush;
        isAutoFirstStep = false;
        if (firstStep == 0.0)
        {
            firstStep = 1.0;
        }
    }

    internal void SetForegroundBrushRaw(Alignment3 newBrush)
    {
        foregroundBrush = newBrush;
    }

    public Alignment3 BackgroundBrushValue()
    {
        return backgroundBrush;
    }

    public void SetBackgroundBrush(Alignment3 newBrush)
    {
        backgroundBrush = newBrush;
        isAutoSecondStep = false;
        if (firstStep == 0.0)
        {
            firstStep = 1.0;
        }
    }

    internal void SetBackgroundBrushRaw(Alignment3 newBrush)
    {
        backgroundBrush = newBrush;
    }

    public bool IsMerged()
    {
        return isMerged;
    }

    public void SetMerged(bool merged)
    {
        isMerged = merged;
    }

#if MELLARIO_AXIS_TITLE_UNUSED // copies the axis title through Comment() (out above); no file calls it
    internal void CopyFrom(CellProperties source, CopyOptions options)
    {
        kind = source.kind;
        if (source.border != null)
        {
            Border().CopyFrom(source.border);
        }
        else
        {
            border = null;
        }
        isFlagged = source.isFlagged;
        isMerged = source.isMerged;
        secondValue = source.secondValue;
        firstValue = source.firstValue;
        firstStep = source.firstStep;
        secondStep = source.secondStep;
        isAutoFirstStep = source.isAutoFirstStep;
        isAutoSecondStep = source.isAutoSecondStep;
        isEmptyValue = source.isEmptyValue;
        isNumericFlag = source.isNumericFlag;
        fill = source.fill;
        pattern = source.pattern;
        hasChanges = source.hasChanges;
        lineStyle = source.lineStyle;
        scale = source.scale;
        valueKind = source.valueKind;
        isFirstOption = source.isFirstOption;
        isHidden = source.isHidden;
        isSecondOption = source.isSecondOption;
        if (source.extraPattern != null)
        {
            extraPattern = new Coordinate2(this);
            extraPattern.CopyFrom(source.extraPattern);
        }
        else
        {
            extraPattern = null;
        }
        priority = source.priority;
        index = source.index;
        parent = source.parent;
        isCommentHidden = source.isCommentHidden;
        if (source.comment != null)
        {
            Comment().CopyFrom(source.comment);
        }
        else
        {
            comment = null;
        }
        if (source.shape != null)
        {
            shape = new TextBoxFormat(this);
            shape.CopyFrom(source.shape, options);
        }
        else
        {
            shape = null;
        }
        validation = source.validation;
        brush = source.brush;
        isAutoBrush = source.isAutoBrush;
        foregroundBrush = source.foregroundBrush;
        backgroundBrush = source.backgroundBrush;
        if (source.lineBorder != null)
        {
            lineBorder = new StyleSource2(sheet, this);
            lineBorder.CopyFrom(source.lineBorder);
        }
        else
        {
            lineBorder = null;
        }
        if (source.outlineBorder != null)
        {
            OutlineBorder().CopyFrom(source.outlineBorder);
        }
        else
        {
            outlineBorder = null;
        }
        if (source.conditionList != null)
        {
            conditionList = new StyleFormat(sheet, this, ConnectorKind.Primary);
            conditionList.CopyAll(source.conditionList);
        }
        if (source.sourceList != null)
        {
            sourceList = new StyleFormat(sheet, this, ConnectorKind.Secondary);
            sourceList.CopyAll(source.sourceList);
        }
        if (source.filterList != null)
        {
            filterList = new StyleFormat(sheet, this, ConnectorKind.Tertiary);
            filterList.CopyAll(source.filterList);
        }
    }
#endif

    internal StyleSource2 LineBorderValue()
    {
        return lineBorder;
    }

    internal void SetLineBorder(StyleSource2 newBorder)
    {
        lineBorder = newBorder;
    }

    public StyleSource2 LineBorder()
    {
        if (lineBorder == null)
        {
            lineBorder = new StyleSource2(sheet, this);
            lineBorder.IsAutomatic = false;
        }
        return lineBorder;
    }

    internal StyleSource2 OutlineBorderValue()
    {
        return outlineBorder;
    }

    internal void SetOutlineBorder(StyleSource2 newBorder)
    {
        outlineBorder = newBorder;
    }

    public StyleSource2 OutlineBorder()
    {
        if (outlineBorder == null)
        {
            outlineBorder = new StyleSource2(sheet, this);
            outlineBorder.IsAutomatic = false;
        }
        return outlineBorder;
    }

    internal bool IsOwnedByBook()
    {
        switch (kind)
        {
            case ValueKind7.Category:
                {
                    if (sheet.TopBorder() == this)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            case ValueKind7.Value:
                {
                    if (sheet.BottomBorder() == this)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            default:
                {
                    return true;
                }
        }
    }

    public bool IsFlagged()
    {
        return isFlagged;
    }

    public void SetFlagged(bool flagged)
    {
        isFlagged = flagged;
    }

    internal StyleFormat ConditionListValue()
    {
        if (conditionList == null)
        {
            conditionList = new StyleFormat(sheet, this, ConnectorKind.Primary);
        }
        return conditionList;
    }

    internal StyleFormat SourceListValue()
    {
        if (sourceList == null)
        {
            sourceList = new StyleFormat(sheet, this, ConnectorKind.Secondary);
        }
        return sourceList;
    }

    internal StyleFormat FilterListValue()
    {
        if (filterList == null)
        {
            filterList = new StyleFormat(sheet, this, ConnectorKind.Tertiary);
        }
        return filterList;
    }
}
