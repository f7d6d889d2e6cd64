/*
 * Builds, reads and writes one Escher shape container. The container holds a ShapeRecord, an
 * OptionsRecord2 property table, anchor and client-data records, and an optional BlipStoreEntry
 * kept beside the children in BackgroundBlip. The builder methods append child records in a fixed
 * order. The Apply methods then turn fill, gradient, picture and text-box settings into numbered
 * properties through SetProperty and SetPropertyBits, and the getters read the same ids back, so
 * their constants mirror the writers. Shape, Options and Transform are searched among the children
 * on every access, so a record must be added before those properties can reach it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Core.Escher;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class ShapeContainer3 : ContainerRecord
{
	/// <summary>
	/// Equals the 65536 factor that rotations and crop amounts are multiplied by further down.
	/// </summary>
	public const int FixedOne = 65536;

	public const string WordPictureWatermarkTag = "WordPictureWatermark";

	internal const string PowerPlusWatermarkTag = "PowerPlusWaterMarkObject";

	internal const string NullTerminator = "\0";

	/// <summary>
	/// Blip store entry held outside Children: WriteTo writes it right after the container, Load
	/// fills it from the record that follows, and the picture builders and ApplyBackground assign
	/// it.
	/// </summary>
	private BlipStoreEntry backgroundBlip;

	private bool isFilled;

	internal BlipStoreEntry BackgroundBlip
	{
		get
		{
			return backgroundBlip;
		}
		set
		{
			backgroundBlip = value;
		}
	}

	/// <summary>
	/// Reads the PictureEntry value, or -1 when the options record has no such entry; both
	/// accessors assume an options child exists, and the setter also assumes PictureEntry exists.
	/// </summary>
	internal int FillIndex
	{
		get
		{
			if (Options.PictureEntry != null)
			{
				return (int)Options.PictureEntry.Value;
			}
			return -1;
		}
		set
		{
			Options.PictureEntry.Value = (uint)value;
		}
	}

	/// <summary>
	/// Looked up among Children on each read, so it is null until a ShapeRecord has been added;
	/// AddPictureShape and BuildTextBox set ShapeId through it only after adding the shape.
	/// </summary>
	internal ShapeRecord Shape
	{
		get
		{
			return FindChild(typeof(ShapeRecord)) as ShapeRecord;
		}
		set
		{
			_ = (ShapeRecord)FindChild(typeof(ShapeRecord));
		}
	}

	/// <summary>
	/// Searched among Children on every access; ApplyPictureOptions and ApplyTextBoxFormat reach
	/// the table through it, which is why AddPictureShape and BuildTextBox add the new options
	/// record before calling them.
	/// </summary>
	internal OptionsRecord2 Options
	{
		get
		{
			return FindChild(typeof(OptionsRecord2)) as OptionsRecord2;
		}
	}

	/// <summary>
	/// Returns -1 when the options record has no LookupEntry; it assumes an options child exists.
	/// </summary>
	internal int OutlineIndex
	{
		get
		{
			if (Options.LookupEntry != null)
			{
				return (int)Options.LookupEntry.Value;
			}
			return -1;
		}
	}

	internal ShapeAnchorRecord Transform
	{
		get
		{
			return FindChild(typeof(ShapeAnchorRecord)) as ShapeAnchorRecord;
		}
	}

	internal bool IsFilled
	{
		get
		{
			return isFilled;
		}
		set
		{
			isFilled = value;
		}
	}

	/// <summary>
	/// Starts with no children; a builder method or Load supplies them.
	/// </summary>
	internal ShapeContainer3(Document document)
		: base(MSOFBT.msofbtSpContainer, document)
	{
	}

	/// <summary>
	/// Overwrites property 128, which ApplyTextBoxFormat fills with the text box identifier. It
	/// throws ArgumentNullException without an options record and ArgumentException when entry 128
	/// doesn't cast to SimpleProperty, and it never adds the property.
	/// </summary>
	internal void SetShapeIdentifier(int value)
	{
		if (Options == null)
		{
			throw new ArgumentNullException();
		}
		SimpleProperty property = Options.Properties[128] as SimpleProperty;
		if (property == null)
		{
			throw new ArgumentException();
		}
		property.Value = (uint)value;
	}

	/// <summary>
	/// Get value of the nesessary Shape by its propID
	/// </summary>
	/// <param name="propertyId">property id in the options record</param>
	/// <returns>value of the property or uint.MaxValue if the options record is not found</returns>
	public uint GetUIntProperty(int propertyId)
	{
		// Callers throughout the class treat uint.MaxValue as "property absent", so a stored
		// uint.MaxValue reads the same as a missing property.
		OptionsRecord2 options = Options;
		if (options != null)
		{
			return options.GetValue(propertyId);
		}
		return uint.MaxValue;
	}

	/// <summary>
	/// Get Bytes of the nesessary shape by its propID
	/// </summary>
	/// <param name="propertyId">property id in the options record</param>
	/// <returns>owned bytes of the options record for the property if found; otherwise null</returns>
	public byte[] GetBinaryProperty(int propertyId)
	{
		OptionsRecord2 options = Options;
		if (options != null)
		{
			return options.GetComplexData(propertyId);
		}
		return null;
	}

	internal bool HasPictureFill()
	{
		bool result = false;
		if (Options == null)
		{
			return false;
		}
		// An options table that lacks property 447 altogether counts as a picture fill.
		if (!Options.Properties.ContainsKey(447))
		{
			return true;
		}
		uint value = GetUIntProperty(447);
		if (value == uint.MaxValue)
		{
			return result;
		}
		// Tests mask 16: the seed 1048592 that ApplyFillColor writes when setting the bit passes,
		// and its other seed 1048576 does not.
		result = (value & 16u) == 16u;
		return result;
	}

	internal BackgroundFillType FillType()
	{
		uint value = GetUIntProperty(384);
		if (value != uint.MaxValue)
		{
			return (BackgroundFillType)(int)value;
		}
		// An absent fill type defaults to solid.
		return BackgroundFillType.msofillSolid;
	}

	internal BackgroundType GetBackgroundType()
	{
		uint value = GetUIntProperty(384);
		if (value == uint.MaxValue)
		{
			return BackgroundType.NoBackground;
		}
		switch ((BackgroundFillType)(int)value)
		{
		// Pattern maps to NoBackground, and every fill type other than pattern, texture and
		// picture, solid included, falls to Gradient.
		case BackgroundFillType.msofillPattern:
			return BackgroundType.NoBackground;
		case BackgroundFillType.msofillTexture:
			return BackgroundType.Texture;
		case BackgroundFillType.msofillPicture:
			return BackgroundType.Picture;
		default:
			return BackgroundType.Gradient;
		}
	}

	/// <summary>
	/// Property 390 holds a one-based index into the document's blip store; the drawing group must
	/// already have a blip store.
	/// </summary>
	internal ImageEntry GetFillEntry(EscherDocumentData escher)
	{
		uint pib = GetUIntProperty(390);
		if (pib == uint.MaxValue)
		{
			return null;
		}
		// The subtraction is unsigned, so pib 0 wraps to uint.MaxValue and fails the bound check.
		// With two entries, pib 2 selects Children[1] and pib 3 returns null.
		if ((long)(ulong)(pib - 1u) >= escher.DrawingGroup.BlipStore.Children.Count)
		{
			return null;
		}
		BlipStoreEntry entry = (BlipStoreEntry)escher.DrawingGroup.BlipStore.Children[(int)pib - 1];
		if (entry.Blip == null)
		{
			return null;
		}
		// Any exception raised while reading the image is swallowed and reported as null.
		try
		{
			return entry.Blip.Image;
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// Same lookup and bounds rule as GetFillEntry, but returns the entry's raw image bytes instead
	/// of the image object.
	/// </summary>
	internal byte[] GetImageBytes(EscherDocumentData escher)
	{
		uint pib = GetUIntProperty(390);
		if (pib == uint.MaxValue)
		{
			return null;
		}
		if ((long)(ulong)(pib - 1u) >= escher.DrawingGroup.BlipStore.Children.Count)
		{
			return null;
		}
		BlipStoreEntry entry = (BlipStoreEntry)escher.DrawingGroup.BlipStore.Children[(int)pib - 1];
		if (entry.Blip == null)
		{
			return null;
		}
		try
		{
			return entry.Blip.ImageBytes;
		}
		catch
		{
			return null;
		}
	}

	internal Color GetFillColor(bool useBackColor)
	{
		Color result = Color.White;
		// The back color comes from 387 and the fore color from 385; either one reads as white
		// when absent, which is why the writers skip white.
		uint value = GetUIntProperty(useBackColor ? 387 : 385);
		if (value != uint.MaxValue)
		{
			result = NamedColor.UnpackColor(value);
		}
		return result;
	}

	/// <summary>
	/// Fill types ShadeCenter and ShadeShape decide the style directly; every other fill type is
	/// resolved from the focus in property 395.
	/// </summary>
	internal GradientShadingStyle ToGradientStyle(BackgroundFillType fillType)
	{
		if (fillType == BackgroundFillType.msofillShadeCenter)
		{
			return GradientShadingStyle.FromCorner;
		}
		if (fillType == BackgroundFillType.msofillShadeShape)
		{
			return GradientShadingStyle.FromCenter;
		}
		uint focus = GetUIntProperty(395);
		if (focus == uint.MaxValue)
		{
			return GradientShadingStyle.Horizontal;
		}
		// These three constants are the ones SetGradientFocus writes for DiagonalUp, Vertical and
		// its default branch, so a gradient written by ApplyGradient reads back the same style;
		// Horizontal writes no focus and lands on the absent case.
		if (focus == 4286119936u)
		{
			return GradientShadingStyle.DiagonalUp;
		}
		if (focus == 4289069056u)
		{
			return GradientShadingStyle.Vertical;
		}
		if (focus == 4292018176u)
		{
			return GradientShadingStyle.DiagonalDown;
		}
		return GradientShadingStyle.Horizontal;
	}

	internal GradientShadingVariant ToGradientVariant(GradientShadingStyle shadingStyle)
	{
		// Corner gradients store their variant in the fill rectangle rather than in the shade
		// property, since SetGradientFillShade always writes 100 for them.
		if (shadingStyle == GradientShadingStyle.FromCorner)
		{
			return GetCornerShadingVariant();
		}
		uint shade = GetUIntProperty(396);
		if (shade == uint.MaxValue)
		{
			return GradientShadingVariant.ShadingDown;
		}
		if (shade == 50u)
		{
			return GradientShadingVariant.ShadingMiddle;
		}
		// Mirrors SetGradientFillShade: 50 is Middle, 4294967246 (uint.MaxValue minus 49) is Out,
		// and 100 or any other present value gives Up. Down writes nothing, so it reads back
		// through the absent case.
		if (shade != 4294967246u)
		{
			return GradientShadingVariant.ShadingUp;
		}
		return GradientShadingVariant.ShadingOut;
	}

	/// <summary>
	/// Appends a background rectangle with shape id 1025, five fixed properties, an anchor and a
	/// four-byte client data record; existing children are left in place.
	/// </summary>
	internal ShapeContainer3 AddBackgroundShapes()
	{
		ShapeRecord shape = new ShapeRecord(OwnerDocument);
		shape.ShapeType = EscherShapeType.msosptRectangle;
		shape.HasAnchor = true;
		shape.HasShapePath = true;
		shape.IsBackground = true;
		shape.ShapeId = 1025;
		OptionsRecord2 options = new OptionsRecord2(OwnerDocument);
		options.Properties.Add(new SimpleProperty(447, false, 1048576u));
		options.Properties.Add(new SimpleProperty(459, false, 0u));
		options.Properties.Add(new SimpleProperty(511, false, 524288u));
		options.Properties.Add(new SimpleProperty(772, false, 9u));
		options.Properties.Add(new SimpleProperty(831, false, 65537u));
		// The header instance holds the property count, 5 here; the builders set it after adding
		// their properties.
		options.RecordHeader.SetInstance(options.Properties.Count);
		ClientDataRecord clientData = new ClientDataRecord(OwnerDocument);
		byte[] data = new byte[4];
		data[0] = 1;
		clientData.SetData(data);
		ShapeAnchorRecord transform = new ShapeAnchorRecord(OwnerDocument);
		transform.LineWidth = 6291520u;
		Children.Add(shape);
		Children.Add(options);
		Children.Add(transform);
		Children.Add(clientData);
		// Returns the same container so the call can be chained.
		return this;
	}

	internal void ApplyBackground(Document document, Background background)
	{
		if (background.Type == BackgroundType.NoBackground)
		{
			return;
		}
		// Runs only after the NoBackground check, so a call without a background never creates
		// Escher data. EnsureEscherData returns early for a null document, so picture and texture
		// fills need a document whose Escher data is already set.
		EnsureEscherData(document);
		EscherDocumentData escher = document.Escher;
		switch (background.Type)
		{
		case BackgroundType.Gradient:
			ApplyGradient(background.Gradient);
			break;
		case BackgroundType.Picture:
		case BackgroundType.Texture:
			if (background.ImageBytes != null || background.Picture != null)
			{
				backgroundBlip = new BlipStoreEntry(OwnerDocument);
				backgroundBlip.SetImage(background.ImageRecord);
				// Removing 390 and 384 first makes ApplyPictureFill add them anew instead of
				// updating the old values.
				Options.Properties.Remove(390);
				Options.Properties.Remove(384);
				escher.DrawingGroup.BlipStore.Children.Add(backgroundBlip);
				// The entry is appended before the count is taken, so pib is its one-based
				// position, which matches the pib - 1 lookup in GetFillEntry; with two entries
				// already present it becomes 3.
				int pib = escher.DrawingGroup.BlipStore.Children.Count;
				ApplyPictureFill(background, pib);
			}
			break;
		case BackgroundType.Color:
			ApplyFillColor(background.Color);
			break;
		}
		// Every non-color type, including a picture or texture with no image, ends by overwriting
		// 447 with 1310740. A color fill keeps the bit changes that ApplyFillColor made.
		if (background.Type != BackgroundType.Color)
		{
			SetProperty(Options.Properties, 1310740u, 447, false);
		}
	}

	/// <summary>
	/// Set gradient background properties
	/// </summary>
	internal void ApplyGradient(BackgroundGradient gradient)
	{
		// White is not written because GetFillColor already returns white for an absent color.
		if (gradient.Color1 != Color.White)
		{
			uint value = NamedColor.ToPacked(gradient.Color1);
			SetProperty(Options.Properties, value, 385, false);
		}
		if (gradient.Color2 != Color.White)
		{
			uint value2 = NamedColor.ToPacked(gradient.Color2);
			SetProperty(Options.Properties, value2, 387, false);
		}
		// Focus, fill type, fill rectangle and shade are written in turn; ToGradientStyle and
		// ToGradientVariant read the same ids back.
		SetGradientFocus(gradient.ShadingStyle);
		SetGradientFillType(gradient.ShadingStyle);
		SetGradientFillRect(gradient.ShadingStyle, gradient.ShadingVariant);
		SetGradientFillShade(gradient.ShadingStyle, gradient.ShadingVariant);
	}

	internal void ApplyPictureFill(Background background, int pib)
	{
		// A picture gets fill type 3, and any other type, in practice texture, gets 2.
		if (background.Type != BackgroundType.Picture)
		{
			SetProperty(Options.Properties, 2u, 384, false);
		}
		else
		{
			SetProperty(Options.Properties, 3u, 384, false);
		}
		if (background.PictureBackColor != Color.White)
		{
			uint value = NamedColor.ToPacked(background.PictureBackColor);
			SetProperty(Options.Properties, value, 387, false);
		}
		// Only this property is created with the complex flag set; SetProperty ignores that flag
		// when 390 already exists.
		SetProperty(Options.Properties, (uint)pib, 390, true);
		SetProperty(Options.Properties, 2u, 392, false);
	}

	internal void ApplyFillColor(Color color)
	{
		uint packed = NamedColor.ToPacked(color);
		// A packed value of 4278190080 clears the mask-16 bit of 447, seeding the property with
		// 1048576 if it is absent, and writes no color.
		if (packed == 4278190080u)
		{
			SetPropertyBits(Options.Properties, 447, 16, 4, 0, 1048576u);
			return;
		}
		// Otherwise the bit is set, and the color goes to 385 unless it equals packed white, which
		// GetFillColor returns by default anyway.
		uint white = NamedColor.PackColor(Color.White, true);
		SetPropertyBits(Options.Properties, 447, 16, 4, 1, 1048592u);
		if (packed != white)
		{
			SetProperty(Options.Properties, packed, 385, false);
		}
		// Opacity goes to 386 only when GetOpacity yields a real value.
		uint opacity = GetOpacity(color.A);
		if (opacity != uint.MaxValue)
		{
			SetProperty(Options.Properties, opacity, 386, false);
		}
	}

	internal void BuildTextWatermark(int shapeId, TextWatermark textWatermark)
	{
		ShapeRecord shape = new ShapeRecord(OwnerDocument);
		shape.ShapeType = EscherShapeType.msosptTextPlainText;
		shape.HasShapePath = true;
		shape.HasAnchor = true;
		OptionsRecord2 options = new OptionsRecord2(OwnerDocument);
		if (textWatermark.Layout == WatermarkLayout.Diagonal)
		{
			// Diagonal layout adds property 4, the id that ApplyTextBoxFormat uses for rotation.
			options.Properties.Add(new SimpleProperty(4, false, 20643840u));
		}
		// A null text becomes empty and is null-terminated once before UTF-16LE encoding: "DRAFT"
		// becomes six characters, 12 bytes, and text that already ends in a null gets no second
		// one.
		textWatermark.Text = textWatermark.Text == null ? string.Empty : textWatermark.Text;
		byte[] text = Encoding.Unicode.GetBytes(textWatermark.Text.EndsWith("\0") ? textWatermark.Text : (textWatermark.Text + "\0"));
		BinaryBlob textProperty = new BinaryBlob(192, false, text.Length);
		textProperty.SetData(text);
		options.Properties.Add(textProperty);
		// Whole points are shifted into the upper 16 bits, with any fraction dropped: size 36
		// gives 2359296.
		uint fontSize = (uint)((int)textWatermark.FontSize << 16);
		options.Properties.Add(new SimpleProperty(195, false, fontSize));
		byte[] fontName = Encoding.Unicode.GetBytes(textWatermark.FontName.EndsWith("\0") ? textWatermark.FontName : (textWatermark.FontName + "\0"));
		BinaryBlob fontProperty = new BinaryBlob(197, false, fontName.Length);
		fontProperty.SetData(fontName);
		options.Properties.Add(fontProperty);
		uint color = NamedColor.ToPacked(textWatermark.Color);
		options.Properties.Add(new SimpleProperty(385, false, color));
		if (textWatermark.Semitransparent)
		{
			// 32768 is half of 65536.
			options.Properties.Add(new SimpleProperty(386, false, 32768u));
		}
		options.Properties.Add(new SimpleProperty(447, false, 1048529u));
		options.Properties.Add(new SimpleProperty(511, false, 524288u));
		options.Properties.Add(new SimpleProperty(959, false, 2097184u));
		// The shape id appears only in this name blob and is never assigned to the ShapeRecord: id
		// 2050 becomes six characters, 12 bytes.
		string s = "\0" + shapeId.ToString() + "\0";
		byte[] array = Encoding.Unicode.GetBytes(s);
		BinaryBlob nameProperty = new BinaryBlob(896, false, array.Length);
		nameProperty.SetData(array);
		options.Properties.Add(nameProperty);
		options.RecordHeader.SetInstance(options.Properties.Count);
		ShapeAnchorRecord transform = new ShapeAnchorRecord(OwnerDocument);
		transform.ShapeLeft = 2u;
		transform.ShapeRight = 2u;
		transform.ShapeTop = 0u;
		transform.ShapeBottom = 0u;
		transform.SetVisible(false);
		transform.SetAnchored(false);
		BinaryDataRecord anchorData = new BinaryDataRecord(OwnerDocument);
		byte[] anchorBytes = new byte[4];
		anchorBytes[0] = 2;
		anchorData.SetData(anchorBytes);
		ClientDataRecord clientData = new ClientDataRecord(OwnerDocument);
		byte[] clientBytes = new byte[4];
		clientBytes[0] = 1;
		clientData.SetData(clientBytes);
		// Child order here is shape, options, anchor transform, binary data, client data.
		Children.Add(shape);
		Children.Add(options);
		Children.Add(transform);
		Children.Add(anchorData);
		Children.Add(clientData);
	}

	internal void BuildPictureWatermark(int shapeId, PictureWatermark pictureWatermark)
	{
		BlipRecord blip = null;
		ShapeRecord shape = new ShapeRecord(OwnerDocument);
		shape.ShapeType = EscherShapeType.msosptPictureFrame;
		shape.HasShapePath = true;
		shape.HasAnchor = true;
		OptionsRecord2 options = new OptionsRecord2(OwnerDocument);
		// The same 260/262 pair that BuildPictureFrame, ApplyPictureOptions and
		// AddAspectLockOptions write.
		options.Properties.Add(new SimpleProperty(260, true, 1u));
		options.Properties.Add(new SimpleProperty(262, false, 2u));
		// Washout uses ids 264 and 265, the same ids ApplyPictureOptions uses for contrast and
		// brightness.
		if (pictureWatermark.IsWashout)
		{
			options.Properties.Add(new SimpleProperty(264, false, 19661u));
			options.Properties.Add(new SimpleProperty(265, false, 22938u));
		}
		options.Properties.Add(new SimpleProperty(511, false, 524288u));
		options.Properties.Add(new SimpleProperty(959, false, 2097184u));
		string s = "\0" + shapeId.ToString() + "\0";
		byte[] array = Encoding.Unicode.GetBytes(s);
		BinaryBlob nameProperty = new BinaryBlob(896, false, array.Length);
		nameProperty.SetData(array);
		options.Properties.Add(nameProperty);
		options.RecordHeader.SetInstance(options.Properties.Count);
		// A blip store entry is built only when OriginalPib is -1; otherwise BackgroundBlip keeps
		// whatever it already held.
		if (pictureWatermark.OriginalPib == -1)
		{
			if (pictureWatermark.WordPicture.IsMetaFile)
			{
				blip = new MetafileBlip(pictureWatermark.WordPicture.ImageRecord, OwnerDocument);
			}
			else
			{
				bool isBitmap = IsBitmapFormat(pictureWatermark.Picture.RawFormat);
				blip = new BitmapBlip(pictureWatermark.WordPicture.ImageRecord, isBitmap, OwnerDocument);
			}
			Guid uid = blip.GetUid();
			BlipStoreEntry entry = new BlipStoreEntry(OwnerDocument);
			// The header instance, PitchAndFamily and Charset all take the blip type, and
			// Signature holds the blip uid's 16 bytes; AddPictureShape and BuildPictureFrame fill
			// the header the same way.
			entry.RecordHeader.SetInstance((int)blip.BlipType);
			entry.Header.PitchAndFamily = (int)blip.BlipType;
			entry.Header.Charset = (int)blip.BlipType;
			entry.Header.Signature = uid.ToByteArray();
			entry.Header.Weight = 255;
			entry.Header.RangeFlags2 = 1;
			entry.Blip = blip;
			BackgroundBlip = entry;
		}
		ShapeAnchorRecord transform = new ShapeAnchorRecord(OwnerDocument);
		transform.ShapeLeft = 2u;
		transform.ShapeRight = 2u;
		transform.ShapeTop = 0u;
		transform.ShapeBottom = 0u;
		transform.SetVisible(false);
		transform.SetAnchored(false);
		BinaryDataRecord anchorData = new BinaryDataRecord(OwnerDocument);
		byte[] anchorBytes = new byte[4];
		anchorBytes[0] = 2;
		anchorData.SetData(anchorBytes);
		ClientDataRecord clientData = new ClientDataRecord(OwnerDocument);
		byte[] clientBytes = new byte[4];
		clientBytes[0] = 1;
		clientData.SetData(clientBytes);
		// Unlike BuildTextWatermark, the anchor transform is appended last here.
		Children.Add(shape);
		Children.Add(options);
		Children.Add(anchorData);
		Children.Add(clientData);
		Children.Add(transform);
	}

	public ShapeContainer3 AddPictureShape(DocPicture picture, PictureOptions pictureOptions)
	{
		BlipRecord blip;
		// Metafiles get a MetafileBlip; anything else becomes a BitmapBlip, flagged as a bitmap
		// only for PNG, BMP or MemoryBmp formats.
		if (picture.ImageRecord.IsMetafile)
		{
			blip = new MetafileBlip(picture.ImageRecord, OwnerDocument);
		}
		else
		{
			bool isBitmap = IsBitmapFormat(picture.Image.RawFormat);
			blip = new BitmapBlip(picture.ImageRecord, isBitmap, OwnerDocument);
		}
		ShapeRecord shape = new ShapeRecord(OwnerDocument);
		shape.ShapeType = EscherShapeType.msosptPictureFrame;
		shape.HasShapePath = true;
		shape.HasAnchor = true;
		Children.Add(shape);
		OptionsRecord2 options = new OptionsRecord2(OwnerDocument);
		// Starts from the picture's existing options when its container has one, otherwise from an
		// empty table.
		if (picture.PictureShape.Container != null && picture.PictureShape.Container.Options != null)
		{
			options = picture.PictureShape.Container.Options.CloneBase() as OptionsRecord2;
		}
		// The table must be a child before ApplyPictureOptions runs, since that method finds it
		// through Options; SetInstance then counts the properties it added.
		Children.Add(options);
		ApplyPictureOptions(pictureOptions);
		options.RecordHeader.SetInstance(options.Properties.Count);
		BlipStoreEntry entry = new BlipStoreEntry(OwnerDocument);
		entry.RecordHeader.SetInstance((int)blip.BlipType);
		entry.Header.PitchAndFamily = (int)blip.BlipType;
		entry.Header.Charset = (int)blip.BlipType;
		entry.Header.Signature = blip.GetUid().ToByteArray();
		entry.Header.Weight = 255;
		entry.Header.RangeFlags2 = 1;
		entry.Blip = blip;
		// The entry is held only in BackgroundBlip and is not added to the document's blip store;
		// WriteTo emits it after the container.
		BackgroundBlip = entry;
		BinaryDataRecord anchorData = new BinaryDataRecord(OwnerDocument);
		anchorData.SetData(new byte[4]);
		ClientDataRecord clientData = new ClientDataRecord(OwnerDocument);
		byte[] clientBytes = new byte[4];
		clientBytes[0] = 1;
		clientData.SetData(clientBytes);
		Children.Add(anchorData);
		Children.Add(clientData);
		// Shape is found among the children, so this works only because the shape record was added
		// above.
		Shape.ShapeId = pictureOptions.ShapeId;
		ShapeAnchorRecord transform = new ShapeAnchorRecord(OwnerDocument);
		Children.Add(transform);
		// Left and right take the horizontal and vertical alignments, and top and bottom take the
		// horizontal and vertical origins.
		transform.ShapeLeft = (uint)(int)pictureOptions.HorizontalAlignment;
		transform.ShapeTop = (uint)(int)pictureOptions.HorizontalOrigin;
		transform.ShapeRight = (uint)(int)pictureOptions.VerticalAlignment;
		transform.ShapeBottom = (uint)(int)pictureOptions.VerticalOrigin;
		transform.SetVisible(picture.LayoutInCell);
		transform.SetAnchored(picture.AllowOverlap);
		return this;
	}

	public ShapeContainer3 BuildPictureFrame(DocPicture picture)
	{
		ShapeRecord shape = new ShapeRecord(OwnerDocument);
		shape.ShapeType = EscherShapeType.msosptPictureFrame;
		shape.HasShapePath = true;
		shape.HasAnchor = true;
		OptionsRecord2 options = new OptionsRecord2(OwnerDocument);
		options.Properties.Add(new SimpleProperty(260, true, 1u));
		options.Properties.Add(new SimpleProperty(262, false, 2u));
		if (!string.IsNullOrEmpty(picture.AlternativeText))
		{
			// Any earlier alternative text property is dropped so the new null-terminated one
			// replaces it.
			if (options.Properties.ContainsKey(897))
			{
				options.Properties.Remove(897);
			}
			byte[] altText = Encoding.Unicode.GetBytes(picture.AlternativeText + "\0");
			BinaryBlob altTextProperty = new BinaryBlob(897, false, altText.Length);
			altTextProperty.SetData(altText);
			options.Properties.Add(altTextProperty);
		}
		options.RecordHeader.SetInstance(options.Properties.Count);
		BlipRecord blip;
		if (picture.ImageRecord.IsMetafile)
		{
			blip = new MetafileBlip(picture.ImageRecord, OwnerDocument);
		}
		else
		{
			bool isBitmap = IsBitmapFormat(picture.ImageRecord.Format);
			blip = new BitmapBlip(picture.ImageRecord, isBitmap, OwnerDocument);
		}
		Guid uid = blip.GetUid();
		BlipStoreEntry entry = new BlipStoreEntry(OwnerDocument);
		entry.RecordHeader.SetInstance((int)blip.BlipType);
		entry.Header.PitchAndFamily = (int)blip.BlipType;
		entry.Header.Charset = (int)blip.BlipType;
		entry.Header.Signature = uid.ToByteArray();
		entry.Header.Weight = 255;
		entry.Header.RangeFlags2 = 1;
		// HasBlip is set only in this builder.
		entry.HasBlip = true;
		entry.Blip = blip;
		BinaryDataRecord anchorData = new BinaryDataRecord(OwnerDocument);
		byte[] anchorBytes = new byte[4];
		// Only the last of the four anchor bytes is set, to 128, as in AddPictureFrame.
		anchorBytes[3] = 128;
		anchorData.SetData(anchorBytes);
		Children.Add(shape);
		Children.Add(options);
		Children.Add(anchorData);
		// The picture's own anchor record object is added here, not a new one, so both containers
		// refer to the same ShapeAnchorRecord.
		if (picture.PictureShape.Container != null && picture.PictureShape.Container.Transform != null)
		{
			Children.Add(picture.PictureShape.Container.Transform);
		}
		BackgroundBlip = entry;
		// Only alternative text, chromakey and the four crops are carried over; the other
		// PictureOptions members keep their default values.
		PictureOptions pictureOptions = new PictureOptions();
		pictureOptions.AlternativeText = picture.AlternativeText;
		pictureOptions.Chromakey = picture.Chromakey;
		pictureOptions.CropFromBottom = picture.CropFromBottom;
		pictureOptions.CropFromLeft = picture.CropFromLeft;
		pictureOptions.CropFromRight = picture.CropFromRight;
		pictureOptions.CropFromTop = picture.CropFromTop;
		ApplyPictureOptions(pictureOptions);
		return this;
	}

	public ShapeContainer3 BuildTextBox(TextBoxFormat textBoxFormat)
	{
		ShapeRecord shape = new ShapeRecord(OwnerDocument);
		shape.ShapeType = EscherShapeType.msosptTextBox;
		shape.HasShapePath = true;
		shape.HasAnchor = true;
		Children.Add(shape);
		OptionsRecord2 options = new OptionsRecord2(OwnerDocument);
		Children.Add(options);
		// The options record is added before ApplyTextBoxFormat because that method reaches the
		// table through Options.
		ApplyTextBoxFormat(textBoxFormat);
		options.RecordHeader.SetInstance(options.Properties.Count);
		BinaryDataRecord anchorData = new BinaryDataRecord(OwnerDocument);
		anchorData.SetData(new byte[4]);
		ClientDataRecord clientData = new ClientDataRecord(OwnerDocument);
		byte[] clientBytes = new byte[4];
		clientBytes[0] = 1;
		clientData.SetData(clientBytes);
		ClientTextboxRecord clientTextbox = new ClientTextboxRecord(OwnerDocument);
		clientTextbox.TextboxId = (int)textBoxFormat.TextBoxIdentificator;
		Children.Add(anchorData);
		Children.Add(clientData);
		Children.Add(clientTextbox);
		ShapeAnchorRecord transform = new ShapeAnchorRecord(OwnerDocument);
		Children.Add(transform);
		// Transform is looked up after the add, so these writes land on the record just appended.
		Transform.ShapeLeft = (uint)(int)textBoxFormat.HorizontalAlignment;
		Transform.ShapeRight = (uint)(int)textBoxFormat.VerticalAlignment;
		// Inline text boxes use fixed values for top, bottom, line width and fill color; every
		// other wrapping style takes the two origins.
		if (textBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
		{
			Transform.ShapeTop = (uint)(int)textBoxFormat.HorizontalOrigin;
			Transform.ShapeBottom = (uint)(int)textBoxFormat.VerticalOrigin;
		}
		else
		{
			Transform.ShapeTop = 3u;
			Transform.ShapeBottom = 3u;
			Transform.LineWidth = 6291456u;
			Transform.SetFillColorValue(65537u);
		}
		Shape.ShapeId = textBoxFormat.TextBoxShapeID;
		return this;
	}

	public bool IsVectorFormat(System.Drawing.Imaging.ImageFormat format)
	{
		if (format.Equals(System.Drawing.Imaging.ImageFormat.Emf))
		{
			return true;
		}
		return format.Equals(System.Drawing.Imaging.ImageFormat.Wmf);
	}

	private bool IsBitmapFormat(System.Drawing.Imaging.ImageFormat format)
	{
		if (format.Equals(System.Drawing.Imaging.ImageFormat.Png))
		{
			return true;
		}
		if (format.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
		{
			return true;
		}
		return format.Equals(System.Drawing.Imaging.ImageFormat.MemoryBmp);
	}

	public void WriteTo(Stream stream)
	{
		// The container is written first and its blip entry right after it, the pair that Load
		// reads back as records[0] and records[1].
		WriteRecord(stream);
		if (BackgroundBlip != null)
		{
			BackgroundBlip.WriteRecord(stream);
		}
	}

	internal ShapeContainer3 AddPictureFrame()
	{
		ShapeRecord shape = new ShapeRecord(OwnerDocument);
		shape.ShapeType = EscherShapeType.msosptPictureFrame;
		shape.HasShapePath = true;
		shape.HasAnchor = true;
		OptionsRecord2 options = new OptionsRecord2(OwnerDocument);
		// Property 127 is seeded with 20971840, the same default ApplyTextBoxFormat uses for that
		// id.
		options.Properties.Add(new SimpleProperty(127, false, 20971840u));
		options.RecordHeader.SetInstance(options.Properties.Count);
		BinaryDataRecord anchorData = new BinaryDataRecord(OwnerDocument);
		byte[] anchorBytes = new byte[4];
		anchorBytes[3] = 128;
		anchorData.SetData(anchorBytes);
		ShapeAnchorRecord transform = new ShapeAnchorRecord(OwnerDocument);
		transform.SetFillColorValue(65537u);
		Children.Add(shape);
		Children.Add(options);
		Children.Add(transform);
		Children.Add(anchorData);
		return this;
	}

	internal void AddAspectLockOptions()
	{
		// Adds the 260/262 pair only when no options record exists, appending it after any
		// existing children.
		if (Options == null)
		{
			OptionsRecord2 options = new OptionsRecord2(OwnerDocument);
			options.Properties.Add(new SimpleProperty(260, true, 1u));
			options.Properties.Add(new SimpleProperty(262, false, 2u));
			options.RecordHeader.SetInstance(options.Properties.Count);
			Children.Add(options);
		}
	}

	public static ShapeContainer3 Load(int length, Stream stream, Document document)
	{
		EscherRecordList records = new EscherRecordList(document);
		records.Read(stream, length);
		// Returns null when the first record read is not a shape container; a second record is
		// kept only if it is a BlipStoreEntry.
		ShapeContainer3 container = records[0] as ShapeContainer3;
		if (container != null && records.Count > 1)
		{
			container.BackgroundBlip = records[1] as BlipStoreEntry;
		}
		return container;
	}

	public static BlipRecord FindPictureEntry(EscherRecord record)
	{
		// A null record throws NullReferenceException and a record of another type throws
		// ArgumentException.
		if (record == null)
		{
			throw new NullReferenceException();
		}
		ShapeContainer3 container = record as ShapeContainer3;
		if (container == null)
		{
			throw new ArgumentException();
		}
		ShapeRecord shape = container.Shape;
		if (container.BackgroundBlip == null || container.BackgroundBlip.Blip == null)
		{
			return null;
		}
		// Only picture frames and NotPrimitive shapes expose their blip; every other shape type
		// returns null even when a blip is present.
		if (shape.ShapeType == EscherShapeType.msosptPictureFrame || shape.ShapeType == EscherShapeType.msosptNotPrimitive)
		{
			return container.BackgroundBlip.Blip;
		}
		return null;
	}

	internal override EscherRecord Clone()
	{
		ShapeContainer3 copy = (ShapeContainer3)base.CloneBase();
		// BackgroundBlip lives outside Children, so it is cloned separately, and the copy keeps
		// the same owner document.
		if (backgroundBlip != null)
		{
			copy.BackgroundBlip = (BlipStoreEntry)backgroundBlip.CloneBase();
		}
		copy.OwnerDocument = OwnerDocument;
		return copy;
	}

	internal override void SetDocument(Document document)
	{
		OwnerDocument = document;
		RecordHeader.OwnerDocument = document;
		// Only direct children are reassigned; records nested inside them keep their owner.
		foreach (EscherRecord child in Children)
		{
			child.OwnerDocument = document;
			child.RecordHeader.OwnerDocument = document;
		}
		if (BackgroundBlip == null)
		{
			return;
		}
		BackgroundBlip.OwnerDocument = document;
		BackgroundBlip.RecordHeader.OwnerDocument = document;
		BlipRecord blip = BackgroundBlip.Blip;
		if (blip == null)
		{
			return;
		}
		blip.OwnerDocument = document;
		blip.RecordHeader.OwnerDocument = document;
		// Size and format are saved first because the image is re-added to the target document's
		// Images and replaced by the returned object, then restored on it.
		Size size = blip.Image.Size;
		System.Drawing.Imaging.ImageFormat format = blip.Image.Format;
		if (blip is MetafileBlip)
		{
			((MetafileBlip)blip).Image = document.Images.AddMetafile(blip.Image.RawData, true);
		}
		else
		{
			blip.Image = document.Images.AddImage(blip.Image.ImageBytes);
		}
		blip.Image.Size = size;
		blip.Image.Format = format;
	}

	internal void ResetFlags()
	{
		Shape.IsOleShape = false;
		if (Options.Properties.ContainsKey(267))
		{
			Options.Properties.Remove(267);
		}
		// Clears the bit selected by mask 1 and shift 1 of property 319 when that property is
		// present.
		SimpleProperty property = (SimpleProperty)Options.Properties[319];
		if (property != null)
		{
			property.Value = (uint)BinaryStreamHelper.SetBits((int)property.Value, 1, 1, 0);
		}
	}

	internal void ApplyTextBoxFormat(TextBoxFormat textBoxFormat)
	{
		PropertyTable properties = Options.Properties;
		if (textBoxFormat.Rotation != 0f)
		{
			// Degrees are scaled by 65536: 45 becomes 2949120. A rotation of 0 writes nothing.
			uint rotation = (uint)(textBoxFormat.Rotation * 65536f);
			SetProperty(properties, rotation, 4, false);
		}
		if (textBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			// Inline wrapping clears the mask-64 bit of 127, seeding 20971840 when the property is
			// absent.
			SetPropertyBits(properties, 127, 64, 6, 0, 20971840u);
		}
		if (properties.ContainsKey(128))
		{
			properties.Remove(128);
		}
		// Property 128 is always replaced with the identifier, while 138 is rewritten only when it
		// already exists.
		properties.Add(new SimpleProperty(128, false, (uint)textBoxFormat.TextBoxIdentificator));
		if (properties.ContainsKey(138))
		{
			properties.Remove(138);
			properties.Add(new SimpleProperty(138, false, (uint)textBoxFormat.TextBoxShapeID));
		}
		// Widths are multiplied by 12700, so 2 becomes 25400; the 0.75 default is not written.
		float lineWidth = textBoxFormat.LineWidth * 12700f;
		if (textBoxFormat.LineWidth != 0.75f)
		{
			SetProperty(properties, (uint)lineWidth, 459, false);
		}
		if (textBoxFormat.LineDashing != LineDashing.Solid)
		{
			SetProperty(properties, (uint)(int)textBoxFormat.LineDashing, 462, false);
		}
		if (textBoxFormat.LineStyle != TextBoxLineStyle.Simple)
		{
			SetProperty(properties, (uint)(int)textBoxFormat.LineStyle, 461, false);
		}
		uint lineColor = NamedColor.ToPacked(textBoxFormat.LineColor);
		uint black = NamedColor.ToPacked(Color.Black);
		// The comparison uses ToPacked, but the value written uses PackColor with its flag set;
		// opacity goes to 449 only for a non-black line.
		if (lineColor != black)
		{
			lineColor = NamedColor.PackColor(textBoxFormat.LineColor, true);
			SetProperty(properties, lineColor, 448, false);
			uint opacity = GetOpacity(textBoxFormat.LineColor.A);
			if (opacity != uint.MaxValue)
			{
				SetProperty(properties, opacity, 449, false);
			}
		}
		if (textBoxFormat.NoLine)
		{
			SetPropertyBits(properties, 511, 8, 3, 0, 524288u);
		}
		// Inline clears the mask-1 bit of 959; otherwise, below-text sets the mask-32 bit, seeding
		// 2097184 as the watermarks do.
		if (textBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			SetPropertyBits(properties, 959, 1, 0, 0, 2097152u);
		}
		else if (textBoxFormat.IsBelowText)
		{
			SetPropertyBits(properties, 959, 32, 5, 1, 2097184u);
		}
		if (textBoxFormat.IsFitShapeToText)
		{
			SetPropertyBits(properties, 191, 31, 1, 1, 131072u);
		}
		// Margins are multiplied by 12700 and rounded, so 10 becomes 127000. The defaults 7.2 for
		// the sides and 3.6 for top and bottom are skipped, and the ids run 129 left, 130 top, 131
		// right, 132 bottom.
		if (textBoxFormat.InternalMargin.Left != 7.2f)
		{
			uint margin = (uint)Math.Round((double)(textBoxFormat.InternalMargin.Left * 12700f));
			SetProperty(properties, margin, 129, false);
		}
		if (textBoxFormat.InternalMargin.Right != 7.2f)
		{
			uint margin = (uint)Math.Round((double)(textBoxFormat.InternalMargin.Right * 12700f));
			SetProperty(properties, margin, 131, false);
		}
		if (textBoxFormat.InternalMargin.Top != 3.6f)
		{
			uint margin = (uint)Math.Round((double)(textBoxFormat.InternalMargin.Top * 12700f));
			SetProperty(properties, margin, 130, false);
		}
		if (textBoxFormat.InternalMargin.Bottom != 3.6f)
		{
			uint margin = (uint)Math.Round((double)(textBoxFormat.InternalMargin.Bottom * 12700f));
			SetProperty(properties, margin, 132, false);
		}
		// The fill is applied last, through ApplyBackground, and only when the format carries a
		// document.
		if (textBoxFormat.Document != null)
		{
			ApplyBackground(textBoxFormat.Document, textBoxFormat.FillEfects);
		}
	}

	internal void ApplyPictureOptions(PictureOptions pictureOptions)
	{
		PropertyTable properties = Options.Properties;
		// 260 and 262 are added only when missing, so a table cloned in AddPictureShape keeps its
		// own values.
		if (!properties.ContainsKey(260))
		{
			SetProperty(properties, 1u, 260, true);
		}
		if (!properties.ContainsKey(262))
		{
			SetProperty(properties, 2u, 262, false);
		}
		if (!string.IsNullOrEmpty(pictureOptions.AlternativeText))
		{
			if (properties.ContainsKey(897))
			{
				properties.Remove(897);
			}
			byte[] altText = Encoding.Unicode.GetBytes(pictureOptions.AlternativeText + "\0");
			BinaryBlob altTextProperty = new BinaryBlob(897, false, altText.Length);
			altTextProperty.SetData(altText);
			properties.Add(altTextProperty);
		}
		if (pictureOptions.IsBehindText)
		{
			SetPropertyBits(properties, 959, 32, 5, 1, 2097184u);
		}
		// Below 50, the truncated value times 655 is added to 4294934528 (2^32 minus 32768): 25
		// gives 4294950903. Above 50, the excess is scaled: 75 gives 16375.
		if (pictureOptions.Brightness != 50f)
		{
			uint brightness;
			if (pictureOptions.Brightness < 50f)
			{
				brightness = 4294934528u + (uint)pictureOptions.Brightness * 655u;
			}
			else
			{
				brightness = (uint)(pictureOptions.Brightness - 50f) * 655u;
			}
			SetProperty(properties, brightness, 265, false);
		}
		// Below 50, the truncated value times 1310 is written, so 25 gives 32750; any contrast
		// above 50 writes 0.
		if (pictureOptions.Contrast != 50f)
		{
			uint contrast = 0u;
			if (pictureOptions.Contrast < 50f)
			{
				contrast = 1310u * (uint)pictureOptions.Contrast;
			}
			SetProperty(properties, contrast, 264, false);
		}
		if (pictureOptions.PictureColor != PictureColor.Automatic)
		{
			if (pictureOptions.PictureColor == PictureColor.Grayscale)
			{
				// Grayscale sets the mask-4 bit of 319, and black-and-white sets both the mask-2
				// and mask-4 bits, each seeding a different default.
				SetPropertyBits(properties, 319, 4, 2, 1, 393220u);
			}
			if (pictureOptions.PictureColor == PictureColor.BlackAndWhite)
			{
				SetPropertyBits(properties, 319, 2, 1, 1, 393222u);
				SetPropertyBits(properties, 319, 4, 2, 1, 393222u);
			}
		}
		Color chromakey = pictureOptions.Chromakey;
		// A chromakey is written to 263 only when the color is not empty.
		if (!chromakey.IsEmpty)
		{
			uint packed = NamedColor.ToPacked(pictureOptions.Chromakey);
			SetProperty(properties, packed, 263, false);
		}
		if (pictureOptions.CropFromLeft != 0f)
		{
			// A negative crop is offset by 65536 before scaling, so it wraps into the upper range:
			// 0.25 gives 16384, and -0.25 gives 4294950912 (2^32 minus 16384).
			float cropLeft = (pictureOptions.CropFromLeft < 0f) ? (65536f + pictureOptions.CropFromLeft) : pictureOptions.CropFromLeft;
			SetProperty(properties, (uint)(cropLeft * 65536f), 258, false);
		}
		if (pictureOptions.CropFromRight != 0f)
		{
			float cropRight = (pictureOptions.CropFromRight < 0f) ? (65536f + pictureOptions.CropFromRight) : pictureOptions.CropFromRight;
			SetProperty(properties, (uint)(cropRight * 65536f), 259, false);
		}
		if (pictureOptions.CropFromTop != 0f)
		{
			float cropTop = (pictureOptions.CropFromTop < 0f) ? (65536f + pictureOptions.CropFromTop) : pictureOptions.CropFromTop;
			SetProperty(properties, (uint)(cropTop * 65536f), 256, false);
		}
		if (pictureOptions.CropFromBottom != 0f)
		{
			float cropBottom = (pictureOptions.CropFromBottom < 0f) ? (65536f + pictureOptions.CropFromBottom) : pictureOptions.CropFromBottom;
			SetProperty(properties, (uint)(cropBottom * 65536f), 257, false);
		}
		// Distances are multiplied by 12700; left and right default to 9 and top and bottom to 0,
		// and a default value is not written.
		if (pictureOptions.DistanceLeft != 9d)
		{
			SetProperty(properties, (uint)(pictureOptions.DistanceLeft * 12700f), 900, false);
		}
		if (pictureOptions.DistanceRight != 9d)
		{
			SetProperty(properties, (uint)(pictureOptions.DistanceRight * 12700f), 902, false);
		}
		if (pictureOptions.DistanceBottom != 0f)
		{
			SetProperty(properties, (uint)(pictureOptions.DistanceBottom * 12700f), 903, false);
		}
		if (pictureOptions.DistanceTop != 0f)
		{
			SetProperty(properties, (uint)(pictureOptions.DistanceTop * 12700f), 901, false);
		}
	}

	/// <summary>
	/// Updates an existing entry in place, which assumes it casts to SimpleProperty; isComplex is
	/// used only when the property is created.
	/// </summary>
	private void SetProperty(PropertyTable properties, uint value, int propertyId, bool isComplex)
	{
		if (properties.ContainsKey(propertyId))
		{
			SimpleProperty property = (SimpleProperty)properties[propertyId];
			if (property.Value != value)
			{
				property.Value = value;
			}
		}
		else
		{
			properties.Add(new SimpleProperty(propertyId, isComplex, value));
		}
	}

	/// <summary>
	/// The default only seeds a missing property before the bit is checked: ApplyFillColor seeding
	/// 1048592 already has its bit set, so nothing further changes.
	/// </summary>
	private void SetPropertyBits(PropertyTable properties, int propertyId, int mask, int shift, int bit, uint defaultValue)
	{
		if (!properties.ContainsKey(propertyId))
		{
			properties.Add(new SimpleProperty(propertyId, false, defaultValue));
		}
		SimpleProperty property = (SimpleProperty)properties[propertyId];
		int current = (int)BinaryStreamHelper.GetBits(property.Value, mask, shift);
		if (current != bit)
		{
			property.Value = (uint)BinaryStreamHelper.SetBits((int)property.Value, mask, shift, bit);
		}
	}

	private uint GetOpacity(byte alpha)
	{
		// A computed transparency of exactly zero returns uint.MaxValue, meaning nothing is
		// written. Otherwise the result is roughly alpha times 257, so alpha 128 gives 32896 and
		// alpha 0 gives 0.
		float transparency = (float)(100d - alpha / 2.55);
		if (transparency == 0f)
		{
			return uint.MaxValue;
		}
		return (uint)Math.Round((100f - transparency) * 655.35);
	}

	private void EnsureEscherData(Document document)
	{
		if (document == null)
		{
			return;
		}
		EscherDocumentData escher = document.Escher;
		// A missing Escher object, or one with no drawings, is replaced by a freshly initialized
		// one; otherwise only a missing blip store is added to the drawing group.
		if (escher == null || escher.Drawings.Count == 0)
		{
			escher = new EscherDocumentData(document);
			escher.Initialize();
			document.Escher = escher;
			return;
		}
		if (escher.DrawingGroup.BlipStore == null)
		{
			escher.DrawingGroup.Children.Add(new BlipStoreContainer(OwnerDocument));
		}
	}

	private GradientShadingVariant GetCornerShadingVariant()
	{
		uint fillToLeft = GetUIntProperty(397);
		uint fillToBottom = GetUIntProperty(400);
		// Mirrors SetGradientFillRect for corner gradients: left and bottom present gives Middle,
		// left alone gives Down, bottom alone gives Out, and neither gives Up.
		if (fillToLeft != uint.MaxValue)
		{
			return (fillToBottom != uint.MaxValue) ? GradientShadingVariant.ShadingMiddle : GradientShadingVariant.ShadingDown;
		}
		return (fillToBottom != uint.MaxValue) ? GradientShadingVariant.ShadingOut : GradientShadingVariant.ShadingUp;
	}

	private void SetGradientFocus(GradientShadingStyle shadingStyle)
	{
		// Horizontal writes no focus, so ToGradientStyle reads it back through the absent case.
		if (shadingStyle == GradientShadingStyle.Horizontal)
		{
			return;
		}
		uint focus;
		switch (shadingStyle)
		{
		case GradientShadingStyle.Vertical:
			focus = 4289069056u;
			break;
		case GradientShadingStyle.DiagonalUp:
			focus = 4286119936u;
			break;
		default:
			focus = 4292018176u;
			break;
		}
		SetProperty(Options.Properties, focus, 395, false);
	}

	private void SetGradientFillShade(GradientShadingStyle shadingStyle, GradientShadingVariant shadingVariant)
	{
		uint shade = 0u;
		// Corner gradients always get 100, and ShadingDown leaves shade at 0, so nothing is
		// written for it.
		if (shadingStyle == GradientShadingStyle.FromCorner)
		{
			shade = 100u;
		}
		else
		{
			switch (shadingVariant)
			{
			case GradientShadingVariant.ShadingUp:
				shade = 100u;
				break;
			case GradientShadingVariant.ShadingOut:
				shade = 4294967246u;
				break;
			case GradientShadingVariant.ShadingMiddle:
				shade = 50u;
				break;
			}
		}
		if (shade != 0u)
		{
			SetProperty(Options.Properties, shade, 396, false);
		}
	}

	private void SetGradientFillType(GradientShadingStyle shadingStyle)
	{
		uint fillType;
		// FromCorner writes 5, FromCenter writes 6, and every other style writes 7.
		switch (shadingStyle)
		{
		case GradientShadingStyle.FromCorner:
			fillType = 5u;
			break;
		case GradientShadingStyle.FromCenter:
			fillType = 6u;
			break;
		default:
			fillType = 7u;
			break;
		}
		SetProperty(Options.Properties, fillType, 384, false);
	}

	private void SetGradientFillRect(GradientShadingStyle shadingStyle, GradientShadingVariant shadingVariant)
	{
		uint left = 0u;
		uint right = 0u;
		uint top = 0u;
		uint bottom = 0u;
		// Non-corner gradients set all four edges to 32768, half of 65536. Corner gradients set
		// left/right for Down, top/bottom for Out, all four for Middle, and none for Up.
		if (shadingStyle != GradientShadingStyle.FromCorner)
		{
			left = right = bottom = top = 32768u;
		}
		else
		{
			if (shadingVariant == GradientShadingVariant.ShadingDown)
			{
				left = right = 65536u;
			}
			if (shadingVariant == GradientShadingVariant.ShadingOut)
			{
				top = bottom = 65536u;
			}
			if (shadingVariant == GradientShadingVariant.ShadingMiddle)
			{
				left = right = bottom = top = 65536u;
			}
		}
		if (left != 0u)
		{
			SetProperty(Options.Properties, left, 397, false);
		}
		if (right != 0u)
		{
			SetProperty(Options.Properties, right, 399, false);
		}
		if (top != 0u)
		{
			SetProperty(Options.Properties, top, 398, false);
		}
		if (bottom != 0u)
		{
			SetProperty(Options.Properties, bottom, 400, false);
		}
	}
}
