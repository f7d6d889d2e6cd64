internal partial class DrawingObject {
    internal SheetInfo Offset;
    /// <summary>
    /// Explicit caption; while it is null, the Caption getter falls back to the text that the Link
    /// reads through GetColumnInfo().
    /// </summary>
    internal string CaptionText;
    internal string AliasText;
    internal ShapeCollection Shapes;
    internal ModelSerializer Context;
    internal Hyperlink2 Link;
    /// <summary>
    /// Both constructors reset this to 0 before any defaults are applied.
    /// </summary>
    internal ushort StateFlags;
    internal object Owner;
    /// <summary>
    /// Read only at the moment the bindings cache is first created, and only for FillKind.const_4;
    /// later changes are not pushed into an existing cache.
    /// </summary>
    internal bool IsUpdating;
    internal string Description;
    /// <summary>
    /// BorderSet returned by Layout() and GetLayout(). It stays null unless
    /// GetColumnInfo().rgl().adcb() held during construction, and the first constructor also leaves
    /// it null for ShapeKind.const_8.
    /// </summary>
    private BorderSet cells;
    private string altText;
    /// <summary>
    /// Lazy CellFormat2 cache shared by Drawing(), EnsureDrawing() and CurrentDrawing(); whichever
    /// of the first two runs first fixes its last constructor flag.
    /// </summary>
    private CellFormat2 bindings;
    /// <summary>
    /// Lazy cache behind Handle(); one CellStyle7 per object once requested.
    /// </summary>
    private CellStyle7 handleCache;
    /// <summary>
    /// Lazy PageMargins cache behind Style(); CurrentStyle() exposes it without creating it, so it
    /// may be null.
    /// </summary>
    private PageMargins records;
    internal bool IsGrouped;
    private System.Drawing.RectangleF Bounds;
    internal bool IsLocked;
    protected byte[] Data;
    internal RangeSegmenter Body;
    private string label;
    private BoundsTracker dataStore;

    [System.Runtime.CompilerServices.SpecialName]
    internal string Caption()
    {
        // A caption set explicitly, even an empty string, wins; only a null caption with a
        // non-null Link falls through to the Link lookup.
        if (CaptionText == null && get_Link() != null) 
        {
            return get_Link().ReadReference(GetColumnInfo());
        }
        return CaptionText;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Caption(string value)
    {
        // Bind is called with the Macro flag before the field changes, so the caption is flagged
        // on every set, including when the value is unchanged.
        Bind(CellFlags.Macro);
        CaptionText = value;
    }

    internal DrawingObject(ShapeCollection shapes, ShapeKind kind, object owner)
    {
        // Shapes, Link and Context are assigned before ApplyDefaults, because ApplyDefaults writes
        // through get_Context(), get_Link() and Drawing(), and the Context is built from
        // Shapes.Writer.
        Shapes = shapes;
        Link = new Hyperlink2(kind);
        Context = new ModelSerializer(this, Shapes.Writer);
        Owner = owner;
        StateFlags = 0;
        // Seeds the instance number and the default property values for the kind. Setting any
        // shape-specific value should happen after this call, or the defaults will overwrite it.
        ApplyDefaults();
        // The BorderSet is created only when the rgl().adcb() check holds, and this constructor
        // skips it for ShapeKind.const_8. Layout() therefore returns null in those cases.
        if (GetColumnInfo().rgl().adcb())
        {
            if (kind != ShapeKind.const_8)
            {
                cells = new BorderSet(Options());
            }
        }
    }

    internal DrawingObject(ShapeCollection shapes, ShapeKind kind, CellErrorValue code, object owner)
    {
        Shapes = shapes;
        // For const_29 or const_30 with a non-Nil code, ShapeCollection.GetShapeKind(code) picks
        // the real kind, so the Link below gets the remapped kind, not the requested one.
        if ((kind == ShapeKind.const_29 || kind == ShapeKind.const_30) && code != CellErrorValue.Nil)
        {
            kind = ShapeCollection.GetShapeKind(code);
        }
        Link = new Hyperlink2(kind);
        Context = new ModelSerializer(this, Shapes.Writer);
        Owner = owner;
        StateFlags = 0;
        // Tested after the remap. The instance number here is the error code cast to short,
        // instead of a fixed value, and the three property writes repeat the const_2 and const_3
        // defaults from ApplyDefaults.
        if (kind == ShapeKind.const_30)
        {
            get_Context().Buffer().SetInstance((short)code);
            get_Context().Primary().axqi((ushort)191, PropertyKind.const_0, (object)524296);
            get_Context().Primary().axqi((ushort)385, PropertyKind.const_0, (object)134217793);
            get_Context().Primary().axqi((ushort)448, PropertyKind.const_0, (object)134217792);
        }
        else
        {
            ApplyDefaults();
        }
        // Unlike the first constructor, there is no const_8 exclusion here: any kind gets a
        // BorderSet when the check holds.
        if (GetColumnInfo().rgl().adcb())
        {
            cells = new BorderSet(Options());
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Index()
    {
        // Position is worked out on every read by a linear scan, not stored; see FindIndex for the
        // 0 and -1 results.
        return FindIndex();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Index(int value)
    {
        int oldIndex;
        DrawingObject item;
        oldIndex = FindIndex();
        // Moving to the current position is a no-op, so the collection is not touched.
        if (oldIndex == value)
        {
            return;
        }
        // The item is read before trq is called at the old position, and then handed to
        // InsertShape at the requested position. For example, moving from 1 to 3 reads entry 1,
        // calls trq(1) and then InsertShape(3, item).
        item = Shapes.trj(oldIndex);
        Shapes.trq(oldIndex);
        Shapes.InsertShape(value, item);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int FindIndex()
    {
        int index;
        // A detached object with no collection reports 0, not -1.
        if (Shapes == null)
        {
            return 0;
        }
        index = 0;
        // Matches by reference. An object at position 2 of 5 is found after three comparisons; if
        // no entry is this object, the loop ends and -1 is returned.
        while (index < Shapes.Count)
        {
            if (Shapes.trj(index) == this)
            {
                return index;
            }
            index++;
        }
        return -1;
    }

    private void ApplyDefaults()
    {
        bool enabled;
        ShapeKind kind;
        // When this check holds, several kinds set their fill and line through Drawing() and
        // Borders() instead of writing raw property values. Either way, the kind picks the
        // instance number and a fixed set of id/value pairs, all written as PropertyKind.const_0.
        enabled = GetColumnInfo().rgl().adcb();
        kind = Mode();
        switch (kind)
        {
            case ShapeKind.const_0:
            {
                get_Context().Buffer().SetInstance(0);
                get_Context().Buffer().SetPrimary(true);
                get_Context().Primary().axqi((ushort)127, PropertyKind.const_0, (object)262148);
                break;
            }
            case ShapeKind.const_1:
            {
                get_Context().Buffer().SetInstance(20);
                get_Context().Primary().axqi((ushort)191, PropertyKind.const_0, (object)524296);
                get_Context().Primary().axqi((ushort)324, PropertyKind.const_0, (object)4);
                get_Context().Primary().axqi((ushort)383, PropertyKind.const_0, (object)65536);
                get_Context().Primary().axqi((ushort)447, PropertyKind.const_0, (object)1048576);
                get_Context().Primary().axqi((ushort)448, PropertyKind.const_0, (object)134217792);
                get_Context().Primary().axqi((ushort)511, PropertyKind.const_0, (object)1048592);
                break;
            }
            case ShapeKind.const_2:
            {
                get_Context().Buffer().SetInstance(1);
                get_Context().Primary().axqi((ushort)191, PropertyKind.const_0, (object)524296);
                get_Context().Primary().axqi((ushort)385, PropertyKind.const_0, (object)134217793);
                get_Context().Primary().axqi((ushort)448, PropertyKind.const_0, (object)134217792);
                break;
            }
            case ShapeKind.const_3:
            {
                get_Context().Buffer().SetInstance(3);
                get_Context().Primary().axqi((ushort)191, PropertyKind.const_0, (object)524296);
                get_Context().Primary().axqi((ushort)385, PropertyKind.const_0, (object)134217793);
                get_Context().Primary().axqi((ushort)448, PropertyKind.const_0, (object)134217792);
                break;
            }
            case ShapeKind.const_4:
            {
                get_Context().Buffer().SetInstance(19);
                get_Context().Primary().axqi((ushort)191, PropertyKind.const_0, (object)524296);
                get_Context().Primary().axqi((ushort)385, PropertyKind.const_0, (object)134217793);
                get_Context().Primary().axqi((ushort)447, PropertyKind.const_0, (object)1048576);
                get_Context().Primary().axqi((ushort)448, PropertyKind.const_0, (object)134217792);
                break;
            }
            // This case writes its properties first and sets the instance number 201 last; the
            // resulting state matches setting it first.
            case ShapeKind.const_5:
            {
                get_Context().Primary().axqi((ushort)127, PropertyKind.const_0, (object)17039620);
                get_Context().Primary().axqi((ushort)191, PropertyKind.const_0, (object)524296);
                get_Context().Primary().axqi((ushort)385, PropertyKind.const_0, (object)134217806);
                get_Context().Primary().axqi((ushort)387, PropertyKind.const_0, (object)134217805);
                get_Context().Primary().axqi((ushort)447, PropertyKind.const_0, (object)1048592);
                get_Context().Primary().axqi((ushort)448, PropertyKind.const_0, (object)134217805);
                get_Context().Primary().axqi((ushort)511, PropertyKind.const_0, (object)524296);
                get_Context().Primary().axqi((ushort)575, PropertyKind.const_0, (object)131072);
                get_Context().Buffer().SetInstance(201);
                break;
            }
            case ShapeKind.const_6:
            {
                get_Context().Buffer().SetInstance(202);
                get_Context().Primary().axqi((ushort)128, PropertyKind.const_0, (object)30019360);
                get_Context().Primary().axqi((ushort)139, PropertyKind.const_0, (object)2);
                get_Context().Primary().axqi((ushort)191, PropertyKind.const_0, (object)524296);
                // Calling Drawing() here creates the bindings cache during construction with its
                // flag false and with IsUpdating still at its default false.
                if (enabled)
                {
                    // Fill mode const_2 with a white foreground and a 0.75 line width replaces the
                    // raw property 385 written in the other branch.
                    Drawing().SetMode(FillKind.const_2);
                    Drawing().GetFontHandler().SetForegroundColor(System.Drawing.Color.White);
                    Borders().LineWidth(0.75);
                }
                else
                {
                    get_Context().Primary().axqi((ushort)385, PropertyKind.const_0, (object)134217793);
                }
                get_Context().Primary().axqi((ushort)448, PropertyKind.const_0, (object)134217792);
                break;
            }
            case ShapeKind.const_7:
            {
                get_Context().Buffer().SetInstance(201);
                get_Context().Primary().axqi((ushort)127, PropertyKind.const_0, (object)16777472);
                get_Context().Primary().axqi((ushort)128, PropertyKind.const_0, (object)30019308);
                get_Context().Primary().axqi((ushort)133, PropertyKind.const_0, (object)1);
                get_Context().Primary().axqi((ushort)139, PropertyKind.const_0, (object)2);
                get_Context().Primary().axqi((ushort)191, PropertyKind.const_0, (object)1703944);
                get_Context().Primary().axqi((ushort)385, PropertyKind.const_0, (object)134217793);
                get_Context().Primary().axqi((ushort)447, PropertyKind.const_0, (object)1048576);
                get_Context().Primary().axqi((ushort)448, PropertyKind.const_0, (object)134217792);
                get_Context().Primary().axqi((ushort)511, PropertyKind.const_0, (object)524288);
                break;
            }
            case ShapeKind.const_8:
            {
                get_Context().Buffer().SetInstance(75);
                get_Context().Primary().axqi((ushort)511, PropertyKind.const_0, (object)1572864);
                break;
            }
            // These seven kinds, like the default branch, get instance 201 and no property writes.
            case ShapeKind.const_9:
            case ShapeKind.const_10:
            case ShapeKind.const_13:
            case ShapeKind.const_15:
            case ShapeKind.const_21:
            case ShapeKind.const_22:
            case ShapeKind.const_23:
            {
                get_Context().Buffer().SetInstance(201);
                break;
            }
            case ShapeKind.const_11:
            {
                get_Context().Buffer().SetInstance(201);
                get_Context().Primary().axqi((ushort)127, PropertyKind.const_0, (object)16777472);
                get_Context().Primary().axqi((ushort)128, PropertyKind.const_0, (object)30019320);
                get_Context().Primary().axqi((ushort)133, PropertyKind.const_0, (object)1);
                get_Context().Primary().axqi((ushort)139, PropertyKind.const_0, (object)2);
                get_Context().Primary().axqi((ushort)191, PropertyKind.const_0, (object)1703944);
                get_Context().Primary().axqi((ushort)383, PropertyKind.const_0, (object)2687017);
                // With the check on, only the fill mode is set; otherwise raw values for
                // properties 385 and 447 are written. Property 448 and the Link flags are set in
                // both branches.
                if (enabled)
                {
                    Drawing().SetMode(FillKind.const_1);
                }
                else
                {
                    get_Context().Primary().axqi((ushort)385, PropertyKind.const_0, (object)134217793);
                    get_Context().Primary().axqi((ushort)447, PropertyKind.const_0, (object)1048576);
                }
                get_Context().Primary().axqi((ushort)448, PropertyKind.const_0, (object)134217792);
                get_Context().Primary().axqi((ushort)511, PropertyKind.const_0, (object)524288);
                // These Link settings follow ApplyDefaults, so the constructor leaves const_11
                // objects with both Hidden and Printable false.
                get_Link().Hidden = false;
                get_Link().Printable = false;
                break;
            }
            case ShapeKind.const_12:
            {
                get_Context().Buffer().SetInstance(201);
                get_Link().Hidden = false;
                get_Link().Printable = false;
                get_Context().Primary().axqi((ushort)127, PropertyKind.const_0, (object)16777472);
                get_Context().Primary().axqi((ushort)128, PropertyKind.const_0, (object)30019260);
                get_Context().Primary().axqi((ushort)133, PropertyKind.const_0, (object)1);
                get_Context().Primary().axqi((ushort)139, PropertyKind.const_0, (object)2);
                get_Context().Primary().axqi((ushort)191, PropertyKind.const_0, (object)1703944);
                get_Context().Primary().axqi((ushort)383, PropertyKind.const_0, (object)2687017);
                if (enabled)
                {
                    Drawing().SetMode(FillKind.const_1);
                }
                else
                {
                    get_Context().Primary().axqi((ushort)385, PropertyKind.const_0, (object)134217793);
                    get_Context().Primary().axqi((ushort)447, PropertyKind.const_0, (object)1048576);
                }
                get_Context().Primary().axqi((ushort)448, PropertyKind.const_0, (object)134217792);
                get_Context().Primary().axqi((ushort)511, PropertyKind.const_0, (object)524416);
                break;
            }
            case ShapeKind.const_14:
            {
                get_Context().Buffer().SetInstance(201);
                get_Context().Primary().axqi((ushort)127, PropertyKind.const_0, (object)16777472);
                get_Context().Primary().axqi((ushort)128, PropertyKind.const_0, (object)30019656);
                get_Context().Primary().axqi((ushort)133, PropertyKind.const_0, (object)1);
                get_Context().Primary().axqi((ushort)139, PropertyKind.const_0, (object)2);
                get_Context().Primary().axqi((ushort)191, PropertyKind.const_0, (object)1703944);
                // The disabled branch writes properties 385 and 387 with the same value and uses a
                // different 447 value from const_11 and const_12.
                if (enabled)
                {
                    Drawing().SetMode(FillKind.const_1);
                }
                else
                {
                    get_Context().Primary().axqi((ushort)385, PropertyKind.const_0, (object)134217795);
                    get_Context().Primary().axqi((ushort)387, PropertyKind.const_0, (object)134217795);
                    get_Context().Primary().axqi((ushort)447, PropertyKind.const_0, (object)1114129);
                }
                get_Context().Primary().axqi((ushort)448, PropertyKind.const_0, (object)134217792);
                get_Link().Hidden = false;
                get_Link().Printable = false;
                break;
            }
            case ShapeKind.const_16:
            case ShapeKind.const_17:
            {
                get_Context().Buffer().SetInstance(201);
                get_Context().Primary().axqi((ushort)127, PropertyKind.const_0, (object)17039620);
                get_Context().Primary().axqi((ushort)191, PropertyKind.const_0, (object)524296);
                get_Context().Primary().axqi((ushort)448, PropertyKind.const_0, (object)134217792);
                break;
            }
            case ShapeKind.const_18:
            case ShapeKind.const_20:
            {
                get_Context().Buffer().SetInstance(201);
                // For these two kinds only Printable is cleared; Hidden is left as the Link was
                // created.
                get_Link().Printable = false;
                get_Context().Primary().axqi((ushort)127, PropertyKind.const_0, (object)17039620);
                get_Context().Primary().axqi((ushort)191, PropertyKind.const_0, (object)524296);
                get_Context().Primary().axqi((ushort)448, PropertyKind.const_0, (object)134217792);
                get_Context().Primary().axqi((ushort)511, PropertyKind.const_0, (object)524416);
                break;
            }
            case ShapeKind.const_19:
            {
                get_Context().Buffer().SetInstance(201);
                get_Context().Primary().axqi((ushort)127, PropertyKind.const_0, (object)16777472);
                get_Context().Primary().axqi((ushort)128, PropertyKind.const_0, (object)30019476);
                get_Context().Primary().axqi((ushort)133, PropertyKind.const_0, (object)1);
                get_Context().Primary().axqi((ushort)139, PropertyKind.const_0, (object)2);
                get_Context().Primary().axqi((ushort)191, PropertyKind.const_0, (object)1703944);
                if (enabled)
                {
                    Drawing().SetMode(FillKind.const_1);
                }
                else
                {
                    get_Context().Primary().axqi((ushort)447, PropertyKind.const_0, (object)1048576);
                }
                get_Context().Primary().axqi((ushort)448, PropertyKind.const_0, (object)134217792);
                get_Context().Primary().axqi((ushort)511, PropertyKind.const_0, (object)524416);
                // Only Hidden is cleared here; Printable keeps its value from construction.
                get_Link().Hidden = false;
                break;
            }
            case ShapeKind.const_24:
            {
                get_Context().Primary().axqi((ushort)191, PropertyKind.const_0, (object)524296);
                get_Context().Primary().axqi((ushort)385, PropertyKind.const_0, (object)134217793);
                get_Context().Primary().axqi((ushort)387, PropertyKind.const_0, (object)134217793);
                get_Context().Primary().axqi((ushort)447, PropertyKind.const_0, (object)1048592);
                get_Context().Primary().axqi((ushort)448, PropertyKind.const_0, (object)134217792);
                get_Context().Primary().axqi((ushort)511, PropertyKind.const_0, (object)524296);
                get_Context().Primary().axqi((ushort)575, PropertyKind.const_0, (object)131072);
                // This kind is marked as a child on the Buffer and gets instance 75, the same
                // number as const_8, set after its properties.
                get_Context().Buffer().SetChild(true);
                get_Context().Buffer().SetInstance(75);
                break;
            }
            case ShapeKind.const_25:
            {
                get_Context().Buffer().SetInstance(202);
                get_Context().Primary().axqi((ushort)128, PropertyKind.const_0, (object)30347012);
                get_Context().Primary().axqi((ushort)139, PropertyKind.const_0, (object)2);
                get_Context().Primary().axqi((ushort)191, PropertyKind.const_0, (object)524296);
                // Sets properties 344 and 513 to 0, and 959, the property IsHidden reads, to a
                // non-default value during construction.
                get_Context().Primary().axqi((ushort)344, PropertyKind.const_0, (object)0);
                if (enabled)
                {
                    Drawing().SetMode(FillKind.const_2);
                    Drawing().GetFontHandler().SetForegroundColor(System.Drawing.Color.White);
                    Borders().LineWidth(0.75);
                }
                else
                {
                    get_Context().Primary().axqi((ushort)385, PropertyKind.const_0, (object)134217808);
                    get_Context().Primary().axqi((ushort)387, PropertyKind.const_0, (object)134217808);
                    get_Context().Primary().axqi((ushort)447, PropertyKind.const_0, (object)1048592);
                }
                get_Context().Primary().axqi((ushort)513, PropertyKind.const_0, (object)0);
                get_Context().Primary().axqi((ushort)575, PropertyKind.const_0, (object)196611);
                get_Context().Primary().axqi((ushort)959, PropertyKind.const_0, (object)131074);
                break;
            }
            // Any kind without a case, including const_30 when it reaches here, gets only instance
            // 201.
            default:
            {
                get_Context().Buffer().SetInstance(201);
                break;
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal BorderSet Layout()
    {
        // May return null; see the cells field for when it is created.
        return cells;
    }

    internal BorderSet GetLayout()
    {
        return cells;
    }

    /// <summary>
    /// Replaces the BorderSet outright, with no check; null is stored as given.
    /// </summary>
    internal void Layout(BorderSet value)
    {
        cells = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int CountNodes()
    {
        int count;
        DrawingObject[] children;
        int index;
        DrawingObject child;
        // When HasHyperlink() is true, this object must be a ShapeGroup2, or the cast throws
        // InvalidCastException. Each node counts itself once and adds its children's totals
        // recursively.
        if (HasHyperlink())
        {
            count = 1;
            children = ((ShapeGroup2)(object)this).GetChildArray();
            index = 0;
            while (index < children.Length)
            {
                child = children[index];
                // For example, a group holding two plain shapes and a subgroup of three plain
                // shapes totals 1 + 1 + 1 + (1 + 3) = 7.
                count += child.CountNodes();
                index++;
            }
            return count;
        }
        return 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Key()
    {
        int number;
        string key;
        // A stored name in property 50048, set through the Key setter, is returned as is. Null or
        // empty falls through to a generated name.
        key = get_Context().Primary().axqi(50048);
        if (key != null && key != "")
        {
            return key;
        }
        // The generated number is the Buffer id minus the writer's block count. A result of zero
        // or less falls back to the raw id, with no kind prefix.
        number = get_Context().Buffer().GetId() - Sheet.Writer.CountBlocks();
        if (number <= 0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + get_Context().Buffer().GetId();
        }
        // Kept below 1024. For example, id 1030 with 4 blocks gives 1026, then 2. Kind const_30
        // gets no category prefix; every other kind gets the DescribeCellCategory text for its
        // mode.
        number %= 1024;
        if (Mode() == ShapeKind.const_30)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + number;
        }
        return EnumTextConverter.DescribeCellCategory(Mode()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + number;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Key(string value)
    {
        // Bind is called with the Summary flag before the string is written as
        // PropertyKind.const_2, the same property the getter reads first.
        Bind(CellFlags.Summary);
        get_Context().Primary().axqi((ushort)50048, PropertyKind.const_2, (object)value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Expression()
    {
        // Unlike Key, this property has no generated fallback and its setter calls no Bind, so an
        // unset value is returned as the store reports it.
        return get_Context().Primary().axqi(50049);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Expression(string value)
    {
        get_Context().Primary().axqi((ushort)50049, PropertyKind.const_2, (object)value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string AlternativeText()
    {
        // Kept only in this field and not written to the property store, unlike Key and
        // Expression.
        return altText;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void AlternativeText(string value)
    {
        altText = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ShapeFormat2 Borders()
    {
        // A new wrapper on each call with no caching; state lives in the object it wraps.
        return new ShapeFormat2(this);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FillFormat3 Fill()
    {
        // Goes through Drawing(), so the first call creates the bindings cache with its flag
        // false.
        return new FillFormat3(Drawing());
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ColorCodes Context2()
    {
        // A new ColorCodes on each call, built from the same inputs that Drawing() passes into its
        // cached CellFormat2.
        return new ColorCodes(this, get_Context().Primary(), GetColumnInfo().rgl());
    }

    internal CellFormat2 CurrentDrawing()
    {
        // Does not create the cache, so callers get null until Drawing() or EnsureDrawing() has
        // run.
        return bindings;
    }

    internal void EnsureDrawing()
    {
        // Creates the cache with the last argument true. If Drawing() ran first, the existing
        // false-flagged instance is kept, because only a null cache is rebuilt.
        if (bindings == null)
        {
            bindings = new CellFormat2(new ColorCodes(this, get_Context().Primary(), GetColumnInfo().rgl()), this, GetColumnInfo().rgl(), true);
            // For FillKind.const_4 the border handler receives IsUpdating as it is at creation
            // time only.
            if (bindings.GetMode() == FillKind.const_4)
            {
                bindings.GetBorderHandler().SetAgileEncryption(IsUpdating);
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CellFormat2 Drawing()
    {
        // Same construction as EnsureDrawing but with the flag false; the first of the two to run
        // decides the flag for this object's lifetime.
        if (bindings == null)
        {
            bindings = new CellFormat2(new ColorCodes(this, get_Context().Primary(), GetColumnInfo().rgl()), this, GetColumnInfo().rgl(), false);
            if (bindings.GetMode() == FillKind.const_4)
            {
                bindings.GetBorderHandler().SetAgileEncryption(IsUpdating);
            }
        }
        return bindings;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public StyleProperties2 TextFrame()
    {
        // Created fresh on each call, unlike Handle() and Style(), which cache their result.
        return new StyleProperties2(this);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CellStyle7 Handle()
    {
        if (handleCache == null)
        {
            // Created once on first use and then shared by every later caller.
            handleCache = new CellStyle7(this);
        }
        return handleCache;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PageMargins Style()
    {
        if (records == null)
        {
            // Bound to the Primary property set of the Context when first requested; later calls
            // return the same instance.
            records = new PageMargins(this, get_Context().Primary());
        }
        return records;
    }

    internal PageMargins CurrentStyle()
    {
        // Returns the cache without creating it; null means Style() has not been called yet.
        return records;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasExtraData()
    {
        // For const_2, const_3, const_4 and const_30 this object must be of the matching type, or
        // the cast throws. Each of those kinds reports true only if its properties have been
        // created.
        switch (Mode())
        {
            case ShapeKind.const_2:
            {
                return ((WorksheetAccessor)(object)this).GetPropsIfCreated() != null;
            }
            case ShapeKind.const_3:
            {
                return ((SectionLink)(object)this).GetPropsIfCreated() != null;
            }
            case ShapeKind.const_4:
            {
                return ((ChartDataFormat2)(object)this).GetPropsIfCreated() != null;
            }
            case ShapeKind.const_30:
            {
                return ((ParagraphFormat)(object)this).GetPropsIfCreated() != null;
            }
            // These seven kinds always report true, matching the kinds whose defaults set property
            // 128 or go through Drawing() in ApplyDefaults.
            case ShapeKind.const_6:
            case ShapeKind.const_7:
            case ShapeKind.const_11:
            case ShapeKind.const_12:
            case ShapeKind.const_14:
            case ShapeKind.const_19:
            case ShapeKind.const_25:
            {
                return true;
            }
        }
        // Every other kind, including those seeded with instance 201 alone, reports false.
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsHidden()
    {
        // Reads property 959 with the arguments 1 and false; const_25 objects start with 959
        // already written by ApplyDefaults.
        return get_Context().Primary().axqi(959, 1, false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsHidden(bool value)
    {
        // Bind is called with the Wrapped flag before property 959 is written through axqh with
        // the same arguments the getter uses.
        Bind(CellFlags.Wrapped);
        get_Context().Primary().axqh(959, 1, value);
    }
}
