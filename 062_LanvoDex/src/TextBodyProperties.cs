/*
 * Holds the layout settings of a DML text body: anchoring, insets, columns, overflow, wrapping,
 * rotation, direction and auto-fit. Most members store and return a field unchanged. AutoFit,
 * Insets and Columns create a default object on first read, so those three getters never return
 * null. Rotation is kept at 1 or more by its setter and initializer.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

class TextBodyProperties
{
    /// <summary>
    /// Starts at 1; set_Rotation keeps the value at 1 or above.
    /// </summary>
    private int _rotation = 1;

    private DmlTextAnchoringType _anchoring;

    /// <summary>
    /// Null until first read or set; AutoFit fills it with a NoAutoFit.
    /// </summary>
    private ResourceBase _autoFit;

    /// <summary>
    /// Created on demand by Columns.
    /// </summary>
    private PageMargins _columns;

    /// <summary>
    /// Created on demand by Insets.
    /// </summary>
    private TextInsets _insets;

    private DmlTextVerticalOverflowType _verticalOverflow;

    /// <summary>
    /// No default; Format returns null until set_Format is called.
    /// </summary>
    private TextFormat _format;

    /// <summary>
    /// No default; Warp returns null until set.
    /// </summary>
    private Placeholder2 _warp;

    /// <summary>
    /// No default; Flags returns null until set.
    /// </summary>
    private DefaultContext _flags;

    /// <summary>
    /// Starts as a fresh Angle, unlike the lazily created fields above.
    /// </summary>
    private Angle _style = new Angle();

    private bool _uprightFarEastTextIsVertical = false;

    private bool _rotated = false;

    private bool _compatibleLineSpacing = false;

    private bool _wrapped = false;

    /// <summary>
    /// The enum fields without an initializer start at their enum's zero value.
    /// </summary>
    private DmlTextHorizontalOverflowType _horizontalOverflow;

    private DmlTextColumnOrder _columnOrder;

    /// <summary>
    /// Starts at 0 and is stored without any range check.
    /// </summary>
    private int _columnCount;

    private bool _rightToLeftColumns = false;

    private bool _spcFirstLastPara = false;

    private DmlTextVerticalType _vertical;

    /// <summary>
    /// The only enum field with an explicit default.
    /// </summary>
    private DmlTextWrappingType _wrap = DmlTextWrappingType.Square;

    [System.Runtime.CompilerServices.SpecialName]
    public DmlTextAnchoringType Anchoring()
    {
        return _anchoring;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Anchoring(DmlTextAnchoringType value)
    {
        _anchoring = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ResourceBase AutoFit()
    {
        // Lazy default: a null field, whether never set or reset by set_AutoFit(null), is replaced
        // with a new NoAutoFit, so callers always get an object.
        if (_autoFit == null)
        {
            _autoFit = new NoAutoFit();
        }

        return _autoFit;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_AutoFit(ResourceBase value)
    {
        // Null is accepted; the next AutoFit read then creates a new NoAutoFit.
        _autoFit = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TextFormat Format()
    {
        return _format;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Format(TextFormat value)
    {
        _format = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TextInsets Insets()
    {
        // Same lazy pattern as AutoFit: a new TextInsets is made when the field is null, and later
        // reads return that same instance.
        if (_insets == null)
        {
            _insets = new TextInsets();
        }

        return _insets;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Insets(TextInsets value)
    {
        _insets = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Placeholder2 Warp()
    {
        return _warp;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Warp(Placeholder2 value)
    {
        _warp = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DefaultContext Flags()
    {
        return _flags;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Flags(DefaultContext value)
    {
        _flags = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool Rotated()
    {
        return _rotated;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Rotated(bool value)
    {
        _rotated = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool Compatible()
    {
        return _compatibleLineSpacing;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Compatible(bool value)
    {
        _compatibleLineSpacing = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool Wrapped()
    {
        return _wrapped;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Wrapped(bool value)
    {
        _wrapped = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DmlTextHorizontalOverflowType HorizontalOverflow()
    {
        return _horizontalOverflow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_HorizontalOverflow(DmlTextHorizontalOverflowType value)
    {
        _horizontalOverflow = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Rotation()
    {
        return _rotation;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Rotation(int value)
    {
        // Values below 1 are raised to 1. For example, 0 or -5 stores 1, while 3 stores 3.
        if (value < 1)
        {
            _rotation = 1;
        }
        else
        {
            _rotation = value;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Angle Style()
    {
        // Never null from the start, but it can become null if set_Style(null) is called.
        return _style;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Style(Angle value)
    {
        // No null check, unlike the lazily filled getters.
        _style = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PageMargins Columns()
    {
        if (_columns == null)
        {
            // Lazily creates a PageMargins, so Columns never returns null even after
            // set_Columns(null).
            _columns = new PageMargins();
        }

        return _columns;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Columns(PageMargins value)
    {
        _columns = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DmlTextColumnOrder ColumnOrder()
    {
        return _columnOrder;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_ColumnOrder(DmlTextColumnOrder value)
    {
        _columnOrder = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ColumnCount()
    {
        return _columnCount;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_ColumnCount(int value)
    {
        // Unlike set_Rotation, zero and negative counts are stored as given.
        _columnCount = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool Rtl()
    {
        return _rightToLeftColumns;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Rtl(bool value)
    {
        _rightToLeftColumns = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool SpcFirstLastPara()
    {
        return _spcFirstLastPara;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_SpcFirstLastPara(bool value)
    {
        _spcFirstLastPara = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool Upright()
    {
        return _uprightFarEastTextIsVertical;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Upright(bool value)
    {
        _uprightFarEastTextIsVertical = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DmlTextVerticalType TextDirection()
    {
        return _vertical;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_TextDirection(DmlTextVerticalType value)
    {
        _vertical = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DmlTextVerticalOverflowType VerticalOverflow()
    {
        return _verticalOverflow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_VerticalOverflow(DmlTextVerticalOverflowType value)
    {
        _verticalOverflow = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DmlTextWrappingType Wrapping()
    {
        return _wrap;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Wrapping(DmlTextWrappingType value)
    {
        _wrap = value;
    }
}
