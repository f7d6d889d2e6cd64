/*
 * Turns a shape, possibly a group of nested shapes, into objects the layout code can place: a
 * DocPicture that carries its size and position, and plain TextBox items that carry the text
 * inside it. CreatePicture first resolves any relative size or position to absolute values with
 * the GetPercentValue overloads. Unless told not to, it then calls InsertTextBoxes, which walks
 * group children recursively and uses CreateTextBox to put borderless copies of each shape's first
 * text box into the owning paragraph. Cloning needs CloneImpl first, which sets IsCloning, and
 * then CloneRelationsTo, which re-owns the text box contents and clears the flag.
 */
using System.Collections.Generic;
using System.Drawing;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Holds a shape's format, text boxes and character format, and its anchor and offset. Its XML and
/// clone overrides keep these parts with the shape when it is saved or copied.
/// </summary>
internal class ShapeParagraph : ShapeObjectBase, ISizeMeasurable
{
    private ShapeProperties m_shapeFormat;
    private TextBoxItemCollection m_textBoxes;
    private bool m_isBorderVisible;
    private CharacterFormat m_charFormat;
    /// <summary>
    /// When set, CreatePicture inserts the generated text boxes right after this item in the
    /// paragraph instead of right after the shape itself.
    /// </summary>
    private DocumentObject m_anchorObject;
    private PointF m_offset;

    public override DocumentObjectType DocumentObjectType
    {
        get { return DocumentObjectType.Shape; }
    }

    internal ShapeProperties ShapeFormat
    {
        get { return m_shapeFormat; }
        set { m_shapeFormat = value; }
    }

    internal TextBoxItemCollection TextBoxes
    {
        get { return m_textBoxes; }
    }

    internal bool IsBorderVisible
    {
        get { return m_isBorderVisible; }
        set { m_isBorderVisible = value; }
    }

    internal CharacterFormat CharFormat
    {
        get { return m_charFormat; }
    }

    internal DocumentObject AnchorObject
    {
        get { return m_anchorObject; }
        set { m_anchorObject = value; }
    }

    internal PointF Offset
    {
        get { return m_offset; }
        set { m_offset = value; }
    }

    /// <summary>
    /// Without an explicit type the shape starts as a Group.
    /// </summary>
    internal ShapeParagraph(IDocument A_0)
        : base((Document)A_0)
    {
        m_shapeFormat = new ShapeProperties();
        m_textBoxes = new TextBoxItemCollection(A_0);
        m_charFormat = new CharacterFormat(A_0);
        this.SetShapeType(ShapeType.Group);
    }

    internal ShapeParagraph(IDocument A_0, ShapeType A_1)
        : base((Document)A_0)
    {
        m_shapeFormat = new ShapeProperties();
        m_textBoxes = new TextBoxItemCollection(A_0);
        m_charFormat = new CharacterFormat(A_0);
        this.SetShapeType(A_1);
    }

    #region virtual funcs
    internal override void Attach(Paragraph A_0, int A_1)
    {
        base.Attach(A_0, A_1);
    }

    /// <summary>
    /// Completes a copy made by CloneImpl: every child of every text box gets its relations cloned
    /// and is then owned by the target document, before the document registers the clone. IsCloning
    /// is cleared last, so the clone is flagged only between the two calls.
    /// </summary>
    internal override void CloneRelationsTo(Document A_0, OwnerHolder A_1)
    {
        foreach (TextBox textBox in this.TextBoxes)
        {
            foreach (DocumentObject childObj in textBox.ChildObjects)
            {
                childObj.CloneRelationsTo(A_0, A_1);
                childObj.SetOwner(A_0);
            }
        }
        Document.UpdateClonedItem(A_0, this);
        this.IsCloning = false;
    }

    protected override object CloneImpl()
    {
        // Text boxes and shape format are rebuilt here so the copy gets its own collection, filled
        // by CloneTo, and its own format object; a null ShapeFormat is left as the base clone has
        // it.
        ShapeParagraph shape = (ShapeParagraph)base.CloneImpl();
        shape.m_textBoxes = new TextBoxItemCollection(this.Document);
        this.m_textBoxes.CloneTo(shape.m_textBoxes);
        if (this.ShapeFormat != null)
            shape.m_shapeFormat = this.ShapeFormat.Clone();

        // Marks the copy as still being cloned until CloneRelationsTo finishes.
        shape.IsCloning = true;
        return shape;
    }

    protected override void CreateLayoutInfo()
    {
        // Children are laid out horizontally, without clipping and without vertical text.
        this.m_layoutInfo = new ChildLayoutInfo(Spire.Layouting.ChildrenLayoutDirection.Horizontal);
        this.m_layoutInfo.SetIsClipped(false);
        this.m_layoutInfo.SetIsVerticalText(false);
    }

    void IVisitable.Accept(ICompositeVisitor A_0, VisitorContext A_1)
    {
        A_0.Visit(this, A_1);
    }

    protected override void WriteXmlAttributes(IXDLSAttributeWriter A_0)
    {
        base.WriteXmlAttributes(A_0);
        // Every value below is written under this one constant name, in the same order
        // ReadXmlAttributes reads them back.
        const string g_sClassName = "";
        A_0.WriteValue(g_sClassName, ParagraphItemType.ShapeObject);
        A_0.WriteValue(g_sClassName, this.m_shapeFormat.ShapeId);
        A_0.WriteValue(g_sClassName, this.m_shapeFormat.IsBehindText);
        A_0.WriteValue(g_sClassName, this.m_shapeFormat.HorizontalOrigin);
        A_0.WriteValue(g_sClassName, this.m_shapeFormat.VerticalOrigin);
        A_0.WriteValue(g_sClassName, this.m_shapeFormat.TextWrappingStyle);
        A_0.WriteValue(g_sClassName, this.m_shapeFormat.TextWrappingType);
        A_0.WriteValue(g_sClassName, this.m_shapeFormat.Left);
        A_0.WriteValue(g_sClassName, this.m_shapeFormat.Top);
        A_0.WriteValue(g_sClassName, this.m_shapeFormat.Right);
        A_0.WriteValue(g_sClassName, this.m_shapeFormat.Bottom);
        A_0.WriteValue(g_sClassName, this.m_shapeFormat.ZOrder);

        A_0.WriteValue(g_sClassName, this.m_isBorderVisible);
    }

    protected override void ReadXmlAttributes(IXDLSAttributeReader A_0)
    {
        const string g_sClassName = "";
        base.ReadXmlAttributes(A_0);
        // Each value is assigned only when its attribute is present, so a missing attribute keeps
        // the default from the ShapeProperties built in the constructor.
        if (A_0.HasAttribute(g_sClassName))
            this.m_shapeFormat.ShapeId = A_0.ReadInt(g_sClassName);
        if (A_0.HasAttribute(g_sClassName))
            this.m_shapeFormat.IsBehindText = A_0.ReadBoolean(g_sClassName);
        if (A_0.HasAttribute(g_sClassName))
            this.m_shapeFormat.HorizontalOrigin = (WelriTec.Documents.HorizontalOrigin)A_0.ReadEnum(g_sClassName, typeof(WelriTec.Documents.HorizontalOrigin));
        if (A_0.HasAttribute(g_sClassName))
            this.m_shapeFormat.VerticalOrigin = (WelriTec.Documents.VerticalOrigin)A_0.ReadEnum(g_sClassName, typeof(WelriTec.Documents.VerticalOrigin));
        if (A_0.HasAttribute(g_sClassName))
            this.m_shapeFormat.TextWrappingStyle = (WelriTec.Documents.TextWrappingStyle)A_0.ReadEnum(g_sClassName, typeof(WelriTec.Documents.TextWrappingStyle));
        if (A_0.HasAttribute(g_sClassName))
            this.m_shapeFormat.TextWrappingType = (WelriTec.Documents.TextWrappingType)A_0.ReadEnum(g_sClassName, typeof(WelriTec.Documents.TextWrappingType));
        if (A_0.HasAttribute(g_sClassName))
            this.m_shapeFormat.Left = A_0.ReadInt(g_sClassName);
        if (A_0.HasAttribute(g_sClassName))
            this.m_shapeFormat.Top = A_0.ReadInt(g_sClassName);
        if (A_0.HasAttribute(g_sClassName))
            this.m_shapeFormat.Right = A_0.ReadInt(g_sClassName);
        if (A_0.HasAttribute(g_sClassName))
            this.m_shapeFormat.Bottom = A_0.ReadInt(g_sClassName);
        if (A_0.HasAttribute(g_sClassName))
            this.m_shapeFormat.ZOrder = A_0.ReadInt(g_sClassName);

        if (A_0.HasAttribute(g_sClassName))
            this.m_isBorderVisible = A_0.ReadBoolean(g_sClassName);
    }

    protected override void InitXDLSHolder()
    {
        const string g_sClassName = "";
        base.InitXDLSHolder();
        // Registers the text box collection and the character format as child elements, so they
        // are written and read along with the shape's attributes.
        this.XDLSHolder.AddElement(g_sClassName, this.m_textBoxes);
        this.XDLSHolder.AddElement(g_sClassName, this.m_charFormat);
    }

    SizeF ISizeMeasurable.Measure(ICompositeVisitor A_0)
    {
        return A_0.Measure(this);
    }

    /// <summary>
    /// Builds the picture used to lay out this shape; A_0 true skips putting the text boxes into
    /// the paragraph. The steps that resolve relative values also change the shape itself, so later
    /// reads of Height, Width and position see the resolved numbers.
    /// </summary>
    internal DocPicture CreatePicture(bool A_0)
    {
        Paragraph para = Owner as Paragraph;
        Document doc = Document;

        // A relative height replaces the stored one only when it resolves to a positive value that
        // differs; a zero result, for example when no Section owner is found, leaves Height as it
        // is.
        if (HeightPercent != null && HeightPercent.Value > 0)
        {
            float percentHeight = GetPercentValue(HeightRelativeTo, (float)HeightPercent.Value);
            if (percentHeight > 0 && Height != percentHeight)
                SetHeight(percentHeight);
        }

        if (WidthPercent != null && WidthPercent.Value > 0)
        {
            float percentWidth = GetPercentValue(WidthRelativeTo, (float)WidthPercent.Value);
            if (percentWidth > 0 && percentWidth != Width)
                SetWidth(percentWidth);
        }

        // Positions test for non-zero rather than positive, so a relative position that resolves
        // to a negative offset is still applied.
        if (HorizontalPositionPercent != null && HorizontalPositionPercent.Value != 0)
        {
            float percentHorzPosition = GetPercentValue(HorzOrigin, (float)HorizontalPositionPercent.Value);
            if (percentHorzPosition != 0 && HorizonPosition != percentHorzPosition)
                SetHorizontalPosition(percentHorzPosition);
        }

        if (VerticalPositionPercent != null && VerticalPositionPercent.Value != 0)
        {
            float percentVertPosition = GetPercentValue(VertOrigin, (float)VerticalPositionPercent.Value);
            if (percentVertPosition != 0 && VerticalPosition != percentVertPosition)
                SetVerticalPosition(percentVertPosition);
        }

        if (!A_0)
        {
            // Text boxes go directly after the anchor object, or after this shape when there is
            // none; InsertTextBoxes advances index by one for each insert.
            int index = (AnchorObject != null ? para.Items.IndexOf(AnchorObject) : para.Items.IndexOf(this)) + 1;
            int startIndex = index;
            InsertTextBoxes(para, this, ref index);
            // The paragraph is added to the document's DocObject list only if at least one text
            // box was inserted.
            if (startIndex != index)
                doc.DocObject.Add(para);
        }

        DocPicture pic = new DocPicture(Document);
        pic.ShapeInfo = this;
        pic.SetOwner(Owner);
        pic.Height = (float)Height;
        pic.Width = (float)Width;
        pic.HorizontalPosition = (float)HorizonPosition;
        pic.VerticalPosition = (float)VerticalPosition;

        // A horizontal rule takes its width and alignment from the nearest Section's client width.
        // For example, with a client width of 450 and WidthPercent 50 the width is 450 * 50 / 100
        // = 225; Center then puts it at (450 - 225) / 2 = 112.5, Right at 225, and any other
        // alignment keeps HorizonPosition.
        if (IsHorizontalRule)
        {
            DocumentObject ownerEle = Owner;
            while (ownerEle != null)
            {
                if (ownerEle is Section)
                    break;
                ownerEle = ownerEle.Owner;
            }
            if (ownerEle is Section)
            {
                float sectionWidth = (ownerEle as Section).PageSetup.ClientWidth;
                if (HorizontalRuleFormat.WidthPercent > 0)
                {
                    float ruleWidth = (float)(sectionWidth * HorizontalRuleFormat.WidthPercent / 100d);
                    pic.Width = ruleWidth;
                    // The shape's width is updated too, not only the picture's, so the two agree
                    // afterwards.
                    SetWidth(ruleWidth);
                }
                switch (HorizontalRuleFormat.Alignment)
                {
                    case ShapeHorizontalAlignment.Center:
                        pic.HorizontalPosition = (sectionWidth - pic.Width) / 2f;
                        break;
                    case ShapeHorizontalAlignment.Right:
                        pic.HorizontalPosition = sectionWidth - pic.Width;
                        break;
                }
            }
        }

        // The remaining wrapping, alignment and origin settings are copied across, with the enums
        // cast to the picture's types.
        pic.TextWrappingStyle = TextWrappingStyle;
        pic.TextWrappingType = WrapTextWith;
        pic.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)HorzAlignment;
        pic.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)VertAlignment;
        pic.HorizontalOrigin = (WelriTec.Documents.HorizontalOrigin)HorzOrigin;
        pic.VerticalOrigin = (WelriTec.Documents.VerticalOrigin)VertOrigin;
        pic.LayoutInCell = this.LayoutInCell;
        return pic;
    }

    /// <summary>
    /// Walks up the owners to the first Section and scales A_1 by its page width or client width,
    /// divided by 1000, so 1000 yields the full dimension: a margin width of 450 with A_1 500 gives
    /// 225. Any other origin returns the current HorizonPosition unchanged, and with no Section
    /// found page and margin both stay 0, so the result is 0.
    /// </summary>
    private float GetPercentValue(RelativeHorizontalPosition A_0, float A_1)
    {
        float page_Width = 0;
        float margin_Width = 0;

        DocumentObject relativeOwner = Owner;

        while (relativeOwner != null)
        {
            Section section = relativeOwner as Section;
            if (section != null)
            {
                page_Width = section.PageSetup.PageSize.Width;
                margin_Width = section.PageSetup.ClientWidth;
                break;
            }
            relativeOwner = relativeOwner.Owner;
        }
        switch (A_0)
        {
            case RelativeHorizontalPosition.Margin: return margin_Width * A_1 / 1000;
            case RelativeHorizontalPosition.Page: return page_Width * A_1 / 1000;
        }
        return (float)HorizonPosition;
    }

    /// <summary>
    /// Same steps as the horizontal overload, using page height and client height; an origin other
    /// than Margin or Page returns the current VerticalPosition.
    /// </summary>
    private float GetPercentValue(RelativeVerticalPosition A_0, float A_1)
    {
        float Page_Height = 0;
        float margin_Height = 0;

        DocumentObject relativeOwner = Owner;

        while (relativeOwner != null)
        {
            Section section = relativeOwner as Section;
            if (section != null)
            {
                Page_Height = section.PageSetup.PageSize.Height;
                margin_Height = section.PageSetup.ClientHeight;
                break;
            }
            relativeOwner = relativeOwner.Owner;
        }
        switch (A_0)
        {
            case RelativeVerticalPosition.Margin: return margin_Height * A_1 / 1000;
            case RelativeVerticalPosition.Page: return Page_Height * A_1 / 1000;
        }
        return (float)VerticalPosition;
    }

    /// <summary>
    /// Resolves a relative height against the nearest Section's page or client height, divided by
    /// 1000; any other base returns the current Height, which CreatePicture then treats as no
    /// change.
    /// </summary>
    private float GetPercentValue(RelativeHeight A_0, float A_1)
    {
        float Page_Height = 0;
        float margin_Height = 0;

        DocumentObject relativeOwner = Owner;

        while (relativeOwner != null)
        {
            Section section = relativeOwner as Section;
            if (section != null)
            {
                Page_Height = section.PageSetup.PageSize.Height;
                margin_Height = section.PageSetup.ClientHeight;
                break;
            }
            relativeOwner = relativeOwner.Owner;
        }
        switch (A_0)
        {
            case RelativeHeight.Margin: return margin_Height * A_1 / 1000;
            case RelativeHeight.Page: return Page_Height * A_1 / 1000;
        }
        return (float)Height;
    }

    /// <summary>
    /// Resolves a relative width against the nearest Section's page or client width, divided by
    /// 1000; any other base returns the current Width, so CreatePicture leaves the width alone.
    /// </summary>
    private float GetPercentValue(RelativeWidth A_0, float A_1)
    {
        float Page_Width = 0;
        float margin_Width = 0;

        DocumentObject relativeOwner = Owner;

        while (relativeOwner != null)
        {
            Section section = relativeOwner as Section;
            if (section != null)
            {
                Page_Width = section.PageSetup.PageSize.Width;
                margin_Width = section.PageSetup.ClientWidth;
                break;
            }
            relativeOwner = relativeOwner.Owner;
        }
        switch (A_0)
        {
            case RelativeWidth.Margin: return margin_Width * A_1 / 1000;
            case RelativeWidth.Page: return Page_Width * A_1 / 1000;
        }
        return (float)Width;
    }

    /// <summary>
    /// Returns a copy of only the first text box, owned by the nearest Paragraph ancestor, or null
    /// when the shape has no text boxes.
    /// </summary>
    internal TextBox BuildTextBox()
    {
        TextBox widgetTextBox = null;
        if (TextBoxes.Count > 0)
        {
            widgetTextBox = TextBoxes[0].Clone() as TextBox;
            widgetTextBox.SetOwner(this.GetOwnerParagraph());
        }
        else
        {
            return null;
        }
        // When the direct owner is a ShapeGroup, size and position are divided by 20, so a width
        // of 2000 becomes 100; otherwise they are copied as they are.
        widgetTextBox.Format.Width = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ?
            (float)Width / 20 : (float)Width;
        widgetTextBox.Format.Height = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ?
            (float)Height / 20 : (float)Height;
        widgetTextBox.Format.TextWrappingStyle = TextWrappingStyle;
        widgetTextBox.Format.TextWrappingType = WrapTextWith;
        widgetTextBox.Format.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)HorzAlignment;
        widgetTextBox.Format.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)VertAlignment;
        widgetTextBox.Format.HorizontalOrigin = (WelriTec.Documents.HorizontalOrigin)HorzOrigin;
        widgetTextBox.Format.VerticalOrigin = (WelriTec.Documents.VerticalOrigin)VertOrigin;
        widgetTextBox.Format.HorizontalPosition = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ?
            (float)HorizonPosition / 20 : (float)HorizonPosition;
        widgetTextBox.Format.VerticalPosition = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ?
            (float)VerticalPosition / 20 : (float)VerticalPosition;

        // Inside a group the copy takes the group's OrderIndex, so it stacks with the group rather
        // than with this child.
        widgetTextBox.Format.OrderIndex = Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ?
            (Owner as ShapeGroup2).OrderIndex : OrderIndex;

        // Line, fill and background are cleared and IsInShape is set, so the copy carries only the
        // text and its placement.
        widgetTextBox.Format.NoLine = true;
        widgetTextBox.Format.FillColor = System.Drawing.Color.Empty;
        widgetTextBox.Format.LineWidth = 0;
        widgetTextBox.Format.LineColor = System.Drawing.Color.Empty;
        widgetTextBox.Format.FillEfects.Type = BackgroundType.NoBackground;
        widgetTextBox.Format.IsInShape = true;
        return widgetTextBox;
    }

    /// <summary>
    /// Inserts text boxes for A_1 into paragraph A_0 starting at A_2, which ends up just past the
    /// last insert. Group shapes are walked depth first, so text boxes keep the order of their
    /// child shapes; a null paragraph inserts nothing.
    /// </summary>
    private void InsertTextBoxes(Paragraph A_0, ShapeParagraph A_1, ref int A_2)
    {
        if (A_0 == null)
            return;

        if (A_1.DocumentObjectType == DocumentObjectType.ShapeGroup)
        {
            for (int i = 0, count = A_1.ChildShapes.Count; i < count; i++)
            {
                DocumentObject child = A_1.ChildShapes[i];
                // Only ShapeParagraph children that report the ShapeGroup type are descended into;
                // every other child goes to CreateTextBox, which returns null for anything that is
                // not a ShapeParagraph or has no text boxes.
                if (child is ShapeParagraph && child.DocumentObjectType == DocumentObjectType.ShapeGroup)
                {
                    InsertTextBoxes(A_0, child as ShapeParagraph, ref A_2);
                }
                else
                {
                    TextBox childTextbox = CreateTextBox(child as ShapeParagraph);
                    if (childTextbox != null)
                    {
                        // Items go straight into the inner list at the given index.
                        A_0.Items.InnerList.Insert(A_2, childTextbox);
                        A_2 = A_2 + 1;
                    }
                }
            }
        }
        else
        {
            TextBox widgetTextbox = CreateTextBox(A_1);
            if (widgetTextbox != null)
            {
                A_0.Items.InnerList.Insert(A_2, widgetTextbox);
                A_2 = A_2 + 1;
            }
        }
    }

    /// <summary>
    /// Copies A_0's first text box and places it using A_0's bounds. Inside groups the position is
    /// the offset from the outermost group.
    /// </summary>
    private TextBox CreateTextBox(ShapeParagraph A_0)
    {
        if (A_0 == null || A_0.TextBoxes.Count <= 0)
            return null;

        TextBox widgetTextBox = A_0.TextBoxes[0].Clone() as TextBox;
        DocumentObject owner = A_0.Owner;
        ShapeGroup2 group = null;
        // Collects A_0's location followed by the location of each ShapeGroup2 ancestor, innermost
        // first, up to the owning paragraph; group ends as the outermost one.
        List<PointF> locations = new List<PointF>();
        locations.Add(A_0.Bounds.Location);
        while (owner != null && !(owner is Paragraph))
        {
            if (owner is ShapeGroup2)
            {
                group = owner as ShapeGroup2;
                locations.Add(group.Bounds.Location);
            }
            owner = owner.Owner;
        }

        PointF groupOffset = default(PointF);
        // The sum of differences between neighbouring locations equals A_0's location minus the
        // outermost group's. For example, a shape at (30,40) in a group at (20,20) inside one at
        // (5,5) gives (10,20) + (15,15) = (25,35).
        for (int i = 1; i < locations.Count; i++)
        {
            groupOffset.X += locations[i - 1].X - locations[i].X;
            groupOffset.Y += locations[i - 1].Y - locations[i].Y;
        }

        // The offset and the group's OrderIndex are used only when the outermost ShapeGroup2 also
        // reports the ShapeGroup type.
        bool isInGroup = group != null && group.DocumentObjectType == DocumentObjectType.ShapeGroup;

        // After the loop owner is the first Paragraph ancestor, or null when there is none.
        widgetTextBox.SetOwner(owner);
        widgetTextBox.Format.Width = A_0.Bounds.Width;
        widgetTextBox.Format.Height = A_0.Bounds.Height;
        widgetTextBox.Format.TextWrappingStyle = A_0.TextWrappingStyle;
        widgetTextBox.Format.TextWrappingType = A_0.WrapTextWith;
        widgetTextBox.Format.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)A_0.HorzAlignment;
        widgetTextBox.Format.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)A_0.VertAlignment;
        widgetTextBox.Format.HorizontalOrigin = (WelriTec.Documents.HorizontalOrigin)A_0.HorzOrigin;
        widgetTextBox.Format.VerticalOrigin = (WelriTec.Documents.VerticalOrigin)A_0.VertOrigin;
        widgetTextBox.Format.HorizontalPosition = isInGroup ? groupOffset.X : (float)A_0.HorizonPosition;
        widgetTextBox.Format.VerticalPosition = isInGroup ? groupOffset.Y : (float)A_0.VerticalPosition;

        widgetTextBox.Format.OrderIndex = isInGroup ? group.OrderIndex : A_0.OrderIndex;
        widgetTextBox.Format.NoLine = true;
        widgetTextBox.Format.FillColor = System.Drawing.Color.Empty;
        widgetTextBox.Format.LineWidth = 0;
        widgetTextBox.Format.LineColor = System.Drawing.Color.Empty;
        widgetTextBox.Format.FillEfects.Type = BackgroundType.NoBackground;
        widgetTextBox.Format.IsInShape = true;

        // The text box points back to the group when grouped, so layout treats it as part of the
        // whole group.
        if (isInGroup)
            widgetTextBox.ShapeInfo = group;
        else
            widgetTextBox.ShapeInfo = A_0;
        widgetTextBox.Format.IsInGroupShape = isInGroup;
        // Text box settings, when present, add the anchor (mapped to a vertical alignment), wrap
        // mode and fit-to-text flag.
        if (A_0.TextBoxInfo != null)
        {
            widgetTextBox.Format.TextAnchor = this.ToVerticalAlignment(A_0.TextBoxInfo.TextAnchor);
            widgetTextBox.Format.TextBoxWrapMode = A_0.TextBoxInfo.TextBoxWrapMode;
            widgetTextBox.Format.IsFitShapeToText = A_0.TextBoxInfo.IsFitShapeToText;
        }

        return widgetTextBox;
    }

    /// <summary>
    /// Middle maps to Center and Bottom to Bottom; every other anchor, Top included, maps to Top.
    /// </summary>
    private ShapeVerticalAlignment ToVerticalAlignment(TextBoxAnchor A_0)
    {
        switch (A_0)
        {
            case TextBoxAnchor.Middle:
                return ShapeVerticalAlignment.Center;
            case TextBoxAnchor.Bottom:
                return ShapeVerticalAlignment.Bottom;
            default:
                return ShapeVerticalAlignment.Top;
        }
    }

    /// <summary>
    /// Returns the nearest Paragraph among the owners, or null when none is found.
    /// </summary>
    private DocumentObject GetOwnerParagraph()
    {
        DocumentObject owner = Owner;
        while (owner != null)
        {
            if (owner is Paragraph)
                break;

            owner = owner.Owner;
        }
        return owner;
    }
    #endregion
}
