using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal partial class ShapeObject2 : ShapeBase, IMeasurable
{
    public override DocumentObjectType DocumentObjectType
    {
        get { return DocumentObjectType.Shape; }
    }

    internal FloatingShapeLayout FormatData()
    {
        return formatData;
    }

    internal void FormatData(FloatingShapeLayout value)
    {
        formatData = value;
    }

    internal TextBoxItemCollection TextBoxes()
    {
        return textBoxes;
    }

    internal bool IsAnchored()
    {
        return isAnchored;
    }

    internal void IsAnchored(bool value)
    {
        isAnchored = value;
    }

    internal CharacterFormat CharFormat()
    {
        return m_charFormat;
    }

    internal DocumentObject HostObject()
    {
        return host;
    }

    internal void HostObject(DocumentObject value)
    {
        host = value;
    }

    internal PointF Location()
    {
        return location;
    }

    internal void Location(PointF value)
    {
        location = value;
    }

    internal ShapeObject2(IDocument document) : base((Document)document)
    {
        formatData = new FloatingShapeLayout();
        textBoxes = new TextBoxItemCollection((Document)document);
        m_charFormat = new CharacterFormat((Document)document);
        SetShapeType(ShapeType.Group);
    }

    internal ShapeObject2(IDocument document, ShapeType shapeType) : base((Document)document)
    {
        formatData = new FloatingShapeLayout();
        textBoxes = new TextBoxItemCollection((Document)document);
        m_charFormat = new CharacterFormat((Document)document);
        SetShapeType(shapeType);
    }

    internal override void Attach(Paragraph paragraph, int index)
    {
        base.Attach(paragraph, index);
    }

    internal override void CloneRelationsTo(Document document, OwnerHolder ownerHolder)
    {
        foreach (TextBox textBox in TextBoxes())
        {
            foreach (DocumentObject child in textBox.Body.ChildObjects)
            {
                child.CloneRelationsTo(document, ownerHolder);
                child.SetOwner(document, child.OwnerBase);
            }
        }

#if WELRITEC_UNSETTLED_DOCUMENT_AFC // Document.afc held nowhere: RegisterClonedItem (ShapeParagraph.4:122), UpdateClonedItem (ShapeParagraph.5:94), CloneParagraphStyleTo (055 ShapeParagraph:105), awj (ShapeItem:126), no body
        Document.afc(document, this);
#endif
        IsShared = false;
    }

    protected override object CloneImpl()
    {
        ShapeObject2 obj = (ShapeObject2)base.CloneImpl();
        obj.textBoxes = new TextBoxItemCollection(Document);
        textBoxes.aul(obj.textBoxes);

        if (FormatData() != null)
        {
            obj.formatData = FormatData().Clone();
        }

        obj.IsShared = true;
        return obj;
    }

    protected override void CreateLayoutInfo()
    {
        LayoutInfo = new LayoutContainer(Spire.Layouting.ChildrenLayoutDirection.Horizontal);
        aec.noLineBreaks = false;
        aec.IsClipped = false;
    }

    void LayoutElement2.RenderBackground(FontResolver engine, LayoutBlock node)
    {
        engine.RenderShape((ShapeObject)this, node);
    }

    void LayoutElement2.RenderDecorations(FontResolver engine, LayoutBlock node)
    {
    }

    protected override void WriteXmlAttributes(IXDLSAttributeWriter writer)
    {
        int key = 1;
        base.WriteXmlAttributes(writer);
        writer.WriteValue(BookmarkStart.b("<;", key), DocumentObjectType.Shape);
        writer.WriteValue(BookmarkStart.b("LHL\u0002", key), formatData.ShapeId);
        writer.WriteValue(BookmarkStart.b("LHl/MS", key), formatData.IsBelowText);
        writer.WriteValue(BookmarkStart.b("\u0001\u0002", key), formatData.HorizontalOrigin);
        writer.WriteValue(BookmarkStart.b("\u0001\u0002", key), formatData.VerticalOrigin);
        writer.WriteValue(BookmarkStart.b("\u0001\u0002", key), formatData.WrappingStyle);
        writer.WriteValue(BookmarkStart.b("\u0001\u0002", key), formatData.WrappingType);
        writer.WriteValue(BookmarkStart.b("LHL\u0004", key), formatData.Left);
        writer.WriteValue(BookmarkStart.b("LHp\u0002", key), formatData.Top);
        writer.WriteValue(BookmarkStart.b("LHBl", key), formatData.Width);
        writer.WriteValue(BookmarkStart.b("LHsS", key), formatData.Height);
        writer.WriteValue(BookmarkStart.b("LHSl", key), formatData.frg());
        writer.WriteValue(BookmarkStart.b("LHsl<S", key), isAnchored);
    }

    protected override void ReadXmlAttributes(IXDLSAttributeReader reader)
    {
        int key = 13;
        base.ReadXmlAttributes(reader);

        if (reader.HasAttribute(BookmarkStart.b("\u000e\u0010\u0012", key)))
        {
            formatData.ShapeId = reader.ReadInt(BookmarkStart.b("\u000e\u0010\u0012", key));
        }

        if (reader.HasAttribute(BookmarkStart.b("\u000e\u0010\u0012", key)))
        {
            formatData.IsBelowText = reader.ReadBoolean(BookmarkStart.b("\u000e\u0010\u0012", key));
        }

        if (reader.HasAttribute(BookmarkStart.b("\u000e\u0010\u0012", key)))
        {
            formatData.HorizontalOrigin = (HorizontalOrigin)reader.ReadEnum(BookmarkStart.b("\u000e\u0010\u0012", key), typeof(HorizontalOrigin));
        }

        if (reader.HasAttribute(BookmarkStart.b("\u000e\u0010\u0012", key)))
        {
            formatData.VerticalOrigin = (VerticalOrigin)reader.ReadEnum(BookmarkStart.b("\u000e\u0010\u0012", key), typeof(VerticalOrigin));
        }

        if (reader.HasAttribute(BookmarkStart.b("\u000e\u0010\u0012", key)))
        {
            formatData.WrappingStyle = (TextWrappingStyle)reader.ReadEnum(BookmarkStart.b("\u000e\u0010\u0012", key), typeof(TextWrappingStyle));
        }

        if (reader.HasAttribute(BookmarkStart.b("\u000e\u0010\u0012", key)))
        {
            formatData.WrappingType = (TextWrappingType)reader.ReadEnum(BookmarkStart.b("\u000e\u0010\u0012", key), typeof(TextWrappingType));
        }

        if (reader.HasAttribute(BookmarkStart.b("\u000e\u0010\u0012", key)))
        {
            formatData.Left = reader.ReadInt(BookmarkStart.b("\u000e\u0010\u0012", key));
        }

        if (reader.HasAttribute(BookmarkStart.b("\u000e\u0010\u0012", key)))
        {
            formatData.Top = reader.ReadInt(BookmarkStart.b("\u000e\u0010\u0012", key));
        }

        if (reader.HasAttribute(BookmarkStart.b("\u000e\u0010\u0012", key)))
        {
            formatData.Width = reader.ReadInt(BookmarkStart.b("\u000e\u0010\u0012", key));
        }

        if (reader.HasAttribute(BookmarkStart.b("\u000e\u0010\u0012", key)))
        {
            formatData.Height = reader.ReadInt(BookmarkStart.b("\u000e\u0010\u0012", key));
        }

        if (reader.HasAttribute(BookmarkStart.b("\u000e\u0010\u0012", key)))
        {
            formatData.frh(reader.ReadInt(BookmarkStart.b("\u000e\u0010\u0012", key)));
        }

        if (reader.HasAttribute(BookmarkStart.b("\u000e\u0010\u0012", key)))
        {
            isAnchored = reader.ReadBoolean(BookmarkStart.b("\u000e\u0010\u0012", key));
        }
    }

    protected override void InitXDLSHolder()
    {
        int key = 16;
        base.InitXDLSHolder();
        XDLSHolder.AddElement(BookmarkStart.b("sBtD\u007F\u007Frg\u0001|Hjw\u0004{", key), textBoxes);
        XDLSHolder.AddElement(BookmarkStart.b("wDjMs:_9]:", key), m_charFormat);
    }

    SizeF IMeasurable.Measure(FontResolver engine)
    {
        return engine.MeasureShape((ShapeObject)this);
    }

    internal DocPicture CreatePicture(bool pictureOnly)
    {
        Paragraph paragraph = Owner as Paragraph;
        Document document = Document;

        if (GetHeightPercent() != null && (int)GetHeightPercent() > 0)
        {
            float height = ResolveRelative(GetRelativeHeight(), (int)GetHeightPercent());
            if (height > 0f && Height != height)
            {
                Height = (double)height;
            }
        }

        if (GetWidthPercent() != null && (int)GetWidthPercent() > 0)
        {
            float width = ResolveRelative(GetRelativeWidth(), (int)GetWidthPercent());
            if (width > 0f && width != Width)
            {
                Width = (double)width;
            }
        }

        if (GetLeftPercent() != null && (int)GetLeftPercent() != 0)
        {
            float horizontal = ResolveRelative(ShapePr.GetHorizontalRelative(), (int)GetLeftPercent());
            if (horizontal != 0f && Left != horizontal)
            {
                Left = (double)horizontal;
            }
        }

        if (GetTopPercent() != null && (int)GetTopPercent() != 0)
        {
            float vertical = ResolveRelative(ShapePr.GetVerticalRelative(), (int)GetTopPercent());
            if (vertical != 0f && Top != vertical)
            {
                Top = (double)vertical;
            }
        }

        if (!pictureOnly && !CompleteExtractionOfEmbeddedTextbox)
        {
            int index = (HostObject() != null
                ? paragraph.Items.IndexOf(HostObject())
                : paragraph.Items.IndexOf(this)) + 1;
            int start = index;
            InsertGroupTextBoxes(paragraph, this, ref index);
            CompleteExtractionOfEmbeddedTextbox = true;
            if (start != index)
            {
                document.DocObject.Add(paragraph);
            }
        }

        DocPicture picture = new DocPicture(Document);
        picture.ShapeInfo = this;
        picture.SetOwner(Owner);
        picture.Height = (float)Height;
        picture.Width = (float)Width;
        picture.HorizontalPosition = (Owner.DocumentObjectType == DocumentObjectType.ShapeGroup) ? ((float)Left / 20f) : ((float)Left);
        picture.VerticalPosition = (Owner.DocumentObjectType == DocumentObjectType.ShapeGroup) ? ((float)Top / 20f) : ((float)Top);

        if (IsHorizontalRule)
        {
            DocumentObject owner = Owner;
            while (owner != null && !(owner is Section))
            {
                owner = owner.Owner;
            }

            Section section = owner as Section;
            if (section != null)
            {
                float clientWidth = section.PageSetup.ClientWidth;
                if (HorizontalRuleFormat.GetWidth() > 0d)
                {
                    float width = (float)(clientWidth * HorizontalRuleFormat.GetWidth() / 100d);
                    picture.Width = width;
                    Width = (double)width;
                }

                switch (HorizontalRuleFormat.GetHorizontalAlignment())
                {
                    case ShapeHorizontalAlignment.Center:
                        picture.HorizontalPosition = (clientWidth - picture.Width) / 2f;
                        break;
                    case ShapeHorizontalAlignment.Right:
                        picture.HorizontalPosition = clientWidth - picture.Width;
                        break;
                }
            }
        }

        picture.TextWrappingStyle = TextWrappingStyle;
        picture.TextWrappingType = TextWrappingType;
        picture.HorizontalAlignment = ShapePr.GetHorizontalAlignment();
        picture.VerticalAlignment = ShapePr.GetVerticalAlignment();
        picture.HorizontalOrigin = (HorizontalOrigin)ShapePr.GetHorizontalRelative();
        picture.VerticalOrigin = (VerticalOrigin)ShapePr.GetVerticalRelative();
        picture.LayoutInCell = ShapePr.GetFlag944();
        return picture;
    }

    private Section FindOwnerSection()
    {
        DocumentObject documentObject = Owner;
        while (documentObject != null && !(documentObject is Section))
        {
            documentObject = documentObject.Owner;
        }

        return documentObject as Section;
    }

    private float ResolveRelative(RelativeHorizontalPosition position, float value)
    {
        float pageWidth = 0f;
        float clientWidth = 0f;
        Section section = FindOwnerSection();
        if (section != null)
        {
            pageWidth = section.PageSetup.PageSize.Width;
            clientWidth = section.PageSetup.ClientWidth;
        }

        switch (position)
        {
            case RelativeHorizontalPosition.Page:
                return pageWidth * value / 1000f;
            case RelativeHorizontalPosition.Margin:
                return clientWidth * value / 1000f;
            default:
                if (Owner.DocumentObjectType == DocumentObjectType.ShapeGroup)
                {
                    return (float)Left / 20f;
                }

                return (float)Left;
        }
    }

    private float ResolveRelative(RelativeVerticalPosition position, float value)
    {
        float pageHeight = 0f;
        float clientHeight = 0f;
        Section section = FindOwnerSection();
        if (section != null)
        {
            pageHeight = section.PageSetup.PageSize.Height;
            clientHeight = section.PageSetup.ClientHeight;
        }

        switch (position)
        {
            case RelativeVerticalPosition.Page:
                return pageHeight * value / 1000f;
            case RelativeVerticalPosition.Margin:
                return clientHeight * value / 1000f;
            default:
                return (float)Top;
        }
    }

    private float ResolveRelative(RelativeHeight relativeTo, float value)
    {
        float pageHeight = 0f;
        float clientHeight = 0f;
        Section section = FindOwnerSection();
        if (section != null)
        {
            pageHeight = section.PageSetup.PageSize.Height;
            clientHeight = section.PageSetup.ClientHeight;
        }

        switch (relativeTo)
        {
            case RelativeHeight.Page:
                return pageHeight * value / 1000f;
            case RelativeHeight.Margin:
                return clientHeight * value / 1000f;
            default:
                return (float)Height;
        }
    }

    private float ResolveRelative(RelativeWidth relativeTo, float value)
    {
        float pageWidth = 0f;
        float clientWidth = 0f;
        Section section = FindOwnerSection();
        if (section != null)
        {
            pageWidth = section.PageSetup.PageSize.Width;
            clientWidth = section.PageSetup.ClientWidth;
        }

        switch (relativeTo)
        {
            case RelativeWidth.Page:
                return pageWidth * value / 1000f;
            case RelativeWidth.Margin:
                return clientWidth * value / 1000f;
            default:
                return (float)Width;
        }
    }

    internal TextBox BuildTextBox()
    {
        if (TextBoxes().Count <= 0)
        {
            return null;
        }

        TextBox textBox = TextBoxes()[0].Clone() as TextBox;
        textBox.SetOwner(FindOwnerParagraph());
        textBox.Format.Width = ((Owner.DocumentObjectType != DocumentObjectType.ShapeGroup) ? ((float)Width) : ((float)Width / 20f));
        textBox.Format.Height = ((Owner.DocumentObjectType != DocumentObjectType.ShapeGroup) ? ((float)Height) : ((float)Height / 20f));
        textBox.Format.TextWrappingStyle = TextWrappingStyle;
        textBox.Format.TextWrappingType = TextWrappingType;
        textBox.Format.HorizontalAlignment = ShapePr.GetHorizontalAlignment();
        textBox.Format.VerticalAlignment = ShapePr.GetVerticalAlignment();
        textBox.Format.HorizontalOrigin = (HorizontalOrigin)ShapePr.GetHorizontalRelative();
        textBox.Format.VerticalOrigin = (VerticalOrigin)ShapePr.GetVerticalRelative();
        textBox.Format.HorizontalPosition = ((Owner.DocumentObjectType != DocumentObjectType.ShapeGroup) ? ((float)Left) : ((float)Left / 20f));
        textBox.Format.VerticalPosition = ((Owner.DocumentObjectType != DocumentObjectType.ShapeGroup) ? ((float)Top) : ((float)Top / 20f));
        textBox.Format.OrderIndex = ((Owner.DocumentObjectType != DocumentObjectType.ShapeGroup) ? ZOrder : ((GroupShape)Owner).ZOrder);
        textBox.Format.NoLine = true;
        textBox.Format.FillColor = Color.Empty;
        textBox.Format.LineWidth = 0f;
        textBox.Format.LineColor = Color.Empty;
        textBox.Format.FillEfects.Type = BackgroundType.NoBackground;
        textBox.Format.IsInShape = true;
        return textBox;
    }

    private void InsertGroupTextBoxes(Paragraph paragraph, ShapeObject2 shape, ref int index)
    {
        if (paragraph == null)
        {
            return;
        }

        if (shape.DocumentObjectType != DocumentObjectType.ShapeGroup)
        {
            TextBox shapeTextBox = CreateTextBox(shape);
            if (shapeTextBox != null)
            {
                paragraph.Items.InnerList.Insert(index, shapeTextBox);
                index++;
            }

            return;
        }

        int count = shape.ChildObjects.Count;
        for (int i = 0; i < count; i++)
        {
            DocumentObject child = shape.ChildObjects[i];
            if (child is ShapeObject2 && child.DocumentObjectType == DocumentObjectType.ShapeGroup)
            {
                InsertGroupTextBoxes(paragraph, (ShapeObject2)child, ref index);
                continue;
            }

            TextBox textBox = CreateTextBox(child as ShapeObject2);
            if (textBox != null)
            {
                paragraph.Items.InnerList.Insert(index, textBox);
                index++;
            }
        }
    }

    private TextBox CreateTextBox(ShapeObject2 shape)
    {
        if (shape == null || shape.TextBoxes().Count <= 0)
        {
            return null;
        }

        TextBox textBox = shape.TextBoxes()[0].Clone() as TextBox;
        DocumentObject documentObject = shape.Owner;
        GroupShape group = null;
        List<PointF> list = new List<PointF>();
        list.Add(shape.GetBounds().Location);
        while (documentObject != null && !(documentObject is Paragraph))
        {
            if (documentObject is GroupShape)
            {
                group = (GroupShape)documentObject;
                list.Add(group.Location());
            }

            documentObject = documentObject.Owner;
        }

        PointF offset = default(PointF);
        if (list.Count > 1)
        {
            for (int i = 1; i < list.Count; i++)
            {
                PointF previous = list[i - 1];
                PointF current = list[i];
                offset.X += previous.X - current.X;
                offset.Y += previous.Y - current.Y;
            }
        }

        bool inGroup = group != null && group.DocumentObjectType == DocumentObjectType.ShapeGroup;
        textBox.SetOwner(documentObject);
        textBox.Format.Width = shape.GetBounds().Width;
        textBox.Format.Height = shape.GetBounds().Height;
        textBox.Format.TextWrappingStyle = shape.TextWrappingStyle;
        textBox.Format.TextWrappingType = shape.TextWrappingType;
        textBox.Format.HorizontalAlignment = shape.ShapePr.GetHorizontalAlignment();
        textBox.Format.VerticalAlignment = shape.ShapePr.GetVerticalAlignment();
        textBox.Format.HorizontalOrigin = (HorizontalOrigin)shape.ShapePr.GetHorizontalRelative();
        textBox.Format.VerticalOrigin = (VerticalOrigin)shape.ShapePr.GetVerticalRelative();
        textBox.Format.HorizontalPosition = (inGroup ? offset.X : ((float)shape.Left));
        textBox.Format.VerticalPosition = (inGroup ? offset.Y : ((float)shape.Top));
        textBox.Format.OrderIndex = (inGroup ? group.ZOrder : shape.ZOrder);
        textBox.Format.NoLine = true;
        textBox.Format.FillColor = Color.Empty;
        textBox.Format.LineWidth = 0f;
        textBox.Format.LineColor = Color.Empty;
        textBox.Format.FillEfects.Type = BackgroundType.NoBackground;
        textBox.Format.IsInShape = true;
        textBox.ShapeInfo = (inGroup ? ((ShapeBase)group) : ((ShapeBase)shape));
        textBox.Format.IsInGroupShape = inGroup;

        if (shape.TextBoxProperties != null)
        {
            textBox.Format.TextAnchor = ToVerticalAlignment(shape.TextBoxProperties.VerticalAnchor);
            textBox.Format.TextBoxWrapMode = shape.TextBoxProperties.WrapMode;
            textBox.Format.IsFitShapeToText = shape.TextBoxProperties.AllowOverlap;
            textBox.Format.InternalMargin.Left = (float)shape.TextBoxProperties.InsetLeft;
            textBox.Format.InternalMargin.Top = (float)shape.TextBoxProperties.InsetTop;
            textBox.Format.InternalMargin.Right = (float)shape.TextBoxProperties.InsetRight;
            textBox.Format.InternalMargin.Bottom = (float)shape.TextBoxProperties.InsetBottom;
            textBox.Format.LayoutFlowAlt = (TextDirection)shape.TextBoxProperties.TextFlow;
        }

        return textBox;
    }

    private ShapeVerticalAlignment ToVerticalAlignment(TextBoxAnchor anchor)
    {
        switch (anchor)
        {
            case TextBoxAnchor.Middle:
                return ShapeVerticalAlignment.Center;
            case TextBoxAnchor.Bottom:
                return ShapeVerticalAlignment.Bottom;
            default:
                return ShapeVerticalAlignment.Top;
        }
    }

    private DocumentObject FindOwnerParagraph()
    {
        DocumentObject documentObject = Owner;
        while (documentObject != null)
        {
            if (documentObject is Paragraph)
            {
                break;
            }

            documentObject = documentObject.Owner;
        }

        return documentObject;
    }
}
