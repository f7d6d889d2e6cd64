/*
 * Represents a shape held in a paragraph, carrying shape attributes, a collection of text boxes
 * and a character format. It can turn itself into a DocPicture plus free-standing text boxes.
 * Cloning gives the copy its own attributes and text boxes and sets IsCloned, which
 * CloneRelationsTo clears after moving the text box contents into the target document. XML
 * serialization writes and reads the shape attributes, while InitXDLSHolder registers the text
 * boxes and character format as nested elements. CreatePicture resolves percentage size and
 * position against the enclosing section's page setup and can insert derived text boxes into the
 * owner paragraph before building the picture.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Fields.Shapes;
using WelriTec.Fields.Shape;
using WelriTec.Interface;
using WelriTec;
using System.Runtime.CompilerServices;
using System.Linq;
using Spire.Layouting;

/// <summary>
/// Paragraph item whose DocumentObjectType reports Shape; its ISizeProvider size is whatever the
/// visiting layout measures for it.
/// </summary>
internal class ShapeParagraph : ShapeObjectBase, ISizeProvider
{
    #region Fields

    /// <summary>
    /// Shape id, wrapping, origins, bounds and z-order written by WriteXmlAttributes and restored
    /// by ReadXmlAttributes; CloneImpl gives the clone its own copy when this is non-null.
    /// </summary>
    private ShapeAttributes m_format;

    /// <summary>
    /// Text boxes carried by the shape; CreateTextBox and CreateChildTextBox only ever clone the
    /// first entry, and InitXDLSHolder registers the whole collection as a nested element.
    /// </summary>
    private TextBoxItemCollection m_textBoxes;

    /// <summary>
    /// Serialized as the last attribute in WriteXmlAttributes and read back last in
    /// ReadXmlAttributes.
    /// </summary>
    private bool m_isLayoutLocked;

    /// <summary>
    /// Created from the document in each constructor and registered with the XDLS holder; there is
    /// no setter, so it can only be changed through the returned instance.
    /// </summary>
    private CharacterFormat m_charFormat;

    /// <summary>
    /// When set, CreatePicture inserts the extracted text boxes directly after this object in the
    /// owner paragraph instead of after the shape itself.
    /// </summary>
    private DocumentObject m_linkedObject;

    private PointF m_offset;

    #endregion

    #region Properties

    public override DocumentObjectType DocumentObjectType
    {
        get
        {
            {
                return DocumentObjectType.Shape;
            }
        }
    }

    internal ShapeAttributes Format
    {
        get { return m_format; }
        set { m_format = value; }
    }

    internal TextBoxItemCollection TextBoxes
    {
        get { return m_textBoxes; }
    }

    internal bool IsLayoutLocked
    {
        get { return m_isLayoutLocked; }
        set { m_isLayoutLocked = value; }
    }

    internal CharacterFormat TextFormat
    {
        get { return m_charFormat; }
    }

    internal DocumentObject LinkedObject
    {
        get { return m_linkedObject; }
        set { m_linkedObject = value; }
    }

    internal PointF Offset
    {
        get { return m_offset; }
        set { m_offset = value; }
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Defaults the shape type to Group; doc is cast to Document for the base, so it must be one or
    /// the cast throws.
    /// </summary>
    internal ShapeParagraph(IDocument doc)
        : base((Document)doc)
    {
        m_format = new ShapeAttributes();
        m_textBoxes = new TextBoxItemCollection(doc);
        m_charFormat = new CharacterFormat(doc);
        ShapeType = WelriTec.Fields.Shape.ShapeType.Group;
    }

    /// <summary>
    /// Same setup as the other constructor, but the shape type comes from the caller.
    /// </summary>
    internal ShapeParagraph(IDocument doc, WelriTec.Fields.Shape.ShapeType type)
        : base((Document)doc)
    {
        m_format = new ShapeAttributes();
        m_textBoxes = new TextBoxItemCollection(doc);
        m_charFormat = new CharacterFormat(doc);
        ShapeType = type;
    }
    #endregion

    #region Methods

    internal override void Attach(WelriTec.Documents.Paragraph ownerpara, int itemPos)
    {
        base.Attach(ownerpara, itemPos);
    }

    /// <summary>
    /// Second half of cloning after CloneImpl: every child of every text box has its relations
    /// cloned into doc and is then moved to doc, the shape is registered as cloned, and the
    /// IsCloned flag set by CloneImpl is cleared.
    /// </summary>
    internal override void CloneRelationsTo(Document doc, OwnerHolder nextOwner)
    {
        foreach (WelriTec.Fields.TextBox txt in TextBoxes)
        {
            // Clone text box items relations to the document
            foreach (DocumentObject item in txt.ChildObjects)
            {
                item.CloneRelationsTo(doc, nextOwner);
                item.SetDocument(doc);
            }
        }
        Document.RegisterClonedItem(doc, this);
        (this as WelriTec.Fields.ParagraphBase).IsCloned = false;
    }

    protected override object CloneImpl()
    {
        // The base clone supplies the copy; its attributes and text box collection are then
        // replaced so the clone holds its own instances rather than this shape's.
        ShapeParagraph group = base.CloneImpl() as ShapeParagraph;
        if (Format != null)
            group.m_format = Format.Clone();
        group.m_textBoxes = new TextBoxItemCollection(Document);
        // Copies this shape's text boxes into the clone's fresh collection, which is tied to this
        // shape's Document.
        m_textBoxes.CloneTo(group.m_textBoxes);

        (group as WelriTec.Fields.ParagraphBase).IsCloned = true;
        return group;
    }

    protected override void CreateLayoutInfo()
    {
        // Children are laid out horizontally, and the shape itself is neither skipped nor clipped.
        m_layoutInfo = new ShapeLayoutInfo(ChildrenLayoutDirection.Horizontal);
        m_layoutInfo.IsSkip = false;
        m_layoutInfo.IsClipped = false;
    }

    /// <summary>
    /// Visiting dispatches straight to writer.Visit on entry; AcceptEnd has nothing to close
    /// afterwards.
    /// </summary>
    void IShapeVisitable.AcceptBegin(IShapeVisitor writer, ShapeVisitContext entity)
    {
        writer.Visit(this, entity);
    }

    void IShapeVisitable.AcceptEnd(IShapeVisitor writer, ShapeVisitContext entity)
    {
    }

    /// <summary>
    /// Writes the item type marker, then shape id, wrapping, origins, bounds, z-order and the
    /// layout lock, in that order, after the base attributes; the attribute names are produced by
    /// BookmarkStart.DecodeString.
    /// </summary>
    protected override void WriteXmlAttributes(WelriTec.Interface.IXDLSAttributeWriter writer)
    {
        int index = 6;

        base.WriteXmlAttributes(writer);
        writer.WriteValue(BookmarkStart.DecodeString("", index), ParagraphItemType.ShapeObject);
        writer.WriteValue(BookmarkStart.DecodeString("", index), m_format.ShapeId);
        writer.WriteValue(BookmarkStart.DecodeString("", index), m_format.IsBehindText);
        writer.WriteValue(BookmarkStart.DecodeString("", index), m_format.HorizontalOrigin);
        writer.WriteValue(BookmarkStart.DecodeString("", index), m_format.VerticalOrigin);
        writer.WriteValue(BookmarkStart.DecodeString("", index), m_format.TextWrappingStyle);
        writer.WriteValue(BookmarkStart.DecodeString("", index), m_format.TextWrappingType);
        writer.WriteValue(BookmarkStart.DecodeString("", index), m_format.Left);
        writer.WriteValue(BookmarkStart.DecodeString("", index), m_format.Top);
        writer.WriteValue(BookmarkStart.DecodeString("", index), m_format.Width);
        writer.WriteValue(BookmarkStart.DecodeString("", index), m_format.Height);
        writer.WriteValue(BookmarkStart.DecodeString("", index), m_format.ZOrder);
        writer.WriteValue(BookmarkStart.DecodeString("", index), m_isLayoutLocked);
    }

    /// <summary>
    /// Each attribute is read only if the reader reports it present, so any that are missing keep
    /// the values already held in m_format and m_isLayoutLocked.
    /// </summary>
    protected override void ReadXmlAttributes(WelriTec.Interface.IXDLSAttributeReader reader)
    {
        int index = 15;

        base.ReadXmlAttributes(reader);
        // The shape id and geometry are read as integers, the two flags as booleans, and the
        // origins and wrapping settings as enums of their declared types.
        if (reader.HasAttribute(BookmarkStart.DecodeString("", index)))
            m_format.ShapeId = reader.ReadInt(BookmarkStart.DecodeString("", index));
        if (reader.HasAttribute(BookmarkStart.DecodeString("", index)))
            m_format.IsBehindText = reader.ReadBoolean(BookmarkStart.DecodeString("", index));
        if (reader.HasAttribute(BookmarkStart.DecodeString("", index)))
            m_format.HorizontalOrigin = (HorizontalOrigin)reader.ReadEnum(BookmarkStart.DecodeString("", index), typeof(HorizontalOrigin));
        if (reader.HasAttribute(BookmarkStart.DecodeString("", index)))
            m_format.VerticalOrigin = (VerticalOrigin)reader.ReadEnum(BookmarkStart.DecodeString("", index), typeof(VerticalOrigin));
        if (reader.HasAttribute(BookmarkStart.DecodeString("", index)))
            m_format.TextWrappingStyle = (TextWrappingStyle)reader.ReadEnum(BookmarkStart.DecodeString("", index), typeof(TextWrappingStyle));
        if (reader.HasAttribute(BookmarkStart.DecodeString("", index)))
            m_format.TextWrappingType = (TextWrappingType)reader.ReadEnum(BookmarkStart.DecodeString("", index), typeof(TextWrappingType));
        if (reader.HasAttribute(BookmarkStart.DecodeString("", index)))
            m_format.Left = reader.ReadInt(BookmarkStart.DecodeString("", index));
        if (reader.HasAttribute(BookmarkStart.DecodeString("", index)))
            m_format.Top = reader.ReadInt(BookmarkStart.DecodeString("", index));
        if (reader.HasAttribute(BookmarkStart.DecodeString("", index)))
            m_format.Width = reader.ReadInt(BookmarkStart.DecodeString("", index));
        if (reader.HasAttribute(BookmarkStart.DecodeString("", index)))
            m_format.Height = reader.ReadInt(BookmarkStart.DecodeString("", index));
        if (reader.HasAttribute(BookmarkStart.DecodeString("", index)))
            m_format.ZOrder = reader.ReadInt(BookmarkStart.DecodeString("", index));
        if (reader.HasAttribute(BookmarkStart.DecodeString("", index)))
            m_isLayoutLocked = reader.ReadBoolean(BookmarkStart.DecodeString("", index));
    }

    /// <summary>
    /// Adds the text box collection and the character format as nested XDLS elements after the base
    /// registration.
    /// </summary>
    protected override void InitXDLSHolder()
    {
        int index = 5;

        base.InitXDLSHolder();
        XDLSHolder.AddElement(BookmarkStart.DecodeString("", index), m_textBoxes);
        XDLSHolder.AddElement(BookmarkStart.DecodeString("", index), m_charFormat);
    }

    SizeF ISizeProvider.GetSize(IShapeVisitor layout)
    {
        return layout.Measure(this);
    }
    #endregion

    #region Convert

    /// <summary>
    /// Creates a picture from the shape.
    /// </summary>
    /// <param name="convertToTextBox">When false, the inner text boxes are inserted into the owner paragraph.</param>
    /// <returns></returns>
    internal DocPicture CreatePicture(bool convertToTextBox)
    {
        // ownerPara is used only in the text box insertion branch below, and doc is used only to
        // record that paragraph.
        Paragraph ownerPara = Owner as Paragraph;
        Document doc = Document;

        //handle the shape size
        if (HeightPercent != null && (int)HeightPercent > 0)
        {
            // The percentage is resolved against the section. For example, RelativeHeight.Page
            // with a 792 page height and HeightPercent 500 gives 792*500/1000 = 396. A
            // non-positive result or an unchanged value leaves Height alone.
            float height = GetHeight(RelativeHeightType, (float)(int)HeightPercent);
            if (height > 0f && Height != height)
                Height = height;
        }

        // Width follows the same rule through GetWidth; size only reacts to a positive percentage,
        // while the position percentages below react to any non-zero one.
        if (WidthPercent != null && (int)WidthPercent > 0)
        {
            float width = GetWidth(RelativeWidthType, (float)(int)WidthPercent);
            if (width > 0f && width != Width)
                Width = width;
        }

        //handle the shape position
        if (HorizontalPercentPosition != null && (int)HorizontalPercentPosition != 0)
        {
            // The same per-mille scaling applies here; a computed result of exactly 0 leaves
            // HorizontalPosition unchanged.
            float horizontalPos = GetHorizontalPosition(RelativeHorizontalPosition, (float)(int)HorizontalPercentPosition);
            if (horizontalPos != 0f && HorizontalPosition != horizontalPos)
                HorizontalPosition = horizontalPos;
        }

        if (VerticalPercentPosition != null && (int)VerticalPercentPosition != 0)
        {
            // Same as the horizontal case, but through GetVerticalPosition and VerticalPosition.
            float verticalPos = GetVerticalPosition(RelativeVerticalPosition, (float)(int)VerticalPercentPosition);
            if (verticalPos != 0f && VerticalPosition != verticalPos)
                VerticalPosition = verticalPos;
        }

        //insert the inner text boxes after the shape
        if (!convertToTextBox)
        {
            // Text boxes go right after LinkedObject when it is set, otherwise right after the
            // shape. If the anchor is not in the paragraph, IndexOf gives -1 and insertion starts
            // at index 0.
            int insertPos = (LinkedObject != null
                ? ownerPara.Items.IndexOf(LinkedObject)
                : ownerPara.Items.IndexOf(this)) + 1;
            int startPos = insertPos;
            InsertTextBoxes(ownerPara, this, ref insertPos);
            // insertPos advances once per inserted text box, so any change means at least one was
            // added, and the paragraph is then added to doc.DocObject.
            if (startPos != insertPos)
                doc.DocObject.Add(ownerPara);
        }

        //Create Picture
        DocPicture picture = new DocPicture(Document);
        // The picture keeps a reference back to this shape as ShapeInfo and shares its owner.
        picture.ShapeInfo = this;
        picture.SetOwner(Owner);
        picture.Height = (float)Height;
        picture.Width = (float)Width;
        // Under a ShapeGroup owner, positions are divided by 20, so 2400 becomes 120; otherwise
        // they are copied unchanged. Height and Width above are copied without that division.
        picture.HorizontalPosition = (Owner.DocumentObjectType == DocumentObjectType.ShapeGroup
            ? (float)HorizontalPosition / 20f : (float)HorizontalPosition);
        picture.VerticalPosition = (Owner.DocumentObjectType == DocumentObjectType.ShapeGroup
            ? (float)VerticalPosition / 20f : (float)VerticalPosition);

        // Horizontal rules are resized and realigned against the nearest Section's client width;
        // with no Section ancestor, the values set above stand.
        if (IsHorizontalRule)
        {
            //find section
            DocumentObject o = Owner;
            while (o != null && !(o is WelriTec.Section))
                o = o.Owner;
            if (o is WelriTec.Section)
            {
                float clientWidth = (o as WelriTec.Section).PageSetup.ClientWidth;
                if (HorizontalRuleFormat.WidthPercent > 0d)
                {
                    // WidthPercent is divided by 100 here, not 1000: 50 with a 468 client width
                    // gives 234, which is written to both the picture and the shape.
                    float ruleWidth = (float)(clientWidth * HorizontalRuleFormat.WidthPercent / 100d);
                    picture.Width = ruleWidth;
                    Width = ruleWidth;
                }
                // With the numbers above, Center gives (468-234)/2 = 117 and Right gives 468-234 =
                // 234. Any other alignment keeps the position computed earlier.
                switch (HorizontalRuleFormat.Alignment)
                {
                    case ShapeHorizontalAlignment.Center:
                        picture.HorizontalPosition = (clientWidth - picture.Width) / 2f;
                        break;
                    case ShapeHorizontalAlignment.Right:
                        picture.HorizontalPosition = clientWidth - picture.Width;
                        break;
                    default:
                        break;
                }
            }
        }

        //Reset shape text wrapping for picture
        picture.TextWrappingStyle = TextWrappingStyle;
        // Wrapping, alignment, origins and cell layout are copied from the shape, with alignment
        // and origins cast to the picture's enum types.
        picture.TextWrappingType = TextWrappingType;
        picture.HorizontalAlignment = (ShapeHorizontalAlignment)HorizontalAlignment;
        picture.VerticalAlignment = (ShapeVerticalAlignment)VerticalAlignment;
        picture.HorizontalOrigin = (HorizontalOrigin)RelativeHorizontalPosition;
        picture.VerticalOrigin = (VerticalOrigin)RelativeVerticalPosition;
        picture.LayoutInCell = LayoutInCell;

        return picture;
    }

    /// <summary>
    /// Get horizontal position
    /// </summary>
    /// <param name="relativeHP"></param>
    /// <param name="horizontalPos"></param>
    /// <returns></returns>
    private float GetHorizontalPosition(WelriTec.Fields.Shape.RelativeHorizontalPosition relativeHP, float horizontalPos)
    {
        // Initialize page setup variable
        float pageWidth = 0.0f, clientWidth = 0.0f;
        // Walks up the owners to the nearest Section. Without one, page and client width stay 0,
        // so the Page and Margin cases return 0, which CreatePicture then ignores.
        DocumentObject o = Owner;

        #region Find Section
        while (!(o is WelriTec.Section) && o != null)
            o = o.Owner;
        #endregion

        #region Get page width and client width in section
        if (o is WelriTec.Section)
        {
            WelriTec.Section section = o as WelriTec.Section;
            float leftMargin = section.PageSetup.Margins.Left, rightMargin = section.PageSetup.Margins.Right,
                        topMargin = section.PageSetup.Margins.Top, bottomMargin = section.PageSetup.Margins.Bottom,
                        pageHeight = section.PageSetup.PageSize.Height;
            pageWidth = section.PageSetup.PageSize.Width;
            clientWidth = section.PageSetup.ClientWidth;
        }
        #endregion

        // The incoming value is per-mille of the reference width: Margin with a 468 client width
        // and 250 gives 468*250/1000 = 117. Any other origin ignores the value and returns the
        // current HorizontalPosition, divided by 20 under a ShapeGroup owner.
        switch (relativeHP)
        {
            case WelriTec.Fields.Shape.RelativeHorizontalPosition.Page:
                horizontalPos = pageWidth * horizontalPos / 1000;
                break;
            case WelriTec.Fields.Shape.RelativeHorizontalPosition.Margin:
                horizontalPos = clientWidth * horizontalPos / 1000;
                break;
            default:
                horizontalPos = (Owner.DocumentObjectType == DocumentObjectType.ShapeGroup
                    ? (float)HorizontalPosition / 20f : (float)HorizontalPosition);
                break;
        }
        return horizontalPos;
    }

    /// <summary>
    /// Get vertical position
    /// </summary>
    /// <param name="relativeVP"></param>
    /// <param name="verticalPos"></param>
    /// <returns></returns>
    private float GetVerticalPosition(WelriTec.Fields.Shape.RelativeVerticalPosition relativeVP, float verticalPos)
    {
        // Initialize page setup variable
        float pageHeight = 0.0f, clientHeight = 0.0f;
        // Same Section lookup as GetHorizontalPosition; without a Section, page and client height
        // stay 0.
        DocumentObject o = Owner;

        #region Find Section
        while (!(o is WelriTec.Section) && o != null)
            o = o.Owner;
        #endregion

        #region Get page height and client height in section
        if (o is WelriTec.Section)
        {
            WelriTec.Section section = o as WelriTec.Section;
            float leftMargin = section.PageSetup.Margins.Left, rightMargin = section.PageSetup.Margins.Right,
                        topMargin = section.PageSetup.Margins.Top, bottomMargin = section.PageSetup.Margins.Bottom,
                        pageWidth = section.PageSetup.PageSize.Width;
            pageHeight = section.PageSetup.PageSize.Height;
            clientHeight = section.PageSetup.ClientHeight;
        }
        #endregion

        // Page with a 792 page height and 100 gives 79.2. Other origins return the current
        // VerticalPosition, with no division by 20 in this method.
        switch (relativeVP)
        {
            case WelriTec.Fields.Shape.RelativeVerticalPosition.Page:
                verticalPos = pageHeight * verticalPos / 1000;
                break;
            case WelriTec.Fields.Shape.RelativeVerticalPosition.Margin:
                verticalPos = clientHeight * verticalPos / 1000;
                break;
            default:
                verticalPos = (float)VerticalPosition;
                break;
        }
        return verticalPos;
    }

    /// <summary>
    /// Get Height
    /// </summary>
    /// <param name="relativeHeight"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    private float GetHeight(WelriTec.Fields.Shape.RelativeHeight relativeHeight, float height)
    {
        // Initialize page setup variable
        float pageHeight = 0.0f, clientHeight = 0.0f;
        // Same Section lookup; without one, Page and Margin yield 0, which CreatePicture rejects
        // as non-positive.
        DocumentObject o = Owner;

        #region Find Section
        while (!(o is WelriTec.Section) && o != null)
            o = o.Owner;
        #endregion

        #region Get page height and client height in section
        if (o is WelriTec.Section)
        {
            WelriTec.Section section = o as WelriTec.Section;
            float leftMargin = section.PageSetup.Margins.Left, rightMargin = section.PageSetup.Margins.Right,
                        topMargin = section.PageSetup.Margins.Top, bottomMargin = section.PageSetup.Margins.Bottom,
                        pageWidth = section.PageSetup.PageSize.Width;
            pageHeight = section.PageSetup.PageSize.Height;
            clientHeight = section.PageSetup.ClientHeight;
        }
        #endregion

        // Any relative-height kind other than Page or Margin falls back to the current Height, so
        // CreatePicture sees no change and keeps it.
        switch (relativeHeight)
        {
            case WelriTec.Fields.Shape.RelativeHeight.Page:
                height = pageHeight * height / 1000;
                break;
            case WelriTec.Fields.Shape.RelativeHeight.Margin:
                height = clientHeight * height / 1000;
                break;
            default:
                height = (float)Height;
                break;
        }
        return height;
    }
    /// <summary>
    /// Get Width
    /// </summary>
    /// <param name="relativeWidth"></param>
    /// <param name="width"></param>
    /// <returns></returns>
    private float GetWidth(WelriTec.Fields.Shape.RelativeWidth relativeWidth, float width)
    {
        // Initialize page setup variable
        float pageWidth = 0.0f, clientWidth = 0.0f;
        // Same Section lookup as the other resolvers, using page width and client width.
        DocumentObject o = Owner;

        #region Find Section
        while (!(o is WelriTec.Section) && o != null)
            o = o.Owner;
        #endregion

        #region Get page width and client width in section
        if (o is WelriTec.Section)
        {
            WelriTec.Section section = o as WelriTec.Section;
            float leftMargin = section.PageSetup.Margins.Left, rightMargin = section.PageSetup.Margins.Right,
                        topMargin = section.PageSetup.Margins.Top, bottomMargin = section.PageSetup.Margins.Bottom,
                        pageHeight = section.PageSetup.PageSize.Height;
            pageWidth = section.PageSetup.PageSize.Width;
            clientWidth = section.PageSetup.ClientWidth;
        }
        #endregion

        // Page with a 612 page width and 500 gives 306; other kinds return the current Width
        // unchanged.
        switch (relativeWidth)
        {
            case WelriTec.Fields.Shape.RelativeWidth.Page:
                width = pageWidth * width / 1000;
                break;
            case WelriTec.Fields.Shape.RelativeWidth.Margin:
                width = clientWidth * width / 1000;
                break;
            default:
                width = (float)Width;
                break;
        }
        return width;
    }

    /// <summary>
    /// Gets the text box.
    /// </summary>
    /// <returns></returns>
    internal WelriTec.Fields.TextBox CreateTextBox()
    {
        // Returns null when there are no text boxes. Otherwise it returns a clone of the first
        // text box, restyled to this shape's geometry and owned by the nearest Paragraph ancestor,
        // which may be null.
        if (TextBoxes.Count > 0)
        {
            WelriTec.Fields.TextBox child = TextBoxes[0].Clone() as WelriTec.Fields.TextBox;
            child.SetOwner(FindOwnerParagraph());
            // Under a ShapeGroup owner, size and position are divided by 20 and the owning group's
            // ZOrder is used; otherwise they are copied and the shape's own ZOrder is used.
            child.Format.Width = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (float)Width / 20f : (float)Width;
            child.Format.Height = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (float)Height / 20f : (float)Height;
            child.Format.TextWrappingStyle = TextWrappingStyle;
            child.Format.TextWrappingType = TextWrappingType; child.Format.HorizontalAlignment = (ShapeHorizontalAlignment)HorizontalAlignment;
            child.Format.VerticalAlignment = (ShapeVerticalAlignment)VerticalAlignment;
            child.Format.HorizontalOrigin = (HorizontalOrigin)RelativeHorizontalPosition;
            child.Format.VerticalOrigin = (VerticalOrigin)RelativeVerticalPosition;
            if (Owner.DocumentObjectType == DocumentObjectType.ShapeGroup)
            {
                child.Format.HorizontalPosition = (float)HorizontalPosition / 20f;
                child.Format.VerticalPosition = (float)VerticalPosition / 20f;
                child.Format.OrderIndex = ((Owner as ShapeGroupParagraph).ZOrder);
            }
            else
            {
                child.Format.HorizontalPosition = (float)(HorizontalPosition);
                child.Format.VerticalPosition = (float)VerticalPosition;
                child.Format.OrderIndex = (ZOrder);
            }
            // The clone loses its line, fill colour and background and is flagged IsInShape;
            // CreateChildTextBox applies the same styling.
            child.Format.NoLine = true;
            child.Format.FillColor = Color.Empty;
            child.Format.LineWidth = 0;
            child.Format.LineColor = Color.Empty;
            child.Format.FillEfects.Type = BackgroundType.NoBackground;
            child.Format.IsInShape = true;
            return child;
        }
        else
            return null;
    }

    /// <summary>
    /// Inserts text boxes at insertPos and advances it by one for each insertion, including across
    /// recursive calls, so the caller can tell whether any were added. A null paragraph inserts
    /// nothing.
    /// </summary>
    private void InsertTextBoxes(WelriTec.Documents.Paragraph insertPara, ShapeParagraph parentGroup, ref int insertPos)
    {
        if (insertPara != null)
        {
            // A shape whose type is not ShapeGroup contributes at most one text box, built from
            // itself, and the method returns right after.
            if (parentGroup.DocumentObjectType != DocumentObjectType.ShapeGroup)
            {
                WelriTec.Fields.TextBox textBox = CreateChildTextBox(parentGroup);
                if (textBox != null)
                {
                    insertPara.Items.InnerList.Insert(insertPos, textBox);
                    insertPos++;
                }
                return;
            }

            int i;
            int count = parentGroup.GetChildShapes().Count;
            DocumentObject doc;
            WelriTec.Fields.TextBox childTextBox;
            // A group's children are handled in order. Nested groups recurse with the same
            // insertPos, so a group holding A, then a group of B and C, then D inserts boxes in
            // the order A, B, C, D.
            for (i = 0; i < count; ++i)
            {
                doc = parentGroup.GetChildShapes()[i];
                if (doc is ShapeParagraph && doc.DocumentObjectType == DocumentObjectType.ShapeGroup)
                {
                    InsertTextBoxes(insertPara, doc as ShapeParagraph, ref insertPos);
                }
                else
                {
                    // A child that is not a ShapeParagraph arrives here as null and yields no text
                    // box.
                    childTextBox = CreateChildTextBox(doc as ShapeParagraph);   // Add TextBox

                    if (childTextBox != null)
                    {
                        insertPara.Items.InnerList.Insert(insertPos, childTextBox);
                        insertPos++;
                    }
                }
            }
        }
    }

    private WelriTec.Fields.TextBox CreateChildTextBox(ShapeParagraph group)
    {
        // Returns null for a missing shape or one without text boxes.
        if (group == null || group.TextBoxes.Count <= 0)
            return null;

        PointF greatestPoint = new PointF();
        int index;
        WelriTec.Fields.TextBox child = group.TextBoxes[0].Clone() as WelriTec.Fields.TextBox;
        DocumentObject parentShape = group.Owner;
        ShapeGroupParagraph parentGroup = null;

        //Get position of item to parent group
        List<PointF> posList = new List<PointF>();
        // posList starts with the shape's bounds location, then adds each ShapeGroupParagraph met
        // while walking owners up to the first Paragraph. parentGroup ends as the outermost such
        // group, and parentShape as that Paragraph or null.
        posList.Add(group.Bounds.Location);
        while (parentShape != null && !(parentShape is WelriTec.Documents.Paragraph))
        {
            if (parentShape is ShapeGroupParagraph)
            {
                parentGroup = parentShape as ShapeGroupParagraph;
                posList.Add(parentGroup.Bounds.Location);
            }
            parentShape = parentShape.Owner;
        }
        // Summing consecutive differences telescopes to first minus last. A shape at (10,20)
        // inside groups at (4,5) and (1,1) gives (6,15)+(3,4) = (9,19); with no group the point
        // stays (0,0).
        if (posList.Count > 1)
        {
            for (index = 1; index < posList.Count; index++)
            {
                float changeX = posList[index - 1].X - posList[index].X;
                float changeY = posList[index - 1].Y - posList[index].Y;
                PointF changedPoint = new PointF(changeX, changeY);
                greatestPoint.X = greatestPoint.X + changedPoint.X;
                greatestPoint.Y = greatestPoint.Y + changedPoint.Y;
            }
        }
        posList = null;

        // isGroup needs a ShapeGroupParagraph ancestor reporting ShapeGroup. In that case position
        // comes from the summed offset and z-order and ShapeInfo come from the outer group;
        // otherwise all three come from the shape.
        bool isGroup = parentGroup != null && parentGroup.DocumentObjectType == DocumentObjectType.ShapeGroup;
        // The box is owned by the Paragraph reached by the walk above and sized to the shape's
        // bounds, not its Width and Height.
        child.SetOwner(parentShape);
        child.Format.Width = group.Bounds.Width;
        child.Format.Height = group.Bounds.Height;
        child.Format.TextWrappingStyle = group.TextWrappingStyle;
        child.Format.TextWrappingType = group.TextWrappingType;
        child.Format.HorizontalAlignment = (ShapeHorizontalAlignment)group.HorizontalAlignment;
        child.Format.VerticalAlignment = (ShapeVerticalAlignment)group.VerticalAlignment;
        child.Format.HorizontalOrigin = (HorizontalOrigin)group.RelativeHorizontalPosition;
        child.Format.VerticalOrigin = (VerticalOrigin)group.RelativeVerticalPosition;
        child.Format.HorizontalPosition = isGroup ? greatestPoint.X : (float)group.HorizontalPosition;
        child.Format.VerticalPosition = isGroup ? greatestPoint.Y : (float)group.VerticalPosition;
        child.Format.OrderIndex = (isGroup ? parentGroup.ZOrder : group.ZOrder);
        child.Format.NoLine = true;
        child.Format.FillColor = Color.Empty;
        child.Format.LineWidth = 0;
        child.Format.LineColor = Color.Empty;
        child.Format.FillEfects.Type = BackgroundType.NoBackground;
        child.Format.IsInShape = true;
        child.ShapeInfo = isGroup ? parentGroup : group;
        child.Format.IsInGroupShape = isGroup;
        // When present, the text box settings supply anchor, wrap mode, fit-to-text, inner margins
        // and flow direction; without them the clone keeps the values of the copied text box.
        if (group.TextBoxProperties != null)
        {
            child.Format.TextAnchor = ToVerticalAlignment(group.TextBoxProperties.Anchor);
            child.Format.TextBoxWrapMode = group.TextBoxProperties.WrapMode;
            child.Format.IsFitShapeToText = group.TextBoxProperties.FitShapeToText;
            child.Format.InternalMargin.SetLeft((float)group.TextBoxProperties.LeftMargin);
            child.Format.InternalMargin.SetTop((float)group.TextBoxProperties.TopMargin);
            child.Format.InternalMargin.SetRight((float)group.TextBoxProperties.RightMargin);
            child.Format.InternalMargin.SetBottom((float)group.TextBoxProperties.BottomMargin);
            child.Format.LayoutFlowAlt = (TextDirection)group.TextBoxProperties.LayoutFlow;
        }
        return child;
    }

    /// <summary>
    /// Middle maps to Center and Bottom to Bottom; Top and any other anchor map to Top.
    /// </summary>
    private ShapeVerticalAlignment ToVerticalAlignment(WelriTec.Fields.Shape.TextBoxAnchor anchor)
    {
        switch (anchor)
        {
            case WelriTec.Fields.Shape.TextBoxAnchor.Middle:
                return ShapeVerticalAlignment.Center;
            case WelriTec.Fields.Shape.TextBoxAnchor.Bottom:
                return ShapeVerticalAlignment.Bottom;
            default:
                return ShapeVerticalAlignment.Top;
        }
    }

    /// <summary>
    /// Returns the nearest Paragraph above this shape, or null when the owner chain has none.
    /// </summary>
    private DocumentObject FindOwnerParagraph()
    {
        DocumentObject doc = Owner;
        while (doc != null && !(doc is WelriTec.Documents.Paragraph))
        {
            doc = doc.Owner;
        }
        return doc;
    }
    #endregion
}
