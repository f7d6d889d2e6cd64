/*
 * Models a floating shape that sits in a paragraph. It holds a FloatingShapeLayout in ewm, a
 * collection of text boxes in ewn and a character format, and reads and writes the layout fields
 * as XDLS attributes. ConvertToPicture turns the shape into a DocPicture: it first converts the
 * values from ero, ern, erl and erm against the enclosing Section's page setup through the
 * ConvertRelativeValue overloads. It then inserts TextBox copies of this shape's text, and of
 * nested group members' text, into the owning paragraph just after the shape. Cloning runs in two
 * steps: CloneImpl copies the layout and text boxes and sets aea, and CloneRelationsTo later
 * re-binds the text box contents to the target document and clears aea.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using Spire.Layouting;


internal partial class ShapeItem : DefaultDocumentItem, DocElement
{
	[SpecialName]
	public override DocumentObjectType DocumentObjectType
	{
		get { return DocumentObjectType.Shape; }
	}

	[SpecialName]
	internal FloatingShapeLayout GetFormat()
	{
		return ewm;
	}

	[SpecialName]
	internal void SetFormat(FloatingShapeLayout value)
	{
		ewm = value;
	}

	[SpecialName]
	internal TextBoxItemCollection GetTextBoxes()
	{
		return ewn;
	}

	[SpecialName]
	internal bool GetIsFixed()
	{
		return ewo;
	}

	[SpecialName]
	internal void SetIsFixed(bool value)
	{
		ewo = value;
	}

	[SpecialName]
	internal CharacterFormat GetCharFormat()
	{
		return m_charFormat;
	}

	[SpecialName]
	internal DocumentObject GetParentObject()
	{
		return ewp;
	}

	[SpecialName]
	internal void SetParentObject(DocumentObject value)
	{
		ewp = value;
	}

	[SpecialName]
	internal System.Drawing.PointF GetPosition()
	{
		return ewq;
	}

	[SpecialName]
	internal void SetPosition(System.Drawing.PointF value)
	{
		ewq = value;
	}

	[SpecialName]
	internal bool GetIsInGroup()
	{
		return ewr;
	}

	[SpecialName]
	internal void SetIsInGroup(bool value)
	{
		ewr = value;
	}

	/// <summary>
	/// Without an explicit type, the shape is initialised through epv with ShapeType.Group. Apart
	/// from that, this constructor matches the typed one below.
	/// </summary>
	internal ShapeItem(IDocument doc)
		: base((WelriTec.Document)doc)
	{
		ewm = new FloatingShapeLayout();
		ewn = new TextBoxItemCollection(doc);
		m_charFormat = new CharacterFormat(doc);
		epv(WelriTec.Fields.Shape.ShapeType.Group);
	}

	internal ShapeItem(IDocument doc, WelriTec.Fields.Shape.ShapeType type)
		: base((WelriTec.Document)doc)
	{
		ewm = new FloatingShapeLayout();
		ewn = new TextBoxItemCollection(doc);
		m_charFormat = new CharacterFormat(doc);
		epv(type);
	}

	internal override void Attach(Paragraph owner, int index)
	{
		base.Attach(owner, index);
	}

	/// <summary>
	/// Second cloning step, run after CloneImpl. Each child of every text box re-links its own
	/// relations and is moved to the target document through ada before Document.awj is called for
	/// this shape. Resetting aea here undoes the flag that CloneImpl set.
	/// </summary>
	internal override void CloneRelationsTo(WelriTec.Document doc, OwnerHolder nextOwner)
	{
		foreach (WelriTec.Fields.TextBox item in GetTextBoxes())
		{
			foreach (DocumentObject childObject in item.ChildObjects)
			{
				childObject.CloneRelationsTo(doc, nextOwner);
				childObject.ada(doc);
			}
		}
		Document.awj(doc, (IParagraphBase)this);
		aea = false;
	}

	protected override object CloneImpl()
	{
		// The base clone shares the original's ewm and ewn references until they are replaced
		// below. Without that replacement, edits to the clone would change the source shape.
		ShapeItem obj = (ShapeItem)base.CloneImpl();
		if (GetFormat() != null)
		{
			obj.ewm = GetFormat().Clone();
		}
		// A fresh collection is bound to this shape's Document, and arh then fills it from the
		// original collection.
		obj.ewn = new TextBoxItemCollection(Document);
		ewn.arh(obj.ewn);
		obj.aea = true;
		return obj;
	}

	/// <summary>
	/// The layout is horizontal, and both flags are turned off.
	/// </summary>
	protected override void CreateLayoutInfo()
	{
		adn = new ChildLayoutBase(ChildrenLayoutDirection.Horizontal);
		adn.__n6b86b273ff34fce19d6b804e(false);
		adn.__n5feceb66ffc86f38d952786c(false);
	}

	/// <summary>
	/// Drawing is handed entirely to the painter. The other DocElement draw hook below is
	/// deliberately empty.
	/// </summary>
	void DocElement.__n5feceb66ffc86f38d952786c(FontResolver painter, LayoutBlock block)
	{
		painter.DrawObject(this, block);
	}

	void DocElement.__n6b86b273ff34fce19d6b804e(FontResolver painter, LayoutBlock block)
	{
	}

	/// <summary>
	/// Writes the paragraph item type first, then eleven values taken from the layout, then the ewo
	/// flag. ReadXmlAttributes reads back the layout values and ewo, and it tolerates any of them
	/// being absent.
	/// </summary>
	protected override void WriteXmlAttributes(IXDLSAttributeWriter stream)
	{
		int key = 4;
		base.WriteXmlAttributes(stream);
		stream.WriteValue(Spire.CompoundFile.Doc.ClipboardData.b("", key), ParagraphItemType.ShapeObject);
		stream.WriteValue(Spire.CompoundFile.Doc.ClipboardData.b("", key), ewm.hoj());
		stream.WriteValue(Spire.CompoundFile.Doc.ClipboardData.b("", key), ewm.hpa());
		stream.WriteValue(Spire.CompoundFile.Doc.ClipboardData.b("", key), ewm.hou());
		stream.WriteValue(Spire.CompoundFile.Doc.ClipboardData.b("", key), ewm.how());
		stream.WriteValue(Spire.CompoundFile.Doc.ClipboardData.b("", key), ewm.hox());
		stream.WriteValue(Spire.CompoundFile.Doc.ClipboardData.b("", key), ewm.hoy());
		stream.WriteValue(Spire.CompoundFile.Doc.ClipboardData.b("", key), ewm.hol());
		stream.WriteValue(Spire.CompoundFile.Doc.ClipboardData.b("", key), ewm.hon());
		stream.WriteValue(Spire.CompoundFile.Doc.ClipboardData.b("", key), ewm.hpf());
		stream.WriteValue(Spire.CompoundFile.Doc.ClipboardData.b("", key), ewm.hpg());
		stream.WriteValue(Spire.CompoundFile.Doc.ClipboardData.b("", key), ewm.hph());
		stream.WriteValue(Spire.CompoundFile.Doc.ClipboardData.b("", key), ewo);
	}

	/// <summary>
	/// Each attribute is optional: when HasAttribute is false, the matching layout value or ewo
	/// keeps whatever the constructor or an earlier read set.
	/// </summary>
	protected override void ReadXmlAttributes(IXDLSAttributeReader stream)
	{
		int key = 10;
		base.ReadXmlAttributes(stream);
		if (stream.HasAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key)))
		{
			ewm.hok(stream.ReadInt(Spire.CompoundFile.Doc.ClipboardData.b("", key)));
		}
		if (stream.HasAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key)))
		{
			ewm.hpb(stream.ReadBoolean(Spire.CompoundFile.Doc.ClipboardData.b("", key)));
		}
		if (stream.HasAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key)))
		{
			ewm.hov((WelriTec.Documents.HorizontalOrigin)stream.ReadEnum(Spire.CompoundFile.Doc.ClipboardData.b("", key), typeof(WelriTec.Documents.HorizontalOrigin)));
		}
		if (stream.HasAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key)))
		{
			ewm.hov((WelriTec.Documents.VerticalOrigin)stream.ReadEnum(Spire.CompoundFile.Doc.ClipboardData.b("", key), typeof(WelriTec.Documents.VerticalOrigin)));
		}
		if (stream.HasAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key)))
		{
			ewm.hov((WelriTec.Documents.TextWrappingStyle)stream.ReadEnum(Spire.CompoundFile.Doc.ClipboardData.b("", key), typeof(WelriTec.Documents.TextWrappingStyle)));
		}
		if (stream.HasAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key)))
		{
			ewm.hov((WelriTec.Documents.TextWrappingType)stream.ReadEnum(Spire.CompoundFile.Doc.ClipboardData.b("", key), typeof(WelriTec.Documents.TextWrappingType)));
		}
		if (stream.HasAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key)))
		{
			ewm.hom(stream.ReadInt(Spire.CompoundFile.Doc.ClipboardData.b("", key)));
		}
		if (stream.HasAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key)))
		{
			ewm.hoo(stream.ReadInt(Spire.CompoundFile.Doc.ClipboardData.b("", key)));
		}
		if (stream.HasAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key)))
		{
			ewm.hov(stream.ReadInt(Spire.CompoundFile.Doc.ClipboardData.b("", key)));
		}
		if (stream.HasAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key)))
		{
			ewm.hpb(stream.ReadInt(Spire.CompoundFile.Doc.ClipboardData.b("", key)));
		}
		if (stream.HasAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key)))
		{
			ewm.hpd(stream.ReadInt(Spire.CompoundFile.Doc.ClipboardData.b("", key)));
		}
		if (stream.HasAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", key)))
		{
			ewo = stream.ReadBoolean(Spire.CompoundFile.Doc.ClipboardData.b("", key));
		}
	}

	/// <summary>
	/// Registers the text box collection and the character format as child XDLS elements. This
	/// makes them serialize together with the attributes above.
	/// </summary>
	protected override void InitXDLSHolder()
	{
		int key = 12;
		base.InitXDLSHolder();
		XDLSHolder.AddElement(Spire.CompoundFile.Doc.ClipboardData.b("", key), ewn);
		XDLSHolder.AddElement(Spire.CompoundFile.Doc.ClipboardData.b("", key), m_charFormat);
	}

	/// <summary>
	/// Measuring is handed to the painter, just as drawing is.
	/// </summary>
	System.Drawing.SizeF DocElement.__nd4735e3a265e16eee03f5971(FontResolver painter)
	{
		return painter.MeasureObject(this);
	}

	/// <summary>
	/// The result copies size, position, wrapping, alignment and origins from the shape. With
	/// forTextBox false, it also inserts text boxes into the paragraph once per shape, guarded by
	/// the in-group flag. Example: with erb() 3000 under a ShapeGroup owner, the picture width
	/// stays 3000, but a position of 2880 becomes 144.
	/// </summary>
	internal DocPicture ConvertToPicture(bool forTextBox)
	{
		Paragraph owner = aez();
		WelriTec.Document document = Document;
		// Height is only converted when ero() holds a positive value. ere is only called when the
		// converted height is positive and differs from erd(), so a zero result never overwrites
		// the existing height.
		if (ero() != null && (int)ero() > 0)
		{
			float height = ConvertRelativeValue(erq(), (float)(int)ero());
			if (height > 0f && erd() != height)
			{
				ere((double)height);
			}
		}
		// Same rule for width. ern() must be positive, and erc is only called when the converted
		// width is positive and differs from erb().
		if (ern() != null && (int)ern() > 0)
		{
			float width = ConvertRelativeValue(erp(), (float)(int)ern());
			if (width > 0f && width != erb())
			{
				erc((double)width);
			}
		}
		// Positions may be negative, so the test is for non-zero rather than positive. A converted
		// value of 0 leaves eqw() unchanged.
		if (erl() != null && (int)erl() != 0)
		{
			float horizontalPosition = ConvertRelativeValue(eru(), (float)(int)erl());
			if (horizontalPosition != 0f && eqw() != horizontalPosition)
			{
				__n7902699be42c8a8e46fbbb45((double)horizontalPosition);
			}
		}
		// The vertical position follows the same non-zero rule, using erm(), erv() and eqy.
		if (erm() != null && (int)erm() != 0)
		{
			float verticalPosition = ConvertRelativeValue(erv(), (float)(int)erm());
			if (verticalPosition != 0f && eqx() != verticalPosition)
			{
				eqy((double)verticalPosition);
			}
		}
		// Text boxes are inserted right after GetParentObject() when it is set, otherwise right
		// after this shape. SetIsInGroup(true) stops a second call from inserting them again.
		if (!forTextBox && !GetIsInGroup())
		{
			int currentIndex = (GetParentObject() != null) ? (owner.Items.IndexOf(GetParentObject()) + 1) : (owner.Items.IndexOf(this) + 1);
			int startIndex = currentIndex;
			InsertTextBoxes(owner, this, ref currentIndex);
			SetIsInGroup(true);
			// The owner paragraph is added to document.DocObject only when at least one text box
			// was actually inserted, that is, when the index moved.
			if (startIndex != currentIndex)
			{
				document.DocObject.Add(owner);
			}
		}
		DocPicture docPicture = new DocPicture(Document);
		docPicture.ShapeInfo = this;
		docPicture.ada(Owner);
		docPicture.Height = (float)erd();
		docPicture.Width = (float)erb();
		docPicture.HorizontalPosition = ((Owner.DocumentObjectType == DocumentObjectType.ShapeGroup) ? ((float)eqw() / 20f) : ((float)eqw()));
		docPicture.VerticalPosition = ((Owner.DocumentObjectType == DocumentObjectType.ShapeGroup) ? ((float)eqx() / 20f) : ((float)eqx()));
		// When eqn() is true, the width and horizontal placement are recomputed from the nearest
		// Section's client width. Example: clientWidth 450 and nqv() 50 give a width of 225.
		// Center then places the picture at (450 − 225) / 2 = 112.5, and Right places it at 225.
		if (eqn())
		{
			DocumentObject documentObject = Owner;
			while (documentObject != null && !(documentObject is Section))
			{
				documentObject = documentObject.Owner;
			}
			if (documentObject is Section)
			{
				float clientWidth = ((Section)documentObject).PageSetup.ClientWidth;
				// A non-positive nqv() keeps the width already set above. Alignments other than
				// Center and Right keep the earlier horizontal position.
				if (evg().nqv() > 0.0)
				{
					float relativeWidth = (float)(clientWidth * evg().nqv() / 100.0);
					docPicture.Width = relativeWidth;
					erc((double)relativeWidth);
				}
				switch (evg().nqx())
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
		docPicture.TextWrappingStyle = ery();
		docPicture.TextWrappingType = erz();
		docPicture.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)erw();
		docPicture.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)erx();
		docPicture.HorizontalOrigin = (WelriTec.Documents.HorizontalOrigin)eru();
		docPicture.VerticalOrigin = (WelriTec.Documents.VerticalOrigin)erv();
		docPicture.LayoutInCell = ese();
		return docPicture;
	}

	/// <summary>
	/// Walks up the owners to the nearest Section and scales value by that section's width. Margin
	/// uses the client width and Page uses the full page width, dividing by 1000. Example:
	/// clientWidth 450 and value 500 give 225. With no Section both widths are 0, so those cases
	/// return 0. Any other position returns the current eqw(), divided by 20 under a ShapeGroup
	/// owner.
	/// </summary>
	private float ConvertRelativeValue(WelriTec.Fields.Shape.RelativeHorizontalPosition position, float value)
	{
		float pageWidth = 0f;
		float clientWidth = 0f;
		DocumentObject documentObject = Owner;
		while (documentObject != null && !(documentObject is Section))
		{
			documentObject = documentObject.Owner;
		}
		if (documentObject is Section)
		{
			Section section = (Section)documentObject;
			pageWidth = section.PageSetup.PageSize.Width;
			clientWidth = section.PageSetup.ClientWidth;
		}
		switch (position)
		{
		case WelriTec.Fields.Shape.RelativeHorizontalPosition.Margin:
			return clientWidth * value / 1000f;
		case WelriTec.Fields.Shape.RelativeHorizontalPosition.Page:
			return pageWidth * value / 1000f;
		}
		if (Owner.DocumentObjectType == DocumentObjectType.ShapeGroup)
		{
			return (float)eqw() / 20f;
		}
		return (float)eqw();
	}

	/// <summary>
	/// Vertical counterpart: Margin uses the client height and Page uses the page height, with the
	/// same divide-by-1000 scaling. Any other position returns eqx() unchanged, without the group
	/// scaling applied in the horizontal version.
	/// </summary>
	private float ConvertRelativeValue(WelriTec.Fields.Shape.RelativeVerticalPosition position, float value)
	{
		float pageHeight = 0f;
		float clientHeight = 0f;
		DocumentObject documentObject = Owner;
		while (documentObject != null && !(documentObject is Section))
		{
			documentObject = documentObject.Owner;
		}
		if (documentObject is Section)
		{
			Section section = (Section)documentObject;
			pageHeight = section.PageSetup.PageSize.Height;
			clientHeight = section.PageSetup.ClientHeight;
		}
		switch (position)
		{
		case WelriTec.Fields.Shape.RelativeVerticalPosition.Margin:
			return clientHeight * value / 1000f;
		case WelriTec.Fields.Shape.RelativeVerticalPosition.Page:
			return pageHeight * value / 1000f;
		}
		return (float)eqx();
	}

	/// <summary>
	/// Height counterpart. It returns erd() for any kind other than Margin or Page, so
	/// ConvertToPicture's differs-from-erd test then skips the update.
	/// </summary>
	private float ConvertRelativeValue(WelriTec.Fields.Shape.RelativeHeight height, float value)
	{
		float pageHeight = 0f;
		float clientHeight = 0f;
		DocumentObject documentObject = Owner;
		while (documentObject != null && !(documentObject is Section))
		{
			documentObject = documentObject.Owner;
		}
		if (documentObject is Section)
		{
			Section section = (Section)documentObject;
			pageHeight = section.PageSetup.PageSize.Height;
			clientHeight = section.PageSetup.ClientHeight;
		}
		switch (height)
		{
		case WelriTec.Fields.Shape.RelativeHeight.Margin:
			return clientHeight * value / 1000f;
		case WelriTec.Fields.Shape.RelativeHeight.Page:
			return pageHeight * value / 1000f;
		}
		return (float)erd();
	}

	/// <summary>
	/// Width counterpart. It returns erb() for any kind other than Margin or Page, so the width is
	/// left as is.
	/// </summary>
	private float ConvertRelativeValue(WelriTec.Fields.Shape.RelativeWidth width, float value)
	{
		float pageWidth = 0f;
		float clientWidth = 0f;
		DocumentObject documentObject = Owner;
		while (documentObject != null && !(documentObject is Section))
		{
			documentObject = documentObject.Owner;
		}
		if (documentObject is Section)
		{
			Section section = (Section)documentObject;
			pageWidth = section.PageSetup.PageSize.Width;
			clientWidth = section.PageSetup.ClientWidth;
		}
		switch (width)
		{
		case WelriTec.Fields.Shape.RelativeWidth.Margin:
			return clientWidth * value / 1000f;
		case WelriTec.Fields.Shape.RelativeWidth.Page:
			return pageWidth * value / 1000f;
		}
		return (float)erb();
	}

	/// <summary>
	/// Returns null when the shape has no text boxes. Otherwise it clones only the first one and
	/// attaches it to the nearest enclosing paragraph. Size and position are divided by 20 when the
	/// owner is a ShapeGroup. The order index comes from that group rather than from the shape.
	/// </summary>
	internal WelriTec.Fields.TextBox CreateTextBox()
	{
		if (GetTextBoxes().Count <= 0)
		{
			return null;
		}
		WelriTec.Fields.TextBox textBox = GetTextBoxes()[0].Clone() as WelriTec.Fields.TextBox;
		textBox.ada(FindParagraph());
		textBox.Format.Width = ((Owner.DocumentObjectType == DocumentObjectType.ShapeGroup) ? ((float)erb() / 20f) : ((float)erb()));
		textBox.Format.Height = ((Owner.DocumentObjectType == DocumentObjectType.ShapeGroup) ? ((float)erd() / 20f) : ((float)erd()));
		textBox.Format.TextWrappingStyle = ery();
		textBox.Format.TextWrappingType = erz();
		textBox.Format.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)erw();
		textBox.Format.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)erx();
		textBox.Format.HorizontalOrigin = (WelriTec.Documents.HorizontalOrigin)eru();
		textBox.Format.VerticalOrigin = (WelriTec.Documents.VerticalOrigin)erv();
		textBox.Format.HorizontalPosition = ((Owner.DocumentObjectType == DocumentObjectType.ShapeGroup) ? ((float)eqw() / 20f) : ((float)eqw()));
		textBox.Format.VerticalPosition = ((Owner.DocumentObjectType == DocumentObjectType.ShapeGroup) ? ((float)eqx() / 20f) : ((float)eqx()));
		textBox.Format.OrderIndex = ((Owner.DocumentObjectType == DocumentObjectType.ShapeGroup) ? (Owner as GroupShape).esm() : esm());
		// Line, fill and background are cleared so that only the text of the box shows, with the
		// shape drawing its own outline. IsInShape marks the box as belonging to a shape.
		textBox.Format.NoLine = true;
		textBox.Format.FillColor = System.Drawing.Color.Empty;
		textBox.Format.LineWidth = 0f;
		textBox.Format.LineColor = System.Drawing.Color.Empty;
		textBox.Format.FillEfects.Type = WelriTec.Documents.BackgroundType.NoBackground;
		textBox.Format.IsInShape = true;
		return textBox;
	}

	/// <summary>
	/// Inserts text boxes depth first, in child order, directly into InnerList at index. Index is
	/// advanced after each insert, so boxes keep their relative order and the caller can tell
	/// whether anything was added. A null owner inserts nothing.
	/// </summary>
	private void InsertTextBoxes(Paragraph owner, ShapeItem source, ref int index)
	{
		if (owner == null)
		{
			return;
		}
		if (source.DocumentObjectType != DocumentObjectType.ShapeGroup)
		{
			WelriTec.Fields.TextBox textBox = CreateTextBoxFrom(source);
			if (textBox != null)
			{
				owner.Items.InnerList.Insert(index, textBox);
				index++;
			}
			return;
		}
		int count = source.__na665a45920422f9d417e4867().Count;
		for (int i = 0; i < count; i++)
		{
			DocumentObject documentObject = source.__na665a45920422f9d417e4867()[i];
			// Nested groups recurse with the same index. A child that is not a ShapeItem becomes
			// null after the cast, and CreateTextBoxFrom skips it.
			if (documentObject is ShapeItem && documentObject.DocumentObjectType == DocumentObjectType.ShapeGroup)
			{
				InsertTextBoxes(owner, documentObject as ShapeItem, ref index);
				continue;
			}
			WelriTec.Fields.TextBox childTextBox = CreateTextBoxFrom(documentObject as ShapeItem);
			if (childTextBox != null)
			{
				owner.Items.InnerList.Insert(index, childTextBox);
				index++;
			}
		}
	}

	/// <summary>
	/// Clones the source's first text box and places it using the offsets of the groups that
	/// enclose the source. It returns null for a null source or one without text boxes.
	/// </summary>
	private WelriTec.Fields.TextBox CreateTextBoxFrom(ShapeItem source)
	{
		if (source == null)
		{
			return null;
		}
		if (source.GetTextBoxes().Count <= 0)
		{
			return null;
		}
		WelriTec.Fields.TextBox textBox2 = source.GetTextBoxes()[0].Clone() as WelriTec.Fields.TextBox;
		DocumentObject documentObject2 = source.Owner;
		GroupShape obj = null;
		// Collects the source location and then each enclosing GroupShape's location, up to the
		// paragraph. Summing consecutive differences gives the source offset from the outermost
		// group. Example: locations (100,50), (20,10) and (5,5) sum to (80,40) + (15,5) = (95,45).
		List<PointF> list = new List<PointF>();
		list.Add(source.erg().Location);
		while (documentObject2 != null && !(documentObject2 is Paragraph))
		{
			if (documentObject2 is GroupShape)
			{
				obj = documentObject2 as GroupShape;
				list.Add(obj.erg().Location);
			}
			documentObject2 = documentObject2.Owner;
		}
		PointF empty = default(PointF);
		if (list.Count > 1)
		{
			for (int i = 1; i < list.Count; i++)
			{
				PointF pointF = list[i - 1];
				float x = pointF.X;
				pointF = list[i];
				float x2 = x - pointF.X;
				pointF = list[i - 1];
				float y = pointF.Y;
				pointF = list[i];
				PointF empty2 = new PointF(x2, y - pointF.Y);
				empty.X += empty2.X;
				empty.Y += empty2.Y;
			}
		}
		// After the walk, obj is the outermost GroupShape and documentObject2 is the paragraph, or
		// null if there is none. Only inside a group are the summed offset and the group's order
		// index used.
		bool flag = obj != null && obj.DocumentObjectType == DocumentObjectType.ShapeGroup;
		textBox2.ada(documentObject2);
		textBox2.Format.Width = source.erg().Width;
		textBox2.Format.Height = source.erg().Height;
		textBox2.Format.TextWrappingStyle = source.ery();
		textBox2.Format.TextWrappingType = source.erz();
		textBox2.Format.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)source.erw();
		textBox2.Format.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)source.erx();
		textBox2.Format.HorizontalOrigin = (WelriTec.Documents.HorizontalOrigin)source.eru();
		textBox2.Format.VerticalOrigin = (WelriTec.Documents.VerticalOrigin)source.erv();
		textBox2.Format.HorizontalPosition = (flag ? empty.X : ((float)source.eqw()));
		textBox2.Format.VerticalPosition = (flag ? empty.Y : ((float)source.eqx()));
		textBox2.Format.OrderIndex = (flag ? obj.esm() : source.esm());
		textBox2.Format.NoLine = true;
		textBox2.Format.FillColor = System.Drawing.Color.Empty;
		textBox2.Format.LineWidth = 0f;
		textBox2.Format.LineColor = System.Drawing.Color.Empty;
		textBox2.Format.FillEfects.Type = WelriTec.Documents.BackgroundType.NoBackground;
		textBox2.Format.IsInShape = true;
		if (flag)
		{
			textBox2.ShapeInfo = obj;
		}
		else
		{
			textBox2.ShapeInfo = source;
		}
		textBox2.Format.IsInGroupShape = flag;
		// When evd() is present, its anchor, wrap mode, fit-to-text setting, internal margins and
		// text direction override the cloned box's values.
		if (source.evd() != null)
		{
			textBox2.Format.TextAnchor = ToVerticalAlignment(source.evd().ivb());
			textBox2.Format.TextBoxWrapMode = source.evd().iuv();
			textBox2.Format.IsFitShapeToText = source.evd().iva();
			textBox2.Format.InternalMargin.Bottom = (float)source.evd().iuz();
			textBox2.Format.InternalMargin.Left = (float)source.evd().iuu();
			textBox2.Format.InternalMargin.Right = (float)source.evd().iuw();
			textBox2.Format.InternalMargin.Top = (float)source.evd().iux();
			textBox2.Format.LayoutFlowAlt = (WelriTec.Documents.TextDirection)source.evd().iuy();
		}
		return textBox2;
	}

	/// <summary>
	/// Middle maps to Center and Bottom maps to Bottom. Every other anchor falls back to Top.
	/// </summary>
	private WelriTec.ShapeVerticalAlignment ToVerticalAlignment(WelriTec.Fields.Shape.TextBoxAnchor anchor)
	{
		switch (anchor)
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
	/// Returns the nearest Paragraph ancestor. When the owner chain ends without one, the loop
	/// exits on null, and null is returned.
	/// </summary>
	private DocumentObject FindParagraph()
	{
		DocumentObject documentObject = Owner;
		while (documentObject != null)
		{
			if (documentObject is Paragraph)
			{
				return documentObject;
			}
			documentObject = documentObject.Owner;
		}
		return documentObject;
	}
}
