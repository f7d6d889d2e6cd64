/*
 * Represents a drawing shape inside a paragraph and turns it into objects the layout code can
 * place. CreatePicture returns a DocPicture sized and positioned from the shape, and CreateTextBox
 * or ConvertToTextBox return borderless text boxes cloned from the shape's first stored text box.
 * Relative sizes and positions are stored in thousandths and resolved against the nearest
 * Section's page or client dimensions; coordinates of shapes owned by a shape group are divided by
 * 20. CreatePicture also inserts converted text boxes into the owning paragraph at most once,
 * guarded by IsFloating, while the XML read and write methods use matching attribute keys over the
 * shared shapeFormat field.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Interface;
using WelriTec.Formatting;
using System;
using WelriTec.Collections;
using WelriTec.Documents;
using Spire.Layouting;

/// <summary>
/// Pairs a ShapeFormat with text box content and character formatting; the shape's own geometry and
/// anchoring come from inherited getters such as GetLeft, GetWidth and GetTextWrappingStyle, which
/// the conversion methods copy onto newly created objects.
/// </summary>
internal class ShapeElement : ShapeObject3, FieldSource
{
    public override DocumentObjectType DocumentObjectType
    {
        // Reports Shape for every instance of this class; InsertTextBoxes separately tests each
        // shape for ShapeGroup to decide whether to recurse into it.
        get { return DocumentObjectType.Shape; }
    }

    /// <summary>
    /// Starts non-null, and the XML methods dereference it without a check, so it must hold an
    /// object whenever those run; CloneImpl replaces the copy's value with Format.Clone() when
    /// Format is not null.
    /// </summary>
    ShapeFormat shapeFormat = new ShapeFormat();
    /// <summary>
    /// Only the item at index 0 is ever cloned by CreateTextBox and ConvertToTextBox, and a count
    /// of zero makes both of them return null.
    /// </summary>
    TextBoxItemCollection textBoxes;
    /// <summary>
    /// Round-tripped through the last attribute written by WriteXmlAttributes and read back by
    /// ReadXmlAttributes under the same key.
    /// </summary>
    bool isLocked;
    CharacterFormat m_charFormat = null;
    /// <summary>
    /// When set, CreatePicture inserts converted text boxes right after this object in the
    /// paragraph instead of right after the shape itself.
    /// </summary>
    DocumentObject parentObject;
    PointF offset = default(PointF);
    /// <summary>
    /// Starts false; CreatePicture sets it to true after inserting text boxes so later calls do not
    /// insert them again, and a value already true skips insertion entirely.
    /// </summary>
    bool isFloating;

    internal ShapeFormat Format
    {
        get
        {
            return shapeFormat;
        }
        set
        {
            shapeFormat = value;
        }
    }

    internal TextBoxItemCollection TextBoxes
    {
        get
        {
            return textBoxes;
        }
    }

    internal bool IsLocked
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

    /// <summary>
    /// Read-only, created in each constructor, and registered by InitXDLSHolder as a serialized
    /// child element.
    /// </summary>
    internal CharacterFormat CharFormat
    {
        get
        {
            return this.m_charFormat;
        }
    }

    internal DocumentObject ParentObject
    {
        get
        {
            return parentObject;
        }
        set
        {
            parentObject = value;
        }
    }

    internal PointF Offset
    {
        get
        {
            return offset;
        }
        set
        {
            offset = value;
        }
    }

    internal bool IsFloating
    {
        get
        {
            return isFloating;
        }
        set
        {
            isFloating = value;
        }
    }

    #region 类的加载

    /// <summary>
    /// Initializes a new instance of the <see cref="ShapeElement"/> class.
    /// </summary>
    /// <param name="doc">The doc.</param>
    internal ShapeElement(IDocument doc)
        : base((Document)doc)
    {
        // Both constructors build the two collections before the base.ᜀ call and differ only in
        // the ShapeType passed to it, Rectangle in this one.
        textBoxes = new TextBoxItemCollection(doc);
        m_charFormat = new CharacterFormat(doc);
        base.ᜀ(ShapeType.Rectangle);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ShapeElement"/> class.
    /// </summary>
    /// <param name="doc">The doc.</param>
    /// <param name="type">The type.</param>
    internal ShapeElement(IDocument doc, ShapeType type)
        : base((Document)doc)
    {
        textBoxes = new TextBoxItemCollection(doc);
        m_charFormat = new CharacterFormat(doc);
        base.ᜀ(type);
    }
    #endregion

    internal override void Attach(Paragraph owner, int index)
    {
        base.Attach(owner, index);
    }
    internal override void CloneRelationsTo(Document doc, OwnerHolder nextOwner)
    {
        // Calls CloneRelationsTo and then ᜀ(doc) on each child of each stored text box before this
        // shape itself is passed to Document.ᜀ.
        foreach (TextBox obj in textBoxes)
        {
            foreach (DocumentObject tempObj in obj.ChildObjects)
            {
                tempObj.CloneRelationsTo(doc, nextOwner);
                tempObj.ᜀ(doc);
            }
        }
        Document.ᜀ(doc, this);
        // CloneImpl sets this flag to true on every copy; it is reset to false here once the
        // children have been processed.
        base.ᜁ = false;
    }

    protected override object CloneImpl()
    {
        // The cast relies on base.CloneImpl returning an object of this runtime type, otherwise it
        // throws.
        ShapeElement obj = (ShapeElement)base.CloneImpl();
        // Replaces the copy's collection field with a new collection bound to this shape's
        // Document before that collection is handed to textBoxes.ᜀ.
        obj.textBoxes = new TextBoxItemCollection(Document);
        textBoxes.ᜀ(obj.textBoxes);
        if (Format != null)
            obj.shapeFormat = Format.Clone();
        obj.ᜁ = true;
        return obj;
    }

    /// <summary>
    /// Builds a layout container whose children flow horizontally, then configures it with two
    /// false flags before returning.
    /// </summary>
    protected override void CreateLayoutInfo()
    {
        ((WelriTec.DocumentObject)this).ᜀ = new LayoutContainer(ChildrenLayoutDirection.Horizontal);
        ((WelriTec.DocumentObject)this).ᜀ.ᜁ(false);
        ((WelriTec.DocumentObject)this).ᜀ.ᜀ(false);
    }

    /// <summary>
    /// Drawing is delegated to layoutContext.ᜁ with this shape; the other IDrawable member below
    /// does nothing.
    /// </summary>
    void IDrawable.ᜀ(LayoutContext layoutContext, sprὲ args)
    {
        layoutContext.ᜁ(this, args);
    }

    void IDrawable.ᜁ(LayoutContext layoutContext, sprὲ args)
    {
    }

    /// <summary>
    /// Writes a type marker and then twelve values, each under a key built from XMLNSNAME and the
    /// same ns; ReadXmlAttributes reads the same keys back, so pair keys with properties by
    /// matching lines in the two methods, not by their names, and change both together.
    /// </summary>
    protected override void WriteXmlAttributes(IXDLSAttributeWriter writer)
    {
        base.WriteXmlAttributes(writer);
        ColXMLNS ns = ColXMLNS.JM5b8b61d0fd74ac4fe114e9b53e;
        // Marks the element as ParagraphItemType.ShapeObject; ReadXmlAttributes does not read this
        // value back.
        writer.WriteValue(XMLNSNAME.ᜀ(XMLNSNAME.DocumentObjectType, ns), ParagraphItemType.ShapeObject);
        writer.WriteValue(XMLNSNAME.ᜀ(XMLNSNAME.PositionAbsoluteH, ns), shapeFormat.ShapeId);
        writer.WriteValue(XMLNSNAME.ᜀ(XMLNSNAME.PositionAbsoluteV, ns), shapeFormat.IsInTable);
        writer.WriteValue(XMLNSNAME.ᜀ(XMLNSNAME.pageAbsoluteHPosition, ns), shapeFormat.HorizontalOrigin);
        writer.WriteValue(XMLNSNAME.ᜀ(XMLNSNAME.pageAbsoluteVPosition, ns), shapeFormat.VerticalOrigin);
        writer.WriteValue(XMLNSNAME.ᜀ(XMLNSNAME.ShapeTextWrappingStyle, ns), shapeFormat.WrappingStyle);
        writer.WriteValue(XMLNSNAME.ᜀ(XMLNSNAME.ShapeTextWrappingType, ns), shapeFormat.WrappingType);
        writer.WriteValue(XMLNSNAME.ᜀ(XMLNSNAME.ShapeHorizontalAlignment, ns), shapeFormat.Top);
        writer.WriteValue(XMLNSNAME.ᜀ(XMLNSNAME.OrderIndex, ns), shapeFormat.Left);
        writer.WriteValue(XMLNSNAME.ᜀ(XMLNSNAME.ShapeVerticalAlignment, ns), shapeFormat.Distance);
        writer.WriteValue(XMLNSNAME.ᜀ(XMLNSNAME.HorizontalOrigin, ns), shapeFormat.Width);
        writer.WriteValue(XMLNSNAME.ᜀ(XMLNSNAME.VerticalOrigin, ns), shapeFormat.Height);
        writer.WriteValue(XMLNSNAME.ᜀ(XMLNSNAME.IsInShape, ns), isLocked);
    }

    /// <summary>
    /// Each value is assigned only when its attribute is present, so a missing attribute leaves the
    /// current value, such as one set by the constructor, in place.
    /// </summary>
    protected override void ReadXmlAttributes(IXDLSAttributeReader reader)
    {
        base.ReadXmlAttributes(reader);
        ColXMLNS ns = ColXMLNS.JM5b8b61d0fd74ac4fe114e9b53e;
        if (reader.HasAttribute(XMLNSNAME.ᜀ(XMLNSNAME.PositionAbsoluteH, ns)))
        {
            shapeFormat.ShapeId = reader.ReadInt(XMLNSNAME.ᜀ(XMLNSNAME.PositionAbsoluteH, ns));
        }
        if (reader.HasAttribute(XMLNSNAME.ᜀ(XMLNSNAME.PositionAbsoluteV, ns)))
        {
            shapeFormat.IsInTable = reader.ReadBoolean(XMLNSNAME.ᜀ(XMLNSNAME.PositionAbsoluteV, ns));
        }
        if (reader.HasAttribute(XMLNSNAME.ᜀ(XMLNSNAME.pageAbsoluteHPosition, ns)))
        {
            shapeFormat.HorizontalOrigin = (HorizontalOrigin)reader.ReadEnum(XMLNSNAME.ᜀ(XMLNSNAME.pageAbsoluteHPosition, ns), typeof(HorizontalOrigin));
        }
        if (reader.HasAttribute(XMLNSNAME.ᜀ(XMLNSNAME.pageAbsoluteVPosition, ns)))
        {
            shapeFormat.VerticalOrigin = (VerticalOrigin)reader.ReadEnum(XMLNSNAME.ᜀ(XMLNSNAME.pageAbsoluteVPosition, ns), typeof(VerticalOrigin));
        }
        if (reader.HasAttribute(XMLNSNAME.ᜀ(XMLNSNAME.ShapeTextWrappingStyle, ns)))
        {
            shapeFormat.WrappingStyle = (TextWrappingStyle)reader.ReadEnum(XMLNSNAME.ᜀ(XMLNSNAME.ShapeTextWrappingStyle, ns), typeof(TextWrappingStyle));
        }
        if (reader.HasAttribute(XMLNSNAME.ᜀ(XMLNSNAME.ShapeTextWrappingType, ns)))
        {
            shapeFormat.WrappingType = (TextWrappingType)reader.ReadEnum(XMLNSNAME.ᜀ(XMLNSNAME.ShapeTextWrappingType, ns), typeof(TextWrappingType));
        }
        if (reader.HasAttribute(XMLNSNAME.ᜀ(XMLNSNAME.ShapeHorizontalAlignment, ns)))
        {
            shapeFormat.Top = reader.ReadInt(XMLNSNAME.ᜀ(XMLNSNAME.ShapeHorizontalAlignment, ns));
        }
        if (reader.HasAttribute(XMLNSNAME.ᜀ(XMLNSNAME.OrderIndex, ns)))
        {
            shapeFormat.Left = reader.ReadInt(XMLNSNAME.ᜀ(XMLNSNAME.OrderIndex, ns));
        }
        if (reader.HasAttribute(XMLNSNAME.ᜀ(XMLNSNAME.ShapeVerticalAlignment, ns)))
        {
            shapeFormat.Distance = reader.ReadInt(XMLNSNAME.ᜀ(XMLNSNAME.ShapeVerticalAlignment, ns));
        }
        if (reader.HasAttribute(XMLNSNAME.ᜀ(XMLNSNAME.HorizontalOrigin, ns)))
        {
            shapeFormat.Width = reader.ReadInt(XMLNSNAME.ᜀ(XMLNSNAME.HorizontalOrigin, ns));
        }
        if (reader.HasAttribute(XMLNSNAME.ᜀ(XMLNSNAME.VerticalOrigin, ns)))
        {
            shapeFormat.Height = reader.ReadInt(XMLNSNAME.ᜀ(XMLNSNAME.VerticalOrigin, ns));
        }
        if (reader.HasAttribute(XMLNSNAME.ᜀ(XMLNSNAME.IsInShape, ns)))
        {
            isLocked = reader.ReadBoolean(XMLNSNAME.ᜀ(XMLNSNAME.IsInShape, ns));
        }
    }

    /// <summary>
    /// The base registration runs first; both objects added here are created in the constructor,
    /// and CloneImpl only ever replaces textBoxes with a new non-null collection.
    /// </summary>
    protected override void InitXDLSHolder()
    {
        base.InitXDLSHolder();
        ColXMLNS ns = ColXMLNS.JM5b8b61d0fd74ac4fe114e9b53e;
        XDLSHolder.AddElement(XMLNSNAME.ᜀ(XMLNSNAME.Textbox, ns), textBoxes);
        XDLSHolder.AddElement(XMLNSNAME.ᜀ(XMLNSNAME.CharFormat, ns), CharFormat);
    }

    #region FieldSource 成员

    /// <summary>
    /// The size is computed by the layout context for this shape each time it is asked; nothing is
    /// cached here.
    /// </summary>
    SizeF FieldSource.ᜀ(LayoutContext layoutContext)
    {
        return layoutContext.ᜀ(this);
    }
    #endregion

    /// <summary>
    /// Resolves any relative height, width, left and top first, optionally inserts converted text
    /// boxes into the owning paragraph, and then builds a new DocPicture from GetHeight, GetWidth,
    /// GetLeft, GetTop and the wrapping and alignment getters.
    /// </summary>
    internal DocPicture CreatePicture(bool skipTextBoxes)
    {
        // InsertTextBoxes returns immediately when this paragraph is null.
        Paragraph paragraph = xy();
        Document currDoc = Document;
        // A non-null value whose int form is positive is used as a relative height in thousandths,
        // e.g. 500 against a page height of 792 gives 396.
        if (GetLinkTarget() != null && (int)GetLinkTarget() > 0)
        {
            float height = CalculateHeight(GetRelativeHeight(), (float)((int)GetLinkTarget()));
            // A zero result, which CalculateHeight returns when no Section owns the shape, is
            // ignored; for a relative kind other than Page or Margin it returns the current
            // height, which the inequality test then skips.
            if (height > 0 && GetHeight() != height)
            {
                base.ᜄ((double)height);
            }
        }
        // Same pattern for width, using the int form of GetAltText as thousandths of page or
        // client width.
        if (GetAltText() != null && (int)GetAltText() > 0)
        {
            float width = CalculateWidth(GetRelativeWidth(), (float)((int)GetAltText()));
            if (width > 0 && width != GetWidth())
            {
                base.ᜊ((double)width);
            }
        }
        // Positions test for non-zero rather than positive, so a negative relative offset is
        // applied, but a computed left of exactly zero is never applied.
        if (GetTitle() != null && (int)GetTitle() != 0)
        {
            float left = CalculateHorizontalPosition(GetHorizontalPosition(), (float)((int)GetTitle()));
            if (left != 0 && GetLeft() != left)
            {
                ᜋ((double)left);
            }
        }
        // Same rule for top, using the int form of GetDescription as thousandths of page or client
        // height.
        if (GetDescription() != null && (int)GetDescription() != 0)
        {
            float top = CalculateVerticalPosition(GetVerticalPosition(), (float)((int)GetDescription()));
            if (top != 0 && GetTop() != top)
            {
                base.ᜂ((double)top);
            }
        }

        // Insertion runs only when the caller does not skip it and IsFloating is still false;
        // setting IsFloating right after stops later calls from inserting duplicates.
        if (!skipTextBoxes && !IsFloating)
        {
            // Insertion starts just after ParentObject when one is set, else just after this
            // shape; if IndexOf returns -1 the start is position 0.
            int startIndex = ParentObject != null
                ? paragraph.Items.IndexOf(ParentObject) + 1
                : paragraph.Items.IndexOf(this) + 1;
            int index = startIndex;
            InsertTextBoxes(paragraph, this, ref index);
            IsFloating = true;
            // index is advanced past each inserted text box, so a difference means at least one
            // was inserted, and only then is the paragraph added to DocObject.
            if (startIndex != index)
            {
                currDoc.DocObject.Add(paragraph);
            }
        }
        DocPicture picture;

        // A new picture is built on every call; ShapeInfo links it back to this shape and
        // picture.ᜀ receives this shape's Owner.
        picture = new DocPicture(Document);
        picture.ShapeInfo = this;
        picture.ᜀ(Owner);
        picture.Height = (float)GetHeight();
        picture.Width = (float)GetWidth();
        // Coordinates of a shape owned by a shape group are divided by 20, e.g. a GetLeft of 2000
        // becomes 100; otherwise they are copied unchanged.
        picture.HorizontalPosition = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (float)GetLeft() / 20 : (float)GetLeft();
        picture.VerticalPosition = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (float)GetTop() / 20 : (float)GetTop();
        // For a shape behind text, the nearest Section ancestor supplies the client width used to
        // resize and align the picture; with no Section in the Owner chain this block changes
        // nothing.
        if (IsBehindText())
        {
            DocumentObject tempObj = Owner;
            while (tempObj != null)
            {
                if (tempObj is Section)
                {
                    break;
                }
                tempObj = tempObj.Owner;
            }
            if (tempObj is Section)
            {
                float clientWidth = (tempObj as Section).PageSetup.ClientWidth;
                // A positive Shadow().ᜁ() value is used as a percentage of client width, e.g. 50
                // with client width 468 gives 234, which is given to both the picture and base.ᜊ.
                if (Shadow().ᜁ() > 0)
                {
                    float width = (float)(clientWidth * Shadow().ᜁ() / 100);
                    picture.Width = width;
                    base.ᜊ((double)width);
                }
                // Center places the picture midway, e.g. (468 - 234) / 2 = 117; Right puts its
                // right edge at the client width; any other alignment keeps the position set
                // above.
                WelriTec.ShapeHorizontalAlignment horAligment = Shadow().ᜃ();
                switch (horAligment)
                {
                    case WelriTec.ShapeHorizontalAlignment.Center:
                        {
                            picture.HorizontalPosition = (clientWidth - picture.Width) / 2;
                            break;
                        }
                    case WelriTec.ShapeHorizontalAlignment.Right:
                        {
                            picture.HorizontalPosition = clientWidth - picture.Width;
                            break;
                        }
                }
            }
        }
        // The enum casts below map by underlying integer value, so the source and target enums
        // must keep matching numbers.
        picture.TextWrappingStyle = GetTextWrappingStyle();
        picture.TextWrappingType = GetTextWrappingType();
        picture.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)GetHorizontalAlignment();
        picture.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)GetVerticalAlignment();
        picture.HorizontalOrigin = (HorizontalOrigin)GetHorizontalPosition();
        picture.VerticalOrigin = (VerticalOrigin)GetVerticalPosition();
        picture.LayoutInCell = IsBehindDoc();
        return picture;
    }

    /// <summary>
    /// calculate the position relative to the page or the margin
    /// </summary>
    /// <param name="relativeTo"></param>
    /// <param name="relativeValue"></param>
    /// <returns></returns>
    private float CalculateHorizontalPosition(RelativeHorizontalPosition relativeTo, float relativeValue)
    {
        // Walks Owner links to the nearest Section and scales its page or client width by
        // relativeValue / 1000, e.g. page width 612 with 250 gives 153; with no Section both
        // widths stay 0, so Page and Margin yield 0.
        float pageWidth = 0;
        float clientWidth = 0;

        DocumentObject owner = Owner;
        while (true)
        {
            if (owner == null)
            {
                break;
            }
            if (owner is Section)
            {
                pageWidth = (owner as Section).PageSetup.PageSize.Width;
                clientWidth = (owner as Section).PageSetup.ClientWidth;
                break;
            }
            else
            {
                owner = owner.Owner;
            }
        }

        switch (relativeTo)
        {
            case RelativeHorizontalPosition.Page:
                {
                    return pageWidth * relativeValue / 1000;
                }
            case RelativeHorizontalPosition.Margin:
                {
                    return clientWidth * relativeValue / 1000;
                }
            default:
                {
                    break;
                }
        }
        // Only this fallback for other relative kinds is divided by 20 inside a shape group; the
        // Page and Margin results above are not.
        if (Owner.DocumentObjectType == DocumentObjectType.ShapeGroup)
            return (float)GetLeft() / 20;
        return (float)GetLeft();
    }
    /// <summary>
    /// Mirrors CalculateHorizontalPosition with page or client height, except that its fallback
    /// returns GetTop unscaled even when the owner is a shape group.
    /// </summary>
    private float CalculateVerticalPosition(RelativeVerticalPosition relativeTo, float relativeValue)
    {
        float pageHeight = 0;
        float clientHeight = 0;

        DocumentObject owner = Owner;
        while (true)
        {
            if (owner == null)
            {
                break;
            }
            if (owner is Section)
            {
                pageHeight = (owner as Section).PageSetup.PageSize.Height;
                clientHeight = (owner as Section).PageSetup.ClientHeight;
                break;
            }
            else
            {
                owner = owner.Owner;
            }
        }

        switch (relativeTo)
        {
            case RelativeVerticalPosition.Margin:
                {
                    return clientHeight * relativeValue / 1000;
                }
            case RelativeVerticalPosition.Page:
                {
                    return pageHeight * relativeValue / 1000;
                }
            default:
                {
                    break;
                }
        }
        return (float)GetTop();
    }
    /// <summary>
    /// Resolves a relative height in thousandths of the nearest Section's page or client height,
    /// e.g. client height 648 with 500 gives 324; other kinds return the current height, and no
    /// Section gives 0 for Page and Margin, which CreatePicture ignores.
    /// </summary>
    private float CalculateHeight(RelativeHeight relativeTo, float relativeValue)
    {
        float pageHeight = 0;
        float clientHeight = 0;

        DocumentObject owner = Owner;
        while (true)
        {
            if (owner == null)
            {
                break;
            }
            if (owner is Section)
            {
                pageHeight = (owner as Section).PageSetup.PageSize.Height;
                clientHeight = (owner as Section).PageSetup.ClientHeight;
                break;
            }
            else
            {
                owner = owner.Owner;
            }
        }

        switch (relativeTo)
        {
            case RelativeHeight.Margin:
                {
                    return clientHeight * relativeValue / 1000;
                }
            case RelativeHeight.Page:
                {
                    return pageHeight * relativeValue / 1000;
                }
            default:
                {
                    break;
                }
        }
        return (float)GetHeight();
    }

    /// <summary>
    /// Resolves a relative width the same way, e.g. client width 468 with 1000 gives 468; other
    /// kinds return the current width, and no Section gives 0 for Page and Margin.
    /// </summary>
    private float CalculateWidth(RelativeWidth relativeTo, float relativeValue)
    {
        float pageWidth = 0;
        float clientWidth = 0;

        DocumentObject owner = Owner;
        while (true)
        {
            if (owner == null)
            {
                break;
            }
            if (owner is Section)
            {
                pageWidth = (owner as Section).PageSetup.PageSize.Width;
                clientWidth = (owner as Section).PageSetup.ClientWidth;
                break;
            }
            else
            {
                owner = owner.Owner;
            }
        }

        switch (relativeTo)
        {
            case RelativeWidth.Margin:
                {
                    return clientWidth * relativeValue / 1000;
                }
            case RelativeWidth.Page:
                {
                    return pageWidth * relativeValue / 1000;
                }
            default:
                {
                    break;
                }
        }
        return (float)GetWidth();
    }
    #region Convert to TextBox

    /// <summary>
    /// Returns null when there are no stored text boxes; otherwise clones the first one, passes it
    /// the nearest Paragraph ancestor, which may be null, and copies size, wrapping, alignment,
    /// origin and position, dividing size and position by 20 inside a shape group.
    /// </summary>
    internal TextBox CreateTextBox()
    {
        if (TextBoxes.Count <= 0)
            return null;
        TextBox textBox;
        textBox = (TextBox)TextBoxes[0].Clone();
        textBox.ᜀ(FindOwnerParagraph());
        textBox.Format.Width = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (float)GetWidth() / 20 : (float)GetWidth();
        textBox.Format.Height = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (float)GetHeight() / 20 : (float)GetHeight();
        textBox.Format.TextWrappingStyle = GetTextWrappingStyle();
        textBox.Format.TextWrappingType = GetTextWrappingType();
        textBox.Format.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)GetHorizontalAlignment();
        textBox.Format.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)GetVerticalAlignment();
        textBox.Format.HorizontalOrigin = (HorizontalOrigin)GetHorizontalPosition();
        textBox.Format.VerticalOrigin = (VerticalOrigin)GetVerticalPosition();
        textBox.Format.HorizontalPosition = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (float)GetLeft() / 20 : (float)GetLeft();
        textBox.Format.VerticalPosition = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (float)GetTop() / 20 : (float)GetTop();
        // Inside a group the owning group's GetLongValue is used, so text boxes created from
        // shapes of one group share that group's order index.
        textBox.Format.OrderIndex = (Owner.DocumentObjectType == DocumentObjectType.ShapeGroup) ? ((GroupShape)Owner).GetLongValue() : GetLongValue();
        // The same six border, fill and IsInShape settings end ConvertToTextBox, so a change here
        // usually belongs there too.
        textBox.Format.NoLine = true;
        textBox.Format.FillColor = Color.Empty;
        textBox.Format.LineWidth = 0;
        textBox.Format.LineColor = Color.Empty;
        textBox.Format.FillEfects.Type = BackgroundType.NoBackground;
        textBox.Format.IsInShape = true;
        return textBox;
    }

    /// <summary>
    /// Inserts at pos in paragraph order and advances pos once per inserted text box, so the caller
    /// can compare pos with its start. A group-typed shape is expanded depth first: nested groups
    /// recurse, other children are converted, and children that are not ShapeElement or have no
    /// text box are skipped because ConvertToTextBox returns null.
    /// </summary>
    private void InsertTextBoxes(Paragraph newParagraph, ShapeElement shape, ref int pos)
    {
        if (null == newParagraph)
            return;

        if (shape.DocumentObjectType == DocumentObjectType.ShapeGroup)
        {
            // The count is taken once, while GetItems is read again at each index to fetch the
            // item at that position.
            int count = shape.GetItems().Count;
            for (int i = 0; i < count; i++)
            {
                DocumentObject obj = shape.GetItems()[i];
                if (obj is ShapeElement && obj.DocumentObjectType == DocumentObjectType.ShapeGroup)
                {
                    InsertTextBoxes(newParagraph, obj as ShapeElement, ref pos);
                }
                else
                {
                    TextBox textBox = ConvertToTextBox(obj as ShapeElement);
                    if (textBox != null)
                    {
                        newParagraph.Items.InnerList.Insert(pos, textBox);
                        pos++;
                    }
                }
            }
            return;
        }

            // A shape that is not group-typed contributes at most one text box.
            TextBox tmp = ConvertToTextBox(shape);
            if (tmp != null)
            {
                newParagraph.Items.InnerList.Insert(pos, tmp);
                pos++;
            }

    }
    /// <summary>
    /// Clones the shape's first text box and records the shape's location followed by each
    /// GroupShape location met on the way up the Owner chain, so the position can be made relative
    /// to the outermost group.
    /// </summary>
    private TextBox ConvertToTextBox(ShapeElement shape)
    {
        if (null == shape)
            return null;
        if (shape.TextBoxes.Count <= 0)
            return null;
        TextBox textBox = (TextBox)shape.TextBoxes[0].Clone();

        // The walk stops at the first Paragraph or at null, and that stop point is later passed to
        // textBox.ᜀ; group ends as the last, outermost GroupShape passed on the way.
        DocumentObject tmpOwner = shape.Owner;
        GroupShape group = null;
        List<PointF> locations = new List<PointF>();
        locations.Add(shape.GetBoundsF().Location);
        while (true)
        {
            if (tmpOwner == null)
                break;
            if (tmpOwner is GroupShape)
            {
                group = tmpOwner as GroupShape;
                locations.Add(group.GetBoundsF().Location);
            }
            if (tmpOwner is Paragraph)
            {
                break;
            }
            tmpOwner = tmpOwner.Owner;
        }
        // Summing consecutive differences telescopes to the shape's location minus the outermost
        // group's location, e.g. shape (10,20), inner group (2,5), outer group (1,1) gives (8,15)
        // + (1,4) = (9,19).
        PointF groupOffset = default(PointF);
        bool isInGroup;
        if (locations.Count > 1)
        {
            int index = 1;
            int count = locations.Count;
            while (index < count)
            {
                PointF delta = new PointF(locations[index - 1].X - locations[index].X, locations[index - 1].Y - locations[index].Y);
                groupOffset.X += delta.X;
                groupOffset.Y += delta.Y;
                index++;
            }
            locations = null;
        }
        // Only a group whose type reports ShapeGroup switches to the group-relative offset and the
        // group's order index; otherwise the shape's own left, top and order index are used.
        if (group != null && group.DocumentObjectType == DocumentObjectType.ShapeGroup)
        {
            isInGroup = true;
        }
        else
        {
            isInGroup = false;
        }
        textBox.ᜀ(tmpOwner);
        // Size comes from the shape's bounds here, not from GetWidth and GetHeight as in
        // CreateTextBox, and is not divided by 20.
        textBox.Format.Width = shape.GetBoundsF().Width;
        textBox.Format.Height = shape.GetBoundsF().Height;
        textBox.Format.TextWrappingStyle = shape.GetTextWrappingStyle();
        textBox.Format.TextWrappingType = shape.GetTextWrappingType();
        textBox.Format.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)shape.GetHorizontalAlignment();
        textBox.Format.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)shape.GetVerticalAlignment();
        textBox.Format.HorizontalOrigin = (HorizontalOrigin)shape.GetHorizontalPosition();
        textBox.Format.VerticalOrigin = (VerticalOrigin)shape.GetVerticalPosition();
        textBox.Format.HorizontalPosition = isInGroup ? groupOffset.X : (float)shape.GetLeft();
        textBox.Format.VerticalPosition = isInGroup ? groupOffset.Y : (float)shape.GetTop();
        textBox.Format.OrderIndex = (isInGroup) ? group.GetLongValue() : shape.GetLongValue();
        textBox.Format.NoLine = true;
        textBox.Format.FillColor = Color.Empty;
        textBox.Format.LineWidth = 0;
        textBox.Format.LineColor = Color.Empty;
        textBox.Format.FillEfects.Type = BackgroundType.NoBackground;
        textBox.Format.IsInShape = true;
        // In the group case ShapeInfo points to the group rather than the child shape, and
        // IsInGroupShape records which case applied.
        textBox.ShapeInfo = isInGroup ? group : shape;
        textBox.Format.IsInGroupShape = isInGroup;
        // When TextPath() returns an object, its anchor is mapped through ToVerticalAlignment and
        // its wrap mode, fit flag, four margins and direction are copied; otherwise the cloned
        // text box keeps its own values for these.
        if (shape.TextPath() != null)
        {
            textBox.Format.TextAnchor = ToVerticalAlignment(shape.TextPath().ᜄ());
            textBox.Format.TextBoxWrapMode = shape.TextPath().ᜇ();
            textBox.Format.IsFitShapeToText = shape.TextPath().ᜆ();
            textBox.Format.InternalMargin.Bottom = (float)shape.TextPath().ᜁ();
            textBox.Format.InternalMargin.Left = (float)shape.TextPath().ᜃ();
            textBox.Format.InternalMargin.Right = (float)shape.TextPath().ᜂ();
            textBox.Format.InternalMargin.Top = (float)shape.TextPath().ᜅ();
            textBox.Format.LayoutFlowAlt = (TextDirection)shape.TextPath().ᜀ();
        }
        return textBox;
    }

    /// <summary>
    /// convert the text box anchor to the textbox's vertical alignment
    /// </summary>
    /// <param name="anchor"></param>
    /// <returns></returns>
    private WelriTec.ShapeVerticalAlignment ToVerticalAlignment(TextBoxAnchor anchor)
    {
        // Middle maps to Center and Bottom to Bottom; Top and any other anchor fall back to Top.
        switch (anchor)
        {
            case TextBoxAnchor.Middle:
                {
                    return WelriTec.ShapeVerticalAlignment.Center;
                }
            case TextBoxAnchor.Bottom:
                {
                    return WelriTec.ShapeVerticalAlignment.Bottom;
                }
            default:
                {
                    return WelriTec.ShapeVerticalAlignment.Top;
                }
        }
    }
    #endregion

    /// <summary>
    /// Walks Owner links to the nearest Paragraph ancestor and returns it, or null when the chain
    /// ends without one; CreateTextBox passes the result to the cloned text box.
    /// </summary>
    private DocumentObject FindOwnerParagraph()
    {
        DocumentObject owner = Owner;
        while (true)
        {
            if (owner == null)
            {
                break;
            }
            else
            {
                if (owner is Paragraph)
                {
                    break;
                }
                owner = owner.Owner;
            }
        }
        return owner;
    }
}
