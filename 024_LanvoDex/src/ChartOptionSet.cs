/*
 * Holds text-body layout settings in two kinds of storage. Object-valued settings such as bounds,
 * scene, insets and geometry sit in plain fields. Scalar settings such as anchor, columns,
 * rotation and wrapping sit in a per-instance HandlerHost keyed by
 * DmlTextBodyPropertiesDefaultsIds. Each new instance hands its store a PropertyWrapper around one
 * static handler built from TextDefaults.Instance(), and CopyFrom makes the same Storage call with
 * a wrapper around another instance's store. Scalar getters cast the stored object back to their
 * own type, so each id must only ever be written with that type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class ChartOptionSet
{
    private BaseComponent defaults;

    private PageMargins scene;

    private BoundsInfo bounds;

    /// <summary>
    /// One handler shared by every instance; it is built once, in the static constructor, before
    /// any instance constructor runs.
    /// </summary>
    private static Handler defaultStore;

    private GeometryInfo geometry;

    private ConverterA insets;

    private Scene3DSettings autofit;

    /// <summary>
    /// Initialised at declaration, so it already exists when the instance constructor body calls
    /// Storage on it.
    /// </summary>
    private HandlerHost store = new HandlerHost();

    static ChartOptionSet()
    {
        defaultStore = new PropertyWrapper(TextDefaults.Instance());
    }

    public ChartOptionSet()
    {
        // Every instance starts wired to the same shared default wrapper, not to a private copy.
        this.store.Storage(ChartOptionSet.defaultStore);
    }

    public GeometryInfo GetGeometry()
    {
        return this.geometry;
    }

    public void SetGeometry(GeometryInfo value)
    {
        this.geometry = value;
    }

    internal void CopyFrom(ChartOptionSet other)
    {
        // Only the keyed store is affected. The field-held defaults, scene, bounds, geometry,
        // insets and autofit objects are left as they were on this instance.
        this.store.Storage(new PropertyWrapper(other.store));
    }

    private void SetProperty(DmlTextBodyPropertiesDefaultsIds id, object value)
    {
        // The enum is converted to int to form the key, so a getter and its setter meet in the
        // same slot only when they pass the same id.
        this.store.SetValue((int)id, value);
    }

    private object GetProperty(DmlTextBodyPropertiesDefaultsIds id)
    {
        // The result is an object. For value types such as bool or int, a caller's cast throws
        // InvalidCastException if the slot holds a different type, and NullReferenceException if
        // it holds null.
        return this.store.GetValue((int)id);
    }

    public BoundsInfo GetBounds()
    {
        // Lazily created, so this getter never returns null. Even after SetBounds(null), the next
        // call builds a fresh BoundsInfo.
        if (this.bounds == null)
        {
            this.bounds = new BoundsInfo();
        }
        return this.bounds;
    }

    public void SetBounds(BoundsInfo value)
    {
        this.bounds = value;
    }

    public BaseComponent GetDefaults()
    {
        if (this.defaults == null)
        {
            // The field is typed BaseComponent, but the lazily created instance is the concrete
            // DefaultComponent. As with bounds and scene, passing null to the setter leads to a
            // new object on the next get.
            this.defaults = new DefaultComponent();
        }
        return this.defaults;
    }

    public void SetDefaults(BaseComponent value)
    {
        this.defaults = value;
    }

    /// <summary>
    /// Unlike bounds, defaults and scene, insets, autofit and geometry are never created on demand,
    /// so these getters return null until a setter supplies a value.
    /// </summary>
    public ConverterA GetInsets()
    {
        return this.insets;
    }

    public void SetInsets(ConverterA value)
    {
        this.insets = value;
    }

    public Scene3DSettings GetAutofit()
    {
        return this.autofit;
    }

    public void SetAutofit(Scene3DSettings value)
    {
        this.autofit = value;
    }

    public PageMargins GetScene()
    {
        if (this.scene == null)
        {
            this.scene = new PageMargins();
        }
        return this.scene;
    }

    public void SetScene(PageMargins value)
    {
        this.scene = value;
    }

    public DmlTextAnchoringType GetAnchor()
    {
        return (DmlTextAnchoringType)this.GetProperty(DmlTextBodyPropertiesDefaultsIds.Anchor);
    }

    public void SetAnchor(DmlTextAnchoringType value)
    {
        this.SetProperty(DmlTextBodyPropertiesDefaultsIds.Anchor, value);
    }

    public bool GetAnchorCenter()
    {
        return (bool)this.GetProperty(DmlTextBodyPropertiesDefaultsIds.AnchorCenter);
    }

    public void SetAnchorCenter(bool value)
    {
        this.SetProperty(DmlTextBodyPropertiesDefaultsIds.AnchorCenter, value);
    }

    public bool GetUseCompatibleLineSpacing()
    {
        return (bool)this.GetProperty(DmlTextBodyPropertiesDefaultsIds.UseCompatibleLineSpacing);
    }

    public void SetUseCompatibleLineSpacing(bool value)
    {
        this.SetProperty(DmlTextBodyPropertiesDefaultsIds.UseCompatibleLineSpacing, value);
    }

    public bool GetForceAntiAlias()
    {
        return (bool)this.GetProperty(DmlTextBodyPropertiesDefaultsIds.ForceAntiAlias);
    }

    public void SetForceAntiAlias(bool value)
    {
        this.SetProperty(DmlTextBodyPropertiesDefaultsIds.ForceAntiAlias, value);
    }

    public bool GetFromWordArt()
    {
        return (bool)this.GetProperty(DmlTextBodyPropertiesDefaultsIds.FromWordArt);
    }

    public void SetFromWordArt(bool value)
    {
        this.SetProperty(DmlTextBodyPropertiesDefaultsIds.FromWordArt, value);
    }

    public DmlTextHorizontalOverflowType GetTextHorizontalOverflow()
    {
        return (DmlTextHorizontalOverflowType)this.GetProperty(DmlTextBodyPropertiesDefaultsIds.TextHorizontalOverflow);
    }

    public void SetTextHorizontalOverflow(DmlTextHorizontalOverflowType value)
    {
        this.SetProperty(DmlTextBodyPropertiesDefaultsIds.TextHorizontalOverflow, value);
    }

    public int GetColumnNumber()
    {
        return (int)this.GetProperty(DmlTextBodyPropertiesDefaultsIds.ColumnNumber);
    }

    public void SetColumnNumber(int value)
    {
        // Values below 1 are raised to 1 before storing. For example, 0 or -3 is stored as 1,
        // while 4 is kept as 4, so GetColumnNumber returns at least 1 for anything set through
        // this method.
        this.SetProperty(DmlTextBodyPropertiesDefaultsIds.ColumnNumber, (value < 1) ? 1 : value);
    }

    public Angle GetRotation()
    {
        return (Angle)this.GetProperty(DmlTextBodyPropertiesDefaultsIds.Rotation);
    }

    public void SetRotation(Angle value)
    {
        this.SetProperty(DmlTextBodyPropertiesDefaultsIds.Rotation, value);
    }

    public DmlTextColumnOrder GetColumnOrder()
    {
        return (DmlTextColumnOrder)this.GetProperty(DmlTextBodyPropertiesDefaultsIds.ColumnOrder);
    }

    public void SetColumnOrder(DmlTextColumnOrder value)
    {
        this.SetProperty(DmlTextBodyPropertiesDefaultsIds.ColumnOrder, value);
    }

    public int GetSpaceBetweenColumns()
    {
        return (int)this.GetProperty(DmlTextBodyPropertiesDefaultsIds.SpaceBetweenColumns);
    }

    public void SetSpaceBetweenColumns(int value)
    {
        // Unlike the column count, this value is stored unchecked, so negative numbers are kept as
        // given.
        this.SetProperty(DmlTextBodyPropertiesDefaultsIds.SpaceBetweenColumns, value);
    }

    public bool GetAreFirstAndLastParagraphsUseSpacing()
    {
        return (bool)this.GetProperty(DmlTextBodyPropertiesDefaultsIds.AreFirstAndLastParagraphsUseSpacing);
    }

    public void SetAreFirstAndLastParagraphsUseSpacing(bool value)
    {
        this.SetProperty(DmlTextBodyPropertiesDefaultsIds.AreFirstAndLastParagraphsUseSpacing, value);
    }

    public bool GetIsTextUpright()
    {
        return (bool)this.GetProperty(DmlTextBodyPropertiesDefaultsIds.IsTextUpright);
    }

    public void SetIsTextUpright(bool value)
    {
        this.SetProperty(DmlTextBodyPropertiesDefaultsIds.IsTextUpright, value);
    }

    public DmlTextVerticalType GetTextVerticalType()
    {
        return (DmlTextVerticalType)this.GetProperty(DmlTextBodyPropertiesDefaultsIds.TextVerticalType);
    }

    public void SetTextVerticalType(DmlTextVerticalType value)
    {
        this.SetProperty(DmlTextBodyPropertiesDefaultsIds.TextVerticalType, value);
    }

    public DmlTextVerticalOverflowType GetTextVerticalOverflow()
    {
        return (DmlTextVerticalOverflowType)this.GetProperty(DmlTextBodyPropertiesDefaultsIds.TextVerticalOverflow);
    }

    public void SetTextVerticalOverflow(DmlTextVerticalOverflowType value)
    {
        this.SetProperty(DmlTextBodyPropertiesDefaultsIds.TextVerticalOverflow, value);
    }

    public DmlTextWrappingType GetTextWrappingType()
    {
        return (DmlTextWrappingType)this.GetProperty(DmlTextBodyPropertiesDefaultsIds.TextWrappingType);
    }

    public void SetTextWrappingType(DmlTextWrappingType value)
    {
        // Like every other scalar setter here, this boxes the value into the keyed store.
        // GetTextWrappingType then unboxes it with a direct cast.
        this.SetProperty(DmlTextBodyPropertiesDefaultsIds.TextWrappingType, value);
    }
}
