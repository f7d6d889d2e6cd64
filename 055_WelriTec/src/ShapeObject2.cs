/*
 * Represents a drawing shape in a document. Nearly all of its properties live in an integer-keyed
 * attribute store: reads try the shape's own value first and then a default, and typed getter and
 * setter pairs sit on top of that. Width and height pass through a validation step that either
 * clamps or rejects out-of-range values, depending on whether the caller set them explicitly.
 * Relative-layout code turns stored per-thousand percentages into absolute positions and sizes,
 * using the page setup of the enclosing section. Points and rectangles are mapped from a shape's
 * own coordinate space into its parent's, climbing through enclosing shapes to the root. Rendering
 * builds a new export context on each call, while the image and byte forms are written once,
 * cached, and dropped by Close.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal class ShapeObject2 : WelriTec.Fields.ParagraphBase, IPropertyContainer, WelriTec.Interface.ICompositeObject
{
    /// <summary>
    /// Upper limit for width and height on top-level shapes that have a parent. It is set to 1584
    /// in the static constructor and is checked only by ValidateDimension.
    /// </summary>
    private static readonly double maxPosition;
    /// <summary>
    /// Replacement value that ValidateDimension returns for a too-large, non-explicit width or
    /// height. It is set to 0.75 in the static constructor.
    /// </summary>
    private static readonly double defaultSpacing;

    /// <summary>
    /// Holds the link and member attachments. The constructor creates it, so SetLink, GetLink,
    /// AttachGroupOptions and AddMember never see it null.
    /// </summary>
    private ShapeChildren shapeChildren;
    /// <summary>
    /// Cached result of GetImage. It is built on the first request, then disposed and cleared by
    /// Close.
    /// </summary>
    private System.Drawing.Image image;
    /// <summary>
    /// Cached result of GetImageBytes. It is separate from the image cache, so each cache is filled
    /// by its own writer pass.
    /// </summary>
    private byte[] imageBytes;
    /// <summary>
    /// Null until SetZOrder is called, and GetZOrder reports 1 while it is null. The effective
    /// value is also the divisor for the stored coordinate width and height.
    /// </summary>
    private System.Nullable<int> zOrder;
    /// <summary>
    /// Plain stored value that only GetLayoutIndex and SetLayoutIndex touch within this class.
    /// </summary>
    private int layoutIndex;
    /// <summary>
    /// Backing store for almost every property. SetAttributeStore can replace it, after which every
    /// attribute getter and setter uses the new store.
    /// </summary>
    private AttributeStore attributeStore;
    /// <summary>
    /// Stays null until the ChildObjects getter first runs.
    /// </summary>
    private WelriTec.Collections.DocumentObjectCollection childItems;

    /// <summary>
    /// Each call returns a new writer bound to this shape, so the image and byte caches trigger
    /// separate serializations.
    /// </summary>
    internal ShapeWriter CreateWriter()
    {
        return new ShapeWriter(this);
    }

    /// <summary>
    /// Both the attribute store and the attachment holder exist from construction onward. The child
    /// object collection is not created until it is first read.
    /// </summary>
    internal ShapeObject2(Document doc)
        : base(doc)
    {
        attributeStore = new AttributeStore();
        shapeChildren = new ShapeChildren(doc);
    }

    /// <summary>
    /// Converts the shape to an image and returns it.
    /// </summary>
    internal System.Drawing.Image GetImage()
    {
        // The writer runs only on the first call. Later calls return the same Image instance until
        // Close disposes it and sets the field to null; the next call after that builds a new one.
        if (image == null)
        {
            using System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            // Save writes the serialized shape into the stream and FromStream decodes it. Because
            // the result is cached, attribute changes made after the first call do not appear in
            // the returned image.
            CreateWriter().Save(memoryStream);
            image = System.Drawing.Image.FromStream(memoryStream);
        }

        return image;
    }

    /// <summary>
    /// Returns the shape as a byte array.
    /// </summary>
    internal byte[] GetImageBytes()
    {
        // Cached the same way as GetImage. Attribute changes made after the first call are not
        // reflected until Close clears the array.
        if (imageBytes == null)
        {
            using System.IO.MemoryStream ms = new System.IO.MemoryStream();
            CreateWriter().Save(ms);
            // ToArray copies the whole stream contents regardless of the current position, so no
            // rewind is needed after Save.
            imageBytes = ms.ToArray();
        }

        return imageBytes;
    }

    internal ExportContext CreateExportContext()
    {
        new ShapeRenderer();
        // Wraps the shape as an export source and builds a context with a null second argument.
        // Every Draw overload repeats this sequence before rendering.
        ShapeSource v = new ShapeSource(this);
        ExportContext result = ExportBuilder.Build(v, null);
        return result;
    }

    /// <summary>
    /// Builds a new export context on every call, with nothing cached between draws, so attribute
    /// changes show up on the next draw. This differs from GetImage, which keeps its first result.
    /// </summary>
    internal void Draw(System.Drawing.Graphics g, bool forOffSet)
    {
        ShapeRenderer obj = new ShapeRenderer();
        // The offset flag is assigned to the renderer before Render is called, so this call's
        // render uses it.
        obj.ForOffset = forOffSet;
        ShapeSource v = new ShapeSource(this);
        ExportContext figureObject = ExportBuilder.Build(v, null);
        obj.Render(figureObject, g);
    }

    /// <summary>
    /// Renders at the given point. The renderer's offset flag is left at its default here.
    /// </summary>
    internal void Draw(System.Drawing.Graphics g, System.Drawing.PointF point)
    {
        ShapeRenderer obj = new ShapeRenderer();
        ShapeSource v = new ShapeSource(this);
        ExportContext figureObject = ExportBuilder.Build(v, null);
        obj.Render(figureObject, g, point);
    }

    /// <summary>
    /// Passes both the GDI+ graphics and the WPF drawing context to the renderer.
    /// </summary>
    internal void Draw(System.Drawing.Graphics g, System.Windows.Media.DrawingContext dc)
    {
        ShapeRenderer obj = new ShapeRenderer();
        ShapeSource v = new ShapeSource(this);
        ExportContext figureObject = ExportBuilder.Build(v, null);
        obj.Render(figureObject, g, dc);
    }

    internal void Draw(System.Drawing.Graphics g, System.Windows.Media.DrawingContext dc, System.Drawing.PointF point)
    {
        ShapeRenderer obj = new ShapeRenderer();
        ShapeSource v = new ShapeSource(this);
        ExportContext figureObject = ExportBuilder.Build(v, null);
        obj.Render(figureObject, g, point);
    }

    internal void SetLink(ShapeLink link)
    {
        // The link is kept in the attachment holder, not in the attribute store, so attribute
        // getters and defaults never see it.
        shapeChildren.SetLink(link);
    }

    internal ShapeLink GetLink()
    {
        return shapeChildren.GetLink();
    }

    internal void AttachGroupOptions(GroupShapeOptions options)
    {
        // The start connection's member is attached before the end connection's, each with this
        // shape as owner. The options and both connections are dereferenced without checks, so
        // none of them may be null.
        shapeChildren.Attach(options.GetStartConnection().GetMember(), this);
        shapeChildren.Attach(options.GetEndConnection().GetMember(), this);
    }

    internal void AddMember(ShapeMember member)
    {
        shapeChildren.Attach(member, this);
    }

    /// <summary>
    /// Returns an instance of DocumentObjectType
    /// </summary>
    public override DocumentObjectType GetDocumentObjectType()
    {
        return DocumentObjectType.Shape;
    }

    /// <summary>
    /// Closes this instance.
    /// </summary>
    internal override void Close()
    {
        // The base is closed first. The cached image is then disposed to release its GDI+
        // resources, and both caches are cleared so a later GetImage or GetImageBytes call builds
        // them again.
        base.Close();

        if (image != null)
        {
            image.Dispose();
            image = null;
        }

        // The byte cache holds no unmanaged resources, so dropping the reference is enough.
        if (imageBytes != null)
            imageBytes = null;
    }

    /// <summary>
    /// Creates the layout info.
    /// </summary>
    protected override void CreateLayoutInfo()
    {
    }

    internal bool HasChildShapes()
    {
        // When this object's type is Shape, any child counts. Otherwise only the Shape-typed
        // children are checked, and the result is true as soon as one of them has children of its
        // own. Example: a non-Shape object with two Shape children, where only the second holds a
        // child, returns true when the loop reaches the second.
        if (DocumentObjectType != DocumentObjectType.Shape)
        {
            foreach (ChildObject item in this.GetChildrenOfType(DocumentObjectType.Shape))
            {
                ChildObject current = item;
                if (current.ChildObjects.Count > 0)
                    return true;
            }

            return false;
        }

        return ChildObjects.Count > 0;
    }

    private List<ChildObject> GetChildrenOfType(DocumentObjectType type)
    {
        // Matches the exact type and casts each match to ChildObject, so a matching item of
        // another class makes the cast throw. With no children or no matches the result is an
        // empty list, never null.
        List<ChildObject> list = new List<ChildObject>();
        foreach (DocumentObject item in ChildObjects)
        {
            DocumentObject documentObject = item;
            if (documentObject.DocumentObjectType == type)
            {
                list.Add((ChildObject)documentObject);
            }
        }

        return list;
    }

    internal void SetShapeType(WelriTec.Fields.Shape.ShapeType type)
    {
        // Written under the key that GetShapeType reads, so IsGroup, IsImage and the other type
        // checks reflect the new type right away.
        this.SetAttribute(4155, (object)type);
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public object GetDirectAttribute(int key)
    {
        // Reads only this shape's own store, with no fallback. GetAttribute treats a null result
        // here as unset and then consults the defaults.
        return attributeStore.GetValue(key);
    }

    object IPropertyContainer.GetDirectValue(int key)
    {
        // The explicit interface members simply forward to the public attribute methods, so both
        // entry points share one lookup path.
        return this.GetDirectAttribute(key);
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public object GetDefaultAttribute(int key)
    {
        // Defaults depend on the current shape type. A type-specific store is tried first, and its
        // inherited value is returned even when that value is null. Only when no type-specific
        // store exists does the global default for the key apply.
        AttributeStore defaults = AttributeResolver.GetDefaults(this.GetShapeType());
        if (defaults != null)
            return defaults.GetInheritedValue(key);
        return AttributeStore.GetDefaultValue(key);
    }

    object IPropertyContainer.GetDefaultValue(int key)
    {
        return this.GetDefaultAttribute(key);
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public object GetAttribute(int key)
    {
        // The direct value wins, and only a null direct value falls through to the type-dependent
        // default. A key set to null therefore behaves like one that was never set.
        object obj = this.GetDirectAttribute(key);
        if (obj == null)
            return this.GetDefaultAttribute(key);
        return obj;
    }

    object IPropertyContainer.GetValue(int key)
    {
        return this.GetAttribute(key);
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public void SetAttribute(int key, object value)
    {
        // Overwrites any earlier value without validation. Typed setters that need checks, such as
        // SetWidthCore and SetPositiveAttribute, run them before calling this.
        attributeStore.SetValue(key, value);
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public void RemoveAttribute(int key)
    {
        // After removal, GetAttribute falls back to the default for the key.
        attributeStore.Remove(key);
    }

    void IPropertyContainer.RemoveValue(int key)
    {
        this.RemoveAttribute(key);
    }

    internal void InitSize(double width, double height)
    {
        // The Init path passes isExplicit false, so bad values are clamped rather than rejected.
        // Width is stored before height.
        this.InitWidth(width);
        this.InitHeight(height);
    }

    internal void InitWidth(double width)
    {
        this.SetWidthCore(width, false);
    }

    private void SetWidthCore(double width, bool isExplicit)
    {
        // Validation runs before storage, so an out-of-range width never reaches the store. The
        // name argument appears only in exception messages.
        this.SetAttribute(4131, (object)this.ValidateDimension(width, isExplicit, "leftMargin"));
    }

    internal void InitHeight(double height)
    {
        this.SetHeightCore(height, false);
    }

    private void SetHeightCore(double height, bool isExplicit)
    {
        this.SetAttribute(4132, (object)this.ValidateDimension(height, isExplicit, "topMargin"));
    }

    internal void RefreshSize()
    {
        // Re-runs the non-throwing validation on the stored width and height. This clamps values
        // once the top-level or has-parent condition holds. Example: a stored width of 2000
        // becomes 0.75 on a top-level shape with a parent.
        this.InitWidth(this.GetWidth());
        this.InitHeight(this.GetHeight());
    }

    private double ValidateDimension(double value, bool isExplicit, string name)
    {
        // Negative values are rejected when explicit and become 0 otherwise. Example:
        // InitWidth(-5) stores 0, while SetWidth(-5) throws ArgumentOutOfRangeException.
        if (value < 0)
        {
            if (isExplicit)
                throw new System.ArgumentOutOfRangeException(BookmarkStart.ResolveString("", 15), string.Format("{0} should not be less than 0.", (object)name));
            return 0.0;
        }

        // The upper limit applies only to a top-level shape that has a parent, so a shape nested
        // in a group, or one without a parent, keeps any large value. Example: InitWidth(2000) on
        // a top-level shape with a parent stores 0.75, and SetWidth(2000) on the same shape
        // throws.
        if (value > maxPosition && this.IsTopLevel() && ParentObject != null)
        {
            if (isExplicit)
                throw new System.ArgumentOutOfRangeException(BookmarkStart.ResolveString("", 15), string.Format("{0} should not be greater than {1}.", (object)name, (object)ValueFormatter.Format(maxPosition)));
            return defaultSpacing;
        }

        return value;
    }

    internal int GetZOrder()
    {
        // Reports 1 when the value is unset. The result divides the stored coordinate width and
        // height, so a z-order of 0 makes those integer divisions throw DivideByZeroException.
        if (!zOrder.HasValue)
            return 1;
        return zOrder.Value;
    }

    internal void SetZOrder(int value)
    {
        zOrder = new System.Nullable<int>(value);
    }

    public System.Drawing.PointF TransformPoint(System.Drawing.PointF point)
    {
        // Maps a point from this shape's coordinate space into its parent's in three steps:
        // subtract the coordinate origin, scale by size over coordinate size, then add left and
        // top. Example: origin (0,0), coordinate size 1000 by 1000, width 100, height 50, left 10
        // and top 20 take (500,500) to (500,500), then to (50,25), then to (60,45).
        point = new System.Drawing.PointF(point.X - this.GetCoordOrigin().X, point.Y - this.GetCoordOrigin().Y);
        // The width over the int coordinate width is a double division, so a coordinate dimension
        // of zero gives infinity or NaN here rather than an exception.
        point = new System.Drawing.PointF((float)(point.X * (this.GetWidth() / this.GetCoordSize().Width)),
            (float)(point.Y * (this.GetHeight() / this.GetCoordSize().Height)));
        point = new System.Drawing.PointF(point.X + (float)this.GetLeft(), point.Y + (float)this.GetTop());
        return point;
    }

    internal bool HasGroupVertices()
    {
        // The vertex cast runs before any other check, so a value of another type under this key
        // throws for every shape type. The result is true only for a NonPrimitive shape with
        // nonzero width and height and at least one vertex.
        Pair[] vertices = (Pair[])GetAttributeStore().GetValue(325);
        if (this.GetShapeType() == WelriTec.Fields.Shape.ShapeType.NonPrimitive && MathUtil.IsNonZero(this.GetWidth()) && MathUtil.IsNonZero(this.GetHeight()) && vertices != null)
            return vertices.Length > 0;
        return false;
    }

    internal void NormalizeVertices()
    {
        // Moves the vertex set so its bounding box starts at the origin, and takes the shape's
        // size and position from that box. Null or empty vertices return early and change nothing.
        Pair[] vertices = (Pair[])GetAttributeStore().GetValue(325);
        System.Drawing.PointF[] outerBox = ConvertToPointArray(vertices);
        if (outerBox == null)
            return;
        // Example: vertices (100,200) and (300,250) give a box at (100,200) that is 200 wide and
        // 50 high. The vertices then become (0,0) and (200,50).
        System.Drawing.RectangleF rectangle = PathBounds.GetBounds(outerBox);

        // These calls use the explicit setters, so a converted size beyond the top-level limit
        // throws instead of being clamped. Width and height are set before left and top.
        SetWidth(MathUnitConverter.ConvertCoordinate(rectangle.Width));
        SetHeight(MathUnitConverter.ConvertCoordinate(rectangle.Height));
        SetLeft(MathUnitConverter.ConvertCoordinate(rectangle.X));
        SetTop(MathUnitConverter.ConvertCoordinate(rectangle.Y));
        for (int i = 0; i < vertices.Length; i++)
        {
            // The box offset is truncated to int before it is subtracted. The array is changed in
            // place and then stored again under the same key.
            vertices[i] = new Pair(vertices[i].GetFirst().GetValue() - (int)rectangle.X, vertices[i].GetSecond().GetValue() - (int)rectangle.Y);
        }

        this.SetAttribute(325, (object)vertices);
    }

    internal void ApplyHorizontalRuleHeight()
    {
        // Applies only to horizontal rules. A directly set value under key 917 is converted and
        // applied through the clamping height path, then removed, so a second call does nothing.
        if (!IsHorizontalRule())
            return;
        if (GetAttributeStore().Contains(917))
        {
            InitHeight(MathUnitConverter.ConvertToPoint((int)GetDirectAttribute(917)));
            RemoveAttribute(917);
        }
    }

    private static System.Drawing.PointF[] ConvertToPointArray(Pair[] pairs)
    {
        // Returns null rather than an empty array for null or empty input. NormalizeVertices uses
        // that null as its signal to stop early.
        if (pairs == null || pairs.Length <= 0)
            return null;
        System.Drawing.PointF[] points = new System.Drawing.PointF[pairs.Length];

        for (int i = 0; i < pairs.Length; i++)
        {
            Pair pair = pairs[i];
            points[i] = new System.Drawing.PointF((float)pair.GetFirst().GetValue(), (float)pair.GetSecond().GetValue());
        }

        return points;
    }

    /// <summary>
    /// Gets or sets the layout flow.
    /// </summary>
    /// <value>The layout flow.</value>
    internal WelriTec.Fields.Shape.LayoutFlow GetLayoutFlow()
    {
        // Typed getters unbox the resolved attribute. If neither the store nor the defaults supply
        // a value for a value-typed key, the unboxing throws NullReferenceException.
        return (WelriTec.Fields.Shape.LayoutFlow)this.GetAttribute(136);
    }

    internal void SetLayoutFlow(WelriTec.Fields.Shape.LayoutFlow value)
    {
        this.SetAttribute(136, (object)value);
    }

    internal int GetConnectorKind()
    {
        return (int)this.GetAttribute(4124);
    }

    internal void SetConnectorKind(int value)
    {
        this.SetAttribute(4124, (object)value);
    }

    /// <summary>
    /// Gets the type of the shape.
    /// </summary>
    /// <value>The type of the shape.</value>
    internal WelriTec.Fields.Shape.ShapeType GetShapeType()
    {
        // Reads the store's inherited value directly rather than through GetAttribute. This keeps
        // GetDefaultAttribute, which itself calls GetShapeType, from recursing.
        return (WelriTec.Fields.Shape.ShapeType)attributeStore.GetInheritedValue(4155);
    }

    /// <summary>
    /// Gets a value indicating whether this instance is shape group.
    /// </summary>
    /// <value>
    ///     <c>true</c> if this instance is shape group; otherwise, <c>false</c>.
    /// </value>
    public bool IsGroup()
    {
        return GetShapeType() == WelriTec.Fields.Shape.ShapeType.Group;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is image.
    /// </summary>
    /// <value><c>true</c> if this instance is image; otherwise, <c>false</c>.</value>
    public bool IsImage()
    {
        return GetShapeType() == WelriTec.Fields.Shape.ShapeType.Image;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is real ole object.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is real ole object; otherwise, <c>false</c>.
    /// </value>
    internal bool IsOleObject()
    {
        return GetShapeType() == WelriTec.Fields.Shape.ShapeType.OleObject;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is ole control.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is ole control; otherwise, <c>false</c>.
    /// </value>
    internal bool IsOleControl()
    {
        return GetShapeType() == WelriTec.Fields.Shape.ShapeType.OleControl;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is ole object.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is ole object; otherwise, <c>false</c>.
    /// </value>
    internal bool IsOle()
    {
        // True for either an OLE object or an OLE control.
        if (!IsOleObject())
            return IsOleControl();
        return true;
    }

    public bool IsHorizontalRule()
    {
        return (bool)this.GetAttribute(948);
    }

    internal bool IsStandardHorizontalRule()
    {
        return (bool)this.GetAttribute(946);
    }

    public bool IsTextShape()
    {
        return (bool)this.GetAttribute(241);
    }

    public bool IsSingleShape()
    {
        // Any shape type other than Group counts as single.
        if (this.GetShapeType() == WelriTec.Fields.Shape.ShapeType.Group)
            return false;
        return true;
    }

    internal bool IsAutoShape()
    {
        // The checks run in the order image, OLE, horizontal rule, text shape and custom shape,
        // and reaching the end means none matched. The horizontal-rule and text-shape checks unbox
        // booleans, so those keys need a value from the store or the defaults.
        if (this.IsImage())
            return false;
        if (this.IsOle())
            return false;
        if (this.IsHorizontalRule())
            return false;
        if (this.IsTextShape())
            return false;
        return !this.IsCustomShape();
    }

    private bool IsCustomShape()
    {
        return this.GetShapeType() == WelriTec.Fields.Shape.ShapeType.CustomShape;
    }

    internal bool IsInlineAutoShape()
    {
        // Inline wrapping is tested first, and the auto-shape checks run only when it passes.
        if (!this.IsInline())
            return false;
        return this.IsAutoShape();
    }

    internal bool IsFlagged()
    {
        return (bool)this.GetAttribute(4123);
    }

    internal void SetFlagged(bool value)
    {
        // Only true is ever written, so passing false leaves any earlier value in place.
        if (value)
        {
            this.SetAttribute(4123, (object)true);
        }
    }

    internal bool IsBullet()
    {
        return (bool)this.GetAttribute(945);
    }

    internal void SetBullet(bool value)
    {
        this.SetAttribute(945, (object)value);
    }

    public double GetLeft()
    {
        return (double)this.GetAttribute(4129);
    }

    public void SetLeft(double value)
    {
        this.SetAttribute(4129, (object)value);
    }

    public double GetTop()
    {
        return (double)this.GetAttribute(4130);
    }

    public void SetTop(double value)
    {
        this.SetAttribute(4130, (object)value);
    }

    public double GetRight()
    {
        // Derived from left plus width, with no attribute of its own. Example: left 10 and width
        // 100 give 110.
        return this.GetLeft() + this.GetWidth();
    }

    public double GetBottom()
    {
        return GetTop() + GetHeight();
    }

    public double GetWidth()
    {
        return (double)this.GetAttribute(4131);
    }

    public void SetWidth(double value)
    {
        // Explicit path: negative or too-large values throw here, whereas InitWidth clamps them.
        this.SetWidthCore(value, true);
    }

    public double GetHeight()
    {
        return (double)this.GetAttribute(4132);
    }

    public void SetHeight(double value)
    {
        this.SetHeightCore(value, true);
    }

    public System.Drawing.RectangleF GetBounds()
    {
        return new System.Drawing.RectangleF((float)this.GetLeft(), (float)GetTop(), (float)GetWidth(), (float)GetHeight());
    }

    public void SetBounds(System.Drawing.RectangleF value)
    {
        // Position is set before size. Width and height use the explicit setters, so an invalid
        // size throws after left and top have already changed.
        this.SetLeft((double)value.Left);
        this.SetTop((double)value.Top);
        this.SetWidth((double)value.Width);
        this.SetHeight((double)value.Height);
    }

    public System.Drawing.RectangleF GetAbsoluteBounds()
    {
        // The shape's own bounds are in its parent's space, so they are mapped through each
        // enclosing shape up to the root.
        return this.TransformRectangle(this.GetBounds());
    }

    public System.Drawing.SizeF GetAbsoluteSize()
    {
        return this.GetAbsoluteBounds().Size;
    }

    internal System.Drawing.SizeF GetSize()
    {
        return new System.Drawing.SizeF((float)this.GetWidth(), (float)this.GetHeight());
    }

    internal double GetHalfWidth()
    {
        return this.GetWidth() / 2;
    }

    internal double GetHalfHeight()
    {
        return this.GetHeight() / 2;
    }

    internal object GetLeftPercent()
    {
        // The percent getters read only direct values, so a null result means no relative setting
        // applies. The ApplyRelative methods skip their step on null.
        return this.GetDirectAttribute(1986);
    }

    internal object GetTopPercent()
    {
        return this.GetDirectAttribute(1987);
    }

    internal object GetWidthPercent()
    {
        return this.GetDirectAttribute(1984);
    }

    internal object GetHeightPercent()
    {
        return this.GetDirectAttribute(1985);
    }

    internal WelriTec.Fields.Shape.RelativeWidth GetRelativeWidth()
    {
        return (WelriTec.Fields.Shape.RelativeWidth)this.GetAttribute(1988);
    }

    internal WelriTec.Fields.Shape.RelativeHeight GetRelativeHeight()
    {
        return (WelriTec.Fields.Shape.RelativeHeight)this.GetAttribute(1989);
    }

    // Sets the size for shape and adjusts for relative position.
    internal void ApplyRelativeLayout()
    {
        // Only top-level shapes inside a section are adjusted. Shapes nested in a group, or
        // without a section ancestor, keep their stored values. Left, top, width and height are
        // applied in that order.
        if (!this.IsTopLevel())
            return;
        Section ancestor = this.GetAncestor(DocumentObjectType.Section) as Section;
        if (ancestor == null)
            return;
        PageSetup pageSetup = ancestor.PageSetup;
        this.ApplyRelativeLeft(pageSetup);
        this.ApplyRelativeTop(pageSetup);
        this.ApplyRelativeWidth(pageSetup);
        this.ApplyRelativeHeight(pageSetup);
    }

    internal System.Drawing.RectangleF TransformRectangle(System.Drawing.RectangleF rectangle)
    {
        // Only the top-left and bottom-right corners are mapped, and width and height are rebuilt
        // from their difference, so the result is always an axis-aligned rectangle.
        System.Drawing.PointF point1 = this.TransformToRoot(rectangle.Location);
        System.Drawing.PointF point2 = this.TransformToRoot(new System.Drawing.PointF(rectangle.Right, rectangle.Bottom));
        return new System.Drawing.RectangleF(point1.X, point1.Y, point2.X - point1.X, point2.Y - point1.Y);
    }

    internal System.Drawing.PointF TransformToRoot(System.Drawing.PointF point)
    {
        // The walk starts at the parent, not at this shape, because this shape's coordinates are
        // already in the parent's space. It climbs through Owner and stops at the first object
        // that is not a ShapeObject2.
        DocumentObject current = this.ParentObject;
        while (current is ShapeObject2)
        {
            point = ((ShapeObject2)current).TransformPoint(point);
            current = current.Owner;
        }

        return point;
    }

    private void ApplyRelativeLeft(PageSetup pageSetup)
    {
        object percent = this.GetLeftPercent();
        if (percent != null)
        {
            // Percentages are stored in thousandths. Example: a stored 500 becomes 0.5, and with a
            // Page origin on a page 612 wide the left edge becomes 306.
            double num = (int)percent / 1000.0;
            // Origins not listed in the switch leave the left position unchanged. SetLeft stores
            // the value without validation.
            switch (this.GetHorizontalOrigin())
            {
                case WelriTec.Fields.Shape.RelativeHorizontalPosition.Margin:
                    this.SetLeft(pageSetup.ClientWidth * num);
                    break;
                case WelriTec.Fields.Shape.RelativeHorizontalPosition.Page:
                    System.Drawing.SizeF pageSize = pageSetup.PageSize;
                    this.SetLeft(pageSize.Width * num);
                    break;
                case WelriTec.Fields.Shape.RelativeHorizontalPosition.LeftMargin:
                case WelriTec.Fields.Shape.RelativeHorizontalPosition.OutsideMargin:
                    this.SetLeft(pageSetup.Margins.Left * num);
                    break;
                case WelriTec.Fields.Shape.RelativeHorizontalPosition.RightMargin:
                case WelriTec.Fields.Shape.RelativeHorizontalPosition.InsideMargin:
                    this.SetLeft(pageSetup.Margins.Right * num);
                    break;
            }
        }
    }

    private void ApplyRelativeTop(PageSetup pageSetup)
    {
        object percent = this.GetTopPercent();
        if (percent != null)
        {
            // Uses the same per-thousand scaling as the left case. The TopMargin, InsideMargin and
            // OutsideMargin origins all scale the top margin, and unlisted origins leave top
            // unchanged.
            double num = (int)percent / 1000.0;
            switch (this.GetVerticalOrigin())
            {
                case WelriTec.Fields.Shape.RelativeVerticalPosition.Margin:
                    this.SetTop(pageSetup.ClientWidth * num);
                    break;
                case WelriTec.Fields.Shape.RelativeVerticalPosition.Page:
                    System.Drawing.SizeF pageSize = pageSetup.PageSize;
                    this.SetTop(pageSize.Height * num);
                    break;
                case WelriTec.Fields.Shape.RelativeVerticalPosition.BottomMargin:
                    this.SetTop(pageSetup.Margins.Bottom * num);
                    break;
                case WelriTec.Fields.Shape.RelativeVerticalPosition.TopMargin:
                case WelriTec.Fields.Shape.RelativeVerticalPosition.InsideMargin:
                case WelriTec.Fields.Shape.RelativeVerticalPosition.OutsideMargin:
                    this.SetTop(pageSetup.Margins.Top * num);
                    break;
            }
        }
    }

    private void ApplyRelativeWidth(PageSetup pageSetup)
    {
        object percent = this.GetWidthPercent();
        if (percent != null)
        {
            double num = (int)percent / 1000.0;
            // A zero or negative percentage is ignored rather than producing a zero width. Because
            // SetWidth is the explicit setter, a result above the top-level limit throws.
            if (num <= 0)
                return;
            switch (this.GetRelativeWidth())
            {
                case WelriTec.Fields.Shape.RelativeWidth.Margin:
                    this.SetWidth(pageSetup.ClientWidth * num);
                    break;
                case WelriTec.Fields.Shape.RelativeWidth.Page:
                    System.Drawing.SizeF pageSize = pageSetup.PageSize;
                    this.SetWidth(pageSize.Width * num);
                    break;
                case WelriTec.Fields.Shape.RelativeWidth.RightMargin:
                case WelriTec.Fields.Shape.RelativeWidth.InsideMargin:
                    this.SetWidth(pageSetup.Margins.Right * num);
                    break;
                case WelriTec.Fields.Shape.RelativeWidth.LeftMargin:
                case WelriTec.Fields.Shape.RelativeWidth.OutsideMargin:
                    this.SetWidth(pageSetup.Margins.Left * num);
                    break;
            }
        }
    }

    private void ApplyRelativeHeight(PageSetup pageSetup)
    {
        object percent = this.GetHeightPercent();
        if (percent != null)
        {
            double num = (int)percent / 1000.0;
            // As with width, a non-positive percentage is skipped, and an out-of-range result
            // throws through the explicit height setter.
            if (num <= 0)
                return;
            switch (this.GetRelativeHeight())
            {
                case WelriTec.Fields.Shape.RelativeHeight.Margin:
                    this.SetHeight(pageSetup.ClientWidth * num);
                    break;
                case WelriTec.Fields.Shape.RelativeHeight.Page:
                    this.SetHeight(pageSetup.ClientHeight * num);
                    break;
                case WelriTec.Fields.Shape.RelativeHeight.TopMargin:
                case WelriTec.Fields.Shape.RelativeHeight.InsideMargin:
                case WelriTec.Fields.Shape.RelativeHeight.OutsideMargin:
                    this.SetHeight(pageSetup.Margins.Top * num);
                    break;
                case WelriTec.Fields.Shape.RelativeHeight.BottomMargin:
                    this.SetHeight(pageSetup.Margins.Bottom * num);
                    break;
            }
        }
    }

    internal WelriTec.Core.DataStreamParser.Escher.FlipOrientation GetFlipOrientation()
    {
        return (WelriTec.Core.DataStreamParser.Escher.FlipOrientation)this.GetAttribute(4096);
    }

    internal void SetFlipOrientation(WelriTec.Core.DataStreamParser.Escher.FlipOrientation value)
    {
        this.SetAttribute(4096, (object)value);
    }

    /// <summary>
    /// Gets or sets the horizontal postion of shape relative to owner.
    /// </summary>
    /// <value>The horizontal postion.</value>
    public WelriTec.Fields.Shape.RelativeHorizontalPosition GetHorizontalOrigin()
    {
        return (WelriTec.Fields.Shape.RelativeHorizontalPosition)this.GetAttribute(912);
    }

    public void SetHorizontalOrigin(WelriTec.Fields.Shape.RelativeHorizontalPosition value)
    {
        this.SetAttribute(912, (object)value);
    }

    /// <summary>
    /// Gets or sets the vertical postion of shape relative to owner.
    /// </summary>
    /// <value>The vertical postion.</value>
    public WelriTec.Fields.Shape.RelativeVerticalPosition GetVerticalOrigin()
    {
        return (WelriTec.Fields.Shape.RelativeVerticalPosition)this.GetAttribute(914);
    }

    public void SetVerticalOrigin(WelriTec.Fields.Shape.RelativeVerticalPosition value)
    {
        this.SetAttribute(914, (object)value);
    }

    /// <summary>
    /// Gets or sets the horizontal alignment of shape.
    /// </summary>
    /// <value>The horizontal alignment.</value>
    public WelriTec.Fields.Shape.HorizontalAlignment GetHorizontalAlignment()
    {
        return (WelriTec.Fields.Shape.HorizontalAlignment)this.GetAttribute(911);
    }

    public void SetHorizontalAlignment(WelriTec.Fields.Shape.HorizontalAlignment value)
    {
        this.SetAttribute(911, (object)value);
    }

    /// <summary>
    /// Gets or sets the vertical alignment of shape.
    /// </summary>
    /// <value>The vertical alignment.</value>
    public WelriTec.Fields.Shape.VerticalAlignment GetVerticalAlignment()
    {
        return (WelriTec.Fields.Shape.VerticalAlignment)this.GetAttribute(913);
    }

    public void SetVerticalAlignment(WelriTec.Fields.Shape.VerticalAlignment value)
    {
        this.SetAttribute(913, (object)value);
    }

    /// <summary>
    /// Gets or sets the text wrapping style.
    /// </summary>
    /// <value>The text wrapping style.</value>
    public WelriTec.Documents.TextWrappingStyle GetTextWrappingStyle()
    {
        object behindText = this.GetDirectAttribute(954);
        // A direct behind-text flag overrides the stored wrapping style, so Behind is returned
        // even when key 4097 holds another style. A behind-text value that comes only from the
        // defaults is not consulted here.
        if (behindText != null && (bool)behindText)
            return TextWrappingStyle.Behind;

        return (WelriTec.Documents.TextWrappingStyle)this.GetAttribute(4097);
    }

    public void SetTextWrappingStyle(WelriTec.Documents.TextWrappingStyle value)
    {
        this.SetAttribute(4097, (object)value);
    }

    /// <summary>
    /// Gets or sets the text wrap type.
    /// </summary>
    /// <value>The text wrap type.</value>
    public WelriTec.Documents.TextWrappingType GetTextWrappingType()
    {
        return (WelriTec.Documents.TextWrappingType)this.GetAttribute(4098);
    }

    public void SetTextWrappingType(WelriTec.Documents.TextWrappingType value)
    {
        this.SetAttribute(4098, (object)value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether this shape is locked.
    /// </summary>
    /// <value><c>true</c> if locked; otherwise, <c>false</c>.</value>
    public bool IsLocked()
    {
        return (bool)this.GetAttribute(4099);
    }

    public void SetLocked(bool value)
    {
        this.SetAttribute(4099, (object)value);
    }

    public bool IsOverlapAllowed()
    {
        return (bool)this.GetAttribute(950);
    }

    public void SetOverlapAllowed(bool value)
    {
        this.SetAttribute(950, (object)value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether [Layout in table cell].
    /// </summary>
    /// <value>
    /// 	<c>true</c> if [Layout in table cell]; otherwise, <c>false</c>.
    /// </value>
    internal bool IsLayoutInCell()
    {
        return (bool)this.GetAttribute(944);
    }

    internal void SetLayoutInCell(bool value)
    {
        this.SetAttribute(944, (object)value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether [shape is behind text].
    /// </summary>
    /// <value><c>true</c> if [shape is behind text]; otherwise, <c>false</c>.</value>
    public bool IsBehindText()
    {
        return (bool)this.GetAttribute(954);
    }

    public void SetBehindText(bool value)
    {
        this.SetAttribute(954, (object)value);
    }

    public double GetWrapDistanceTop()
    {
        // Wrap distances are stored as integers in the unit EmuToPoint converts from and are
        // exposed as doubles. Each setter converts back through PointToEmu before storing.
        return MathUnitConverter.EmuToPoint((int)this.GetAttribute(901));
    }

    public void SetWrapDistanceTop(double value)
    {
        this.SetAttribute(901, (object)MathUnitConverter.PointToEmu(value));
    }

    public double GetWrapDistanceBottom()
    {
        return MathUnitConverter.EmuToPoint((int)this.GetAttribute(903));
    }

    public void SetWrapDistanceBottom(double value)
    {
        this.SetAttribute(903, (object)MathUnitConverter.PointToEmu(value));
    }

    public double GetWrapDistanceLeft()
    {
        return MathUnitConverter.EmuToPoint((int)this.GetAttribute(900));
    }

    public void SetWrapDistanceLeft(double value)
    {
        this.SetAttribute(900, (object)MathUnitConverter.PointToEmu(value));
    }

    public double GetWrapDistanceRight()
    {
        return MathUnitConverter.EmuToPoint((int)this.GetAttribute(902));
    }

    public void SetWrapDistanceRight(double value)
    {
        this.SetAttribute(902, (object)MathUnitConverter.PointToEmu(value));
    }

    /// <summary>
    /// Returns true, if the text wrapping style is Inline.
    /// </summary>
    public bool IsInline()
    {
        // Goes through GetTextWrappingStyle, so a direct behind-text flag makes a shape non-inline
        // regardless of its stored style.
        return this.GetTextWrappingStyle() == WelriTec.Documents.TextWrappingStyle.Inline;
    }

    /// <summary>
    /// Identifies shape in the document.
    /// </summary>
    public long GetShapeId()
    {
        return (long)this.GetAttribute(4154);
    }

    public void SetShapeId(long value)
    {
        this.SetAttribute(4154, (object)value);
    }

    internal int GetLayoutIndex()
    {
        return layoutIndex;
    }

    internal void SetLayoutIndex(int value)
    {
        layoutIndex = value;
    }

    /// <summary>
    /// Gets or sets the rotation angle in degree.
    /// </summary>
    /// <value>The rotation.</value>
    public double GetRotation()
    {
        // Rotation is stored as an int and converted to and from degrees by the converter's
        // fixed-value helpers.
        return MathUnitConverter.FixedToDegrees((int)this.GetAttribute(4));
    }

    public void SetRotation(double value)
    {
        this.SetAttribute(4, (object)MathUnitConverter.DegreesToFixed(value));
    }

    public System.Drawing.Point GetCoordOrigin()
    {
        return new System.Drawing.Point(this.GetCoordOriginX(), this.GetCoordOriginY());
    }

    public void SetCoordOrigin(System.Drawing.Point value)
    {
        this.SetCoordOriginX(value.X);
        this.SetCoordOriginY(value.Y);
    }

    internal int GetCoordOriginX()
    {
        return (int)this.GetAttribute(4125);
    }

    internal void SetCoordOriginX(int value)
    {
        this.SetAttribute(4125, (object)value);
    }

    internal int GetCoordOriginY()
    {
        return (int)this.GetAttribute(4126);
    }

    internal void SetCoordOriginY(int value)
    {
        this.SetAttribute(4126, (object)value);
    }

    public System.Drawing.Size GetCoordSize()
    {
        return new System.Drawing.Size(this.GetCoordWidth(), this.GetCoordHeight());
    }

    public void SetCoordSize(System.Drawing.Size value)
    {
        // Both dimensions must be positive, and zero or negative values throw here. The internal
        // SetCoordWidth and SetCoordHeight substitute defaults instead of throwing.
        if (value.Height <= 0 || value.Width <= 0)
            throw new System.ArgumentOutOfRangeException(BookmarkStart.ResolveString("", 4), BookmarkStart.ResolveString("", 4));
        this.SetCoordSizeCore(value);
    }

    internal int GetCoordWidth()
    {
        // The stored width is integer-divided by GetZOrder, which is 1 unless SetZOrder was
        // called. Example: a stored 2000 with z-order 3 gives 666.
        return (int)this.GetAttribute(4127) / this.GetZOrder();
    }

    internal int GetCoordHeight()
    {
        return (int)this.GetAttribute(4128) / this.GetZOrder();
    }

    /// <summary>
    /// Sets size without being adjusted to image.
    /// </summary>
    /// <param name="value">The value.</param>
    internal void SetCoordSizeCore(System.Drawing.Size value)
    {
        this.SetCoordWidth(value.Width);
        this.SetCoordHeight(value.Height);
    }

    internal void SetCoordWidth(int width)
    {
        this.SetPositiveAttribute(4127, width);
    }

    internal void SetCoordHeight(int height)
    {
        this.SetPositiveAttribute(4128, height);
    }

    private void SetPositiveAttribute(int key, int value)
    {
        // Non-positive input is replaced by the type-dependent default for the key. That default
        // is unboxed as int, so it must be stored as one.
        if (value <= 0)
            value = (int)this.GetDefaultAttribute(key);

        this.SetAttribute(key, (object)value);
    }

    /// <summary>
    /// Returns the text of this shape.
    /// </summary>
    public string GetText()
    {
        return (string)this.GetAttribute(909);
    }

    public void SetText(string value)
    {
        // The value is passed to the helper's null check before anything is stored.
        ArgumentHelper.CheckNotNull((object)value, BookmarkStart.ResolveString("", 10));
        this.SetAttribute(909, (object)value);
    }

    /// <summary>
    /// Gets the Alt-text description String for word art, an Auto Shape, a picture or an ole object.
    /// </summary>
    public string GetAlternativeText()
    {
        return (string)this.GetAttribute(898);
    }

    public void SetAlternativeText(string value)
    {
        ArgumentHelper.CheckNotNull((object)value, BookmarkStart.ResolveString("", 8));
        this.SetAttribute(898, (object)value);
    }

    internal double GetTotalRotation()
    {
        // Adds this shape's rotation to that of each consecutive ShapeGroup ancestor, stopping at
        // the first parent that is not a group. Example: a shape rotated 30 degrees inside a group
        // rotated 45 gives 75. Every visited object is cast to ShapeObject2, so each group
        // ancestor must be one.
        double result = 0.0;
        DocumentObject parentObject = this;
        do
        {
            result += ((ShapeObject2)parentObject).GetRotation();
            parentObject = parentObject.ParentObject;
        }
        while (parentObject != null && parentObject.DocumentObjectType == DocumentObjectType.ShapeGroup);

        return result;
    }

    internal bool HasEmptyAlternativeText()
    {
        return ArgumentHelper.IsNullOrEmpty(this.GetAlternativeText());
    }

    internal bool UseCompatibleWrap()
    {
        // True only for inline images or inline OLE objects without alternative text. An OLE
        // control does not qualify, because only IsOleObject is tested.
        if (!this.IsInline())
            return false;
        if (!this.HasEmptyAlternativeText())
            return false;
        if (this.IsImage())
            return true;
        return IsOleObject();
    }

    /// <summary>
    /// Gets the shape name.
    /// </summary>
    internal string GetShapeName()
    {
        return TextConverter.GetName(this.GetAlternativeText());
    }

    internal string GetShapeDescription()
    {
        return TextConverter.GetDescription(this.GetAlternativeText());
    }

    /// <summary>
    /// Gets or sets the shape title.
    /// </summary>
    /// <value>The shape title.</value>
    public string GetTitle()
    {
        return (string)this.GetAttribute(4120);
    }

    public void SetTitle(string value)
    {
        ArgumentHelper.CheckNotNull((object)value, BookmarkStart.ResolveString("", 11));
        this.SetAttribute(4120, (object)value);
    }

    /// <summary>
    /// Gets the URL.
    /// </summary>
    /// <value>The URL.</value>
    public string GetUrl()
    {
        return (string)this.GetAttribute(897);
    }

    public void SetUrl(string value)
    {
        ArgumentHelper.CheckNotNull((object)value, BookmarkStart.ResolveString("", 1));
        this.SetAttribute(897, (object)value);
    }

    internal AttributeStore GetAttributeStore()
    {
        return this.attributeStore;
    }

    internal void SetAttributeStore(AttributeStore value)
    {
        this.attributeStore = value;
    }

    public System.Drawing.Font GetFont()
    {
        return null;
    }

    /// <summary>
    /// Gets or sets the type of the ConnectorType.
    /// </summary>
    /// <value>The type of the ConnectorType.</value>
    internal WelriTec.Fields.Shape.ConnectorType GetConnectorType()
    {
        return (WelriTec.Fields.Shape.ConnectorType)this.GetAttribute(771);
    }

    internal void SetConnectorType(WelriTec.Fields.Shape.ConnectorType value)
    {
        this.SetAttribute(771, (object)value);
    }

    internal bool HasConnector()
    {
        // Any connector type other than None counts as having a connector.
        return this.GetConnectorType() != WelriTec.Fields.Shape.ConnectorType.None;
    }

    internal int GetTextBoxId()
    {
        return (int)this.GetAttribute(128);
    }

    internal void SetTextBoxId(int value)
    {
        this.SetAttribute(128, (object)value);
    }

    internal int GetNextShapeId()
    {
        return (int)this.GetAttribute(138);
    }

    internal void SetNextShapeId(int value)
    {
        this.SetAttribute(138, (object)value);
    }

    public bool IsTopLevel()
    {
        // A shape without a parent counts as top-level, and only a ShapeGroup parent makes it
        // nested. ValidateDimension and ApplyRelativeLayout both depend on this test.
        return this.ParentObject == null || this.ParentObject.DocumentObjectType != DocumentObjectType.ShapeGroup;
    }

    public WelriTec.Documents.Paragraph GetOwnerParagraph()
    {
        // Goes two levels up the owner chain. It returns null when that object is not a paragraph,
        // and it throws if Owner itself is null.
        return this.Owner.Owner as WelriTec.Documents.Paragraph;
    }

    /// <summary>
    /// Gets Text Box Name.
    /// </summary>
    public string GetTextBoxName()
    {
        return (string)this.GetAttribute(896);
    }

    public void SetTextBoxName(string value)
    {
        ArgumentHelper.CheckNotNull((object)value, BookmarkStart.ResolveString("", 11));
        this.SetAttribute(896, (object)value);
    }

    internal bool IsHidden()
    {
        return (bool)this.GetAttribute(958);
    }

    internal void SetHidden(bool value)
    {
        this.SetAttribute(958, (object)value);
    }

    internal bool IsPercentageLayout()
    {
        return (bool)this.GetAttribute(1983);
    }

    /// <summary>
    /// Gets custom shape geometry data.
    /// </summary>
    internal byte[] GetGeometryData()
    {
        // Reads the direct value only, with no type default, so null means no geometry was set on
        // this shape.
        return (byte[])this.GetDirectAttribute(1792);
    }

    /// <summary>
    /// Gets a value indicating whether this is a custom shape.
    /// </summary>
    internal bool IsCustomGeometry()
    {
        return (bool)this.GetAttribute(1855);
    }

    /// <summary>
    /// Gets the shape vertices array.
    /// </summary>
    internal System.Drawing.PointF[] GetWrapPolygon()
    {
        // Uses GetAttribute, so the wrap polygon may come from the type-dependent defaults.
        return PointConverter.ToPointArray((Pair[])GetAttribute(899));
    }

    internal float GetTextMarginLeft()
    {
        object value = this.GetAttribute(129);
        if (value != null)
            return (float)float.Parse(value.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 12700;
        return float.MaxValue;
    }

    internal float GetTextMarginRight()
    {
        object value = this.GetAttribute(131);
        if (value != null)
            return (float)float.Parse(value.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 12700;
        return float.MaxValue;
    }

    internal float GetTextMarginTop()
    {
        object value = this.GetAttribute(130);
        if (value != null)
            return (float)float.Parse(value.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 12700;
        return float.MaxValue;
    }

    internal float GetTextMarginBottom()
    {
        object value = this.GetAttribute(132);
        if (value != null)
            return (float)float.Parse(value.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 12700;
        return float.MaxValue;
    }

    /// <summary>
    /// Gets the child collection.
    /// </summary>
    /// <value>The child collection.</value>
    public WelriTec.Collections.DocumentObjectCollection ChildObjects
    {
        get
        {
            // The collection is created on first access with this shape's document and the shape
            // itself as owner. Every later read returns the same instance, so HasChildShapes and
            // GetChildrenOfType never see null.
            if (this.childItems == null)
            {
                this.childItems = new WelriTec.Collections.DocumentItemCollection(this.Document, this);
            }

            return this.childItems;
        }
    }

    static ShapeObject2()
    {
        // Runs once, before the class is first used, and fixes the dimension limit and the
        // fallback value that ValidateDimension uses.
        maxPosition = 1584.0;
        defaultSpacing = 0.75;
    }
}
