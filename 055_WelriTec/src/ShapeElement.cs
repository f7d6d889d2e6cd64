internal partial class ShapeElement : ChildObject, ILayoutElement
{
	/// <summary>
	/// Reports this element to the document model as a Shape, whatever shape type was passed to the
	/// constructor.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override WelriTec.Documents.DocumentObjectType GetDocumentObjectType()
	{
		return WelriTec.Documents.DocumentObjectType.Shape;
	}

	/// <summary>
	/// Holds the z-order, behind-text flag, origins, wrapping, bounds and shape id that
	/// WriteXmlAttributes and ReadXmlAttributes move to and from XML.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal HeaderContent ShapeProperties()
	{
		return shapeProperties;
	}

	/// <summary>
	/// Replaces the whole property holder. CloneImpl checks it for null, but WriteXmlAttributes and
	/// ReadXmlAttributes read it without a check.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetShapeProperties(HeaderContent A_0)
	{
		shapeProperties = A_0;
	}

	/// <summary>
	/// These are the text boxes whose first item BuildTextBox and CreateTextBox clone into the
	/// paragraph. An empty collection makes both return null.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal WelriTec.Collections.TextBoxItemCollection TextBoxItems()
	{
		return textBoxItems;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool AllowOverlap()
	{
		return allowOverlap;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetAllowOverlap(bool A_0)
	{
		allowOverlap = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WelriTec.Formatting.CharacterFormat TextFormat()
	{
		return m_charFormat;
	}

	/// <summary>
	/// When set, CreatePicture inserts this shape's text boxes after this object's slot in the
	/// owner paragraph rather than after the shape itself.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal WelriTec.DocumentObject ParentObject()
	{
		return parentObject;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetParentObject(WelriTec.DocumentObject A_0)
	{
		parentObject = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Drawing.PointF AnchorPoint()
	{
		return anchorPoint;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetAnchorPoint(System.Drawing.PointF A_0)
	{
		anchorPoint = A_0;
	}

	/// <summary>
	/// CreatePicture sets this to true after it inserts text boxes, so later calls do not insert
	/// the same boxes again.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool NeedsRelayout()
	{
		return needsRelayout;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetNeedsRelayout(bool A_0)
	{
		needsRelayout = A_0;
	}

	/// <summary>
	/// Same setup as the typed constructor, but the shape type is fixed to Rectangle. The IDocument
	/// argument is cast to Document, so an argument of any other runtime type throws
	/// InvalidCastException.
	/// </summary>
	internal ShapeElement(WelriTec.Interface.IDocument A_0)
		: base((WelriTec.Document)A_0)
	{
		shapeProperties = new HeaderContent();
		textBoxItems = new WelriTec.Collections.TextBoxItemCollection(A_0);
		m_charFormat = new WelriTec.Formatting.CharacterFormat(A_0);
		((ShapeBase)this).SetShapeType(WelriTec.Fields.Shape.ShapeType.Rectangle);
	}

	/// <summary>
	/// Each instance gets a fresh property holder, text box collection and character format, all
	/// bound to the given document, before its shape type is set.
	/// </summary>
	internal ShapeElement(WelriTec.Interface.IDocument A_0, WelriTec.Fields.Shape.ShapeType A_1)
		: base((WelriTec.Document)A_0)
	{
		shapeProperties = new HeaderContent();
		textBoxItems = new WelriTec.Collections.TextBoxItemCollection(A_0);
		m_charFormat = new WelriTec.Formatting.CharacterFormat(A_0);
		((ShapeBase)this).SetShapeType(A_1);
	}

	/// <summary>
	/// Adds nothing to the base attach behaviour.
	/// </summary>
	internal override void Attach(WelriTec.Documents.Paragraph A_0, int A_1)
	{
		base.Attach(A_0, A_1);
	}

	/// <summary>
	/// Moves relations into document A_0. First every child of every text box is re-cloned and
	/// rebound to A_0. Then the shape's own relations go through Document.CloneShapeRelations.
	/// Last, NeedsCloneRelations is cleared, which undoes the flag that CloneImpl sets on a copy.
	/// </summary>
	internal override void CloneRelationsTo(WelriTec.Document A_0, WelriTec.OwnerHolder A_1)
	{
		foreach (WelriTec.Fields.TextBox textBox in TextBoxItems())
		{
			foreach (WelriTec.DocumentObject obj in textBox.ChildObjects)
			{
				obj.CloneRelationsTo(A_0, A_1);
				obj.SetOwnerDocument(A_0);
			}
		}
		Document.CloneShapeRelations(A_0, (WelriTec.Interface.IParagraphBase)this);
		((WelriTec.Fields.ParagraphBase)this).NeedsCloneRelations = false;
	}

	/// <summary>
	/// Builds on the base clone and gives the copy its own TextBoxItemCollection, filled from this
	/// one by CloneItemsTo. The property holder is copied only when it is present. The copy is
	/// flagged so a later CloneRelationsTo call finishes its relations.
	/// </summary>
	protected override object CloneImpl()
	{
		ShapeElement val = (ShapeElement)base.CloneImpl();
		val.textBoxItems = new WelriTec.Collections.TextBoxItemCollection(Document);
		textBoxItems.CloneItemsTo(val.textBoxItems);
		if (ShapeProperties() != null)
		{
			val.shapeProperties = ShapeProperties().Clone();
		}
		((WelriTec.Fields.ParagraphBase)val).NeedsCloneRelations = true;
		return val;
	}

	/// <summary>
	/// Children are laid out horizontally. The shape is neither clipped nor skipped during layout.
	/// </summary>
	protected override void CreateLayoutInfo()
	{
		((WelriTec.DocumentBase)this).LayoutInfo = new LayoutBase(Spire.Layouting.ChildrenLayoutDirection.Horizontal);
		((WelriTec.DocumentBase)this).LayoutInfo.SetClipped(false);
		((WelriTec.DocumentBase)this).LayoutInfo.SetSkipped(false);
	}

	/// <summary>
	/// All painting is delegated to the layout context. DrawCompleted below has no post-draw work.
	/// </summary>
	void ElementBase.Draw(LayoutContext A_0, LayoutCanvas A_1)
	{
		A_0.DrawShape(this, A_1);
	}

	void ElementBase.DrawCompleted(LayoutContext A_0, LayoutCanvas A_1)
	{
	}

	/// <summary>
	/// The base attributes are written first, then a ShapeObject item-type marker, eleven values
	/// from the property holder and allowOverlap. Each value goes under a name from BookmarkStart.b
	/// with the key in num. Enum values are boxed as System.Enum so the writer's enum overload is
	/// used.
	/// </summary>
	protected override void WriteXmlAttributes(WelriTec.Interface.IXDLSAttributeWriter A_0)
	{
		int num = 0xD;
		base.WriteXmlAttributes(A_0);
		A_0.WriteValue(WelriTec.BookmarkStart.b("", num), (System.Enum)WelriTec.Documents.ParagraphItemType.ShapeObject);
		A_0.WriteValue(WelriTec.BookmarkStart.b("", num), shapeProperties.GetZOrder());
		A_0.WriteValue(WelriTec.BookmarkStart.b("", num), shapeProperties.IsBehindText());
		A_0.WriteValue(WelriTec.BookmarkStart.b("", num), (System.Enum)shapeProperties.GetHorizontalOrigin());
		A_0.WriteValue(WelriTec.BookmarkStart.b("", num), (System.Enum)shapeProperties.GetVerticalOrigin());
		A_0.WriteValue(WelriTec.BookmarkStart.b("", num), (System.Enum)shapeProperties.GetTextWrappingStyle());
		A_0.WriteValue(WelriTec.BookmarkStart.b("", num), (System.Enum)shapeProperties.GetTextWrappingType());
		A_0.WriteValue(WelriTec.BookmarkStart.b("", num), shapeProperties.GetLeft());
		A_0.WriteValue(WelriTec.BookmarkStart.b("", num), shapeProperties.GetTop());
		A_0.WriteValue(WelriTec.BookmarkStart.b("", num), shapeProperties.GetWidth());
		A_0.WriteValue(WelriTec.BookmarkStart.b("", num), shapeProperties.GetHeight());
		A_0.WriteValue(WelriTec.BookmarkStart.b("", num), shapeProperties.GetShapeId());
		A_0.WriteValue(WelriTec.BookmarkStart.b("", num), allowOverlap);
	}

	/// <summary>
	/// Reads back what WriteXmlAttributes writes, in the same order, except the item-type marker. A
	/// value is applied only when its attribute is present. An absent attribute leaves the current
	/// value, which for a new element comes from the constructor.
	/// </summary>
	protected override void ReadXmlAttributes(WelriTec.Interface.IXDLSAttributeReader A_0)
	{
		int num2 = 0x12;
		base.ReadXmlAttributes(A_0);
		if (A_0.HasAttribute(WelriTec.BookmarkStart.b("", num2)))
		{
			shapeProperties.SetZOrder(A_0.ReadInt(WelriTec.BookmarkStart.b("", num2)));
		}
		if (A_0.HasAttribute(WelriTec.BookmarkStart.b("", num2)))
		{
			shapeProperties.SetBehindText(A_0.ReadBoolean(WelriTec.BookmarkStart.b("", num2)));
		}
		if (A_0.HasAttribute(WelriTec.BookmarkStart.b("", num2)))
		{
			shapeProperties.SetHorizontalOrigin((WelriTec.Documents.HorizontalOrigin)A_0.ReadEnum(WelriTec.BookmarkStart.b("", num2), typeof(WelriTec.Documents.HorizontalOrigin)));
		}
		if (A_0.HasAttribute(WelriTec.BookmarkStart.b("", num2)))
		{
			shapeProperties.SetVerticalOrigin((WelriTec.Documents.VerticalOrigin)A_0.ReadEnum(WelriTec.BookmarkStart.b("", num2), typeof(WelriTec.Documents.VerticalOrigin)));
		}
		if (A_0.HasAttribute(WelriTec.BookmarkStart.b("", num2)))
		{
			shapeProperties.SetTextWrappingStyle((WelriTec.Documents.TextWrappingStyle)A_0.ReadEnum(WelriTec.BookmarkStart.b("", num2), typeof(WelriTec.Documents.TextWrappingStyle)));
		}
		if (A_0.HasAttribute(WelriTec.BookmarkStart.b("", num2)))
		{
			shapeProperties.SetTextWrappingType((WelriTec.Documents.TextWrappingType)A_0.ReadEnum(WelriTec.BookmarkStart.b("", num2), typeof(WelriTec.Documents.TextWrappingType)));
		}
		if (A_0.HasAttribute(WelriTec.BookmarkStart.b("", num2)))
		{
			shapeProperties.SetLeft(A_0.ReadInt(WelriTec.BookmarkStart.b("", num2)));
		}
		if (A_0.HasAttribute(WelriTec.BookmarkStart.b("", num2)))
		{
			shapeProperties.SetTop(A_0.ReadInt(WelriTec.BookmarkStart.b("", num2)));
		}
		if (A_0.HasAttribute(WelriTec.BookmarkStart.b("", num2)))
		{
			shapeProperties.SetWidth(A_0.ReadInt(WelriTec.BookmarkStart.b("", num2)));
		}
		if (A_0.HasAttribute(WelriTec.BookmarkStart.b("", num2)))
		{
			shapeProperties.SetHeight(A_0.ReadInt(WelriTec.BookmarkStart.b("", num2)));
		}
		if (A_0.HasAttribute(WelriTec.BookmarkStart.b("", num2)))
		{
			shapeProperties.SetShapeId(A_0.ReadInt(WelriTec.BookmarkStart.b("", num2)));
		}
		if (A_0.HasAttribute(WelriTec.BookmarkStart.b("", num2)))
		{
			allowOverlap = A_0.ReadBoolean(WelriTec.BookmarkStart.b("", num2));
		}
	}

	/// <summary>
	/// Registers the text box collection and the character format as nested XDLS elements, so they
	/// are written and read with the shape alongside its attributes.
	/// </summary>
	protected override void InitXDLSHolder()
	{
		int num = 0xA;
		base.InitXDLSHolder();
		XDLSHolder.AddElement(WelriTec.BookmarkStart.b("", num), textBoxItems);
		XDLSHolder.AddElement(WelriTec.BookmarkStart.b("", num), m_charFormat);
	}

	/// <summary>
	/// Measurement is delegated to the layout context's MeasureShape.
	/// </summary>
	System.Drawing.SizeF ILayoutElement.Measure(LayoutContext A_0)
	{
		return A_0.MeasureShape(this);
	}

	/// <summary>
	/// Turns the shape into a DocPicture for layout, in four steps. First, relative size and
	/// position values are resolved into absolute values and stored back on the shape. Next, unless
	/// A_0 is true or this already ran, the shape's text boxes are inserted into the owner
	/// paragraph. Then a DocPicture is built from the shape's geometry and wrapping. Finally, a
	/// percent width is applied against the section's client width.
	/// </summary>
	internal WelriTec.Fields.DocPicture CreatePicture(bool A_0)
	{
		WelriTec.Documents.Paragraph paragraph = GetOwnerParagraph();
		WelriTec.Document document = Document;

		// A relative height counts in thousandths of the chosen reference. With a margin
		// reference, a client height of 648 and a value of 500, the height becomes 648 * 500 /
		// 1000 = 324. The height is written only when the result is positive and differs from the
		// current height.
		if (GetRelativeHeightValue() != null && (int)GetRelativeHeightValue() > 0)
		{
			float height = CalculateHeight(GetRelativeHeight(), (float)(int)GetRelativeHeightValue());
			if (height > 0f && GetHeight() != height)
			{
				((ShapeBase)this).SetHeight((double)height);
			}
		}

		if (GetRelativeWidthValue() != null && (int)GetRelativeWidthValue() > 0)
		{
			float width = CalculateWidth(GetRelativeWidth(), (float)(int)GetRelativeWidthValue());
			if (width > 0f && width != GetWidth())
			{
				((ShapeBase)this).SetWidth((double)width);
			}
		}

		// Position percentages may be negative, so the test here is non-zero. A zero result, such
		// as when no owning Section is found, leaves the current position untouched.
		if (GetHorizontalPositionPercent() != null && (int)GetHorizontalPositionPercent() != 0)
		{
			float horizontal = CalculateHorizontalPosition(GetRelativeHorizontalPosition(), (float)(int)GetHorizontalPositionPercent());
			if (horizontal != 0f && GetHorizontalPosition() != horizontal)
			{
				SetHorizontalPosition((double)horizontal);
			}
		}

		if (GetVerticalPositionPercent() != null && (int)GetVerticalPositionPercent() != 0)
		{
			float vertical = CalculateVerticalPosition(GetRelativeVerticalPosition(), (float)(int)GetVerticalPositionPercent());
			if (vertical != 0f && GetVerticalPosition() != vertical)
			{
				((ShapeBase)this).SetVerticalPosition((double)vertical);
			}
		}

		// The index starts one past the parent object, or one past this shape. InsertTextBoxes
		// advances it once per inserted box, so the boxes land in order right after the shape.
		if (!A_0 && !NeedsRelayout())
		{
			int index = (ParentObject() != null)
				? paragraph.Items.IndexOf(ParentObject()) + 1
				: paragraph.Items.IndexOf(this) + 1;
			int startIndex = index;
			InsertTextBoxes(paragraph, this, ref index);
			SetNeedsRelayout(true);
			// A moved index means at least one text box was inserted. Only then is the paragraph
			// added to the document's DocObject collection.
			if (startIndex != index)
			{
				document.DocObject.Add(paragraph);
			}
		}

		WelriTec.Fields.DocPicture docPicture = new WelriTec.Fields.DocPicture(Document);
		docPicture.ShapeInfo = this;
		((WelriTec.OwnerHolder)docPicture).SetOwner(Owner);
		docPicture.Height = (float)GetHeight();
		docPicture.Width = (float)GetWidth();
		// For a shape directly inside a ShapeGroup, the stored position is divided by 20 before
		// the picture uses it. Otherwise it is passed through as is.
		docPicture.HorizontalPosition = Owner.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup ? (float)GetHorizontalPosition() / 20f : (float)GetHorizontalPosition();
		docPicture.VerticalPosition = Owner.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup ? (float)GetVerticalPosition() / 20f : (float)GetVerticalPosition();

		// The owner chain is walked up to the nearest Section. With no Section, the percent width
		// is ignored. Take a client width of 468 and a width percent of 50: the width becomes 234.
		// Center alignment then places it at (468 - 234) / 2 = 117, and Right alignment at 468 -
		// 234 = 234. Other alignments keep the position set above.
		if (UsesPercentWidth())
		{
			WelriTec.DocumentObject obj = Owner;
			while (obj != null && !(obj is WelriTec.Section))
			{
				obj = obj.Owner;
			}
			if (obj is WelriTec.Section)
			{
				float clientWidth = (obj as WelriTec.Section).PageSetup.ClientWidth;
				if (GetShapeFormat().GetWidthPercent() > 0d)
				{
					float width = (float)(clientWidth * GetShapeFormat().GetWidthPercent() / 100d);
					docPicture.Width = width;
					((ShapeBase)this).SetWidth((double)width);
				}
				WelriTec.ShapeHorizontalAlignment shapeHorizontalAlignment = GetShapeFormat().GetHorizontalAlignment();
				switch (shapeHorizontalAlignment)
				{
				case WelriTec.ShapeHorizontalAlignment.Center:
					docPicture.HorizontalPosition = (clientWidth - docPicture.Width) / 2f;
					break;
				case WelriTec.ShapeHorizontalAlignment.Right:
					docPicture.HorizontalPosition = clientWidth - docPicture.Width;
					break;
				}
			}
		}

		// The shape's alignment and relative-position enums are cast to the picture's enum types
		// by their underlying values.
		docPicture.TextWrappingStyle = GetTextWrappingStyle();
		docPicture.TextWrappingType = GetTextWrappingType();
		docPicture.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)GetHorizontalAlignment();
		docPicture.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)GetVerticalAlignment();
		docPicture.HorizontalOrigin = (WelriTec.Documents.HorizontalOrigin)GetRelativeHorizontalPosition();
		docPicture.VerticalOrigin = (WelriTec.Documents.VerticalOrigin)GetRelativeVerticalPosition();
		docPicture.LayoutInCell = GetLayoutInCell();
		return docPicture;
	}

	/// <summary>
	/// The position is resolved against the nearest owning Section, in thousandths. Margin uses the
	/// client width and Page the page width. Without a Section both widths are 0, so those cases
	/// return 0. Any other reference returns the current position, divided by 20 when the owner is
	/// a ShapeGroup.
	/// </summary>
	private float CalculateHorizontalPosition(WelriTec.Fields.Shape.RelativeHorizontalPosition A_0, float A_1)
	{
		float pageWidth = 0f;
		float clientWidth = 0f;
		WelriTec.DocumentObject obj = Owner;
		while (obj != null && !(obj is WelriTec.Section))
		{
			obj = obj.Owner;
		}
		if (obj is WelriTec.Section)
		{
			WelriTec.Section section = obj as WelriTec.Section;
			pageWidth = section.PageSetup.PageSize.Width;
			clientWidth = section.PageSetup.ClientWidth;
		}
		switch (A_0)
		{
		case WelriTec.Fields.Shape.RelativeHorizontalPosition.Margin:
			return clientWidth * A_1 / 1000f;
		case WelriTec.Fields.Shape.RelativeHorizontalPosition.Page:
			return pageWidth * A_1 / 1000f;
		}
		if (Owner.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup)
		{
			return (float)GetHorizontalPosition() / 20f;
		}
		return (float)GetHorizontalPosition();
	}

	/// <summary>
	/// Works like the horizontal version, but Margin uses the client height and Page the page
	/// height. Any other reference returns the current vertical position with no division.
	/// </summary>
	private float CalculateVerticalPosition(WelriTec.Fields.Shape.RelativeVerticalPosition A_0, float A_1)
	{
		float pageHeight = 0f;
		float clientHeight = 0f;
		WelriTec.DocumentObject obj = Owner;
		while (obj != null && !(obj is WelriTec.Section))
		{
			obj = obj.Owner;
		}
		if (obj is WelriTec.Section)
		{
			WelriTec.Section section = obj as WelriTec.Section;
			pageHeight = section.PageSetup.PageSize.Height;
			clientHeight = section.PageSetup.ClientHeight;
		}
		switch (A_0)
		{
		case WelriTec.Fields.Shape.RelativeVerticalPosition.Margin:
			return clientHeight * A_1 / 1000f;
		case WelriTec.Fields.Shape.RelativeVerticalPosition.Page:
			return pageHeight * A_1 / 1000f;
		}
		return (float)GetVerticalPosition();
	}

	/// <summary>
	/// Margin and Page resolve to thousandths of the client or page height. Other references return
	/// the current height, which CreatePicture then sees as unchanged and does not write back.
	/// </summary>
	private float CalculateHeight(WelriTec.Fields.Shape.RelativeHeight A_0, float A_1)
	{
		float pageHeight = 0f;
		float clientHeight = 0f;
		WelriTec.DocumentObject obj = Owner;
		while (obj != null && !(obj is WelriTec.Section))
		{
			obj = obj.Owner;
		}
		if (obj is WelriTec.Section)
		{
			WelriTec.Section section = obj as WelriTec.Section;
			pageHeight = section.PageSetup.PageSize.Height;
			clientHeight = section.PageSetup.ClientHeight;
		}
		switch (A_0)
		{
		case WelriTec.Fields.Shape.RelativeHeight.Margin:
			return clientHeight * A_1 / 1000f;
		case WelriTec.Fields.Shape.RelativeHeight.Page:
			return pageHeight * A_1 / 1000f;
		}
		return (float)GetHeight();
	}

	/// <summary>
	/// Margin and Page resolve to thousandths of the client or page width. Other references return
	/// the current width, so CreatePicture makes no change.
	/// </summary>
	private float CalculateWidth(WelriTec.Fields.Shape.RelativeWidth A_0, float A_1)
	{
		float pageWidth = 0f;
		float clientWidth = 0f;
		WelriTec.DocumentObject obj = Owner;
		while (obj != null && !(obj is WelriTec.Section))
		{
			obj = obj.Owner;
		}
		if (obj is WelriTec.Section)
		{
			WelriTec.Section section = obj as WelriTec.Section;
			pageWidth = section.PageSetup.PageSize.Width;
			clientWidth = section.PageSetup.ClientWidth;
		}
		switch (A_0)
		{
		case WelriTec.Fields.Shape.RelativeWidth.Margin:
			return clientWidth * A_1 / 1000f;
		case WelriTec.Fields.Shape.RelativeWidth.Page:
			return pageWidth * A_1 / 1000f;
		}
		return (float)GetWidth();
	}

	/// <summary>
	/// Clones only the first text box item and gives it the nearest owning Paragraph, or null.
	/// Inside a ShapeGroup, size and position are divided by 20 and the order index comes from the
	/// group's z-order. Line and fill are cleared so only the text draws over the shape.
	/// </summary>
	internal WelriTec.Fields.TextBox BuildTextBox()
	{
		if (TextBoxItems().Count <= 0)
		{
			return null;
		}
		WelriTec.Fields.TextBox textBox = TextBoxItems()[0].Clone() as WelriTec.Fields.TextBox;
		((WelriTec.OwnerHolder)textBox).SetOwner(FindOwnerParagraph());
		bool inGroup = Owner.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup;
		textBox.Format.Width = inGroup ? (float)GetWidth() / 20f : (float)GetWidth();
		textBox.Format.Height = inGroup ? (float)GetHeight() / 20f : (float)GetHeight();
		textBox.Format.TextWrappingStyle = GetTextWrappingStyle();
		textBox.Format.TextWrappingType = GetTextWrappingType();
		textBox.Format.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)GetHorizontalAlignment();
		textBox.Format.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)GetVerticalAlignment();
		textBox.Format.HorizontalOrigin = (WelriTec.Documents.HorizontalOrigin)GetRelativeHorizontalPosition();
		textBox.Format.VerticalOrigin = (WelriTec.Documents.VerticalOrigin)GetRelativeVerticalPosition();
		textBox.Format.HorizontalPosition = inGroup ? (float)GetHorizontalPosition() / 20f : (float)GetHorizontalPosition();
		textBox.Format.VerticalPosition = inGroup ? (float)GetVerticalPosition() / 20f : (float)GetVerticalPosition();
		textBox.Format.OrderIndex = inGroup ? (Owner as IGroupShape).GetZOrder() : GetZOrder();
		textBox.Format.NoLine = true;
		textBox.Format.FillColor = System.Drawing.Color.Empty;
		textBox.Format.LineWidth = 0f;
		textBox.Format.LineColor = System.Drawing.Color.Empty;
		textBox.Format.FillEfects.Type = WelriTec.Documents.BackgroundType.NoBackground;
		textBox.Format.IsInShape = true;
		return textBox;
	}

	/// <summary>
	/// For a non-group shape, inserts at most one text box at A_2 and advances A_2. For a group, it
	/// visits each child shape, recursing into nested groups. Children that are not ShapeElement
	/// give null from CreateTextBox and are skipped. Because A_2 is passed by ref, the boxes keep
	/// document order across the recursion. Inserts go straight into Items.InnerList.
	/// </summary>
	private void InsertTextBoxes(WelriTec.Documents.Paragraph A_0, ShapeElement A_1, ref int A_2)
	{
		if (A_0 == null)
		{
			return;
		}
		if (A_1.DocumentObjectType != WelriTec.Documents.DocumentObjectType.ShapeGroup)
		{
			WelriTec.Fields.TextBox textBox = CreateTextBox(A_1);
			if (textBox != null)
			{
				A_0.Items.InnerList.Insert(A_2, textBox);
				A_2++;
			}
			return;
		}
		int count = A_1.GetChildShapes().Count;
		for (int i = 0; i < count; i++)
		{
			WelriTec.DocumentObject obj = A_1.GetChildShapes()[i];
			if (obj is ShapeElement && obj.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup)
			{
				InsertTextBoxes(A_0, obj as ShapeElement, ref A_2);
				continue;
			}
			WelriTec.Fields.TextBox textBox2 = CreateTextBox(obj as ShapeElement);
			if (textBox2 != null)
			{
				A_0.Items.InnerList.Insert(A_2, textBox2);
				A_2++;
			}
		}
	}

	/// <summary>
	/// Clones the first text box item of A_0. The owner chain is walked up to the nearest
	/// Paragraph, and the bounds location of the shape and of each IGroupShape ancestor is
	/// collected. groupShape ends as the outermost group found.
	/// </summary>
	private WelriTec.Fields.TextBox CreateTextBox(ShapeElement A_0)
	{
		if (A_0 == null || A_0.TextBoxItems().Count <= 0)
		{
			return null;
		}
		WelriTec.Fields.TextBox textBox = A_0.TextBoxItems()[0].Clone() as WelriTec.Fields.TextBox;
		WelriTec.DocumentObject obj = A_0.Owner;
		IGroupShape groupShape = null;
		System.Collections.Generic.List<System.Drawing.PointF> list = new System.Collections.Generic.List<System.Drawing.PointF>();
		list.Add(A_0.GetBounds().Location);
		while (obj != null && !(obj is WelriTec.Documents.Paragraph))
		{
			if (obj is IGroupShape)
			{
				groupShape = obj as IGroupShape;
				list.Add(groupShape.GetBounds().Location);
			}
			obj = obj.Owner;
		}

		// The differences between consecutive locations sum to the first location minus the last
		// one. Take a shape at (30,40) inside a group at (10,10) inside a group at (5,0). The
		// steps (20,30) and (5,10) give an offset of (25,40), which equals (30-5, 40-0).
		System.Drawing.PointF offset = default(System.Drawing.PointF);
		if (list.Count > 1)
		{
			for (int i = 1; i < list.Count; i++)
			{
				System.Drawing.PointF step = new System.Drawing.PointF(list[i - 1].X - list[i].X, list[i - 1].Y - list[i].Y);
				offset.X += step.X;
				offset.Y += step.Y;
			}
		}
		list = null;

		// The loop above leaves obj at the Paragraph, or null, which becomes the text box's owner.
		// Size always comes from the shape's bounds. Position and order index come from the offset
		// and the outermost group only when that group is a ShapeGroup.
		bool inGroup = groupShape != null && groupShape.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup;
		((WelriTec.OwnerHolder)textBox).SetOwner(obj);
		textBox.Format.Width = A_0.GetBounds().Width;
		textBox.Format.Height = A_0.GetBounds().Height;
		textBox.Format.TextWrappingStyle = A_0.GetTextWrappingStyle();
		textBox.Format.TextWrappingType = A_0.GetTextWrappingType();
		textBox.Format.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)A_0.GetHorizontalAlignment();
		textBox.Format.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)A_0.GetVerticalAlignment();
		textBox.Format.HorizontalOrigin = (WelriTec.Documents.HorizontalOrigin)A_0.GetRelativeHorizontalPosition();
		textBox.Format.VerticalOrigin = (WelriTec.Documents.VerticalOrigin)A_0.GetRelativeVerticalPosition();
		textBox.Format.HorizontalPosition = inGroup ? offset.X : (float)A_0.GetHorizontalPosition();
		textBox.Format.VerticalPosition = inGroup ? offset.Y : (float)A_0.GetVerticalPosition();
		textBox.Format.OrderIndex = inGroup ? groupShape.GetZOrder() : A_0.GetZOrder();
		textBox.Format.NoLine = true;
		textBox.Format.FillColor = System.Drawing.Color.Empty;
		textBox.Format.LineWidth = 0f;
		textBox.Format.LineColor = System.Drawing.Color.Empty;
		textBox.Format.FillEfects.Type = WelriTec.Documents.BackgroundType.NoBackground;
		textBox.Format.IsInShape = true;
		textBox.ShapeInfo = inGroup ? groupShape : A_0;
		textBox.Format.IsInGroupShape = inGroup;
		// Anchor, wrap mode, fit-to-text, internal margins and text flow are copied only when the
		// shape has wrapping settings. Otherwise the clone keeps its own values.
		if (A_0.GetShapeWrapping() != null)
		{
			textBox.Format.TextAnchor = ToVerticalAlignment(A_0.GetShapeWrapping().GetTextAnchor());
			textBox.Format.TextBoxWrapMode = A_0.GetShapeWrapping().GetWrapMode();
			textBox.Format.IsFitShapeToText = A_0.GetShapeWrapping().GetFitShapeToText();
			textBox.Format.InternalMargin.Bottom = (float)A_0.GetShapeWrapping().GetBottomMargin();
			textBox.Format.InternalMargin.Left = (float)A_0.GetShapeWrapping().GetLeftMargin();
			textBox.Format.InternalMargin.Right = (float)A_0.GetShapeWrapping().GetRightMargin();
			textBox.Format.InternalMargin.Top = (float)A_0.GetShapeWrapping().GetTopMargin();
			textBox.Format.LayoutFlowAlt = ToTextDirection(A_0.GetShapeWrapping().GetLayoutFlow());
		}
		return textBox;
	}

	/// <summary>
	/// Maps each of the five listed layout flows to a text direction. Any other value falls back to
	/// LeftToRight.
	/// </summary>
	internal WelriTec.Documents.TextDirection ToTextDirection(WelriTec.Fields.Shape.LayoutFlow A_0)
	{
		switch (A_0)
		{
		case WelriTec.Fields.Shape.LayoutFlow.Horizontal:
			return WelriTec.Documents.TextDirection.LeftToRight;
		case WelriTec.Fields.Shape.LayoutFlow.TopToBottomIdeographic:
			return WelriTec.Documents.TextDirection.RightToLeftRotated;
		case WelriTec.Fields.Shape.LayoutFlow.BottomToTop:
			return WelriTec.Documents.TextDirection.LeftToRightRotated;
		case WelriTec.Fields.Shape.LayoutFlow.TopToBottom:
			return WelriTec.Documents.TextDirection.RightToLeft;
		case WelriTec.Fields.Shape.LayoutFlow.HorizontalIdeographic:
			return WelriTec.Documents.TextDirection.TopToBottomRotated;
		default:
			return WelriTec.Documents.TextDirection.LeftToRight;
		}
	}

	/// <summary>
	/// Middle maps to Center and Bottom to Bottom. Every other anchor becomes Top.
	/// </summary>
	private WelriTec.ShapeVerticalAlignment ToVerticalAlignment(WelriTec.Fields.Shape.TextBoxAnchor A_0)
	{
		switch (A_0)
		{
		case WelriTec.Fields.Shape.TextBoxAnchor.Middle:
			return WelriTec.ShapeVerticalAlignment.Center;
		case WelriTec.Fields.Shape.TextBoxAnchor.Bottom:
			return WelriTec.ShapeVerticalAlignment.Bottom;
		default:
			return WelriTec.ShapeVerticalAlignment.Top;
		}
	}

	/// <summary>
	/// Returns the nearest Paragraph in the owner chain, or null when there is none.
	/// </summary>
	private WelriTec.DocumentObject FindOwnerParagraph()
	{
		WelriTec.DocumentObject documentObject = Owner;
		while (documentObject != null && !(documentObject is WelriTec.Documents.Paragraph))
		{
			documentObject = documentObject.Owner;
		}
		return documentObject;
	}
}
