/*
 * Holds the formatting state of one chart element whose behaviour depends on its RowHeightMode,
 * chiefly Category versus Value, as plain fields, boolean flags and lazily created child format
 * objects that all share the same SheetContext and this instance as owner. Public setters check
 * their input and also update a companion flag, such as isAutomatic, hasAlternate, isDefault,
 * isAutoSize or hasHeader, that records whether a value was set explicitly. The Raw and OrNull
 * members read or write the same fields without those checks, flag changes or lazy creation.
 * CopyFrom clones another instance field by field, rebuilding child objects.
 */
using System;
using System.Collections;

internal partial class ChartElementFormat
{
    #region Fields

    internal ArrayList Items;
    private SheetContext workbook;
    private RowHeightMode kind;
    private ShapeColorFormat fill;
    private object numericValue;
    private object alternateValue;
    private double width;
    private double minimumSize;
    private ElementRecord border;
    private double scale;
    internal bool IsCustom;
    private ValueKind5 valueMode;
    private bool isChanged;
    private bool isHidden;
    private bool isLocked;
    private CellEditor glow;
    private LegendPosition linkedSeries;
    private ChartLabel dataLabels;
    private TextBlock2 textFormat;
    internal bool IsLinked;
    private Precision2 marker;
    private AlignmentMode3 frame;
    private AlignmentMode3 secondFrame;
    private AlignmentMode3 thirdFrame;
    private bool isFilled;
    private ElementRecord line;
    private ElementRecord secondLine;
    private ChartItem effectShadow;
    private ChartItem effectReflection;
    private ChartItem effectSoftEdge;
    internal string Name = "";
    private ImageFormat3 mode = ImageFormat3.Automatic;
    /// <summary>
    /// Several flags are paired with a value field: isAutomatic with numericValue, hasAlternate
    /// with alternateValue, isDefault with width, isAutoSize with minimumSize, hasHeader with
    /// columnCount and frameVisible with frame. Each starts true and is cleared by the matching
    /// public setter.
    /// </summary>
    private bool isAutomatic = true;
    private bool hasAlternate = true;
    private bool isDefault = true;
    private bool isAutoSize = true;
    private RowLayout2 fillType = RowLayout2.Inside;
    private RowLayout2 lineType = RowLayout2.Outside;
    private SaveMode unit = SaveMode.NextToAxis;
    private double blurRadius = 10d;
    private bool isVisible = true;
    private int columnCount = 1;
    private bool hasHeader = true;
    private int columnIndex = 1;
    private bool isEnabled = true;
    private bool frameVisible = true;
    private bool isInitialized = true;

    #endregion

    #region Constructor

    /// <summary>
    /// Only a Category element starts with scale 1; every other kind leaves scale at 0 until Scale
    /// or ScaleRaw is called.
    /// </summary>
    internal ChartElementFormat(RowHeightMode kind, bool isFilled, SheetContext workbook)
    {
        this.workbook = workbook;
        this.kind = kind;
        if (kind == RowHeightMode.Category)
            this.scale = 1d;

        IsFilled(isFilled);
    }

    #endregion

    #region Properties

    internal SheetContext Workbook()
    { return workbook; }

    internal RowHeightMode Kind()
    { return kind; }

    internal void Kind(RowHeightMode value)
    { kind = value; }

    internal ImageFormat3 Mode()
    { return mode; }

    internal void Mode(ImageFormat3 value)
    { mode = value; }

    /// <summary>
    /// Creates the fill format on first access and keeps it, so repeated calls return the same
    /// instance; FillOrNull reads it without creating one.
    /// </summary>
    public ShapeColorFormat Fill()
    {
            if (fill == null)
                fill = new ShapeColorFormat(workbook, this);
            return fill;
        }

    internal ShapeColorFormat FillOrNull()
    {
        return fill;
    }

    internal bool IsAutomaticInternal()
    { return isAutomatic; }

    public bool IsAutomatic()
    { return isAutomatic; }

    public void IsAutomatic(bool value)
    { isAutomatic = value; }

    public object NumericValue()
    { return numericValue; }

    /// <summary>
    /// Every numeric type is widened to a boxed double, so NumericValue((short)5) stores 5.0, while
    /// a Double or DateTime is stored unchanged and any other type throws CriteriaException. A null
    /// argument only sets isAutomatic back to true and leaves the previously stored value in place.
    /// </summary>
    public void NumericValue(object value)
    {
            if (value == null)
            {
                isAutomatic = true;
                return;
            }

            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.SByte:
                    numericValue = (double)(sbyte)value;
                    break;
                case TypeCode.Byte:
                    numericValue = (double)(byte)value;
                    break;
                case TypeCode.Int16:
                    numericValue = (double)(short)value;
                    break;
                case TypeCode.UInt16:
                    numericValue = (double)(ushort)value;
                    break;
                case TypeCode.Int32:
                    numericValue = (double)(int)value;
                    break;
                case TypeCode.UInt32:
                    numericValue = (double)(uint)value;
                    break;
                case TypeCode.Int64:
                    numericValue = (double)(long)value;
                    break;
                case TypeCode.UInt64:
                    numericValue = (double)(ulong)value;
                    break;
                case TypeCode.Single:
                    numericValue = (double)(float)value;
                    break;
                case TypeCode.Decimal:
                    // Converting a decimal to double can round values that have more significant
                    // digits than a double holds.
                    numericValue = (double)(decimal)value;
                    break;
                case TypeCode.Double:
                case TypeCode.DateTime:
                    numericValue = value;
                    break;
                default:
                    throw new CriteriaException(StatusCode.InvalidArgument, "Unsupported value type.");
            }
            // Reached only after a successful conversion, so a rejected type leaves both the value
            // and the flag unchanged.
            isAutomatic = false;
        }

    /// <summary>
    /// Stores the value as given, with no conversion to double and no change to isAutomatic.
    /// </summary>
    internal void NumericValueRaw(object value)
    {
        numericValue = value;
    }

    internal void AlternateValueRaw(object value)
    {
        alternateValue = value;
    }

    public bool HasAlternate()
    { return hasAlternate; }

    public void HasAlternate(bool value)
    { hasAlternate = value; }

    internal bool HasAlternate2()
    { return hasAlternate; }

    public object AlternateValue()
    { return alternateValue; }

    /// <summary>
    /// Same conversion rules as NumericValue, but paired with hasAlternate: null resets the flag to
    /// true, and any accepted value clears it.
    /// </summary>
    public void AlternateValue(object value)
    {
            if (value == null)
            {
                hasAlternate = true;
                return;
            }

            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.SByte:
                    alternateValue = (double)(sbyte)value;
                    break;
                case TypeCode.Byte:
                    alternateValue = (double)(byte)value;
                    break;
                case TypeCode.Int16:
                    alternateValue = (double)(short)value;
                    break;
                case TypeCode.UInt16:
                    alternateValue = (double)(ushort)value;
                    break;
                case TypeCode.Int32:
                    alternateValue = (double)(int)value;
                    break;
                case TypeCode.UInt32:
                    alternateValue = (double)(uint)value;
                    break;
                case TypeCode.Int64:
                    alternateValue = (double)(long)value;
                    break;
                case TypeCode.UInt64:
                    alternateValue = (double)(ulong)value;
                    break;
                case TypeCode.Single:
                    alternateValue = (double)(float)value;
                    break;
                case TypeCode.Decimal:
                    alternateValue = (double)(decimal)value;
                    break;
                case TypeCode.Double:
                case TypeCode.DateTime:
                    alternateValue = value;
                    break;
                default:
                    throw new CriteriaException(StatusCode.InvalidArgument, "Unsupported value type.");
            }
            hasAlternate = false;
        }

    public bool IsDefault()
    { return isDefault; }

    public void IsDefault(bool value)
    { isDefault = value; }

    internal bool IsDefaultInternal()
    { return isDefault; }

    public double Width()
    { return width; }

    /// <summary>
    /// Zero and negative widths throw ArgumentException; an accepted width also marks the element
    /// as no longer using the default.
    /// </summary>
    public void Width(double value)
    {
            if (value <= 0)
                throw new ArgumentException("Value must be greater than 0.");

            width = value;
            isDefault = false;
        }

    internal void WidthRaw(double value)
    {
        width = value;
    }

    public bool IsAutoSize()
    { return isAutoSize; }

    public void IsAutoSize(bool value)
    { isAutoSize = value; }

    internal bool IsAutoSizeInternal()
    { return isAutoSize; }

    public double MinimumSize()
    { return minimumSize; }

    /// <summary>
    /// Rejects values that are not positive, and an accepted value turns off auto sizing.
    /// </summary>
    public void MinimumSize(double value)
    {
            if (value <= 0)
                throw new ArgumentException("Value must be greater than 0.");

            minimumSize = value;
            isAutoSize = false;
        }

    internal void MinimumSizeRaw(double value)
    {
        minimumSize = value;
    }

    /// <summary>
    /// Created lazily with this instance as owner; BorderOrNull returns the field without creating
    /// it.
    /// </summary>
    public ElementRecord Border()
    {
            if (border == null)
                border = new ElementRecord(workbook, this);
            return border;
        }

    internal ElementRecord BorderOrNull()
    {
        return border;
    }

    public RowLayout2 FillType()
    { return fillType; }

    /// <summary>
    /// FillType, LineType and Unit each set isChanged, which nothing in this class resets except
    /// CopyFrom.
    /// </summary>
    public void FillType(RowLayout2 value)
    {
            fillType = value;
            isChanged = true;
        }

    public RowLayout2 LineType()
    { return lineType; }

    public void LineType(RowLayout2 value)
    {
            lineType = value;
            isChanged = true;
        }

    public SaveMode Unit()
    { return unit; }

    public void Unit(SaveMode value)
    {
            unit = value;
            isChanged = true;
        }

    public double Scale()
    { return scale; }

    /// <summary>
    /// IsCustom is cleared before the kind is examined, so even a value that ends up rejected
    /// clears it. A Category element takes the value as is when ShapeCollection2.IsSmartArt reports
    /// true for the workbook's chart type; otherwise the value is truncated to an int, so 2.7
    /// becomes 2 while 0.5 gives 0 and is ignored. Kinds other than Category and Value ignore the
    /// call.
    /// </summary>
    public void Scale(double value)
    {
            IsCustom = false;
            switch (kind)
            {
                case RowHeightMode.Category:
                    if (ShapeCollection2.IsSmartArt(workbook.GetChartType()))
                    {
                        scale = value;
                        valueMode = ValueKind5.Custom;
                        return;
                    }

                    int count = (int)value;
                    // Out-of-range counts return silently rather than throwing, leaving scale and
                    // valueMode unchanged.
                    if (count < 1 || count > 31999)
                        return;

                    scale = count;
                    valueMode = ValueKind5.Custom;
                    return;
                case RowHeightMode.Value:
                    scale = value;
                    valueMode = ValueKind5.Custom;
                    return;
                default:
                    return;
            }
        }

    /// <summary>
    /// Skips the kind and range checks of Scale but applies the same side effects on valueMode and
    /// IsCustom.
    /// </summary>
    internal void ScaleRaw(double value)
    {
        scale = value;
        valueMode = ValueKind5.Custom;
        IsCustom = false;
    }

    public ValueKind5 ValueMode()
    { return valueMode; }

    /// <summary>
    /// Choosing any mode other than Automatic clears IsCustom; ValueMode2 writes the same field
    /// without touching IsCustom.
    /// </summary>
    public void ValueMode(ValueKind5 value)
    {
            valueMode = value;
            if (value != ValueKind5.Automatic)
                IsCustom = false;
        }

    public ValueKind5 ValueMode2()
    { return valueMode; }

    public void ValueMode2(ValueKind5 value)
    { valueMode = value; }

    internal bool IsChanged()
    { return isChanged; }

    public double BlurRadius()
    { return blurRadius; }

    public void BlurRadius(double value)
    { blurRadius = value; }

    public bool IsHidden()
    { return isHidden; }

    public void IsHidden(bool value)
    { isHidden = value; }

    public bool IsLocked()
    { return isLocked; }

    public void IsLocked(bool value)
    { isLocked = value; }

    public bool IsVisible()
    { return isVisible; }

    public void IsVisible(bool value)
    { isVisible = value; }

    /// <summary>
    /// Creating the glow object on first access also sets isChanged, so merely reading Glow marks
    /// the element as changed once.
    /// </summary>
    public CellEditor Glow()
    {
            if (glow == null)
            {
                glow = new CellEditor(this);
                isChanged = true;
            }
            return glow;
        }

    internal CellEditor GlowOrNull()
    {
        return glow;
    }

    public int ColumnCount()
    { return columnCount; }

    /// <summary>
    /// Values outside 1 to 31999 throw, and an accepted value clears hasHeader; ColumnIndex uses
    /// the same range but silently ignores out-of-range values.
    /// </summary>
    public void ColumnCount(int value)
    {
            if (value < 1 || value > 31999)
                throw new ArgumentException("Value must be between 1 and 31999.");

            columnCount = value;
            hasHeader = false;
        }

    internal void ColumnCountRaw(int value)
    {
        columnCount = value;
    }

    internal bool HasHeader()
    { return hasHeader; }

    internal void HasHeader(bool value)
    { hasHeader = value; }

    public int ColumnIndex()
    { return columnIndex; }

    public void ColumnIndex(int value)
    {
            if (value < 1 || value > 31999)
                return;

            columnIndex = value;
        }

    public LegendPosition LinkedSeries()
    { return linkedSeries; }

    /// <summary>
    /// Setting the current value again does nothing. Setting None discards the data labels. Moving
    /// from None to any other position while isEnabled is true creates a fresh ChartLabel,
    /// replacing any existing one, whereas switching between two non-None positions keeps the
    /// current labels.
    /// </summary>
    public void LinkedSeries(LegendPosition value)
    {
            if (linkedSeries == value)
                return;

            if (value == LegendPosition.None)
            {
                dataLabels = null;
                linkedSeries = value;
                return;
            }

            if (linkedSeries == LegendPosition.None && isEnabled)
                dataLabels = new ChartLabel(this);

            linkedSeries = value;
        }

    public ChartLabel DataLabels()
    {
            if (dataLabels == null)
                dataLabels = new ChartLabel(this);
            return dataLabels;
        }

    internal ChartLabel DataLabelsRaw()
    {
        return dataLabels;
    }

    public bool IsEnabled()
    { return isEnabled; }

    /// <summary>
    /// Enabling creates data labels when none exist; disabling keeps the existing labels object.
    /// </summary>
    public void IsEnabled(bool value)
    {
            if (value && dataLabels == null)
                dataLabels = new ChartLabel(this);

            isEnabled = value;
        }

    internal void IsEnabledRaw(bool value)
    {
        isEnabled = value;
    }

    internal TextBlock2 TextFormatOrNull()
    {
        return textFormat;
    }

    /// <summary>
    /// Rotation, surface and layer defaults are applied only when the text format is first created,
    /// so later changes made through the returned object are not overwritten. A Value element
    /// starts with a rotation of 90.
    /// </summary>
    public TextBlock2 TextFormat()
    {
            if (textFormat != null)
                return textFormat;

            textFormat = new TextBlock2(this);
            if (kind == RowHeightMode.Value)
                textFormat.SetRotation(90);

            textFormat.GetSurface().SetAutomatic(false);
            textFormat.GetLayer().ColorType(ColorKind.Automatic);
            return textFormat;
        }

    public Precision2 Marker()
    { return marker; }

    public void Marker(Precision2 value)
    { marker = value; }

    public AlignmentMode3 Frame()
    { return frame; }

    /// <summary>
    /// Any explicit frame clears frameVisible; FrameRaw leaves that flag alone.
    /// </summary>
    public void Frame(AlignmentMode3 value)
    {
            frame = value;
            frameVisible = false;
        }

    internal void FrameRaw(AlignmentMode3 value)
    {
        frame = value;
    }

    internal bool FrameVisible()
    { return frameVisible; }

    internal void FrameVisible(bool value)
    { frameVisible = value; }

    public AlignmentMode3 SecondFrame()
    { return secondFrame; }

    /// <summary>
    /// Clears isDefault and, when width is still 0, sets it to 1.
    /// </summary>
    public void SecondFrame(AlignmentMode3 value)
    {
            secondFrame = value;
            isDefault = false;
            if (width == 0d)
                width = 1d;
        }

    internal void SecondFrameRaw(AlignmentMode3 value)
    {
        secondFrame = value;
    }

    public AlignmentMode3 ThirdFrame()
    { return thirdFrame; }

    /// <summary>
    /// Clears isAutoSize rather than isDefault, yet still raises a zero width, not minimumSize, to
    /// 1.
    /// </summary>
    public void ThirdFrame(AlignmentMode3 value)
    {
            thirdFrame = value;
            isAutoSize = false;
            if (width == 0d)
                width = 1d;
        }

    internal void ThirdFrameRaw(AlignmentMode3 value)
    {
        thirdFrame = value;
    }

    public bool IsFilled()
    { return isFilled; }

    public void IsFilled(bool value)
    { isFilled = value; }

    #endregion

    #region Methods

    /// <summary>
    /// Border, data labels and the second line are copied through their lazy accessors, which reuse
    /// an existing child here, while glow, text format, line and effects are rebuilt as new objects
    /// owned by this instance. When the source has no border, glow, data labels, text format, line
    /// or second line, the matching child here is cleared. Fields not assigned here, such as fill,
    /// Name, IsCustom, IsLinked, blurRadius and hasHeader, keep their current values.
    /// </summary>
    internal void CopyFrom(ChartElementFormat source, PropertyBag options)
    {
        kind = source.kind;

        if (source.border == null)
            border = null;
        else
            Border().CopyFrom(source.border);

        isInitialized = source.isInitialized;
        isFilled = source.isFilled;
        alternateValue = source.alternateValue;
        numericValue = source.numericValue;
        width = source.width;
        minimumSize = source.minimumSize;
        isDefault = source.isDefault;
        isAutoSize = source.isAutoSize;
        isAutomatic = source.isAutomatic;
        hasAlternate = source.hasAlternate;
        fillType = source.fillType;
        lineType = source.lineType;
        isChanged = source.isChanged;
        unit = source.unit;
        scale = source.scale;
        valueMode = source.valueMode;
        isHidden = source.isHidden;
        isLocked = source.isLocked;
        isVisible = source.isVisible;

        if (source.glow == null)
        {
            glow = null;
        }
        else
        {
            glow = new CellEditor(this);
            glow.CopyFrom(source.glow);
        }

        columnCount = source.columnCount;
        columnIndex = source.columnIndex;
        linkedSeries = source.linkedSeries;
        isEnabled = source.isEnabled;

        if (source.dataLabels == null)
            dataLabels = null;
        else
            DataLabels().CopyFrom(source.dataLabels);

        if (source.textFormat == null)
        {
            textFormat = null;
        }
        else
        {
            textFormat = new TextBlock2(this);
            // The options bag is passed only to the text format copy; no other child receives it.
            textFormat.CopyFrom(source.textFormat, options);
        }

        marker = source.marker;
        frame = source.frame;
        frameVisible = source.frameVisible;
        secondFrame = source.secondFrame;
        thirdFrame = source.thirdFrame;

        if (source.line == null)
        {
            line = null;
        }
        else
        {
            line = new ElementRecord(workbook, this);
            line.CopyFrom(source.line);
        }

        if (source.secondLine == null)
            secondLine = null;
        else
            SecondLine().CopyFrom(source.secondLine);

        // Effects are copied only when the source has them; an effect already present here is kept
        // when the source has none.
        if (source.effectShadow != null)
        {
            effectShadow = new ChartItem(workbook, this, ChartElementType.Shadow);
            effectShadow.CopyFrom(source.effectShadow);
        }

        if (source.effectReflection != null)
        {
            effectReflection = new ChartItem(workbook, this, ChartElementType.Reflection);
            effectReflection.CopyFrom(source.effectReflection);
        }

        if (source.effectSoftEdge != null)
        {
            effectSoftEdge = new ChartItem(workbook, this, ChartElementType.SoftEdge);
            effectSoftEdge.CopyFrom(source.effectSoftEdge);
        }
    }

    internal ElementRecord LineOrNull()
    {
        return line;
    }

    internal void Line(ElementRecord value)
    {
        line = value;
    }

    /// <summary>
    /// A line created here has SetAutomatic(false) applied before it is returned; assigning through
    /// Line(value) stores the given object as is.
    /// </summary>
    public ElementRecord LineOrCreate()
    {
            if (line == null)
            {
                line = new ElementRecord(workbook, this);
                line.SetAutomatic(false);
            }
            return line;
        }

    internal ElementRecord SecondLineOrNull()
    {
        return secondLine;
    }

    public ElementRecord SecondLine()
    {
            if (secondLine == null)
            {
                secondLine = new ElementRecord(workbook, this);
                secondLine.SetAutomatic(false);
            }
            return secondLine;
        }

    internal void SecondLine(ElementRecord value)
    { secondLine = value; }

    /// <summary>
    /// Compares by reference with the workbook's primary category or primary value axis, depending
    /// on kind; elements of any other kind always count as owners.
    /// </summary>
    internal bool IsRootOwner()
    {
            switch (kind)
            {
                case RowHeightMode.Category:
                    return workbook.PrimaryCategoryAxis() == this;
                case RowHeightMode.Value:
                    return workbook.PrimaryValueAxis() == this;
                default:
                    return true;
            }
        }

    public bool IsInitialized()
    { return isInitialized; }

    public void IsInitialized(bool value)
    { isInitialized = value; }

    /// <summary>
    /// Each effect accessor creates its ChartItem on first access with the matching
    /// ChartElementType and returns the same instance afterwards.
    /// </summary>
    internal ChartItem EffectShadow()
    {
            if (effectShadow == null)
                effectShadow = new ChartItem(workbook, this, ChartElementType.Shadow);
            return effectShadow;
        }

    internal ChartItem EffectReflection()
    {
            if (effectReflection == null)
                effectReflection = new ChartItem(workbook, this, ChartElementType.Reflection);
            return effectReflection;
        }

    internal ChartItem EffectSoftEdge()
    {
            if (effectSoftEdge == null)
                effectSoftEdge = new ChartItem(workbook, this, ChartElementType.SoftEdge);
            return effectSoftEdge;
        }

    #endregion
}
