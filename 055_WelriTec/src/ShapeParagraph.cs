/*
 * Models a shape, a group by default, that sits in a paragraph with its own format data, text
 * boxes and character format, and turns it into pictures or text boxes for output. CreatePicture
 * first resolves relative size and position values against the enclosing section's page. On its
 * first non-recursive call it then flattens the shape tree into text boxes inserted into the owner
 * paragraph just after the shape, and finally builds a DocPicture from the resolved geometry.
 * Geometry taken from a shape whose owner is a shape group is divided by 20 before it is copied to
 * the output object. XML attribute read and write and cloning keep shapeFormat, isHidden and the
 * text box collection in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Fields.Shape;
using WelriTec.Interface;
using Spire.Layouting;

/// <summary>
/// Represents a base class of shape.
/// </summary>
internal partial class ShapeParagraph : DocumentShape, IShapeLayoutAction
{
    /// <summary>
    /// Always reports Shape, whatever ShapeType was passed to the constructor.
    /// </summary>
    public override DocumentObjectType GetObjectType
    {
        get { return DocumentObjectType.Shape; }
    }

    #region implement properties
    /// <summary>
    /// Holds the position, size, wrapping and z-order values that the XML attribute methods write
    /// and read; CloneImpl gives the clone its own copy.
    /// </summary>
    internal ShapeFormatData Format
    {
        get { return shapeFormat; }
        set { shapeFormat = value; }
    }

    /// <summary>
    /// Text boxes belonging to this shape; CreateTextBox and ConvertTextBox use only the first
    /// entry, and they clone it.
    /// </summary>
    internal TextBoxItemCollection TextBoxes
    {
        get { return textBoxItems; }
    }

    /// <summary>
    /// Backs isHidden, which is written as the last XML attribute and restored on read when
    /// present.
    /// </summary>
    internal bool IsHidden2
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    /// <summary>
    /// Created per instance in the constructors and registered as an XDLS element in
    /// InitXDLSHolder.
    /// </summary>
    internal CharacterFormat CharFormat
    {
        get { return m_charFormat; }
    }

    /// <summary>
    /// When set, CreatePicture inserts converted text boxes just after this object in the owner
    /// paragraph instead of just after the shape itself.
    /// </summary>
    internal DocumentObject ContainerObject
    {
        get { return containerObject; }
        set { containerObject = value; }
    }

    internal PointF Position
    {
        get { return position; }
        set { position = value; }
    }

    /// <summary>
    /// Set to true by CreatePicture after the shape tree has been converted into text boxes, so
    /// later non-recursive calls do not insert the same text boxes again.
    /// </summary>
    internal bool IsLocked3
    {
        get
        {
            return isLocked;
        }
        set
        {
            isLocked = value;
        }
    }
    #endregion

    /// <summary>
    /// With no type given, the shape is set up as a group.
    /// </summary>
    internal ShapeParagraph(IDocument doc)
        : base((Document)doc)
    {
        shapeFormat = new ShapeFormatData();
        textBoxItems = new TextBoxItemCollection(doc);
        m_charFormat = new CharacterFormat(doc);
        SetShapeKind(ShapeType.Group);
    }

    /// <summary>
    /// Each constructor builds fresh format data, a fresh text box collection and a fresh character
    /// format bound to doc before the shape kind is applied.
    /// </summary>
    internal ShapeParagraph(IDocument doc, ShapeType type)
        : base((Document)doc)
    {
        shapeFormat = new ShapeFormatData();
        textBoxItems = new TextBoxItemCollection(doc);
        m_charFormat = new CharacterFormat(doc);
        SetShapeKind(type);
    }

    internal override void Attach(WelriTec.Documents.Paragraph obj, int index)
    {
        base.Attach(obj, index);
    }

    /// <summary>
    /// Moves every child of every text box into doc, cloning its relations first, then copies the
    /// paragraph style and clears IsLayout, the opposite of the value CloneImpl sets.
    /// </summary>
    internal override void CloneRelationsTo(Document doc, OwnerHolder nextOwner)
    {
        foreach (TextBox tb in TextBoxes)
        {
            foreach (DocumentObject obj in tb.ChildObjects)
            {
                obj.CloneRelationsTo(doc, nextOwner);
                obj.AttachToDocument(doc);
            }
        }

        Document.CloneParagraphStyleTo(doc, this); //clone style
        IsLayout = false;
    }

    /// <summary>
    /// The text box collection is replaced with a new one filled by CloneTo, so the clone and the
    /// source do not share a collection; Format is copied only when the source has one, otherwise
    /// the clone keeps what base.CloneImpl produced.
    /// </summary>
    protected override object CloneImpl()
    {
        ShapeParagraph shape = base.CloneImpl() as ShapeParagraph;

        if (Format != null)
        {
            shape.Format = this.Format.Clone();
        }

        shape.textBoxItems = new TextBoxItemCollection(this.Document);
        TextBoxes.CloneTo(shape.textBoxItems);

        shape.IsLayout = true;
        return shape;
    }

    /// <summary>
    /// Children are laid out in a horizontal group that starts neither reflowed nor unstable.
    /// </summary>
    protected override void CreateLayoutInfo()
    {
        LayoutInfo = new LayoutGroup(ChildrenLayoutDirection.Horizontal);
        LayoutInfo.ChildrenReflowed = false;
        LayoutInfo.IsUnstable = false;
    }

    //implement from IImageSource
    void IImageSource.LayoutBehindText(ILayoutVisitor visitor, ShapesLayoutInfo workingContext)
    {
    }

    //implement from IImageSource
    void IImageSource.LayoutInFrontOfText(ILayoutVisitor visitor, ShapesLayoutInfo workingContext)
    {
        // Only the in-front-of-text pass does work, with the visitor realizing the shape from its
        // children; the behind-text pass above is empty.
        visitor.RealizeFromChildren(this, workingContext);
    }

    /// <summary>
    /// Base attributes are written first, then the paragraph item type, the shapeFormat fields and
    /// the hidden flag; the name of each attribute comes from BookmarkStart.b called with attrCode.
    /// </summary>
    protected override void WriteXmlAttributes(IXDLSAttributeWriter writer)
    {
        int attrCode = 17;

        base.WriteXmlAttributes(writer);

        writer.WriteValue(BookmarkStart.b("", attrCode), (System.Enum)ParagraphItemType.ShapeObject);
        writer.WriteValue(BookmarkStart.b("", attrCode), shapeFormat.VerticalPosition);
        writer.WriteValue(BookmarkStart.b("", attrCode), shapeFormat.LayoutInCell);
        writer.WriteValue(BookmarkStart.b("", attrCode), (System.Enum)shapeFormat.HorizontalOrigin);
        writer.WriteValue(BookmarkStart.b("", attrCode), (System.Enum)shapeFormat.VerticalOrigin);
        writer.WriteValue(BookmarkStart.b("", attrCode), (System.Enum)shapeFormat.XTextWrappingType);
        writer.WriteValue(BookmarkStart.b("", attrCode), (System.Enum)shapeFormat.TextWrappingType);
        writer.WriteValue(BookmarkStart.b("", attrCode), shapeFormat.Height);
        writer.WriteValue(BookmarkStart.b("", attrCode), shapeFormat.Left);
        writer.WriteValue(BookmarkStart.b("", attrCode), shapeFormat.Top);
        writer.WriteValue(BookmarkStart.b("", attrCode), shapeFormat.Width);
        writer.WriteValue(BookmarkStart.b("", attrCode), shapeFormat.ZOrderPosition);
        writer.WriteValue(BookmarkStart.b("", attrCode), isHidden);
    }

    /// <summary>
    /// Each value is assigned only when HasAttribute reports it present, so absent attributes leave
    /// the current shapeFormat and isHidden values untouched; integer values go through ReadInt and
    /// enum values through ReadEnum with the target type.
    /// </summary>
    protected override void ReadXmlAttributes(IXDLSAttributeReader reader)
    {
        int attrCode = 0;

        base.ReadXmlAttributes(reader);

        if (reader.HasAttribute(BookmarkStart.b("", attrCode)))
        {
            shapeFormat.VerticalPosition = reader.ReadInt(BookmarkStart.b("", attrCode));
        }
        if (reader.HasAttribute(BookmarkStart.b("", attrCode)))
        {
            shapeFormat.LayoutInCell = reader.ReadBoolean(BookmarkStart.b("", attrCode));
        }
        if (reader.HasAttribute(BookmarkStart.b("", attrCode)))
        {
            shapeFormat.HorizontalOrigin = (HorizontalOrigin)reader.ReadEnum(BookmarkStart.b("", attrCode), typeof(HorizontalOrigin));
        }
        if (reader.HasAttribute(BookmarkStart.b("", attrCode)))
        {
            shapeFormat.VerticalOrigin = (VerticalOrigin)reader.ReadEnum(BookmarkStart.b("", attrCode), typeof(VerticalOrigin));
        }
        if (reader.HasAttribute(BookmarkStart.b("", attrCode)))
        {
            shapeFormat.XTextWrappingType = (TextWrappingStyle)reader.ReadEnum(BookmarkStart.b("", attrCode), typeof(TextWrappingStyle));
        }
        if (reader.HasAttribute(BookmarkStart.b("", attrCode)))
        {
            shapeFormat.TextWrappingType = (TextWrappingType)reader.ReadEnum(BookmarkStart.b("", attrCode), typeof(TextWrappingType));
        }
        if (reader.HasAttribute(BookmarkStart.b("", attrCode)))
        {
            shapeFormat.Height = reader.ReadInt(BookmarkStart.b("", attrCode));
        }
        if (reader.HasAttribute(BookmarkStart.b("", attrCode)))
        {
            shapeFormat.Left = reader.ReadInt(BookmarkStart.b("", attrCode));
        }
        if (reader.HasAttribute(BookmarkStart.b("", attrCode)))
        {
            shapeFormat.Top = reader.ReadInt(BookmarkStart.b("", attrCode));
        }
        if (reader.HasAttribute(BookmarkStart.b("", attrCode)))
        {
            shapeFormat.Width = reader.ReadInt(BookmarkStart.b("", attrCode));
        }
        if (reader.HasAttribute(BookmarkStart.b("", attrCode)))
        {
            shapeFormat.ZOrderPosition = reader.ReadInt(BookmarkStart.b("", attrCode));
        }
        if (reader.HasAttribute(BookmarkStart.b("", attrCode)))
        {
            isHidden = reader.ReadBoolean(BookmarkStart.b("", attrCode));
        }
    }

    /// <summary>
    /// After the base registrations, adds the text box collection and the character format as XDLS
    /// elements.
    /// </summary>
    protected override void InitXDLSHolder()
    {
        int attrCode = 11;
        base.InitXDLSHolder();

        this.XDLSHolder.AddElement(BookmarkStart.b("", attrCode), TextBoxes);
        this.XDLSHolder.AddElement(BookmarkStart.b("", attrCode), CharFormat);
    }

    #region implement from IShapeLayoutAction


    /// <summary>
    /// The size comes entirely from the layout visitor; the shape adds nothing of its own here.
    /// </summary>
    SizeF IShapeLayoutAction.GetSize(ILayoutVisitor visitor)
    {
        SizeF shapeSize = visitor.CalculateSize(this);
        return shapeSize;
    }
    #endregion

    #region 转换Picture
    /// <summary>
    /// 转换文本框，形状为Picture对象
    /// </summary>
    /// <returns>Picture对象</returns>
    internal DocPicture CreatePicture(bool isRecursionClone)
    {
        // Each Custom value may be null and is resolved through the matching GetPointValue
        // overload against the enclosing section. Width and height are replaced only by a positive
        // result, left and top by any nonzero result, so a zero result never overwrites existing
        // geometry.
        if (CustomFlag != null && (int)CustomFlag > 0)
        {
            // For example, with RelativeWidth.Page, a page width of 612 and CustomFlag 250,
            // GetPointValue returns 612 * 250 / 1000 = 153.
            double newWidth = GetPointValue(WidthRelativeTo, (int)CustomFlag);
            if (newWidth > 0 && Width != newWidth)
                Width = (float)newWidth;
        }
        if (CustomFlagAlt != null && (int)CustomFlagAlt > 0)
        {
            double newHeitht = GetPointValue(HeightRelativeTo, (int)CustomFlagAlt);
            if (newHeitht > 0 && Height != newHeitht)
                Height = (float)newHeitht;
        }

        // Left and top may also take negative source values and results, since only zero is
        // skipped.
        if (CustomData != null && (int)CustomData != 0)
        {
            double newLeft = GetPointValue(HorizontalRelativeTo, (int)CustomData);
            if (newLeft != 0 && Left != (float)newLeft)
                Left = (float)newLeft;
        }
        if (CustomDataAlt != null && (int)CustomDataAlt != 0)
        {
            double newTop = GetPointValue(VerticalRelativeTo, (int)CustomDataAlt);
            if (newTop != 0 && Top != (float)newTop)
                Top = (float)newTop;
        }

        // The flattening step runs once per shape: recursive clones skip it, and IsLocked3 is set
        // afterwards so later calls skip it too.
        if (!isRecursionClone && !IsLocked3)
        {
            Paragraph paragraph = GetOwnerParagraphValue();
            // Insertion starts just after ContainerObject when one is set, otherwise just after
            // this shape; if IndexOf returns -1, the index becomes 0, the paragraph start.
            int index = ContainerObject != null ? paragraph.Items.IndexOf(ContainerObject) + 1 : paragraph.Items.IndexOf(this) + 1;
            int new_index = index;
            ConvertToTextBoxShape(paragraph, this, ref index);
            IsLocked3 = true;
            // ConvertToTextBoxShape advances index once for each inserted text box, so a changed
            // index means at least one text box was inserted, and only then is the paragraph added
            // to Document.DocObject.
            if (new_index != index)
                Document.DocObject.Add(paragraph);
        }

        DocPicture picture = new DocPicture(Document);//创建Picture对象
        picture.ShapeInfo = this;
        picture.SetOwnerWidget(Owner);
        picture.Height = (float)Height;
        picture.Width = (float)Width;
        // Positions from a shape inside a shape group are divided by 20, so Left 1440 gives 72;
        // otherwise Left and Top are copied unchanged.
        picture.HorizontalPosition = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (float)Left / 20 : (float)Left;
        picture.VerticalPosition = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (float)Top / 20 : (float)Top;

        // For locked shapes, the nearest Section ancestor supplies the client width. A positive
        // WidthPercent rescales both the picture and the shape, so 50 percent of 468 is 234.
        // Center alignment then places it at (468 - 234) / 2 = 117 and Right at 468 - 234 = 234,
        // while other alignments keep the position computed above. With no Section ancestor
        // nothing changes.
        if (IsLocked)
        {
            DocumentObject dObj = Owner;
            while (dObj != null)
            {
                if (dObj is Section)
                {
                    Section sec = dObj as Section;
                    float pageWidth = sec.PageSetup.ClientWidth;
                    if (GetShapeProperties().WidthPercent > 0)
                    {
                        float tempWidth = (float)(pageWidth * GetShapeProperties().WidthPercent / 100);
                        picture.Width = tempWidth;
                        Width = tempWidth;
                    }
                    ShapeHorizontalAlignment halig = GetShapeProperties().Horizontal;
                    switch (halig)
                    {
                        case ShapeHorizontalAlignment.Center:
                            picture.HorizontalPosition = (pageWidth - picture.Width) / 2;
                            break;
                        case ShapeHorizontalAlignment.Right:
                            picture.HorizontalPosition = pageWidth - picture.Width;
                            break;
                        case ShapeHorizontalAlignment.Left:
                        case ShapeHorizontalAlignment.None:
                        case ShapeHorizontalAlignment.Inside:
                        case ShapeHorizontalAlignment.Outside:
                        default:
                            break;
                    }
                    break;
                }
                dObj = dObj.Owner;
            }
        }

        // Wrapping, alignment, origins and in-cell layout are copied straight from the shape, with
        // casts between the shape's and the picture's enum types.
        picture.TextWrappingStyle = TextWrapping;
        picture.TextWrappingType = WrapType;
        picture.HorizontalAlignment = (ShapeHorizontalAlignment)HorizontalAlign;
        picture.VerticalAlignment = (ShapeVerticalAlignment)VerticalAlign;
        picture.HorizontalOrigin = (HorizontalOrigin)HorizontalRelativeTo;
        picture.VerticalOrigin = (VerticalOrigin)VerticalRelativeTo;
        picture.LayoutInCell = IsInCell;
        return picture;
    }
    /// <summary>
    /// 根据相对位置计算真实位置
    /// </summary>
    private float GetPointValue(RelativeHorizontalPosition horizontalPosition, float HPosition)
    {
        // Walks up the owner chain to the first Section to get the page width and client width;
        // with no Section both stay 0, so the Margin and Page cases return 0.
        float pageWidth = 0, pageMarginWidth = 0;
        DocumentObject dObj = Owner;
        while (dObj != null)
        {
            if (dObj is Section)
            {
                Section sec = dObj as Section;
                float leftMargin = sec.PageSetup.Margins.Left;
                float rightMargin = sec.PageSetup.Margins.Right;
                float topMargin = sec.PageSetup.Margins.Top;
                float bottomMargin = sec.PageSetup.Margins.Bottom;
                float pageHeight = sec.PageSetup.PageSize.Height;
                pageWidth = sec.PageSetup.PageSize.Width;
                pageMarginWidth = sec.PageSetup.ClientWidth;
                break;
            }
            dObj = dObj.Owner;
        }
        // HPosition is scaled per thousand of the chosen width, so Margin with client width 468
        // and HPosition 500 gives 234; any other reference returns the current Left, divided by 20
        // inside a shape group.
        switch (horizontalPosition)
        {
            case RelativeHorizontalPosition.Margin:
                return pageMarginWidth * HPosition / 1000;
            case RelativeHorizontalPosition.Page:
                return pageWidth * HPosition / 1000;
            default:
                if (Owner.DocumentObjectType == DocumentObjectType.ShapeGroup)
                    return (float)Left / 20;
                else
                    return (float)Left;
        }
    }
    /// <summary>
    /// Vertical counterpart: Margin scales VPosition against the section's client height and Page
    /// against the page height, both per thousand; any other reference returns Top unchanged,
    /// without the shape-group division that the horizontal case applies.
    /// </summary>
    private float GetPointValue(RelativeVerticalPosition verticalPosition, float VPosition)
    {
        float pageHeight = 0, pageMarginHeight = 0;
        DocumentObject dObj = Owner;
        while (dObj != null)
        {
            if (dObj is Section)
            {
                Section sec = dObj as Section;
                float leftMargin = sec.PageSetup.Margins.Left;
                float rightMargin = sec.PageSetup.Margins.Right;
                float topMargin = sec.PageSetup.Margins.Top;
                float bottomMargin = sec.PageSetup.Margins.Bottom;
                pageHeight = sec.PageSetup.PageSize.Height;
                float pageWidth = sec.PageSetup.PageSize.Width;
                float pageMarginWidth1 = sec.PageSetup.ClientWidth;
                pageMarginHeight = sec.PageSetup.ClientHeight;
                break;
            }
            dObj = dObj.Owner;
        }
        switch (verticalPosition)
        {
            case RelativeVerticalPosition.Margin:
                return pageMarginHeight * VPosition / 1000;
            case RelativeVerticalPosition.Page:
                return pageHeight * VPosition / 1000;
            default:
                return (float)Top;
        }
    }
    /// <summary>
    /// Resolves a relative height the same way, so Page with page height 792 and HPosition 250
    /// gives 198; other references return the current Height, and CreatePicture's inequality check
    /// then leaves Height as it is.
    /// </summary>
    private float GetPointValue(RelativeHeight horizontalPosition, float HPosition)
    {
        float pageHeight = 0, pageMarginHeight = 0;
        DocumentObject dObj = Owner;
        while (dObj != null)
        {
            if (dObj is Section)
            {
                Section sec = dObj as Section;
                float leftMargin = sec.PageSetup.Margins.Left;
                float rightMargin = sec.PageSetup.Margins.Right;
                float topMargin = sec.PageSetup.Margins.Top;
                float bottomMargin = sec.PageSetup.Margins.Bottom;
                pageHeight = sec.PageSetup.PageSize.Height;
                float pageWidth = sec.PageSetup.PageSize.Width;
                float pageMarginWidth = sec.PageSetup.ClientWidth;
                pageMarginHeight = sec.PageSetup.ClientHeight;
                break;
            }
            dObj = dObj.Owner;
        }
        switch (horizontalPosition)
        {
            case RelativeHeight.Margin:
                return pageMarginHeight * HPosition / 1000;
            case RelativeHeight.Page:
                return pageHeight * HPosition / 1000;
            default:
                return (float)Height;
        }
    }
    /// <summary>
    /// Width counterpart, using the page width or the client width; other references return the
    /// current Width, which makes CreatePicture's assignment a no-op.
    /// </summary>
    private float GetPointValue(RelativeWidth horizontalPosition, float HPosition)
    {
        float pageWidth = 0, pageMarginWidth = 0;
        DocumentObject dObj = Owner;
        while (dObj != null)
        {
            if (dObj is Section)
            {
                Section sec = dObj as Section;
                float leftMargin = sec.PageSetup.Margins.Left;
                float rightMargin = sec.PageSetup.Margins.Right;
                float topMargin = sec.PageSetup.Margins.Top;
                float bottomMargin = sec.PageSetup.Margins.Bottom;
                float pageHeight = sec.PageSetup.PageSize.Height;
                pageWidth = sec.PageSetup.PageSize.Width;
                pageMarginWidth = sec.PageSetup.ClientWidth;
                break;
            }
            dObj = dObj.Owner;
        }
        switch (horizontalPosition)
        {
            case RelativeWidth.Margin:
                return pageMarginWidth * HPosition / 1000;
            case RelativeWidth.Page:
                return pageWidth * HPosition / 1000;
            default:
                return (float)Width;
        }
    }
    #endregion

    #region Convert TextBox
    /// <summary>
    /// 转换形状为TextBox对象
    /// </summary>
    /// <returns>TextBox对象</returns>
    internal TextBox CreateTextBox()
    {
        // Returns null when the shape has no text boxes; otherwise clones only the first one and
        // copies this shape's geometry and placement onto it.
        if (TextBoxes.Count > 0)
        {
            TextBox textbox = TextBoxes[0].Clone() as TextBox;
            // The clone is owned by the nearest Paragraph ancestor, or by null when there is none.
            DocumentObject nextLevel = ChooseOwner();
            textbox.SetOwnerWidget(nextLevel);
            textbox.Format.Width = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (float)Width / 20 : (float)Width;
            textbox.Format.Height = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (float)Height / 20 : (float)Height;
            textbox.Format.TextWrappingStyle = TextWrapping;
            textbox.Format.TextWrappingType = WrapType;
            textbox.Format.HorizontalAlignment = (ShapeHorizontalAlignment)HorizontalAlign;
            textbox.Format.VerticalAlignment = (ShapeVerticalAlignment)VerticalAlign;
            textbox.Format.HorizontalOrigin = (HorizontalOrigin)HorizontalRelativeTo;
            textbox.Format.VerticalOrigin = (VerticalOrigin)VerticalRelativeTo;
            textbox.Format.HorizontalPosition = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (float)Left / 20 : (float)Left;
            textbox.Format.VerticalPosition = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (float)Top / 20 : (float)Top;
            // Inside a shape group the order index comes from the owning GroupShape, so the text
            // boxes produced for one group share it.
            textbox.Format.OrderIndex = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ?
                (Owner as GroupShape).UniqueId : UniqueId;

            // Outline and fill are cleared so the text box draws no border or background of its
            // own, and it is marked IsInShape.
            textbox.Format.NoLine = true;
            textbox.Format.FillColor = Color.Empty;
            textbox.Format.LineWidth = 0;
            textbox.Format.LineColor = Color.Empty;
            textbox.Format.FillEfects.Type = BackgroundType.NoBackground;
            textbox.Format.IsInShape = true;
            return textbox;
        }
        return null;
    }

    /// <summary>
    /// Flattens the tree depth-first. A non-group shape becomes at most one text box, while a group
    /// recurses into child groups and converts its other children in child order. Each insert goes
    /// at n and advances it, so the output keeps tree order; a null paragraph does nothing.
    /// </summary>
    private void ConvertToTextBoxShape(Documents.Paragraph dataContainer, ShapeParagraph shape, ref int n)
    {
        int i;
        if (null == dataContainer)
        {
            return;
        }

        if (shape.DocumentObjectType != DocumentObjectType.ShapeGroup)
        {
            TextBox textBoxShape = this.ConvertTextBox(shape);
            if (textBoxShape != null)
            {
                dataContainer.Items.InnerList.Insert(n, textBoxShape);
                ++n;
            }
            return;
        }

        //insert child shape to parent
        for (i = 0; i < shape.ChildObjects.Count; i++)
        {
            DocumentObject childShape = shape.ChildObjects[i];

            if (childShape is ShapeParagraph && childShape.DocumentObjectType == DocumentObjectType.ShapeGroup)
            {
                ConvertToTextBoxShape(dataContainer, (childShape) as ShapeParagraph, ref n);
            }
            else
            {
                // A child that is not a ShapeParagraph arrives here as null and is skipped,
                // because ConvertTextBox returns null for it.
                TextBox tb = ConvertTextBox((childShape) as ShapeParagraph);
                if (tb != null)
                {
                    dataContainer.Items.InnerList.Insert(n, tb);
                    ++n;
                }
            }
        }
    }

    /// <summary>
    /// Returns null for a null shape or for one without text boxes; otherwise builds a text box
    /// from a clone of its first one.
    /// </summary>
    private TextBox ConvertTextBox(ShapeParagraph sp)
    {
        if (sp == null)
        {
            return null;
        }

        if (sp.TextBoxes.Count > 0)
        {
            TextBox textbox = sp.TextBoxes[0].Clone() as TextBox;

            DocumentObject owner = sp.Owner;
            GroupShape group = null;
            // Collects the shape's absolute location and then the location of each GroupShape
            // ancestor up to the owning Paragraph; the loop leaves owner at that Paragraph, or
            // null, and group at the outermost group.
            List<PointF> locations = new List<PointF>();
            locations.Add(sp.AbsoluteBounds.Location);
            while (owner != null && !(owner is Paragraph))
            {
                if (owner is GroupShape)
                {
                    group = owner as GroupShape;
                    locations.Add(group.AbsoluteBounds.Location);
                }
                owner = owner.Owner;
            }

            PointF point = default(PointF);
            // Summing successive differences telescopes to the shape location minus the outermost
            // group location: shape (150,200), inner group (100,120) and outer group (40,50) give
            // (50+60, 80+70) = (110,150).
            for (int i = 1; i < locations.Count; i++)
            {
                point.X += locations[i - 1].X - locations[i].X;
                point.Y += locations[i - 1].Y - locations[i].Y;
            }

            // Only a shape under a ShapeGroup uses that offset and the group's UniqueId and
            // ShapeInfo; otherwise Left, Top and the shape's own id are used. Size always comes
            // from AbsoluteBounds.
            bool isChildShape = group != null && group.DocumentObjectType == DocumentObjectType.ShapeGroup;
            textbox.SetOwnerWidget(owner);
            textbox.Format.Width = sp.AbsoluteBounds.Width;
            textbox.Format.Height = sp.AbsoluteBounds.Height;
            textbox.Format.TextWrappingStyle = sp.TextWrapping;
            textbox.Format.TextWrappingType = sp.WrapType;
            textbox.Format.HorizontalAlignment = (ShapeHorizontalAlignment)sp.HorizontalAlign;
            textbox.Format.VerticalAlignment = (ShapeVerticalAlignment)sp.VerticalAlign;
            textbox.Format.HorizontalOrigin = (HorizontalOrigin)sp.HorizontalRelativeTo;
            textbox.Format.VerticalOrigin = (VerticalOrigin)sp.VerticalRelativeTo;
            textbox.Format.HorizontalPosition = isChildShape ? point.X : (float)sp.Left;
            textbox.Format.VerticalPosition = isChildShape ? point.Y : (float)sp.Top;
            textbox.Format.OrderIndex = isChildShape ? group.UniqueId : sp.UniqueId;

            textbox.Format.NoLine = true;
            textbox.Format.FillColor = Color.Empty;
            textbox.Format.LineWidth = 0;
            textbox.Format.LineColor = Color.Empty;
            textbox.Format.FillEfects.Type = BackgroundType.NoBackground;
            textbox.Format.IsInShape = true;

            if (isChildShape)
                textbox.ShapeInfo = group;
            else
                textbox.ShapeInfo = sp;
            textbox.Format.IsInGroupShape = isChildShape;
            // Text frame settings are copied only when the shape has picture format data: the
            // anchor mapped to a vertical alignment, the wrap mode, fit-to-text, the four internal
            // margins, and a text direction cast from VerticalAlign.
            if (sp.GetPictureFormat() != null)
            {
                textbox.Format.TextAnchor = this.GetTextBoxShapeVerticalAlignment(sp.GetPictureFormat().VerticalAlignment);
                textbox.Format.TextBoxWrapMode = sp.GetPictureFormat().WarpMode;
                textbox.Format.IsFitShapeToText = sp.GetPictureFormat().AutoSize;
                textbox.Format.InternalMargin.Bottom = (float)sp.GetPictureFormat().MarginBottom;
                textbox.Format.InternalMargin.Left = (float)sp.GetPictureFormat().MarginLeft;
                textbox.Format.InternalMargin.Right = (float)sp.GetPictureFormat().MarginRight;
                textbox.Format.InternalMargin.Top = (float)sp.GetPictureFormat().MarginTop;
                textbox.Format.LayoutFlowAlt = (TextDirection)sp.GetPictureFormat().VerticalAlign;
            }
            return textbox;
        }
        return null;
    }
    /// <summary>
    /// 转换形状VerticalAlignment
    /// </summary>
    private ShapeVerticalAlignment GetTextBoxShapeVerticalAlignment(TextBoxAnchor textboxshapeVerticalAlignment)
    {
        // Middle maps to Center and Bottom to Bottom; Top, and any value not listed, map to Top.
        switch (textboxshapeVerticalAlignment)
        {
            case TextBoxAnchor.Top:
                return ShapeVerticalAlignment.Top;
            case TextBoxAnchor.Middle:
                return ShapeVerticalAlignment.Center;
            case TextBoxAnchor.Bottom:
                return ShapeVerticalAlignment.Bottom;
            default:
                return ShapeVerticalAlignment.Top;
        }
    }
    /// <summary>
    /// 遍历父级节点
    /// </summary>
    private DocumentObject ChooseOwner()
    {
        // Returns the nearest Paragraph ancestor, or null when the owner chain ends without one.
        DocumentObject relevantOwner = Owner;
        while (relevantOwner != null)
        {
            if (relevantOwner is WelriTec.Documents.Paragraph)
            {
                return relevantOwner;
            }
            else
            {
                relevantOwner = relevantOwner.Owner;
            }
        }

        return relevantOwner;

    }
    #endregion

}
