internal partial class ShapeParagraph : ShapeObject2, LayoutItem {
    public override WelriTec.Documents.DocumentObjectType GetObjectType()
    {
        return WelriTec.Documents.DocumentObjectType.Shape;
    }

    /// <summary>
    /// Backed by dvz. Each constructor creates a fresh FloatingShapeLayout. The setter accepts
    /// null. CloneImpl checks for null before cloning it, but WriteXmlAttributes and
    /// ReadXmlAttributes use dvz directly.
    /// </summary>
    internal FloatingShapeLayout ShapeAttributes
    {
        get
        {
            return dvz;
        }
        set
        {
            dvz = value;
        }
    }

    /// <summary>
    /// Read-only view of dwa. Each constructor creates the collection for the given document, and
    /// CloneImpl gives the clone a new one. CreateTextBox and CreateTextBoxFrom only ever use the
    /// item at index 0.
    /// </summary>
    internal WelriTec.Collections.TextBoxItemCollection TextBoxes
    {
        get
        {
            return dwa;
        }
    }

    /// <summary>
    /// Stored in dwb. It is written as the last XML attribute and read back from an optional
    /// attribute.
    /// </summary>
    internal bool IsGrouped
    {
        get
        {
            return dwb;
        }
        set
        {
            dwb = value;
        }
    }

    internal WelriTec.Formatting.CharacterFormat CharFormat
    {
        get
        {
            return m_charFormat;
        }
    }

    /// <summary>
    /// When set, CreatePicture inserts this shape's text boxes into the paragraph right after this
    /// object instead of right after the shape itself.
    /// </summary>
    internal WelriTec.DocumentObject ParentObject
    {
        get
        {
            return dwc;
        }
        set
        {
            dwc = value;
        }
    }

    internal System.Drawing.PointF Position
    {
        get
        {
            return ᜄ;
        }
        set
        {
            ᜄ = value;
        }
    }

    /// <summary>
    /// Acts as a one-shot guard in CreatePicture. Text boxes are inserted only while this is false,
    /// and it is then set to true, so a second call does not insert them again.
    /// </summary>
    internal bool IsFloating
    {
        get
        {
            return ᜅ;
        }
        set
        {
            ᜅ = value;
        }
    }

    /// <summary>
    /// Both constructors cast the IDocument to Document and then to DocumentBase, so any other
    /// IDocument implementation throws InvalidCastException. This overload passes ShapeType.Group
    /// to ᜀ.
    /// </summary>
    internal ShapeParagraph(WelriTec.Interface.IDocument document)
        : base((WelriTec.DocumentBase)(WelriTec.Document)document)
    {
        // The layout, text-box collection and character format are created before ᜀ is called with
        // the shape type.
        dvz = new FloatingShapeLayout();
        dwa = new WelriTec.Collections.TextBoxItemCollection(document);
        m_charFormat = new WelriTec.Formatting.CharacterFormat(document);
        ((ShapeCore)this).ᜀ(WelriTec.Fields.Shape.ShapeType.Group);
    }

    /// <summary>
    /// Same setup as the parameterless-type constructor, except the caller's shape type is passed
    /// to ᜀ.
    /// </summary>
    internal ShapeParagraph(WelriTec.Interface.IDocument document, WelriTec.Fields.Shape.ShapeType shapeType)
        : base((WelriTec.DocumentBase)(WelriTec.Document)document)
    {
        dvz = new FloatingShapeLayout();
        dwa = new WelriTec.Collections.TextBoxItemCollection(document);
        m_charFormat = new WelriTec.Formatting.CharacterFormat(document);
        ((ShapeCore)this).ᜀ(shapeType);
    }

    internal override void Attach(WelriTec.Documents.Paragraph paragraph, int index)
    {
        base.Attach(paragraph, index);
    }

    /// <summary>
    /// Visits every child of every text box. Each child first clones its relations into the target
    /// document and then receives that document through ᜀ. After that, this shape is passed to
    /// Document.ᜀ and the ᜁ flag is cleared, undoing the true value CloneImpl put on the clone.
    /// </summary>
    internal override void CloneRelationsTo(WelriTec.Document document, WelriTec.OwnerHolder owner)
    {
        foreach (WelriTec.Fields.TextBox item in (System.Collections.IEnumerable)TextBoxes)
        {
            foreach (WelriTec.DocumentObject child in item.ChildObjects)
            {
                child.CloneRelationsTo(document, owner);
                child.ᜀ(document);
            }
        }
        Document.ᜀ(document, (WelriTec.Interface.IParagraphBase)this);
        ((WelriTec.Fields.ParagraphBase)this).ᜁ = false;
    }

    /// <summary>
    /// base.CloneImpl builds the copy. The clone then gets a new TextBoxItemCollection bound to
    /// this shape's document, and that collection is passed to this shape's dwa.ᜀ.
    /// </summary>
    protected override object CloneImpl()
    {
        ShapeParagraph clone = (ShapeParagraph)base.CloneImpl();
        clone.dwa = new WelriTec.Collections.TextBoxItemCollection(Document);
        dwa.ᜀ((WelriTec.Collections.DocumentObjectCollection)clone.dwa);
        // A null ShapeAttributes is skipped, so the clone keeps whatever layout base.CloneImpl
        // left it.
        if (ShapeAttributes != null)
        {
            clone.dvz = ShapeAttributes.Clone();
        }
        ((WelriTec.Fields.ParagraphBase)clone).ᜁ = true;
        return clone;
    }

    /// <summary>
    /// Builds a layout node whose children run horizontally, and sets both of its flags to false.
    /// </summary>
    protected override void CreateLayoutInfo()
    {
        ((WelriTec.DocumentBase)this).ᜀ = new LayoutNode(Spire.Layouting.ChildrenLayoutDirection.Horizontal);
        ((WelriTec.DocumentBase)this).ᜀ.ᜁ(false);
        ((WelriTec.DocumentBase)this).ᜀ.ᜀ(false);
    }

    /// <summary>
    /// Double dispatch: the visitor's ᜁ overload is called with this shape and the area.
    /// </summary>
    void DocumentElement.ᜀ(IShapeVisitor visitor, LayoutArea area)
    {
        visitor.ᜁ(this, area);
    }

    /// <summary>
    /// Intentionally empty. This element takes no action in the second visitor pass.
    /// </summary>
    void DocumentElement.ᜁ(IShapeVisitor visitor, LayoutArea area)
    {
    }

    /// <summary>
    /// The base attributes come first. Then come the item type ShapeObject, the dvz layout values,
    /// and dwb last. ReadXmlAttributes checks for these layout values and dwb in the same sequence.
    /// </summary>
    protected override void WriteXmlAttributes(WelriTec.Interface.IXDLSAttributeWriter writer)
    {
        int key = 8;
        base.WriteXmlAttributes(writer);
        writer.WriteValue(WelriTec.BookmarkStart.b("", key), (System.Enum)WelriTec.Documents.ParagraphItemType.ShapeObject);
        writer.WriteValue(WelriTec.BookmarkStart.b("", key), dvz.ShapeId);
        writer.WriteValue(WelriTec.BookmarkStart.b("", key), dvz.LayoutInCell);
        writer.WriteValue(WelriTec.BookmarkStart.b("", key), (System.Enum)dvz.HorizontalAnchor);
        writer.WriteValue(WelriTec.BookmarkStart.b("", key), (System.Enum)dvz.VerticalAnchor);
        writer.WriteValue(WelriTec.BookmarkStart.b("", key), (System.Enum)dvz.WrapStyle);
        writer.WriteValue(WelriTec.BookmarkStart.b("", key), (System.Enum)dvz.WrapType);
        writer.WriteValue(WelriTec.BookmarkStart.b("", key), dvz.Left);
        writer.WriteValue(WelriTec.BookmarkStart.b("", key), dvz.Top);
        writer.WriteValue(WelriTec.BookmarkStart.b("", key), dvz.ExtraData);
        writer.WriteValue(WelriTec.BookmarkStart.b("", key), dvz.Height);
        writer.WriteValue(WelriTec.BookmarkStart.b("", key), dvz.Width);
        writer.WriteValue(WelriTec.BookmarkStart.b("", key), dwb);
    }

    /// <summary>
    /// Every attribute is optional. When one is missing, the matching field keeps its current
    /// value, which for a new shape is the default from the FloatingShapeLayout created in the
    /// constructor.
    /// </summary>
    protected override void ReadXmlAttributes(WelriTec.Interface.IXDLSAttributeReader reader)
    {
        base.ReadXmlAttributes(reader);
        int key = 15;
        if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
        {
            dvz.ShapeId = reader.ReadInt(WelriTec.BookmarkStart.b("", key));
        }
        if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
        {
            dvz.LayoutInCell = reader.ReadBoolean(WelriTec.BookmarkStart.b("", key));
        }
        if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
        {
            // ReadEnum returns an object, so each enum value is cast through object to its
            // concrete enum type.
            dvz.HorizontalAnchor = (WelriTec.Documents.HorizontalOrigin)(object)reader.ReadEnum(WelriTec.BookmarkStart.b("", key), typeof(WelriTec.Documents.HorizontalOrigin));
        }
        if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
        {
            dvz.VerticalAnchor = (WelriTec.Documents.VerticalOrigin)(object)reader.ReadEnum(WelriTec.BookmarkStart.b("", key), typeof(WelriTec.Documents.VerticalOrigin));
        }
        if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
        {
            dvz.WrapStyle = (WelriTec.Documents.TextWrappingStyle)(object)reader.ReadEnum(WelriTec.BookmarkStart.b("", key), typeof(WelriTec.Documents.TextWrappingStyle));
        }
        if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
        {
            dvz.WrapType = (WelriTec.Documents.TextWrappingType)(object)reader.ReadEnum(WelriTec.BookmarkStart.b("", key), typeof(WelriTec.Documents.TextWrappingType));
        }
        if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
        {
            // Left, Top, ExtraData, Height and Width are all read as integers.
            dvz.Left = reader.ReadInt(WelriTec.BookmarkStart.b("", key));
        }
        if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
        {
            dvz.Top = reader.ReadInt(WelriTec.BookmarkStart.b("", key));
        }
        if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
        {
            dvz.ExtraData = reader.ReadInt(WelriTec.BookmarkStart.b("", key));
        }
        if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
        {
            dvz.Height = reader.ReadInt(WelriTec.BookmarkStart.b("", key));
        }
        if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
        {
            dvz.Width = reader.ReadInt(WelriTec.BookmarkStart.b("", key));
        }
        if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
        {
            dwb = reader.ReadBoolean(WelriTec.BookmarkStart.b("", key));
        }
    }

    /// <summary>
    /// After the base elements, the text-box collection and the character format are registered as
    /// child elements, so they are handled together with the shape.
    /// </summary>
    protected override void InitXDLSHolder()
    {
        int key = 11;
        base.InitXDLSHolder();
        XDLSHolder.AddElement(WelriTec.BookmarkStart.b("", key), dwa);
        XDLSHolder.AddElement(WelriTec.BookmarkStart.b("", key), m_charFormat);
    }

    /// <summary>
    /// The size comes entirely from the visitor's ᜀ overload for this shape.
    /// </summary>
    System.Drawing.SizeF LayoutItem.ᜀ(IShapeVisitor visitor)
    {
        return visitor.ᜀ(this);
    }

    /// <summary>
    /// Turns the shape into a DocPicture in several steps. First, relative height, width, left and
    /// top values are resolved against the enclosing Section and written back into the shape. Next,
    /// unless skipTextBoxes is set or the shape already floats, text boxes are inserted into the
    /// paragraph. Then the picture copies size, position and wrapping. When ᝯ() is true, percentage
    /// width and alignment are applied against the section's client width.
    /// </summary>
    internal WelriTec.Fields.DocPicture CreatePicture(bool skipTextBoxes)
    {
        // The paragraph from xm() is looked up once and later receives the inserted text boxes.
        WelriTec.Documents.Paragraph paragraph = xm();
        WelriTec.Document document = Document;
        // Height and width are updated only for a positive relative value. Example: a relative
        // height of 500 against a page height of 792 gives 792 * 500 / 1000 = 396.
        if (duf() != null && (int)duf() > 0)
        {
            // If dug() is neither Page nor Margin, ResolveRelativeValue returns យ() itself. The
            // inequality below then fails, and the height stays unchanged.
            float height = ResolveRelativeValue(dug(), (float)(int)duf());
            if (height > 0f && យ() != height)
            {
                ((ShapeCore)this).ᜄ((double)height);
            }
        }
        if (due() != null && (int)due() > 0)
        {
            float width = ResolveRelativeValue(ឈ(), (float)(int)due());
            if (width > 0f && ខ() != width)
            {
                ((ShapeCore)this).ᜊ((double)width);
            }
        }
        // Left and top use a non-zero test instead of a positive one, so negative relative offsets
        // are applied as well.
        if (ហ() != null && (int)ហ() != 0)
        {
            float left = ResolveRelativeValue(ផ(), (float)(int)ហ());
            // With no Section above the shape, Page and Margin both resolve to 0, and this test
            // leaves the position unchanged.
            if (left != 0f && dua() != left)
            {
                ᜋ((double)left);
            }
        }
        if (ឧ() != null && (int)ឧ() != 0)
        {
            float top = ResolveRelativeValue(ឍ(), (float)(int)ឧ());
            if (top != 0f && ᝧ() != top)
            {
                ((ShapeCore)this).ᜂ((double)top);
            }
        }
        if (!skipTextBoxes && !IsFloating)
        {
            int startIndex;
            if (ParentObject != null)
            {
                // IndexOf returns -1 when the object is not in the paragraph. In that case
                // startIndex is 0 and the text boxes go at the start of the paragraph.
                startIndex = paragraph.Items.IndexOf(ParentObject) + 1;
            }
            else
            {
                startIndex = paragraph.Items.IndexOf(this) + 1;
            }
            // The index is copied so that startIndex keeps its original value. The gap between the
            // two afterwards tells whether anything was inserted.
            int insertIndex = startIndex;
            InsertTextBoxes(paragraph, this, ref insertIndex);
            IsFloating = true;
            // The paragraph is added to DocObject only when at least one text box was inserted.
            if (startIndex != insertIndex)
            {
                document.DocObject.Add((WelriTec.DocumentObject)paragraph);
            }
        }
        WelriTec.Fields.DocPicture docPicture = new WelriTec.Fields.DocPicture(Document);
        docPicture.ShapeInfo = this;
        ((WelriTec.OwnerHolder)docPicture).ᜀ(Owner);
        docPicture.Height = (float)យ();
        docPicture.Width = (float)ខ();
        // Inside a ShapeGroup, the coordinate is divided by 20. Example: a stored 1440 becomes 72.
        docPicture.HorizontalPosition = (Owner.DocumentObjectType != WelriTec.Documents.DocumentObjectType.ShapeGroup) ? ((float)dua()) : ((float)dua() / 20f);
        docPicture.VerticalPosition = (Owner.DocumentObjectType != WelriTec.Documents.DocumentObjectType.ShapeGroup) ? ((float)ᝧ()) : ((float)ᝧ() / 20f);
        if (ᝯ())
        {
            WelriTec.DocumentObject documentObject = Owner;
            // Climbs the owner chain to the nearest Section. If there is none, the width and
            // position computed above are kept.
            while (documentObject != null)
            {
                if (documentObject is WelriTec.Section)
                {
                    float clientWidth = ((WelriTec.Section)documentObject).PageSetup.ClientWidth;
                    // A positive ᜁ() is treated as a percentage of the client width. Example: 50
                    // against a client width of 468 gives 234, which is set on both the picture
                    // and the shape.
                    if (GetAnchorFormat().ᜁ() > 0.0)
                    {
                        float relativeWidth = (float)(clientWidth * GetAnchorFormat().ᜁ() / 100.0);
                        docPicture.Width = relativeWidth;
                        ((ShapeCore)this).ᜊ((double)relativeWidth);
                    }
                    WelriTec.ShapeHorizontalAlignment shapeHorizontalAlignment = GetAnchorFormat().ᜃ();
                    // Center gives (468 - 234) / 2 = 117 and Right gives 468 - 234 = 234. Any
                    // other alignment keeps the position from the shape.
                    switch (shapeHorizontalAlignment)
                    {
                        case WelriTec.ShapeHorizontalAlignment.Center:
                            docPicture.HorizontalPosition = (clientWidth - docPicture.Width) / 2f;
                            break;
                        case WelriTec.ShapeHorizontalAlignment.Right:
                            docPicture.HorizontalPosition = clientWidth - docPicture.Width;
                            break;
                    }
                    // Stops the climb at the first Section found.
                    break;
                }
                documentObject = documentObject.Owner;
            }
        }
        // The wrap, alignment, origin and layout-in-cell settings are copied straight from the
        // shape.
        docPicture.TextWrappingStyle = ឩ();
        docPicture.TextWrappingType = ញ();
        docPicture.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)ᝌ();
        docPicture.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)duj();
        docPicture.HorizontalOrigin = (WelriTec.Documents.HorizontalOrigin)ផ();
        docPicture.VerticalOrigin = (WelriTec.Documents.VerticalOrigin)ឍ();
        docPicture.LayoutInCell = duk();
        return docPicture;
    }

    /// <summary>
    /// For Page and Margin, value is taken as thousandths of the page width or client width.
    /// Without a Section both widths are 0, so the result is 0. For any other reference, value is
    /// ignored and the current left position is returned, divided by 20 inside a ShapeGroup.
    /// </summary>
    private float ResolveRelativeValue(WelriTec.Fields.Shape.RelativeHorizontalPosition relativeTo, float value)
    {
        float pageWidth = 0f;
        float clientWidth = 0f;
        WelriTec.DocumentObject documentObject = Owner;
        while (documentObject != null && !(documentObject is WelriTec.Section))
        {
            documentObject = documentObject.Owner;
        }
        if (documentObject is WelriTec.Section)
        {
            WelriTec.Section section = (WelriTec.Section)documentObject;
            pageWidth = section.PageSetup.PageSize.Width;
            clientWidth = section.PageSetup.ClientWidth;
        }
        switch (relativeTo)
        {
            case WelriTec.Fields.Shape.RelativeHorizontalPosition.Page:
                return pageWidth * value / 1000f;
            case WelriTec.Fields.Shape.RelativeHorizontalPosition.Margin:
                return clientWidth * value / 1000f;
        }
        if (Owner.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup)
        {
            return (float)dua() / 20f;
        }
        return (float)dua();
    }

    /// <summary>
    /// Vertical counterpart that uses page and client heights. Unlike the horizontal version, the
    /// fallback returns ᝧ() with no division by 20 for groups.
    /// </summary>
    private float ResolveRelativeValue(WelriTec.Fields.Shape.RelativeVerticalPosition relativeTo, float value)
    {
        float pageHeight = 0f;
        float clientHeight = 0f;
        WelriTec.DocumentObject documentObject = Owner;
        while (documentObject != null && !(documentObject is WelriTec.Section))
        {
            documentObject = documentObject.Owner;
        }
        if (documentObject is WelriTec.Section)
        {
            WelriTec.Section section = (WelriTec.Section)documentObject;
            pageHeight = section.PageSetup.PageSize.Height;
            clientHeight = section.PageSetup.ClientHeight;
        }
        switch (relativeTo)
        {
            case WelriTec.Fields.Shape.RelativeVerticalPosition.Page:
                return pageHeight * value / 1000f;
            case WelriTec.Fields.Shape.RelativeVerticalPosition.Margin:
                return clientHeight * value / 1000f;
        }
        return (float)ᝧ();
    }

    /// <summary>
    /// Height counterpart. For references other than Page or Margin it returns the current height,
    /// which leaves CreatePicture's comparison equal.
    /// </summary>
    private float ResolveRelativeValue(WelriTec.Fields.Shape.RelativeHeight relativeTo, float value)
    {
        float pageHeight = 0f;
        float clientHeight = 0f;
        WelriTec.DocumentObject documentObject = Owner;
        while (documentObject != null && !(documentObject is WelriTec.Section))
        {
            documentObject = documentObject.Owner;
        }
        if (documentObject is WelriTec.Section)
        {
            WelriTec.Section section = (WelriTec.Section)documentObject;
            pageHeight = section.PageSetup.PageSize.Height;
            clientHeight = section.PageSetup.ClientHeight;
        }
        switch (relativeTo)
        {
            case WelriTec.Fields.Shape.RelativeHeight.Page:
                return pageHeight * value / 1000f;
            case WelriTec.Fields.Shape.RelativeHeight.Margin:
                return clientHeight * value / 1000f;
        }
        return (float)យ();
    }

    /// <summary>
    /// Width counterpart. The fallback returns the current width from ខ().
    /// </summary>
    private float ResolveRelativeValue(WelriTec.Fields.Shape.RelativeWidth relativeTo, float value)
    {
        float pageWidth = 0f;
        float clientWidth = 0f;
        WelriTec.DocumentObject documentObject = Owner;
        while (documentObject != null && !(documentObject is WelriTec.Section))
        {
            documentObject = documentObject.Owner;
        }
        if (documentObject is WelriTec.Section)
        {
            WelriTec.Section section = (WelriTec.Section)documentObject;
            pageWidth = section.PageSetup.PageSize.Width;
            clientWidth = section.PageSetup.ClientWidth;
        }
        switch (relativeTo)
        {
            case WelriTec.Fields.Shape.RelativeWidth.Page:
                return pageWidth * value / 1000f;
            case WelriTec.Fields.Shape.RelativeWidth.Margin:
                return clientWidth * value / 1000f;
        }
        return (float)ខ();
    }

    /// <summary>
    /// Returns null when there are no text boxes. Otherwise it clones only the first box and gives
    /// it this shape's geometry, scaled by 1/20 inside a ShapeGroup. The box becomes borderless and
    /// unfilled and is marked IsInShape.
    /// </summary>
    internal WelriTec.Fields.TextBox CreateTextBox()
    {
        if (TextBoxes.Count <= 0)
        {
            return null;
        }
        WelriTec.Fields.TextBox textBox = TextBoxes[0].Clone() as WelriTec.Fields.TextBox;
        ((WelriTec.OwnerHolder)textBox).ᜀ(GetOwnerParagraph());
        textBox.Format.Width = ((Owner.DocumentObjectType != WelriTec.Documents.DocumentObjectType.ShapeGroup) ? ((float)ខ()) : ((float)ខ() / 20f));
        textBox.Format.Height = ((Owner.DocumentObjectType != WelriTec.Documents.DocumentObjectType.ShapeGroup) ? ((float)យ()) : ((float)យ() / 20f));
        textBox.Format.TextWrappingStyle = ឩ();
        textBox.Format.TextWrappingType = ញ();
        textBox.Format.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)ᝌ();
        textBox.Format.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)duj();
        textBox.Format.HorizontalOrigin = (WelriTec.Documents.HorizontalOrigin)ផ();
        textBox.Format.VerticalOrigin = (WelriTec.Documents.VerticalOrigin)ឍ();
        textBox.Format.HorizontalPosition = ((Owner.DocumentObjectType != WelriTec.Documents.DocumentObjectType.ShapeGroup) ? ((float)dua()) : ((float)dua() / 20f));
        textBox.Format.VerticalPosition = ((Owner.DocumentObjectType != WelriTec.Documents.DocumentObjectType.ShapeGroup) ? ((float)ᝧ()) : ((float)ᝧ() / 20f));
        // Inside a ShapeGroup, the owner is cast to GroupShape to take its ordering value. An
        // owner of that type that is not a GroupShape would throw InvalidCastException.
        textBox.Format.OrderIndex = ((Owner.DocumentObjectType != WelriTec.Documents.DocumentObjectType.ShapeGroup) ? dum() : ((GroupShape)Owner).dum());
        textBox.Format.NoLine = true;
        textBox.Format.FillColor = System.Drawing.Color.Empty;
        textBox.Format.LineWidth = 0f;
        textBox.Format.LineColor = System.Drawing.Color.Empty;
        textBox.Format.FillEfects.Type = WelriTec.Documents.BackgroundType.NoBackground;
        textBox.Format.IsInShape = true;
        return textBox;
    }

    /// <summary>
    /// Returns without change on a null paragraph. A non-group shape contributes at most one box. A
    /// group is walked depth-first, recursing into nested groups, so the boxes are inserted in
    /// child order. Each insertion advances index, and the caller sees the final position through
    /// the ref parameter.
    /// </summary>
    private void InsertTextBoxes(WelriTec.Documents.Paragraph paragraph, ShapeParagraph shape, ref int index)
    {
        if (paragraph == null)
        {
            return;
        }
        if (shape.DocumentObjectType != WelriTec.Documents.DocumentObjectType.ShapeGroup)
        {
            WelriTec.Fields.TextBox textBox = CreateTextBoxFrom(shape);
            if (textBox != null)
            {
                paragraph.Items.InnerList.Insert(index, (object)textBox);
                index++;
            }
            return;
        }
        // The child count is read once before the loop.
        int count = shape.__nd1f2cb680a51d3612e08c2e9().Count;
        for (int i = 0; i < count; i++)
        {
            WelriTec.DocumentObject child = shape.__nd1f2cb680a51d3612e08c2e9()[i];
            if (child is ShapeParagraph && child.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup)
            {
                InsertTextBoxes(paragraph, (ShapeParagraph)child, ref index);
            }
            else
            {
                // A child that is not a ShapeParagraph becomes null through the as cast, and
                // CreateTextBoxFrom skips it.
                WelriTec.Fields.TextBox childTextBox = CreateTextBoxFrom(child as ShapeParagraph);
                if (childTextBox != null)
                {
                    paragraph.Items.InnerList.Insert(index, (object)childTextBox);
                    index++;
                }
            }
        }
    }

    /// <summary>
    /// Clones the first text box of the shape, or returns null for a null shape or an empty
    /// collection. It then styles the clone from the shape's geometry, wrapping, ordering and text
    /// options.
    /// </summary>
    private WelriTec.Fields.TextBox CreateTextBoxFrom(ShapeParagraph shape)
    {
        if (shape == null || shape.TextBoxes.Count <= 0)
        {
            return null;
        }
        WelriTec.Fields.TextBox textBox = shape.TextBoxes[0].Clone() as WelriTec.Fields.TextBox;
        WelriTec.DocumentObject documentObject = shape.Owner;
        GroupShape groupShape = null;
        // Collects the shape's location followed by the location of each GroupShape met while
        // climbing to the enclosing Paragraph.
        System.Collections.Generic.List<System.Drawing.PointF> locations = new System.Collections.Generic.List<System.Drawing.PointF>();
        locations.Add(shape.ᝐ().Location);
        while (documentObject != null && !(documentObject is WelriTec.Documents.Paragraph))
        {
            if (documentObject is GroupShape)
            {
                // Each group found overwrites the last, so groupShape ends up as the outermost
                // group below the paragraph.
                groupShape = (GroupShape)documentObject;
                locations.Add(groupShape.ᝐ().Location);
            }
            documentObject = documentObject.Owner;
        }
        System.Drawing.PointF offset = default(System.Drawing.PointF);
        // The differences telescope into first minus last location. Example: shape (30,40), inner
        // group (10,10) and outer group (5,5) give an offset of (25,35).
        if (locations.Count > 1)
        {
            for (int i = 1; i < locations.Count; i++)
            {
                offset.X += locations[i - 1].X - locations[i].X;
                offset.Y += locations[i - 1].Y - locations[i].Y;
            }
        }
        // The group-relative offset, the group's ordering value and the group as ShapeInfo are
        // used only when the outermost group's type is ShapeGroup.
        bool isInGroup = groupShape != null && groupShape.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup;
        ((WelriTec.OwnerHolder)textBox).ᜀ(documentObject);
        // Size comes from the ᝐ() rectangle here, not from ខ() and យ() as in CreateTextBox.
        textBox.Format.Width = shape.ᝐ().Width;
        textBox.Format.Height = shape.ᝐ().Height;
        textBox.Format.TextWrappingStyle = shape.ឩ();
        textBox.Format.TextWrappingType = shape.ញ();
        textBox.Format.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)shape.ᝌ();
        textBox.Format.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)shape.duj();
        textBox.Format.HorizontalOrigin = (WelriTec.Documents.HorizontalOrigin)shape.ផ();
        textBox.Format.VerticalOrigin = (WelriTec.Documents.VerticalOrigin)shape.ឍ();
        // Outside a group, the raw stored positions are used without the division by 20.
        textBox.Format.HorizontalPosition = (isInGroup ? offset.X : ((float)shape.dua()));
        textBox.Format.VerticalPosition = (isInGroup ? offset.Y : ((float)shape.ᝧ()));
        textBox.Format.OrderIndex = (isInGroup ? groupShape.dum() : shape.dum());
        textBox.Format.NoLine = true;
        textBox.Format.FillColor = System.Drawing.Color.Empty;
        textBox.Format.LineWidth = 0f;
        textBox.Format.LineColor = System.Drawing.Color.Empty;
        textBox.Format.FillEfects.Type = WelriTec.Documents.BackgroundType.NoBackground;
        textBox.Format.IsInShape = true;
        if (isInGroup)
        {
            textBox.ShapeInfo = groupShape;
        }
        else
        {
            textBox.ShapeInfo = shape;
        }
        textBox.Format.IsInGroupShape = isInGroup;
        // Text anchor, wrap mode, fit-to-text, internal margins and text direction are copied only
        // when the shape has options.
        if (shape.GetShapeOptions() != null)
        {
            textBox.Format.TextAnchor = ToVerticalAlignment(shape.GetShapeOptions().ᜄ());
            textBox.Format.TextBoxWrapMode = shape.GetShapeOptions().ᜇ();
            textBox.Format.IsFitShapeToText = shape.GetShapeOptions().ᜆ();
            textBox.Format.InternalMargin.Bottom = (float)shape.GetShapeOptions().ᜁ();
            textBox.Format.InternalMargin.Left = (float)shape.GetShapeOptions().ᜃ();
            textBox.Format.InternalMargin.Right = (float)shape.GetShapeOptions().ᜂ();
            textBox.Format.InternalMargin.Top = (float)shape.GetShapeOptions().ᜅ();
            textBox.Format.LayoutFlowAlt = (WelriTec.Documents.TextDirection)shape.GetShapeOptions().ᜀ();
        }
        return textBox;
    }

    /// <summary>
    /// Middle maps to Center and Bottom to Bottom. Every other anchor falls back to Top.
    /// </summary>
    private WelriTec.ShapeVerticalAlignment ToVerticalAlignment(WelriTec.Fields.Shape.TextBoxAnchor anchor)
    {
        switch (anchor)
        {
            default:
                return WelriTec.ShapeVerticalAlignment.Top;
            case WelriTec.Fields.Shape.TextBoxAnchor.Middle:
                return WelriTec.ShapeVerticalAlignment.Center;
            case WelriTec.Fields.Shape.TextBoxAnchor.Bottom:
                return WelriTec.ShapeVerticalAlignment.Bottom;
        }
    }

    /// <summary>
    /// Returns the nearest Paragraph among the owners, or null if the chain ends without one.
    /// </summary>
    private WelriTec.DocumentObject GetOwnerParagraph()
    {
        WelriTec.DocumentObject documentObject = Owner;
        while (documentObject != null && !(documentObject is WelriTec.Documents.Paragraph))
        {
            documentObject = documentObject.Owner;
        }
        return documentObject;
    }
}
