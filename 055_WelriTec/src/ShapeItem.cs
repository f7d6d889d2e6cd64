internal partial class ShapeItem : ShapeObject2, LayoutItem
{
        /// <summary>
        /// Reports the object kind as Shape for every instance, whichever shape type the
        /// constructor passed on.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
public override WelriTec.Documents.DocumentObjectType ObjectType() => WelriTec.Documents.DocumentObjectType.Shape;
        /// <summary>
        /// Returns the properties object that the constructors create; CloneImpl copies it, and the
        /// XML read and write methods call members on it, so it must not be null when they run.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
internal IShapeProperties Attributes() => shapeAttributes;
        [global::System.Runtime.CompilerServices.SpecialName]
internal void Attributes(IShapeProperties value) => shapeAttributes = value;
        /// <summary>
        /// CreateTextBox and CreateGroupTextBox clone the first entry of this collection, and
        /// CloneRelationsTo walks the children of every entry.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
internal WelriTec.Collections.TextBoxItemCollection TextBoxes() => textBoxItems;
        /// <summary>
        /// Written as the last XML attribute and read back only when that attribute is present, so
        /// input without it keeps the current value.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
internal bool IsAnchored() => isAnchored;
        [global::System.Runtime.CompilerServices.SpecialName]
internal void IsAnchored(bool value) => isAnchored = value;
        /// <summary>
        /// Created for each instance and registered as a child XML element in InitXDLSHolder.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
internal WelriTec.Formatting.CharacterFormat TextFormat() => m_charFormat;
        /// <summary>
        /// When set, CreatePicture inserts the generated text boxes right after this object in the
        /// paragraph instead of right after the shape itself.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
internal WelriTec.DocumentObject ParentObject() => parentObject;
        [global::System.Runtime.CompilerServices.SpecialName]
internal void ParentObject(WelriTec.DocumentObject value) => parentObject = value;
        [global::System.Runtime.CompilerServices.SpecialName]
internal System.Drawing.PointF Location() => location;
        [global::System.Runtime.CompilerServices.SpecialName]
internal void Location(System.Drawing.PointF value) => location = value;

    /// <summary>
    /// Creates fresh properties, a text box collection and a character format, then passes
    /// ShapeType.Group to the base ᜀ call; the document is cast to Document, so any other IDocument
    /// implementation throws InvalidCastException.
    /// </summary>
    internal ShapeItem(WelriTec.Interface.IDocument document) : base((WelriTec.DocumentBase) (WelriTec.Document) document)
	{
		shapeAttributes = new IShapeProperties();
		textBoxItems = new WelriTec.Collections.TextBoxItemCollection(document);
		m_charFormat = new WelriTec.Formatting.CharacterFormat(document);
		((DrawingShape) this).ᜀ(WelriTec.Fields.Shape.ShapeType.Group);
	}

    /// <summary>
    /// Same setup as the other constructor, but the caller's shape type goes to ᜀ instead of Group.
    /// </summary>
    internal ShapeItem(WelriTec.Interface.IDocument document, WelriTec.Fields.Shape.ShapeType shapeType) : base((WelriTec.DocumentBase) (WelriTec.Document) document)
	{
		shapeAttributes = new IShapeProperties();
		textBoxItems = new WelriTec.Collections.TextBoxItemCollection(document);
		m_charFormat = new WelriTec.Formatting.CharacterFormat(document);
		((DrawingShape) this).ᜀ(shapeType);
	}

    internal override void Attach(WelriTec.Documents.Paragraph paragraph, int index)
	{
		base.Attach(paragraph, index);
	}

    /// <summary>
    /// Moves a cloned shape's relations into the target document: every child of every text box is
    /// handled first, then the shape itself goes to Document.ᜀ, and the ᜁ flag that CloneImpl set
    /// to true is cleared.
    /// </summary>
    internal override void CloneRelationsTo(WelriTec.Document document, WelriTec.OwnerHolder owner)
	{
		foreach (WelriTec.Fields.TextBox textBox in TextBoxes())
		{
			foreach (WelriTec.DocumentObject child in textBox.ChildObjects)
			{
				// Each child clones its own relations before it is given the target document
				// through ᜀ.
				child.CloneRelationsTo(document, owner);
				child.ᜀ(document);
			}
		}
		Document.ᜀ(document, (WelriTec.Interface.IParagraphBase) this);
		((WelriTec.Fields.ParagraphBase) this).ᜁ = false;
	}

    /// <summary>
    /// Gives the clone a new text box collection bound to this document and fills it through
    /// textBoxItems.ᜀ, copies the properties object through ctu, and sets ᜁ to true, which
    /// CloneRelationsTo later clears.
    /// </summary>
    protected override object CloneImpl()
	{
		ShapeItem clone = (ShapeItem) base.CloneImpl();
		clone.textBoxItems = new WelriTec.Collections.TextBoxItemCollection(Document);
		textBoxItems.ᜀ(clone.textBoxItems);
		// With a null properties object, the clone keeps whatever the base clone left in that
		// field.
		if (Attributes() != null)
		{
			clone.shapeAttributes = Attributes().ctu();
		}
		((WelriTec.Fields.ParagraphBase) clone).ᜁ = true;

		return clone;
	}

    /// <summary>
    /// Replaces any earlier layout info with a horizontal children layout, then calls ᜁ(false) and
    /// ᜀ(false) on it.
    /// </summary>
    protected override void CreateLayoutInfo()
	{
		((WelriTec.DocumentBase) this).ᜀ = new ChildrenLayout(Spire.Layouting.ChildrenLayoutDirection.Horizontal);
		((WelriTec.DocumentBase) this).ᜀ.ᜁ(false);
		((WelriTec.DocumentBase) this).ᜀ.ᜀ(false);
	}

    /// <summary>
    /// Hands this shape and the layout object straight to host.ᜁ without doing any work of its own.
    /// </summary>
    void LayoutContext.ᜀ(HostSettings host, sprἨ layout)
	{
		host.ᜁ(this, layout);
	}

    /// <summary>
    /// Writes the base attributes first, then the item type ShapeObject, eleven values from the
    /// properties object and the anchored flag, always in this fixed order; each name comes from
    /// BookmarkStart.b with key 0.
    /// </summary>
    protected override void WriteXmlAttributes(WelriTec.Interface.IXDLSAttributeWriter writer)
	{
		int key = 0;
		base.WriteXmlAttributes(writer);
		writer.WriteValue(WelriTec.BookmarkStart.b("", key), (System.Enum) WelriTec.Documents.ParagraphItemType.ShapeObject);
		writer.WriteValue(WelriTec.BookmarkStart.b("", key), shapeAttributes.ᜥ());
		writer.WriteValue(WelriTec.BookmarkStart.b("", key), shapeAttributes.ctq());
		writer.WriteValue(WelriTec.BookmarkStart.b("", key), (System.Enum) shapeAttributes.ctn());
		writer.WriteValue(WelriTec.BookmarkStart.b("", key), (System.Enum) shapeAttributes.cto());
		writer.WriteValue(WelriTec.BookmarkStart.b("", key), (System.Enum) shapeAttributes.ctp());
		writer.WriteValue(WelriTec.BookmarkStart.b("", key), (System.Enum) shapeAttributes.ᜢ());
		writer.WriteValue(WelriTec.BookmarkStart.b("", key), shapeAttributes.ctl());
		writer.WriteValue(WelriTec.BookmarkStart.b("", key), shapeAttributes.ᜤ());
		writer.WriteValue(WelriTec.BookmarkStart.b("", key), shapeAttributes.cts());
		writer.WriteValue(WelriTec.BookmarkStart.b("", key), shapeAttributes.ᜣ());
		writer.WriteValue(WelriTec.BookmarkStart.b("", key), shapeAttributes.ctt());
		writer.WriteValue(WelriTec.BookmarkStart.b("", key), isAnchored);
	}

    /// <summary>
    /// Reads the base attributes, then applies each shape value only when the reader reports its
    /// attribute present, so missing attributes leave the current values unchanged; enum values go
    /// through ReadEnum with the target enum type, and names come from BookmarkStart.b with key 6.
    /// </summary>
    protected override void ReadXmlAttributes(WelriTec.Interface.IXDLSAttributeReader reader)
	{
		int key = 6;
		base.ReadXmlAttributes(reader);
		if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
		{
			shapeAttributes.ᜄ(reader.ReadInt(WelriTec.BookmarkStart.b("", key)));
		}
		if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
		{
			shapeAttributes.ᜄ(reader.ReadBoolean(WelriTec.BookmarkStart.b("", key)));
		}
		if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
		{
			shapeAttributes.ᜀ((WelriTec.Documents.HorizontalOrigin) reader.ReadEnum(WelriTec.BookmarkStart.b("", key), typeof(WelriTec.Documents.HorizontalOrigin)));
		}
		if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
		{
			shapeAttributes.ᜀ((WelriTec.Documents.VerticalOrigin) reader.ReadEnum(WelriTec.BookmarkStart.b("", key), typeof(WelriTec.Documents.VerticalOrigin)));
		}
		if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
		{
			shapeAttributes.ᜀ((WelriTec.Documents.TextWrappingStyle) reader.ReadEnum(WelriTec.BookmarkStart.b("", key), typeof(WelriTec.Documents.TextWrappingStyle)));
		}
		if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
		{
			shapeAttributes.ᜀ((WelriTec.Documents.TextWrappingType) reader.ReadEnum(WelriTec.BookmarkStart.b("", key), typeof(WelriTec.Documents.TextWrappingType)));
		}
		if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
		{
			shapeAttributes.ᜂ(reader.ReadInt(WelriTec.BookmarkStart.b("", key)));
		}
		if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
		{
			shapeAttributes.ᜇ(reader.ReadInt(WelriTec.BookmarkStart.b("", key)));
		}
		if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
		{
			shapeAttributes.ᜅ(reader.ReadInt(WelriTec.BookmarkStart.b("", key)));
		}
		if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
		{
			shapeAttributes.ᜃ(reader.ReadInt(WelriTec.BookmarkStart.b("", key)));
		}
		if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
		{
			shapeAttributes.ᜆ(reader.ReadInt(WelriTec.BookmarkStart.b("", key)));
		}
		if (reader.HasAttribute(WelriTec.BookmarkStart.b("", key)))
		{
			isAnchored = reader.ReadBoolean(WelriTec.BookmarkStart.b("", key));
		}
	}

    /// <summary>
    /// After the base registrations, adds the text box collection and then the character format as
    /// child elements, both named through BookmarkStart.b with key 13.
    /// </summary>
    protected override void InitXDLSHolder()
	{
		base.InitXDLSHolder();
		XDLSHolder.AddElement(WelriTec.BookmarkStart.b("", 13), textBoxItems);
		XDLSHolder.AddElement(WelriTec.BookmarkStart.b("", 13), m_charFormat);
	}

    /// <summary>
    /// The size comes from host.ᜀ(this), so measuring is entirely up to the host.
    /// </summary>
    System.Drawing.SizeF LayoutItem.ᜀ(HostSettings host)
	{
		return host.ᜀ(this);
	}

    /// <summary>
    /// Builds a DocPicture from this shape: relative size and position values are resolved into
    /// absolute ones and stored back on the shape, text boxes are inserted into the owning
    /// paragraph unless ignoreTextBoxes is set, and the picture then copies geometry, wrapping,
    /// alignment, origins and LayoutInCell.
    /// </summary>
    internal WelriTec.Fields.DocPicture CreatePicture(bool ignoreTextBoxes)
	{
		// Null when the owner is not a paragraph; the text box step below uses it to find the
		// insertion point.
		WelriTec.Documents.Paragraph paragraph = Owner as WelriTec.Documents.Paragraph;
		WelriTec.Document document = Document;
		// Each of the four blocks converts a value given in thousandths through CalculateRelative
		// and stores the result only if it differs from the current value; for example a relative
		// height of 500 against a client height of 648 gives 648 * 500 / 1000 = 324.
		if (dsv() != null && (int) dsv() > 0)
		{
			float height = CalculateRelative(dsw(), (float) (int) dsv());
			// A reference other than margin or page makes CalculateRelative return ន() itself, so
			// the inequality check turns that case into no change.
			if (height > 0f && ន() != height)
			{
				((DrawingShape) this).ᜄ((double) height);
			}
		}
		if (dsu() != null && (int) dsu() > 0)
		{
			float width = CalculateRelative(ង(), (float) (int) dsu());
			// Only a positive width that differs from dsq() is stored through ᜊ.
			if (width > 0f && width != dsq())
			{
				ᜊ((double) width);
			}
		}
		// Positions may be negative, so these two blocks test for non-zero values instead of
		// positive ones.
		if (រ() != null && (int) រ() != 0)
		{
			float horizontal = CalculateRelative(ថ(), (float) (int) រ());
			if (horizontal != 0f && dso() != horizontal)
			{
				ᜋ((double) horizontal);
			}
		}
		if (អ() != null && (int) អ() != 0)
		{
			float vertical = CalculateRelative(ទ(), (float) (int) អ());
			if (vertical != 0f && ᝤ() != vertical)
			{
				((DrawingShape) this).ᜂ((double) vertical);
			}
		}
		// The boxes go right after ParentObject when it is set, else right after this shape, and
		// insertIndex moves past each box inserted.
		if (!ignoreTextBoxes)
		{
			int index = (ParentObject() != null ? paragraph.Items.IndexOf(ParentObject()) : paragraph.Items.IndexOf(this)) + 1;
			int insertIndex = index;
			int startIndex = insertIndex;
			InsertGroupTextBoxes(paragraph, this, ref insertIndex);
			// The paragraph is added to document.DocObject only when at least one text box was
			// inserted, which shows as insertIndex having moved.
			if (startIndex != insertIndex)
			{
				document.DocObject.Add(paragraph);
			}
		}
		WelriTec.Fields.DocPicture picture = new WelriTec.Fields.DocPicture(Document);
		picture.ShapeInfo = this;
		((WelriTec.OwnerHolder) picture).ᜀ(Owner);
		// Geometry is read after the adjustments above, so it includes any resolved relative
		// values.
		picture.Height = (float) ន();
		picture.Width = (float) dsq();
		picture.HorizontalPosition = (float) dso();
		picture.VerticalPosition = (float) ᝤ();
		// When ᝫ() is true, width and horizontal position are recomputed against the nearest
		// Section ancestor's client width; without a Section ancestor nothing here changes.
		if (ᝫ())
		{
			WelriTec.DocumentObject owner = Owner;
			while (owner != null && !(owner is WelriTec.Section))
			{
				owner = owner.Owner;
			}
			if (owner is WelriTec.Section)
			{
				float clientWidth = (owner as WelriTec.Section).PageSetup.ClientWidth;
				// A percentage above zero sets the width on both the picture and the shape; for
				// example 50 on a client width of 468 gives 234.
				if (GetShapeEffects().ᜁ() > 0.0)
				{
					float width = (float) (clientWidth * GetShapeEffects().ᜁ() / 100.0);
					picture.Width = width;
					ᜊ((double) width);
				}
				// Only Center and Right replace the position, using the current picture width; for
				// example client 468 and width 234 with Center gives (468 - 234) / 2 = 117.
				switch (GetShapeEffects().ᜃ())
				{
				case WelriTec.ShapeHorizontalAlignment.Center:
					picture.HorizontalPosition = (clientWidth - picture.Width) / 2f;
					break;
				case WelriTec.ShapeHorizontalAlignment.Right:
					picture.HorizontalPosition = clientWidth - picture.Width;
					break;
				}
			}
		}
		// The remaining settings are copied through casts from the shape's values to the picture's
		// enum types.
		picture.TextWrappingStyle = ឤ();
		picture.TextWrappingType = ច();
		picture.HorizontalAlignment = ( WelriTec.ShapeHorizontalAlignment) ᝊ();
		picture.VerticalAlignment = ( WelriTec.ShapeVerticalAlignment) dsz();
		picture.HorizontalOrigin = ( WelriTec.Documents.HorizontalOrigin) ថ();
		picture.VerticalOrigin = ( WelriTec.Documents.VerticalOrigin) ទ();
		picture.LayoutInCell = dta();
		return picture;
	}

    /// <summary>
    /// Finds the nearest Section ancestor and uses its page width or client width; with no Section
    /// both sizes stay 0 and margin or page results are 0, and any other reference ignores value
    /// and returns dso().
    /// </summary>
    private float CalculateRelative(WelriTec.Fields.Shape.RelativeHorizontalPosition relativeTo, float value)
	{
		float pageSize = 0f;
		float clientSize = 0f;
		WelriTec.DocumentObject owner = Owner;
		while (owner != null && !(owner is WelriTec.Section))
		{
			owner = owner.Owner;
		}
		if (owner is WelriTec.Section)
		{
			WelriTec.Section section = owner as WelriTec.Section;
			pageSize = section.PageSetup.PageSize.Width;
			clientSize = section.PageSetup.ClientWidth;
		}
		if (relativeTo == WelriTec.Fields.Shape.RelativeHorizontalPosition.Margin)
		{
			// Example: value 250 with a client width of 468 gives 468 * 250 / 1000 = 117.
			return clientSize * value / 1000f;
		}
		if (relativeTo == WelriTec.Fields.Shape.RelativeHorizontalPosition.Page)
		{
			return pageSize * value / 1000f;
		}
		return (float) dso();
	}

    /// <summary>
    /// Vertical counterpart using page height and client height, falling back to ᝤ(), the value
    /// CreatePicture copies into VerticalPosition.
    /// </summary>
    private float CalculateRelative(WelriTec.Fields.Shape.RelativeVerticalPosition relativeTo, float value)
	{
		float pageSize = 0f;
		float clientSize = 0f;
		WelriTec.DocumentObject owner = Owner;
		while (owner != null && !(owner is WelriTec.Section))
		{
			owner = owner.Owner;
		}
		if (owner is WelriTec.Section)
		{
			WelriTec.Section section = owner as WelriTec.Section;
			pageSize = section.PageSetup.PageSize.Height;
			clientSize = section.PageSetup.ClientHeight;
		}
		if (relativeTo == WelriTec.Fields.Shape.RelativeVerticalPosition.Margin)
		{
			return clientSize * value / 1000f;
		}
		if (relativeTo == WelriTec.Fields.Shape.RelativeVerticalPosition.Page)
		{
			return pageSize * value / 1000f;
		}
		return (float) ᝤ();
	}

    /// <summary>
    /// Uses the Section's heights and falls back to ន(), the value CreatePicture copies into
    /// Height, so an unsupported reference leaves the height unchanged.
    /// </summary>
    private float CalculateRelative(WelriTec.Fields.Shape.RelativeHeight relativeTo, float value)
	{
		float pageSize = 0f;
		float clientSize = 0f;
		WelriTec.DocumentObject owner = Owner;
		while (owner != null && !(owner is WelriTec.Section))
		{
			owner = owner.Owner;
		}
		if (owner is WelriTec.Section)
		{
			WelriTec.Section section = owner as WelriTec.Section;
			pageSize = section.PageSetup.PageSize.Height;
			clientSize = section.PageSetup.ClientHeight;
		}
		if (relativeTo == WelriTec.Fields.Shape.RelativeHeight.Margin)
		{
			return clientSize * value / 1000f;
		}
		if (relativeTo == WelriTec.Fields.Shape.RelativeHeight.Page)
		{
			return pageSize * value / 1000f;
		}
		return (float) ន();
	}

    /// <summary>
    /// Uses the Section's widths and falls back to dsq(), so an unsupported reference leaves the
    /// width unchanged.
    /// </summary>
    private float CalculateRelative(WelriTec.Fields.Shape.RelativeWidth relativeTo, float value)
	{
		float pageSize = 0f;
		float clientSize = 0f;
		WelriTec.DocumentObject owner = Owner;
		while (owner != null && !(owner is WelriTec.Section))
		{
			owner = owner.Owner;
		}
		if (owner is WelriTec.Section)
		{
			WelriTec.Section section = owner as WelriTec.Section;
			pageSize = section.PageSetup.PageSize.Width;
			clientSize = section.PageSetup.ClientWidth;
		}
		if (relativeTo == WelriTec.Fields.Shape.RelativeWidth.Margin)
		{
			return clientSize * value / 1000f;
		}
		if (relativeTo == WelriTec.Fields.Shape.RelativeWidth.Page)
		{
			return pageSize * value / 1000f;
		}
		return (float) dsq();
	}

    /// <summary>
    /// Returns null when there are no text boxes; otherwise clones the first one, parents it to the
    /// nearest paragraph ancestor and copies the shape's geometry and layout settings onto it.
    /// </summary>
    internal WelriTec.Fields.TextBox CreateTextBox()
	{
		if (TextBoxes().Count <= 0)
		{
			return null;
		}
		WelriTec.Fields.TextBox textBox = TextBoxes()[0].Clone() as WelriTec.Fields.TextBox;
		((WelriTec.OwnerHolder) textBox).ᜀ(GetOwnerParagraph());
		// With a ShapeGroup owner, width, height and both positions are divided by 20, e.g. a
		// width of 2880 becomes 144, and the order index comes from the group instead of the
		// shape.
		textBox.Format.Width = Owner.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup ? (float) dsq() / 20f : (float) dsq();
		textBox.Format.Height = Owner.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup ? (float) ន() / 20f : (float) ន();
		textBox.Format.TextWrappingStyle = ឤ();
		textBox.Format.TextWrappingType = ច();
		textBox.Format.HorizontalAlignment = ( WelriTec.ShapeHorizontalAlignment) ᝊ();
		textBox.Format.VerticalAlignment = ( WelriTec.ShapeVerticalAlignment) dsz();
		textBox.Format.HorizontalOrigin = ( WelriTec.Documents.HorizontalOrigin) ថ();
		textBox.Format.VerticalOrigin = ( WelriTec.Documents.VerticalOrigin) ទ();
		textBox.Format.HorizontalPosition = Owner.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup ? (float) dso() / 20f : (float) dso();
		textBox.Format.VerticalPosition = Owner.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup ? (float) ᝤ() / 20f : (float) ᝤ();
		textBox.Format.OrderIndex = Owner.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup ? (Owner as ParentShape).dtc() : dtc();
		// The clone gets no line, no fill and no background, and IsInShape marks it as belonging
		// to a shape.
		textBox.Format.NoLine = true;
		textBox.Format.FillColor = System.Drawing.Color.Empty;
		textBox.Format.LineWidth = 0f;
		textBox.Format.LineColor = System.Drawing.Color.Empty;
		textBox.Format.FillEfects.Type = WelriTec.Documents.BackgroundType.NoBackground;
		textBox.Format.IsInShape = true;
		return textBox;
	}

    /// <summary>
    /// Walks the shape tree depth first: a non-group shape adds at most one text box, a group
    /// recurses into its ᝰ() children in order, and index is incremented after each insertion so
    /// the caller ends up past every inserted box; a null paragraph stops the walk.
    /// </summary>
    private void InsertGroupTextBoxes(WelriTec.Documents.Paragraph paragraph, ShapeItem shape, ref int index)
	{
		if (paragraph == null)
		{
			return;
		}
		if (shape.DocumentObjectType != WelriTec.Documents.DocumentObjectType.ShapeGroup)
		{
			WelriTec.Fields.TextBox shapeTextBox = CreateGroupTextBox(shape);
			if (shapeTextBox != null)
			{
				paragraph.Items.InnerList.Insert(index, shapeTextBox);
				index = index + 1;
			}
			return;
		}
		int i = 0;
		// Count is read once; the loop inserts only into the paragraph, never into the children
		// list.
		int count = shape.ᝰ().Count;
		while (i < count)
		{
			WelriTec.DocumentObject child = shape.ᝰ()[i];
			// Children that are not ShapeItem reach CreateGroupTextBox as null through the as cast
			// and are skipped there.
			if (child is ShapeItem && child.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup)
			{
				InsertGroupTextBoxes(paragraph, child as ShapeItem, ref index);
			}
			else
			{
				WelriTec.Fields.TextBox childTextBox = CreateGroupTextBox(child as ShapeItem);
				if (childTextBox != null)
				{
					paragraph.Items.InnerList.Insert(index, childTextBox);
					index = index + 1;
				}
			}
			i++;
		}
	}

    /// <summary>
    /// Returns null for a null shape or one without text boxes; otherwise clones the first text
    /// box, collects the locations of the shape and of every enclosing ParentShape up to the
    /// paragraph, and derives the box position inside a group from them.
    /// </summary>
    private WelriTec.Fields.TextBox CreateGroupTextBox(ShapeItem shape)
	{
		if (shape == null || shape.TextBoxes().Count <= 0)
		{
			return null;
		}

		WelriTec.Fields.TextBox textBox = shape.TextBoxes()[0].Clone() as WelriTec.Fields.TextBox;
		WelriTec.DocumentObject owner = shape.Owner;
		ParentShape group = null;
		System.Collections.Generic.List<System.Drawing.PointF> locations = new System.Collections.Generic.List<System.Drawing.PointF>();
		locations.Add(shape.ᝏ().Location);
		// The loop stops at the first paragraph, so owner ends as that paragraph, or null if there
		// is none, and group ends as the outermost ParentShape met.
		while (owner != null && !(owner is WelriTec.Documents.Paragraph))
		{
			if (owner is ParentShape)
			{
				group = owner as ParentShape;
				locations.Add(group.ᝏ().Location);
			}
			owner = owner.Owner;
		}
		System.Drawing.PointF offset = System.Drawing.PointF.Empty;
		// The sum telescopes to the shape location minus the outermost group location; for example
		// shape (10,20), inner group (4,5), outer group (1,1) gives (10-4)+(4-1) = 9 and
		// (20-5)+(5-1) = 19.
		for (int i = 1; i < locations.Count; i++)
		{
			offset.X += locations[i - 1].X - locations[i].X;
			offset.Y += locations[i - 1].Y - locations[i].Y;
		}
		// Offset positions and the group's order index are used only when the outermost group is a
		// ShapeGroup; otherwise the shape's own values apply.
		bool inGroup = group != null && group.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup;
		((WelriTec.OwnerHolder) textBox).ᜀ(owner);
		textBox.Format.Width = shape.ᝏ().Width;
		textBox.Format.Height = shape.ᝏ().Height;
		textBox.Format.TextWrappingStyle = shape.ឤ();
		textBox.Format.TextWrappingType = shape.ច();
		textBox.Format.HorizontalAlignment = ( WelriTec.ShapeHorizontalAlignment) shape.ᝊ();
		textBox.Format.VerticalAlignment = ( WelriTec.ShapeVerticalAlignment) shape.dsz();
		textBox.Format.HorizontalOrigin = ( WelriTec.Documents.HorizontalOrigin) shape.ថ();
		textBox.Format.VerticalOrigin = (WelriTec.Documents.VerticalOrigin) shape.ទ();
		textBox.Format.HorizontalPosition = inGroup ? offset.X : (float) shape.dso();
		textBox.Format.VerticalPosition = inGroup ? offset.Y : (float) shape.ᝤ();
		textBox.Format.OrderIndex = inGroup ? group.dtc() : shape.dtc();
		textBox.Format.NoLine = true;
		textBox.Format.FillColor = System.Drawing.Color.Empty;
		textBox.Format.LineWidth = 0f;
		textBox.Format.LineColor = System.Drawing.Color.Empty;
		textBox.Format.FillEfects.Type = WelriTec.Documents.BackgroundType.NoBackground;
		textBox.Format.IsInShape = true;
		// ShapeInfo follows the same choice, pointing at the group when inGroup is true and at the
		// shape otherwise.
		textBox.ShapeInfo = inGroup ? (WelriTec.ShapeBase) group : shape;
		textBox.Format.IsInGroupShape = inGroup;
		// Without a shape layout, anchor, wrap mode, fit-to-text, internal margins and text
		// direction keep the values of the cloned text box.
		if (shape.GetShapeLayout() != null)
		{
			textBox.Format.TextAnchor = ToVerticalAlignment(shape.GetShapeLayout().ᜄ());
			textBox.Format.TextBoxWrapMode = shape.GetShapeLayout().ᜇ();
			textBox.Format.IsFitShapeToText = shape.GetShapeLayout().ᜆ();
			textBox.Format.InternalMargin.ᜀ((float) shape.GetShapeLayout().ᜁ());
			textBox.Format.InternalMargin.ᜂ((float) shape.GetShapeLayout().ᜃ());
			textBox.Format.InternalMargin.ᜃ((float) shape.GetShapeLayout().ᜂ());
			textBox.Format.InternalMargin.ᜁ((float) shape.GetShapeLayout().ᜅ());
			textBox.Format.LayoutFlowAlt = (WelriTec.Documents.TextDirection) shape.GetShapeLayout().ᜀ();
		}
		return textBox;
	}

    /// <summary>
    /// Middle maps to Center, Bottom to Bottom, and every other anchor to Top.
    /// </summary>
    private WelriTec.ShapeVerticalAlignment ToVerticalAlignment(WelriTec.Fields.Shape.TextBoxAnchor anchor)
	{
		if (anchor == WelriTec.Fields.Shape.TextBoxAnchor.Middle)
		{
			return WelriTec.ShapeVerticalAlignment.Center;
		}
		if (anchor != WelriTec.Fields.Shape.TextBoxAnchor.Bottom)
		{
			return WelriTec.ShapeVerticalAlignment.Top;
		}
		return WelriTec.ShapeVerticalAlignment.Bottom;
	}

    /// <summary>
    /// Returns the nearest Paragraph ancestor, or null when no ancestor is a paragraph.
    /// </summary>
    private WelriTec.DocumentObject GetOwnerParagraph()
	{
		WelriTec.DocumentObject owner = Owner;
		while (owner != null && !(owner is WelriTec.Documents.Paragraph))
		{
			owner = owner.Owner;
		}
		return owner;
	}
}
