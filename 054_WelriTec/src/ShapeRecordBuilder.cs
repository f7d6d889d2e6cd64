/*
 * Builds and reads the records of one Escher shape container: a shape record, an options record of
 * numbered properties, layout, anchor, client data and text box records, plus one picture blip
 * entry kept in a field outside the child list. The Create and Apply methods add those child
 * records for page backgrounds, text and picture watermarks, pictures and text boxes, and fill the
 * options record mostly through SetProperty and SetPropertyBits. The Get methods read the same
 * properties back, treating uint.MaxValue from GetPropertyValue as not set, and turn them into
 * fill, gradient and image values. WriteTo and Load store the container followed by its picture
 * entry, and Clone and Attach carry that picture along when a shape is copied or moved to another
 * document.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Spire.CompoundFile.Doc;
using WelriTec.Core.TextLayout;
using WelriTec.Core.DataStreamParser;
using WelriTec.Core.DocFileParser;
using WelriTec.Core.DataStreamFormatter;
using WelriTec.Core.HeaderFooter;
using WelriTec.Core.TableLayout;
using WelriTec.Core.Fields;
using WelriTec.Core.Sections;
using WelriTec.Core;
using WelriTec.Core.Bookmarks;
using WelriTec.Core.Template;
using WelriTec.Core.TextHelper;
using WelriTec.Core.XMLTag;
using WelriTec.Core.Escher;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Core.TextRange;
using WelriTec.Core.RtfModel;
using WelriTec.Core.OleFormat;
using WelriTec.Core.Declaration;
using WelriTec;
using WelriTec.Base;
using WelriTec.Drawing;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Delegate;
using WelriTec.Actions;
using WelriTec.Formatting;
using WelriTec.Fields.Shapes;
using WelriTec.Utilities;
using System.Drawing;
using WelriTec.Fields;
using System.Drawing.Imaging;
using WelriTec.Fields.OleObjects;
using System.Resources;
using System.IO;
using WelriTec.Fields.DocPropertyTypes;
using WelriTec.Fields.ChartsProperties;
using WelriTec.Reporting;
using WelriTec.Fields.Shapes.Charts;
using WelriTec.Fields.Shapes.Charts.Base;
using WelriTec.Interface;

internal partial class ShapeRecordBuilder : EscherContainerBase
{
	/// <summary>
	/// Picture entry for this shape. It is not one of the child records, so WriteTo, Load, Clone
	/// and Attach each handle it separately from the child list.
	/// </summary>
	private PictureBlipEntry picture;

	/// <summary>
	/// Only read and written through GetHidden and SetHidden here; nothing else in this class
	/// consults it.
	/// </summary>
	private bool isHidden;

	#region Properties

	[System.Runtime.CompilerServices.SpecialName]
	internal PictureBlipEntry GetPicture()
	{
		return this.picture;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPicture(PictureBlipEntry value)
	{
		this.picture = value;
	}

	/// <summary>
	/// Returns the flag value of the options record's blip property, or -1 when that property is
	/// absent. There must be an options record, because the lookup is dereferenced without a null
	/// check.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int GetShapeIdValue()
	{
		if (this.GetShapeProperties().GetBlipPropertyOrNull() != null)
		{
			return (int)this.GetShapeProperties().GetBlipPropertyOrNull().FlagValue();
		}
		return -1;
	}

	/// <summary>
	/// Precondition: both the options record and its blip property must exist, since neither lookup
	/// is checked for null before the value is written.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetShapeIdValue(int value)
	{
		this.GetShapeProperties().GetBlipPropertyOrNull().FlagValue((uint)value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeRecord GetShapeRecord()
	{
		return this.FindChildRecord(typeof(ShapeRecord)) as ShapeRecord;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetShapeRecord(ShapeRecord value)
	{
		ShapeRecord current = (ShapeRecord)this.FindChildRecord(typeof(ShapeRecord));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal EscherOptRecord GetShapeProperties()
	{
		return this.FindChildRecord(typeof(EscherOptRecord)) as EscherOptRecord;
	}

	/// <summary>
	/// Same pattern as GetShapeIdValue, but over GetPropertyOrNull: the flag value cast to int, or
	/// -1 when there is no such property. An options record must exist.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int GetShapeOptionValue()
	{
		if (this.GetShapeProperties().GetPropertyOrNull() != null)
		{
			return (int)this.GetShapeProperties().GetPropertyOrNull().FlagValue();
		}
		else
		{
			return -1;
		}
	}

	/// <summary>
	/// Writes the value into options entry 128. It throws ArgumentNullException when there is no
	/// options record, and ArgumentException when entry 128 is not a FlaggedRecord, because the as
	/// cast then yields null. Both exceptions carry the same message argument.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetShapeOptionValue(int value)
	{
		if (this.GetShapeProperties() == null)
		{
			throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.DecodeString("ᱛᱝᱞ᱑᱗᱙᱖᱔᱘ᱚ᱒ᱜᱞᱛᱢ᱔ᱠ᱐᱌", 13));
		}

		FlaggedRecord optionEntry = this.GetShapeProperties().GetProperties()[128] as FlaggedRecord;

		if (optionEntry == null)
		{
			throw new ArgumentException(Spire.CompoundFile.Doc.ClipboardData.DecodeString("ᱛᱝᱞ᱑᱗᱙᱖᱔᱘ᱚ᱒ᱜᱞᱛᱢ᱔ᱠ᱐᱌", 13));
		}

		optionEntry.FlagValue((uint)value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeLayoutRecord GetShapeLayout()
	{
		return this.FindChildRecord(typeof(ShapeLayoutRecord)) as ShapeLayoutRecord;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetHidden()
	{
		return this.isHidden;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetHidden(bool value)
	{
		this.isHidden = value;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Creates an empty container with the msofbtSpContainer record type. The Create and Apply
	/// methods add the children afterwards, so the Get methods return null until one of them has
	/// run.
	/// </summary>
	internal ShapeRecordBuilder(WelriTec.Document document) : base(WelriTec.Core.Escher.MSOFBT.msofbtSpContainer, document)
	{ }

	/// <summary>
	/// Returns uint.MaxValue when there is no options record. The Get methods below treat that same
	/// value as "property not set", so a real stored value of uint.MaxValue cannot be told apart
	/// from a missing one.
	/// </summary>
	public uint GetPropertyValue(int propertyId)
	{
		EscherOptRecord properties = this.GetShapeProperties();

		if (properties != null)
		{
			return properties.GetPropertyValue(propertyId);
		}

		return uint.MaxValue;
	}

	/// <summary>
	/// Counterpart of GetPropertyValue for properties that carry a byte payload. It returns null
	/// rather than throwing when the shape has no options record.
	/// </summary>
	public byte[] GetComplexProperty(int propertyId)
	{
		EscherOptRecord properties = this.GetShapeProperties();

		if (properties != null)
		{
			return properties.GetPropertyBytes(propertyId);
		}

		return null;
	}

	/// <summary>
	/// Three outcomes: no options record gives false; an options record without entry 447 gives
	/// true, so a missing entry counts as filled; otherwise the bit with value 16 decides. For
	/// example, 1048592 gives true and 1048576 gives false, the two defaults ApplyBackgroundColor
	/// writes.
	/// </summary>
	internal bool HasBackgroundFill()
	{
		if (this.GetShapeProperties() == null)
		{
			return false;
		}

		if (!this.GetShapeProperties().GetProperties().ContainsKey(447))
		{
			return true;
		}

		uint fillFlags = GetPropertyValue(447);

		// Reached when entry 447 exists but GetPropertyValue still reports not set, so this guard
		// is kept separate from the missing-key case above.
		if (fillFlags == uint.MaxValue)
			return false;

		return (fillFlags & 16u) == 16u;
	}

	/// <summary>
	/// Casts the raw value of property 384 to the fill type enum and falls back to msofillSolid
	/// when the property is not set. Values outside the enum are cast through unchanged.
	/// </summary>
	internal WelriTec.BackgroundFillType GetBackgroundFillType()
	{
		uint fillType = GetPropertyValue(384);

		if (fillType != uint.MaxValue)
			return (WelriTec.BackgroundFillType)(int)fillType;

		return WelriTec.BackgroundFillType.msofillSolid;
	}

	/// <summary>
	/// Maps property 384 to the document background kind. If it is not set, the result is
	/// NoBackground, and a pattern fill also maps to NoBackground. Texture and Picture map to their
	/// own kinds, and every other fill type, solid included, falls through to Gradient.
	/// </summary>
	internal WelriTec.Documents.BackgroundType GetBackgroundType()
	{
		uint fillValue = this.GetPropertyValue(384);

		if (fillValue == uint.MaxValue)
		{
			return WelriTec.Documents.BackgroundType.NoBackground;
		}

		WelriTec.BackgroundFillType fillType = (WelriTec.BackgroundFillType)(int)fillValue;

		switch (fillType)
		{
			case WelriTec.BackgroundFillType.msofillPattern:
				return WelriTec.Documents.BackgroundType.NoBackground;
			case WelriTec.BackgroundFillType.msofillTexture:
				return WelriTec.Documents.BackgroundType.Texture;
			case WelriTec.BackgroundFillType.msofillPicture:
				return WelriTec.Documents.BackgroundType.Picture;
		}

		return WelriTec.Documents.BackgroundType.Gradient;
	}

	/// <summary>
	/// Resolves property 390 as a 1-based index into the drawing group's blip store and returns
	/// that entry's image data. It returns null when the index is not set or out of range, when the
	/// entry has no blip, or when reading the image throws.
	/// </summary>
	internal ImageData GetLinkedImage(DocumentDrawing drawing)
	{
		uint pictureIndex = GetPropertyValue(390);

		if (pictureIndex == uint.MaxValue)
		{
			return null;
		}

		// The unsigned subtraction turns index 0 into 4294967295, which is never below the child
		// count, so 0 is rejected together with indexes past the end. For example, index 1 reads
		// slot 0, and index 0 returns null.
		if ((long)(ulong)(pictureIndex - 1u) >= drawing.DrawingGroup.GetBlipStore().GetChildRecords().Count)
		{
			return null;
		}

		// The cast assumes every child of the blip store is a PictureBlipEntry; any other record
		// type here would throw InvalidCastException, which this method does not catch.
		PictureBlipEntry entry = (PictureBlipEntry)drawing.DrawingGroup.GetBlipStore().GetChildRecords()[(int)pictureIndex - 1];

		if (entry.Blip() == null)
		{
			return null;
		}

		// Any exception from decoding the image is swallowed and reported as a missing image, so
		// callers only ever see null for a broken picture.
		try
		{
			return entry.Blip().GetImageData();
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// Same lookup and guards as GetLinkedImage, but returns the blip's raw data bytes instead of
	/// its image data object.
	/// </summary>
	internal byte[] GetImageBytes(DocumentDrawing drawing)
	{
		uint pictureIndex = GetPropertyValue(390);

		if (pictureIndex == uint.MaxValue)
		{
			return null;
		}

		if ((long)(ulong)(pictureIndex - 1u) >= drawing.DrawingGroup.GetBlipStore().GetChildRecords().Count)
		{
			return null;
		}

		PictureBlipEntry entry = (PictureBlipEntry)drawing.DrawingGroup.GetBlipStore().GetChildRecords()[(int)pictureIndex - 1];

		if (entry.Blip() == null)
		{
			return null;
		}

		try
		{
			return entry.Blip().GetData();
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// Reads property 387 when useBackColor is true and 385 otherwise, and converts the stored
	/// COLORREF. An unset property yields White, which matches the white default that the Apply
	/// methods skip writing.
	/// </summary>
	internal System.Drawing.Color GetFillColor(bool useBackColor)
	{
		System.Drawing.Color color = System.Drawing.Color.White;
		int propertyId = useBackColor ? 387 : 385;

		uint colorValue = this.GetPropertyValue(propertyId);

		if (colorValue != uint.MaxValue)
		{
			color = ColorConverter.FromColorRef(colorValue);
		}

		return color;
	}

	/// <summary>
	/// Shade-center and shade-shape fill types decide the style directly; otherwise the angle in
	/// property 395 is read back using the same three constants ApplyShadingAngle writes. Vertical
	/// and DiagonalUp round-trip, any other non-horizontal style reads back as DiagonalDown, and a
	/// missing or unknown angle gives Horizontal.
	/// </summary>
	internal WelriTec.Documents.GradientShadingStyle GetGradientShadingStyle(WelriTec.BackgroundFillType fillType)
	{
		if (fillType == WelriTec.BackgroundFillType.msofillShadeCenter)
		{
			return WelriTec.Documents.GradientShadingStyle.FromCorner;
		}

		if (fillType == WelriTec.BackgroundFillType.msofillShadeShape)
		{
			return WelriTec.Documents.GradientShadingStyle.FromCenter;
		}

		uint angle = this.GetPropertyValue(395);

		if (angle == uint.MaxValue)
		{
			return WelriTec.Documents.GradientShadingStyle.Horizontal;
		}

		if (angle == 4286119936u)
			return WelriTec.Documents.GradientShadingStyle.DiagonalUp;

		if (angle == 4289069056u)
			return WelriTec.Documents.GradientShadingStyle.Vertical;

		if (angle == 4292018176u)
			return WelriTec.Documents.GradientShadingStyle.DiagonalDown;

		return WelriTec.Documents.GradientShadingStyle.Horizontal;
	}

	/// <summary>
	/// FromCorner reads the focus rectangle instead of the focus value. For the other styles,
	/// property 396 maps back what ApplyShadingFocus writes: unset gives ShadingDown, 50 gives
	/// ShadingMiddle, 4294967246 (-50 as a signed 32-bit value) gives ShadingOut, and anything
	/// else, 100 included, gives ShadingUp.
	/// </summary>
	internal WelriTec.Documents.GradientShadingVariant GetGradientShadingVariant(WelriTec.Documents.GradientShadingStyle shadingStyle)
	{
		if (shadingStyle == WelriTec.Documents.GradientShadingStyle.FromCorner)
		{
			return FromCornerShadingVariant();
		}

		uint focus = GetPropertyValue(396);

		if (focus == uint.MaxValue)
		{
			return WelriTec.Documents.GradientShadingVariant.ShadingDown;
		}

		if (focus == 50u)
			return WelriTec.Documents.GradientShadingVariant.ShadingMiddle;

		if (focus != 4294967246u)
			return WelriTec.Documents.GradientShadingVariant.ShadingUp;

		return WelriTec.Documents.GradientShadingVariant.ShadingOut;
	}

	/// <summary>
	/// Fills this container as a background rectangle with a fixed shape id of 1025, a fixed set of
	/// five option entries and fixed layout and client data. It returns this so the caller can
	/// chain further Apply calls. Calling it on a container that already has children adds a second
	/// set.
	/// </summary>
	internal ShapeRecordBuilder CreateBackgroundShape()
	{
		ShapeRecord shape;
		shape =
			new ShapeRecord(this.OwnerDocument);
		shape.SetShapeType(WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptRectangle);
		shape.SetHasShapeType(true);
		shape.SetHasAnchor(true);
		shape.SetIsBackground(true);
		shape.SetShapeId(1025);

		EscherOptRecord properties;
		properties =
			new EscherOptRecord(this.OwnerDocument);
		properties.GetProperties().AddEntry(
			new FlaggedRecord(447, false, 0x100000));
		properties.GetProperties().AddEntry(
			new FlaggedRecord(459, false, 0));
		properties.GetProperties().AddEntry(
			new FlaggedRecord(511, false, 0x00080000));
		properties.GetProperties().AddEntry(
			new FlaggedRecord(772, false, 9));
		properties.GetProperties().AddEntry(
			new FlaggedRecord(831, false, 65537u));
		// The options header's instance field holds the entry count, here 5; every builder sets it
		// after its last AddEntry so the count matches what will be written.
		properties.GetHeader().Instance = properties.GetProperties().Count;

		ClientDataRecord clientData;
		clientData =
			new ClientDataRecord(this.OwnerDocument);
		clientData.SetBuffer(
			new byte[] { 1, 0, 0, 0 });

		ShapeLayoutRecord layout;
		layout =
			new ShapeLayoutRecord(this.OwnerDocument);
		layout.SetPositionFlags(6291520u);

		// Child order is shape, options, layout, client data. Other builders in this class use
		// their own orders, such as putting the layout last.
		this.GetChildRecords().Add(shape);
		this.GetChildRecords().Add(properties);
		this.GetChildRecords().Add(layout);
		this.GetChildRecords().Add(clientData);

		return this;
	}

	/// <summary>
	/// Returns at once for NoBackground. Otherwise it first makes sure the document has a drawing
	/// with a blip store, then writes the properties for the background kind. Every kind except
	/// Color also ends by setting entry 447 to 1310740. It needs an options record, because
	/// GetShapeProperties is dereferenced without checks.
	/// </summary>
	internal void ApplyBackground(WelriTec.Document document,
		WelriTec.Background background)
	{
		if (background.Type == WelriTec.Documents.BackgroundType.NoBackground)
		{
			return;
		}

		this.EnsureDrawing(document);

		DocumentDrawing drawing = document.Escher;

		switch (background.Type)
		{
			case WelriTec.Documents.BackgroundType.Gradient:
				this.ApplyGradient(background.Gradient);
				break;
			case WelriTec.Documents.BackgroundType.Picture:
			case WelriTec.Documents.BackgroundType.Texture:
				// A picture or texture with neither image bytes nor a picture object writes no
				// picture properties, but it still gets the 447 value below.
				if (background.ImageBytes != null || background.Picture != null)
				{
					this.picture = new PictureBlipEntry(this.OwnerDocument);
					this.picture.LoadFromReader(background.ImageRecord);
					// Entries 390 and 384 are removed before the new picture is added, so
					// ApplyBackgroundPicture writes them afresh rather than comparing against
					// stale values.
					this.GetShapeProperties().GetProperties().Remove(390);
					this.GetShapeProperties().GetProperties().Remove(384);
					drawing.DrawingGroup.GetBlipStore().GetChildRecords().Add(this.picture);

					// The count taken right after Add is the new entry's 1-based position, the
					// form that GetLinkedImage and GetImageBytes expect in property 390. For
					// example, a store that held 2 entries gives index 3, which reads back from
					// slot 2.
					int pictureCount = drawing.DrawingGroup.GetBlipStore().GetChildRecords().Count;
					this.ApplyBackgroundPicture(background, pictureCount);
				}
				break;
			case WelriTec.Documents.BackgroundType.Color:
				this.ApplyBackgroundColor(background.Color);
				break;
			default:
				break;
		}

		if (background.Type != WelriTec.Documents.BackgroundType.Color)
		{
			this.SetProperty(this.GetShapeProperties().GetProperties(), 1310740u, 447, false);
		}
	}

	/// <summary>
	/// Colors equal to White are not written, so an unset 385 or 387 reads back as White through
	/// GetFillColor. The four shading steps then write angle, fill type, focus rectangle and focus,
	/// each derived from the same style and variant.
	/// </summary>
	internal void ApplyGradient(WelriTec.BackgroundGradient gradient)
	{
		if (gradient.Color1 != System.Drawing.Color.White)
		{
			uint color1 = NamedColor.ToPacked(gradient.Color1);
			this.SetProperty(this.GetShapeProperties().GetProperties(),
				color1, 385, false);
		}

		if (gradient.Color2 != System.Drawing.Color.White)
		{
			uint color2 = NamedColor.ToPacked(gradient.Color2);
			this.SetProperty(this.GetShapeProperties().GetProperties(),
				color2, 387, false);
		}

		this.ApplyShadingAngle(gradient.ShadingStyle);
		this.ApplyShadingFillType(gradient.ShadingStyle);
		this.ApplyShadingFocusRect(gradient.ShadingStyle, gradient.ShadingVariant);
		this.ApplyShadingFocus(gradient.ShadingStyle, gradient.ShadingVariant);
	}

	/// <summary>
	/// Writes fill type 3 for Picture and 2 for anything else, which ApplyBackground only calls
	/// with Texture. It also writes the back color unless it is White, the 1-based blip index into
	/// 390 with its blip flag set, and a fixed 2 into 392.
	/// </summary>
	internal void ApplyBackgroundPicture(WelriTec.Background background, int pictureIndex)
	{
		if (background.Type == WelriTec.Documents.BackgroundType.Picture)
		{
			this.SetProperty(this.GetShapeProperties().GetProperties(), 3u, 384, false);
		}
		else
		{
			this.SetProperty(this.GetShapeProperties().GetProperties(), 2u, 384, false);
		}

		if (background.PictureBackColor != System.Drawing.Color.White)
		{
			this.SetProperty(this.GetShapeProperties().GetProperties(), NamedColor.ToPacked(background.PictureBackColor), 387, false);
		}

		this.SetProperty(this.GetShapeProperties().GetProperties(), (uint)pictureIndex, 390, true);
		this.SetProperty(this.GetShapeProperties().GetProperties(), 2u, 392, false);
	}

	/// <summary>
	/// A packed color equal to 4278190080 only sets the bit with value 16 in entry 447 to 0,
	/// defaulting the entry to 1048576 if absent, and writes nothing else. Any other color sets
	/// that bit to 1, defaulting to 1048592, then writes the color unless it is white and the
	/// opacity unless it comes back as unset.
	/// </summary>
	internal void ApplyBackgroundColor(System.Drawing.Color color)
	{
		uint colorValue = NamedColor.ToPacked(color);

		if (colorValue == 4278190080u)
		{
			this.SetPropertyBits(this.GetShapeProperties().GetProperties(), 447, 16, 4, 0, 1048576u);
			return;
		}

		// White is packed with PackColor and the flag true, while colorValue comes from ToPacked.
		// The comparison only skips writing when both packings give the same number.
		uint whiteValue = NamedColor.PackColor(System.Drawing.Color.White, true);
		this.SetPropertyBits(this.GetShapeProperties().GetProperties(), 447, 16, 4, 1, 1048592u);

		if (colorValue != whiteValue)
		{
			this.SetProperty(this.GetShapeProperties().GetProperties(),
				colorValue, 385, false);
		}

		uint opacity = this.ConvertAlphaToOpacity(color.A);

		if (opacity != uint.MaxValue)
		{
			this.SetProperty(this.GetShapeProperties().GetProperties(),
				opacity, 386, false);
		}
	}

	/// <summary>
	/// Appends a plain-text shape that draws the watermark text. The index only goes into the shape
	/// name stored in entry 896. A diagonal layout adds entry 4 with a fixed value, and
	/// semitransparency adds entry 386 with 32768. Layout is centred with relation 0 and no overlap
	/// or in-cell layout.
	/// </summary>
	internal void ApplyTextWatermark(int index, WelriTec.TextWatermark watermark)
	{
		ShapeRecord shape = new ShapeRecord(this.OwnerDocument);
		shape.SetShapeType(WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptTextPlainText);
		shape.SetHasAnchor(true);
		shape.SetHasShapeType(true);

		EscherOptRecord properties =
			new EscherOptRecord(this.OwnerDocument);

		if (watermark.Layout == WelriTec.Documents.WatermarkLayout.Diagonal)
		{
			properties.GetProperties().AddEntry(
				new FlaggedRecord(4, false, 0x013B0000));
		}

		// Null text is replaced by an empty string on the caller's watermark object itself, so the
		// caller sees the change after this call.
		watermark.Text = string.IsNullOrEmpty(watermark.Text) ?
			string.Empty : watermark.Text;
		// Text is stored as UTF-16 little-endian bytes in a blip-style property with id 192, whose
		// length is taken from the encoded byte count.
		byte[] textBytes =
			System.Text.Encoding.Unicode.GetBytes(
			watermark.Text.EndsWith("") ?
			watermark.Text :
			string.Concat(watermark.Text, ""));
		BinaryBlip textBlip =
			new BinaryBlip(192, false, textBytes.Length);
		textBlip.Data = textBytes;
		properties.GetProperties().AddEntry(textBlip);

		// The whole-number part of the font size is placed in the upper 16 bits, so 36 points is
		// stored as 2359296. Any fraction is dropped by the int cast before the shift.
		uint fontSize =
			(uint)(((int)watermark.FontSize) << 16);
		properties.GetProperties().AddEntry(
			new FlaggedRecord(195, false, fontSize));

		byte[] fontNameBytes =
			System.Text.Encoding.Unicode.GetBytes(
			watermark.FontName.EndsWith("") ? watermark.FontName : string.Concat(watermark.FontName, ""));
		BinaryBlip fontNameBlip =
			new BinaryBlip(197, false, fontNameBytes.Length);
		fontNameBlip.Data = fontNameBytes;
		properties.GetProperties().AddEntry(fontNameBlip);

		uint fillColor =
			NamedColor.ToPacked(watermark.Color);
		properties.GetProperties().AddEntry(
			new FlaggedRecord(385, false, fillColor));

		if (watermark.Semitransparent)
		{
			properties.GetProperties().AddEntry(
				new FlaggedRecord(386, false, 32768u));
		}

		properties.GetProperties().AddEntry(
			new FlaggedRecord(447, false, 1048529u));
		properties.GetProperties().AddEntry(
			new FlaggedRecord(511, false, 524288u));
		properties.GetProperties().AddEntry(
			new FlaggedRecord(959, false, 2097184u));

		string shapeName = string.Concat("", index.ToString(), "");
		byte[] shapeNameBytes = System.Text.Encoding.Unicode.GetBytes(shapeName);
		BinaryBlip shapeNameBlip =
			new BinaryBlip(896, false, shapeNameBytes.Length);
		shapeNameBlip.Data = shapeNameBytes;
		properties.GetProperties().AddEntry(shapeNameBlip);
		// Instance is set only after the shape-name entry has been added, so the count covers
		// every entry in the text watermark, including the optional ones.
		properties.GetHeader().Instance = properties.GetProperties().Count;

		ShapeLayoutRecord layout = new ShapeLayoutRecord(this.OwnerDocument);
		layout.SetHorizontalAlignment(2);
		layout.SetVerticalAlignment(2);
		layout.SetHorizontalRelation(0);
		layout.SetVerticalRelation(0);
		layout.SetLayoutInCell(false);
		layout.SetAllowOverlap(false);

		ClientAnchorRecord anchor =
			new ClientAnchorRecord(this.OwnerDocument);
		anchor.SetBuffer(new byte[] { 2, 0, 0, 0 });

		ClientDataRecord clientData =
			new ClientDataRecord(this.OwnerDocument);
		clientData.SetBuffer(new byte[] { 1, 0, 0, 0 });

		this.GetChildRecords().Add(shape);
		this.GetChildRecords().Add(properties);
		this.GetChildRecords().Add(layout);
		this.GetChildRecords().Add(anchor);
		this.GetChildRecords().Add(clientData);
	}

	/// <summary>
	/// Builds a picture-frame shape whose options mirror EnsurePictureFrame, with two fixed extra
	/// entries when IsWashout is set. A new blip and picture entry are created only when
	/// OriginalPib is -1; any other value leaves the picture field unchanged. In this method the
	/// layout record is appended last, after anchor and client data.
	/// </summary>
	internal void ApplyPictureWatermark(int index, WelriTec.PictureWatermark watermark)
	{
		BlipData blip = null;
		ShapeRecord shape = new ShapeRecord(this.OwnerDocument);
		shape.SetShapeType(WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptPictureFrame);
		shape.SetHasAnchor(true);
		shape.SetHasShapeType(true);

		EscherOptRecord properties =
			new EscherOptRecord(this.OwnerDocument);
		properties.GetProperties().AddEntry(
			new FlaggedRecord(260, true, 0x00000001));
		properties.GetProperties().AddEntry(
			new FlaggedRecord(262, false, 0x00000002));

		if (watermark.IsWashout)
		{
			properties.GetProperties().AddEntry(
				new FlaggedRecord(264, false, 0x4CCD));
			properties.GetProperties().AddEntry(
				new FlaggedRecord(265, false, 0x599A));
		}

		properties.GetProperties().AddEntry(
			new FlaggedRecord(511, false, 524288u));
		properties.GetProperties().AddEntry(
			new FlaggedRecord(959, false, 2097184u));

		string shapeName = string.Concat("", index.ToString(), "");

		byte[] shapeNameBytes = System.Text.Encoding.Unicode.GetBytes(shapeName);

		BinaryBlip shapeNameBlip =
			new BinaryBlip(896, false, shapeNameBytes.Length);
		shapeNameBlip.Data = shapeNameBytes;

		properties.GetProperties().AddEntry(shapeNameBlip);

		properties.GetHeader().Instance = properties.GetProperties().Count;

		if (watermark.OriginalPib == -1)
		{
			// Metafile pictures become a LinkedImage, and all other pictures become a
			// BlipImageRecord whose bitmap flag comes from IsBitmapFormat. So PNG and BMP are
			// flagged as bitmaps and formats such as JPEG are not.
			if (!watermark.WordPicture.IsMetaFile)
			{
				bool isBitmap = this.IsBitmapFormat(watermark.Picture.RawFormat);
				blip = new BlipImageRecord(watermark.WordPicture.ImageRecord, isBitmap, this.OwnerDocument);
			}
			else
			{
				blip = new LinkedImage(watermark.WordPicture.ImageRecord, this.OwnerDocument);
			}

			System.Guid uid = blip.GetUid();
			PictureBlipEntry entry = new PictureBlipEntry(this.OwnerDocument);
			// The blip length is copied into the header instance and both version fields, and the
			// blip's Uid fills the entry's Uid. ApplyPictureWithOptions and ApplyPicture fill
			// their entries the same way.
			entry.GetHeader().Instance = blip.GetLength();
			entry.BseRecord().MajorVersion = blip.GetLength();
			entry.BseRecord().MinorVersion = blip.GetLength();
			entry.BseRecord().Uid = uid.ToByteArray();
			entry.BseRecord().Format = 255;
			entry.BseRecord().DataOffset = 1;
			entry.SetBlip(blip);
			this.SetPicture(entry);
		}

		ShapeLayoutRecord layout =
			new ShapeLayoutRecord(this.OwnerDocument);
		layout.SetHorizontalAlignment(2);
		layout.SetVerticalAlignment(2);
		layout.SetHorizontalRelation(0);
		layout.SetVerticalRelation(0);
		layout.SetLayoutInCell(false);
		layout.SetAllowOverlap(false);

		ClientAnchorRecord anchor =
			new ClientAnchorRecord(this.OwnerDocument);
		anchor.SetBuffer(new byte[] { 2, 0, 0, 0 });

		ClientDataRecord clientData =
			new ClientDataRecord(this.OwnerDocument);
		clientData.SetBuffer(new byte[] { 1, 0, 0, 0 });

		this.GetChildRecords().Add(shape);
		this.GetChildRecords().Add(properties);
		this.GetChildRecords().Add(anchor);
		this.GetChildRecords().Add(clientData);
		this.GetChildRecords().Add(layout);
	}

	/// <summary>
	/// Builds a picture-frame shape from an existing picture. It copies that picture's options
	/// record when it has one, so its settings are kept. The options record must be in the child
	/// list before ApplyPictureOptions runs, because that method finds it through
	/// GetShapeProperties. The shape id and layout fields come from rtfFormat.
	/// </summary>
	public ShapeRecordBuilder ApplyPictureWithOptions(WelriTec.Fields.DocPicture docPicture, PictureFormat rtfFormat)
	{
		BlipData blip = null;

		// Pictures whose image record reports IsStored become a LinkedImage; others become a
		// BlipImageRecord whose bitmap flag comes from the image's raw format.
		if (docPicture.ImageRecord.IsStored())
		{
			blip = new LinkedImage(docPicture.ImageRecord, this.OwnerDocument);
		}
		else
		{
			bool isBitmap = this.IsBitmapFormat(docPicture.Image.RawFormat);

			blip = new BlipImageRecord(docPicture.ImageRecord, isBitmap, this.OwnerDocument);
		}

		ShapeRecord shape = new ShapeRecord(this.OwnerDocument);

		shape.SetShapeType(WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptPictureFrame);
		shape.SetHasAnchor(true);
		shape.SetHasShapeType(true);

		this.GetChildRecords().Add(shape);

		EscherOptRecord properties = new EscherOptRecord(this.OwnerDocument);

		if (docPicture.PictureShape.GetContainer() != null && docPicture.PictureShape.GetContainer().GetShapeProperties() != null)
		{
			properties = docPicture.PictureShape.GetContainer().GetShapeProperties().Duplicate() as EscherOptRecord;
		}

		this.GetChildRecords().Add(properties);
		this.ApplyPictureOptions(rtfFormat);
		// Instance is set after ApplyPictureOptions, so it counts the entries that method added.
		properties.GetHeader().Instance = properties.GetProperties().Count;

		PictureBlipEntry entry = new PictureBlipEntry(this.OwnerDocument);

		entry.GetHeader().Instance = blip.GetLength();
		entry.BseRecord().MajorVersion = blip.GetLength();
		entry.BseRecord().MinorVersion = blip.GetLength();
		entry.BseRecord().Uid = blip.GetUid().ToByteArray();
		entry.BseRecord().Format = 255;
		entry.BseRecord().DataOffset = 1;
		entry.SetBlip(blip);

		this.SetPicture(entry);
		ClientAnchorRecord anchor = new ClientAnchorRecord(this.OwnerDocument);
		anchor.SetBuffer(new byte[] { 0, 0, 0, 0 });

		ClientDataRecord clientData = new ClientDataRecord(this.OwnerDocument);
		clientData.SetBuffer(new byte[] { 1, 0, 0, 0 });

		this.GetChildRecords().Add(anchor);
		this.GetChildRecords().Add(clientData);

		// The shape record was added first, so GetShapeRecord finds it here. Calling this before
		// the shape is added would dereference null.
		this.GetShapeRecord().SetShapeId(rtfFormat.GetId());

		ShapeLayoutRecord layout = new ShapeLayoutRecord(this.OwnerDocument);
		this.GetChildRecords().Add(layout);
		layout.SetHorizontalAlignment((uint)rtfFormat.GetHorizontalAlignment());
		layout.SetHorizontalRelation((uint)rtfFormat.GetHorizontalOrigin());
		layout.SetVerticalAlignment((uint)rtfFormat.GetVerticalAlignment());
		layout.SetVerticalRelation((uint)rtfFormat.GetVerticalOrigin());
		layout.SetLayoutInCell(docPicture.LayoutInCell);
		layout.SetAllowOverlap(docPicture.AllowOverlap);

		return this;
	}

	/// <summary>
	/// Builds a picture-frame shape with fresh options: the two frame entries, plus the alternative
	/// text in entry 897 ending with an appended terminator string. The existing picture's layout
	/// record, if any, is added to this container as it is. A PictureFormat built from the
	/// picture's name, chroma key and crop values is then passed to ApplyPictureOptions.
	/// </summary>
	public ShapeRecordBuilder ApplyPicture(WelriTec.Fields.DocPicture docPicture)
	{
		BlipData blip = null;
		PictureBlipEntry entry = null;

		ShapeRecord shape =
			new ShapeRecord(this.OwnerDocument);

		shape.SetShapeType(WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptPictureFrame);
		shape.SetHasAnchor(true);
		shape.SetHasShapeType(true);

		EscherOptRecord properties = new EscherOptRecord(this.OwnerDocument);
		properties.GetProperties().AddEntry(
			new FlaggedRecord(260, true, 1u));
		properties.GetProperties().AddEntry(
			new FlaggedRecord(262, false, 2u));

		if (!string.IsNullOrEmpty(docPicture.AlternativeText))
		{
			if (properties.GetProperties().ContainsKey(897))
			{
				properties.GetProperties().Remove(897);
			}

			byte[] altTextBytes = System.Text.Encoding.Unicode.GetBytes(
				string.Concat(docPicture.AlternativeText, ""));
			BinaryBlip altTextBlip = new BinaryBlip(897, false, altTextBytes.Length);
			altTextBlip.Data = altTextBytes;
			properties.GetProperties().AddEntry(altTextBlip);
		}

		// Instance is fixed here, before ApplyPictureOptions adds crop, name and color entries at
		// the end of the method, so it reflects only the entries present at this point.
		properties.GetHeader().Instance = properties.GetProperties().Count;

		if (docPicture.ImageRecord.IsStored())
		{
			blip = new LinkedImage(docPicture.ImageRecord, this.OwnerDocument);
		}
		else
		{
			// Unlike ApplyPictureWithOptions, the bitmap flag here comes from the image record's
			// own format rather than from a decoded image object.
			bool isBitmap = this.IsBitmapFormat(docPicture.ImageRecord.GetImageFormat());
			blip = new BlipImageRecord(docPicture.ImageRecord, isBitmap, this.OwnerDocument);
		}

		System.Guid uid = blip.GetUid();
		entry = new PictureBlipEntry(this.OwnerDocument);
		entry.GetHeader().Instance = blip.GetLength();
		entry.BseRecord().MajorVersion = blip.GetLength();
		entry.BseRecord().MinorVersion = blip.GetLength();
		entry.BseRecord().Uid = uid.ToByteArray();
		entry.BseRecord().Format = 255;
		entry.BseRecord().DataOffset = 1;
		entry.SetHasBlip(true);
		entry.SetBlip(blip);

		ClientAnchorRecord anchor =
			new ClientAnchorRecord(this.OwnerDocument);
		anchor.SetBuffer(new byte[] { 0, 0, 0, 128 });

		this.GetChildRecords().Add(shape);
		this.GetChildRecords().Add(properties);
		this.GetChildRecords().Add(anchor);

		if (docPicture.PictureShape.GetContainer() != null && docPicture.PictureShape.GetContainer().GetShapeLayout() != null)
		{
			this.GetChildRecords().Add(docPicture.PictureShape.GetContainer().GetShapeLayout());
		}

		this.SetPicture(entry);

		PictureFormat pictureFormat = new PictureFormat();
		pictureFormat.SetPictureName(docPicture.AlternativeText);
		pictureFormat.SetOutlineColor(docPicture.Chromakey);
		pictureFormat.SetCropBottom(docPicture.CropFromBottom);
		pictureFormat.SetCropLeft(docPicture.CropFromLeft);
		pictureFormat.SetCropTop(docPicture.CropFromRight);
		pictureFormat.SetCropRight(docPicture.CropFromTop);
		this.ApplyPictureOptions(pictureFormat);

		return this;
	}

	/// <summary>
	/// Builds a text box shape. The empty options record is added before ApplyTextBoxFormat, which
	/// finds it through GetShapeProperties and fills it. The client textbox record gets the text
	/// box identifier, and the shape id is taken from TextBoxShapeID once the shape record is in
	/// place.
	/// </summary>
	public ShapeRecordBuilder ApplyTextBox(WelriTec.Formatting.TextBoxFormat textBoxFormat)
	{
		ShapeRecord shape =
			new ShapeRecord(this.OwnerDocument);
		shape.SetShapeType(WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptTextBox);
		shape.SetHasAnchor(true);
		shape.SetHasShapeType(true);

		this.GetChildRecords().Add(shape);

		EscherOptRecord properties;
		properties =
			new EscherOptRecord(this.OwnerDocument);

		this.GetChildRecords().Add(properties);

		// This may also call ApplyBackground when the format has a document, so the document's
		// drawing can be created or extended as a side effect.
		this.ApplyTextBoxFormat(textBoxFormat);

		properties.GetHeader().Instance = properties.GetProperties().Count;

		ClientAnchorRecord anchor =
			new ClientAnchorRecord(this.OwnerDocument);
		anchor.SetBuffer(new byte[] { 0, 0, 0, 0 });

		ClientDataRecord clientData =
			new ClientDataRecord(this.OwnerDocument);
		clientData.SetBuffer(new byte[] { 1, 0, 0, 0 });

		ClientTextboxRecord clientTextbox =
			new ClientTextboxRecord(this.OwnerDocument);
		clientTextbox.TextboxId((int)textBoxFormat.TextBoxIdentificator);

		this.GetChildRecords().Add(anchor);
		this.GetChildRecords().Add(clientData);
		this.GetChildRecords().Add(clientTextbox);

		ShapeLayoutRecord layout =
			new ShapeLayoutRecord(this.OwnerDocument);
		// Added before the GetShapeLayout calls below, which would otherwise find no layout record
		// and dereference null.
		this.GetChildRecords().Add(layout);

		this.GetShapeLayout().SetHorizontalAlignment((uint)textBoxFormat.HorizontalAlignment);
		this.GetShapeLayout().SetVerticalAlignment((uint)textBoxFormat.VerticalAlignment);

		// Floating text boxes take their origins from the format. Inline ones get fixed relations
		// of 3 and fixed position and layout flags instead, and their origins are ignored.
		if (textBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
		{
			this.GetShapeLayout().SetHorizontalRelation((uint)textBoxFormat.HorizontalOrigin);
			this.GetShapeLayout().SetVerticalRelation((uint)textBoxFormat.VerticalOrigin);
		}
		else
		{
			this.GetShapeLayout().SetHorizontalRelation(3);
			this.GetShapeLayout().SetVerticalRelation(3);
			this.GetShapeLayout().SetPositionFlags(0x600000);
			this.GetShapeLayout().SetLayoutFlags(0x010001);
		}

		this.GetShapeRecord().SetShapeId(textBoxFormat.TextBoxShapeID);

		return this;
	}

	/// <summary>
	/// True only for EMF and WMF. Nothing in this class calls it.
	/// </summary>
	public bool IsMetafileFormat(System.Drawing.Imaging.ImageFormat imageFormat)
	{
		if (imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf) || imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Wmf))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// True only for PNG, BMP and in-memory bitmaps. Other formats, such as JPEG or GIF, produce
	/// false and are stored as non-bitmap blips.
	/// </summary>
	private bool IsBitmapFormat(System.Drawing.Imaging.ImageFormat imageFormat)
	{
		if (imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Png) ||
			imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp) ||
			imageFormat.Equals(System.Drawing.Imaging.ImageFormat.MemoryBmp))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Writes the container and then, if present, its picture entry straight after it. Load reads a
	/// stream in that layout back into a builder and its picture.
	/// </summary>
	public void WriteTo(System.IO.Stream stream)
	{
		this.SaveRecord(stream);

		if (this.GetPicture() != null)
		{
			this.GetPicture().SaveRecord(stream);
		}
	}

	internal ShapeRecordBuilder CreatePictureShape()
	{
		ShapeRecord shape = new ShapeRecord(this.OwnerDocument);
		shape.SetShapeType(WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptPictureFrame);
		shape.SetHasAnchor(true);
		shape.SetHasShapeType(true);

		EscherOptRecord properties = new EscherOptRecord(this.OwnerDocument);
		properties.GetProperties().AddEntry(new FlaggedRecord(127, false, 0x01400140));
		properties.GetHeader().Instance = properties.GetProperties().Count;

		ClientAnchorRecord anchor = new ClientAnchorRecord(this.OwnerDocument);

		anchor.SetBuffer(new byte[] { 0, 0, 0, 128 });

		ShapeLayoutRecord layout = new ShapeLayoutRecord(this.OwnerDocument);
		layout.SetLayoutFlags(0x00010001);

		GetChildRecords().Add(shape);
		GetChildRecords().Add(properties);
		GetChildRecords().Add(layout);
		GetChildRecords().Add(anchor);

		return this;
	}

	internal void EnsurePictureFrame()
	{
		if (this.GetShapeProperties() != null)
		{
			return;
		}

		EscherOptRecord properties = new EscherOptRecord(this.OwnerDocument);

		properties.GetProperties().AddEntry(
			new FlaggedRecord(260, true, 1));
		properties.GetProperties().AddEntry(
			new FlaggedRecord(262, false, 2));

		properties.GetHeader().Instance = properties.GetProperties().Count;

		GetChildRecords().Add(properties);
	}

	/// <summary>
	/// Reads size bytes into a temporary container and takes its first record as the builder and
	/// its second, if any, as the picture. It returns null when the first record is not a
	/// ShapeRecordBuilder. A second record of another type leaves the picture null.
	/// </summary>
	public static ShapeRecordBuilder Load(int size, System.IO.Stream stream, WelriTec.Document document)
	{
		EscherContainerBase container = new EscherContainerBase(document);
		container.Read(stream, size);
		ShapeRecordBuilder builder = container[0] as ShapeRecordBuilder;

		if (builder != null && container.Count > 1)
		{
			builder.SetPicture(container[1] as PictureBlipEntry);
		}

		return builder;
	}

	/// <summary>
	/// Returns the picture's blip only for picture frames and for shapes of type
	/// msosptNotPrimitive. It returns null for other shape types or when there is no picture or
	/// blip. Null input throws NullReferenceException and a record of another type throws
	/// ArgumentException.
	/// </summary>
	public static BlipData ToPictureShape(OfficeArtRecord record)
	{
		if (record == null)
		{
			throw new System.NullReferenceException();
		}

		ShapeRecordBuilder builder = record as ShapeRecordBuilder;

		if (builder == null)
		{
			throw new System.ArgumentException();
		}

		ShapeRecord shape = builder.GetShapeRecord();

		if (builder.GetPicture() == null)
		{
			return null;
		}

		if (builder.GetPicture().Blip() == null)
		{
			return null;
		}

		if (shape.GetShapeType() == WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptPictureFrame)
		{
			return builder.GetPicture().Blip();
		}

		if (shape.GetShapeType() != WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptNotPrimitive)
		{
			return null;
		}

		return builder.GetPicture().Blip();
	}

	/// <summary>
	/// The picture lives in a field rather than among the children, so it is duplicated here
	/// separately. The copy keeps the same owner document until Attach moves it.
	/// </summary>
	internal override OfficeArtRecord Clone()
	{
		ShapeRecordBuilder copy = (ShapeRecordBuilder)base.Duplicate();

		if (picture != null)
		{
			copy.SetPicture((PictureBlipEntry)picture.Duplicate());
		}

		copy.OwnerDocument = OwnerDocument;
		return copy;
	}

	/// <summary>
	/// Points this record, its header, every child and the picture with its blip at the new
	/// document. It then registers the image bytes in that document's image collection: LinkedImage
	/// through FindOrAdd, others through Add. Each child is cast to OfficeArtRecord, so any other
	/// child type throws.
	/// </summary>
	internal override void Attach(WelriTec.Document document)
	{
		OwnerDocument = document;
		GetHeader().Document = document;

		foreach (object child in GetChildRecords())
		{
			OfficeArtRecord record = (OfficeArtRecord)child;

			record.OwnerDocument = document;
			record.GetHeader().Document = document;
		}

		if (this.GetPicture() == null)
		{
			return;
		}

		GetPicture().OwnerDocument = document;
		GetPicture().GetHeader().Document = document;

		if (GetPicture().Blip() == null)
		{
			return;
		}

		GetPicture().Blip().OwnerDocument = document;
		GetPicture().Blip().GetHeader().Document = document;

		// Size and format are read before the image data is replaced and written back onto the new
		// object afterwards, so they survive moving to the new document.
		System.Drawing.Size imageSize = GetPicture().Blip().GetImageData().GetSize();
		System.Drawing.Imaging.ImageFormat imageFormat = GetPicture().Blip().GetImageData().GetImageFormat();

		if (GetPicture().Blip() is LinkedImage)
		{
			(GetPicture().Blip() as LinkedImage).SetImageData(document.Images.FindOrAdd(GetPicture().Blip().GetImageData().imageBytes, true));
		}
		else
		{
			GetPicture().Blip().SetImageData(document.Images.Add(GetPicture().Blip().GetImageData().LoadBytes()));
		}

		GetPicture().Blip().GetImageData().SetSize(imageSize);
		GetPicture().Blip().GetImageData().SetImageFormat(imageFormat);
	}

	/// <summary>
	/// Clears the OLE flag on the shape record, removes entry 267 if present, and sets bit 1 of
	/// entry 319 to 0 when that entry exists. A shape record and an options record must both be
	/// present, since neither is checked for null.
	/// </summary>
	internal void ApplyTextBoxDefaults()
	{
		GetShapeRecord().SetOleShape(false);

		if (GetShapeProperties().GetProperties().ContainsKey(267))
		{
			GetShapeProperties().GetProperties().Remove(267);
		}

		// The null check covers a missing 319 entry only if the index returns null for absent
		// keys. A present entry of another type would make this cast throw.
		FlaggedRecord groupEntry = (FlaggedRecord)GetShapeProperties().GetProperties()[319];

		if (groupEntry != null)
		{
			groupEntry.FlagValue(
				(uint)BinaryIoHelper.InsertIntBits((int)groupEntry.FlagValue(), 1, 1, 0));
		}
	}

	/// <summary>
	/// Converts text box settings into option entries, skipping values that equal the built-in
	/// defaults. Rotation is scaled by 65536, so 45 degrees gives 2949120. Lengths in points are
	/// scaled by 12700, so a 2 pt line gives 25400. Entry 128 is always replaced with the text box
	/// identifier, but entry 138 is rewritten only when it is already there.
	/// </summary>
	internal void ApplyTextBoxFormat(WelriTec.Formatting.TextBoxFormat textBoxFormat)
	{
		RecordIndex properties = GetShapeProperties().GetProperties();

		if (textBoxFormat.Rotation != 0f)
		{
			uint rotation = (uint)(textBoxFormat.Rotation * 65536f);
			this.SetProperty(properties, rotation, 4, false);
		}

		if (textBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
		{
			this.SetPropertyBits(properties, 127, 64, 6, 0, 0x01400140);
		}

		if (properties.ContainsKey(128))
		{
			properties.Remove(128);
		}

		properties.AddEntry(new FlaggedRecord(128, false, (uint)textBoxFormat.TextBoxIdentificator));

		if (properties.ContainsKey(138))
		{
			properties.Remove(138);
			properties.AddEntry(new FlaggedRecord(138, false, (uint)textBoxFormat.TextBoxShapeID));
		}

		float lineWidth = textBoxFormat.LineWidth * 12700;

		// The 0.75 default, 9525 after scaling, is not written at all, so readers fall back on
		// their own default for entry 459.
		if (textBoxFormat.LineWidth != 0.75f)
		{
			this.SetProperty(properties, (uint)lineWidth, 459, false);
		}

		if (textBoxFormat.LineDashing != WelriTec.LineDashing.Solid)
		{
			this.SetProperty(properties, (uint)textBoxFormat.LineDashing, 462, false);
		}

		if (textBoxFormat.LineStyle != WelriTec.Documents.TextBoxLineStyle.Simple)
		{
			this.SetProperty(properties, (uint)textBoxFormat.LineStyle, 461, false);
		}

		uint lineColor =
			NamedColor.ToPacked(textBoxFormat.LineColor);

		uint blackColor =
			NamedColor.ToPacked(System.Drawing.Color.Black);

		// Only non-black line colors are written, and then in PackColor form with the flag true
		// rather than the ToPacked form used for the comparison. Line opacity is written only
		// alongside a non-black color.
		if (lineColor != blackColor)
		{
			lineColor =
				NamedColor.PackColor(textBoxFormat.LineColor, true);

			this.SetProperty(properties, lineColor, 448, false);

			System.Drawing.Color color =
				textBoxFormat.LineColor;
			uint lineOpacity =
				this.ConvertAlphaToOpacity(color.A);

			if (lineOpacity != uint.MaxValue)
			{
				this.SetProperty(properties, lineOpacity, 449, false);
			}
		}

		if (textBoxFormat.NoLine)
		{
			this.SetPropertyBits(properties, 511, 8, 3, 0, 524288);
		}

		// Inline wrapping takes priority. It clears bit 0 of entry 959, and the below-text setting
		// is considered only for floating text boxes.
		if (textBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
		{
			this.SetPropertyBits(properties, 959, 1, 0, 0, 0x200000);
		}
		else if (textBoxFormat.IsBelowText)
		{
			this.SetPropertyBits(properties, 959, 32, 5, 1, 0x200020);
		}

		if (textBoxFormat.IsFitShapeToText)
		{
			this.SetPropertyBits(properties, 191, 31, 1, 1, 131072);
		}

		uint margin = 0u;

		// Margins are compared to the defaults 7.2 for left and right and 3.6 for top and bottom,
		// and only other values are written. For example, a 9 pt left margin is rounded to 114300
		// and stored in entry 129.
		if (textBoxFormat.InternalMargin.Left != 7.2f)
		{
			margin = (uint)Math.Round((double)(textBoxFormat.InternalMargin.Left * 12700f));

			this.SetProperty(properties, margin, 129, false);
		}

		if (textBoxFormat.InternalMargin.Right != 7.2f)
		{
			margin = (uint)Math.Round((double)(textBoxFormat.InternalMargin.Right * 12700f));

			this.SetProperty(properties, margin, 131, false);
		}

		if (textBoxFormat.InternalMargin.Top != 3.6f)
		{
			margin = (uint)Math.Round((double)(textBoxFormat.InternalMargin.Top * 12700f));

			this.SetProperty(properties, margin, 130, false);
		}

		if (textBoxFormat.InternalMargin.Bottom != 3.6f)
		{
			margin = (uint)Math.Round((double)(textBoxFormat.InternalMargin.Bottom * 12700f));

			this.SetProperty(properties, margin, 132, false);
		}

		// Fill effects are applied only when the format has a document, because ApplyBackground
		// needs it to reach the drawing and blip store.
		if (textBoxFormat.Document != null)
		{
			this.ApplyBackground(textBoxFormat.Document, textBoxFormat.FillEfects);
		}
	}

	/// <summary>
	/// Writes picture options into the shape's existing options record, so one must already be a
	/// child. Entries 260 and 262 are added only when missing, which keeps copied values. The
	/// remaining settings are written only when they differ from their defaults: 50 for the two
	/// percentages, 0 for crops and scales, 9 for spacing, Automatic for color and an empty outline
	/// color.
	/// </summary>
	internal void ApplyPictureOptions(PictureFormat pictureFormat)
	{
		RecordIndex properties = GetShapeProperties().GetProperties();

		if (!properties.ContainsKey(260))
		{
			this.SetProperty(properties, 1u, 260, true);
		}

		if (!properties.ContainsKey(262))
		{
			this.SetProperty(properties, 2u, 262, false);
		}

		if (!string.IsNullOrEmpty(pictureFormat.GetPictureName()))
		{
			if (properties.ContainsKey(897))
			{
				properties.Remove(897);
			}

			// The name is stored as UTF-16 with an appended NUL character, and any earlier entry
			// 897 is removed first so that only one name entry remains.
			byte[] nameBytes =
				System.Text.Encoding.Unicode.GetBytes(string.Concat(pictureFormat.GetPictureName(), "\0"));

			BinaryBlip nameBlip =
				new BinaryBlip(897, false,
				nameBytes.Length);
			nameBlip.Data = nameBytes;

			properties.AddEntry(nameBlip);
		}

		if (pictureFormat.GetBehindText())
		{
			this.SetPropertyBits(properties, 959, 32, 5, 1, 2097184u);
		}

		// Values below 50 start from 4294934528 (-32768 as a signed 32-bit value) and add 655 per
		// percent, so 25 gives -16393. Values above 50 give 655 per percent above 50, so 75 gives
		// 16375. The product uses the truncated whole percent.
		if (pictureFormat.GetWidthPercent() != 50f)
		{
			uint brightness = 0u;

			if (pictureFormat.GetWidthPercent() < 50f)
			{
				brightness = 4294934528u + (uint)pictureFormat.GetWidthPercent() * 655u;
			}
			else
			{
				brightness = (uint)(pictureFormat.GetWidthPercent() - 50f) * 655u;
			}

			this.SetProperty(properties, brightness, 265, false);
		}

		// Values below 50 give 1310 per whole percent, so 25 gives 32750. Values above 50 leave
		// the initial 0, and that 0 is still written into entry 264.
		if (pictureFormat.GetHeightPercent() != 50f)
		{
			uint contrast = 0u;

			if (pictureFormat.GetHeightPercent() < 50f)
			{
				contrast = 1310u * (uint)pictureFormat.GetHeightPercent();
			}

			this.SetProperty(properties, contrast, 264, false);
		}

		if (pictureFormat.GetPictureColor() != WelriTec.Documents.PictureColor.Automatic)
		{
			if (pictureFormat.GetPictureColor() == WelriTec.Documents.PictureColor.Grayscale)
			{
				this.SetPropertyBits(properties, 319, 4, 2, 1, 393220u);
			}

			// Black and white sets two separate bit fields of entry 319. If the entry is absent,
			// the first call adds it with its default, and the second call then finds that bit
			// field already set to 1 and leaves it.
			if (pictureFormat.GetPictureColor() == WelriTec.Documents.PictureColor.BlackAndWhite)
			{
				this.SetPropertyBits(properties, 319, 2, 1, 1, 393222u);
				this.SetPropertyBits(properties, 319, 4, 2, 1, 393222u);
			}
		}

		if (!pictureFormat.GetOutlineColor().IsEmpty)
		{
			uint outlineColor
								= NamedColor.ToPacked(pictureFormat.GetOutlineColor());

			this.SetProperty(properties, outlineColor, 263, false);
		}

		if (pictureFormat.GetCropLeft() != 0.0f)
		{
			// A negative crop is first shifted up by 65536, and the result is then scaled by 65536
			// and truncated to uint. For example, a crop of 0.1 is stored as 6553.
			float cropLeft = pictureFormat.GetCropLeft() < 0f ?
				65536f + pictureFormat.GetCropLeft() : pictureFormat.GetCropLeft();
			uint cropLeftValue =
				(uint)(cropLeft * 65536f);
			this.SetProperty(properties, cropLeftValue, 258, false);
		}

		if (pictureFormat.GetCropTop() != 0.0f)
		{
			float cropTop = pictureFormat.GetCropTop() < 0f ?
				65536f + pictureFormat.GetCropTop() : pictureFormat.GetCropTop();
			uint cropTopValue =
				(uint)(cropTop * 65536f);
			this.SetProperty(properties, cropTopValue, 259, false);
		}

		if (pictureFormat.GetCropRight() != 0.0f)
		{
			float cropRight = pictureFormat.GetCropRight() < 0f ?
				65536f + pictureFormat.GetCropRight() : pictureFormat.GetCropRight();
			uint cropRightValue =
				(uint)(cropRight * 65536f);
			this.SetProperty(properties, cropRightValue, 256, false);
		}

		if (pictureFormat.GetCropBottom() != 0.0f)
		{
			float cropBottom = pictureFormat.GetCropBottom() < 0f ?
				65536f + pictureFormat.GetCropBottom() : pictureFormat.GetCropBottom();
			uint cropBottomValue =
				(uint)(cropBottom * 65536f);
			this.SetProperty(properties, cropBottomValue, 257, false);
		}

		// Spacing is in points and is scaled by 12700, so 4.5 pt gives 57150. The default of 9 is
		// not written.
		if (pictureFormat.GetHorizontalSpacing() != 9d)
		{
			uint horizontalSpacing =
				(uint)(pictureFormat.GetHorizontalSpacing() * 12700f);

			this.SetProperty(properties, horizontalSpacing, 900, false);
		}

		if (pictureFormat.GetVerticalSpacing() != 9d)
		{
			uint verticalSpacing =
				(uint)(pictureFormat.GetVerticalSpacing() * 12700f);

			this.SetProperty(properties, verticalSpacing, 902, false);
		}

		if (pictureFormat.GetScaleY() != 0.0f)
		{
			uint scaleY =
				(uint)(pictureFormat.GetScaleY() * 12700f);

			this.SetProperty(properties, scaleY, 903, false);
		}

		if (pictureFormat.GetScaleX() != 0.0f)
		{
			uint scaleX =
				(uint)(pictureFormat.GetScaleX() * 12700f);

			this.SetProperty(properties, scaleX, 901, false);
		}
	}

	/// <summary>
	/// Adds a new entry with the given blip flag when the id is absent. Otherwise it rewrites only
	/// the value, so the blip flag of an existing entry is never changed. An existing entry that is
	/// not a FlaggedRecord makes the cast throw.
	/// </summary>
	private void SetProperty(RecordIndex properties, uint value, int propertyId, bool isBlip)
	{
		if (!properties.ContainsKey(propertyId))
		{
			properties.AddEntry(
				new FlaggedRecord(propertyId, isBlip, value));
			return;
		}

		FlaggedRecord entry = (FlaggedRecord)properties[propertyId];

		if (entry.FlagValue() == value)
		{
			return;
		}

		entry.FlagValue(value);
	}

	/// <summary>
	/// When the entry is absent, the whole defaultValue is stored, so callers must pass a default
	/// that already has the wanted bits. Otherwise only the field chosen by bitMask and bitShift is
	/// replaced with bitValue, and only when it differs, so the entry's other bits are kept.
	/// </summary>
	private void SetPropertyBits(RecordIndex properties, int propertyId, int bitMask, int bitShift, int bitValue, uint defaultValue)
	{
		if (!properties.ContainsKey(propertyId))
		{
			properties.AddEntry(new FlaggedRecord(propertyId, false, defaultValue));
			return;
		}

		FlaggedRecord entry = (FlaggedRecord)properties[propertyId];

		int currentBits = (int)BinaryIoHelper.ExtractUIntBits(entry.FlagValue(), bitMask, bitShift);

		if (currentBits == bitValue)
		{
			return;
		}

		entry.FlagValue((uint)BinaryIoHelper.InsertIntBits((int)entry.FlagValue(), bitMask, bitShift, bitValue));
	}

	/// <summary>
	/// Converts alpha into percent opacity and scales it by 655.35, so alpha 128 gives about 32896.
	/// When the computed transparency is exactly zero it returns uint.MaxValue, and callers then
	/// skip writing the opacity property.
	/// </summary>
	private uint ConvertAlphaToOpacity(byte alpha)
	{
		float transparency =
			(float)(100d - alpha / 2.55);

		if (transparency == 0f)
		{
			return uint.MaxValue;
		}

		return (uint)Math.Round((float)(100f - transparency) * 655.35);
	}

	/// <summary>
	/// Does nothing for a null document. A document without a drawing, or with one that has no top
	/// records, gets a new drawing with its subdocument roots and returns early. An existing
	/// drawing only gets a blip store added when it lacks one.
	/// </summary>
	private void EnsureDrawing(WelriTec.Document document)
	{
		if (document == null)
		{
			return;
		}

		DocumentDrawing drawing = document.Escher;

		if (drawing == null || drawing.TopRecords.Count == 0)
		{
			drawing = new DocumentDrawing(document);
			drawing.EnsureSubdocumentRoots();
			document.Escher = drawing;
			return;
		}

		if (drawing.DrawingGroup.GetBlipStore() == null)
		{
			drawing.DrawingGroup.GetChildRecords().Add(new BlipStoreContainer(OwnerDocument));
		}
	}

	/// <summary>
	/// Decodes the FromCorner variant from which focus edges ApplyShadingFocusRect wrote: neither
	/// 397 nor 400 gives ShadingUp, both give ShadingMiddle, only 400 gives ShadingOut, and only
	/// 397 gives ShadingDown. Properties 398 and 399 are not consulted.
	/// </summary>
	private WelriTec.Documents.GradientShadingVariant FromCornerShadingVariant()
	{
		uint focusLeft = GetPropertyValue(397);
		uint focusBottom = GetPropertyValue(400);

		if (focusLeft == uint.MaxValue && focusBottom == uint.MaxValue)
		{
			return WelriTec.Documents.GradientShadingVariant.ShadingUp;
		}

		if (focusLeft != uint.MaxValue && focusBottom != uint.MaxValue)
		{
			return WelriTec.Documents.GradientShadingVariant.ShadingMiddle;
		}

		if (focusLeft == uint.MaxValue)
		{
			return WelriTec.Documents.GradientShadingVariant.ShadingOut;
		}

		return WelriTec.Documents.GradientShadingVariant.ShadingDown;
	}

	/// <summary>
	/// Horizontal writes no angle and reads back as Horizontal from the missing property. Vertical
	/// and DiagonalUp have their own constants, and every other style, including FromCorner and
	/// FromCenter, gets the constant that GetGradientShadingStyle reads as DiagonalDown.
	/// </summary>
	private void ApplyShadingAngle(WelriTec.Documents.GradientShadingStyle shadingStyle)
	{
		if (shadingStyle == WelriTec.Documents.GradientShadingStyle.Horizontal)
		{
			return;
		}

		uint angle = 0u;
		switch (shadingStyle)
		{
			case WelriTec.Documents.GradientShadingStyle.Vertical:
				angle = 4289069056;
				break;
			case WelriTec.Documents.GradientShadingStyle.DiagonalUp:
				angle = 4286119936;
				break;
			default:
				angle = 4292018176;
				break;
		}

		this.SetProperty(GetShapeProperties().GetProperties(), angle, 395, false);
	}

	/// <summary>
	/// FromCorner always gets focus 100. Otherwise ShadingUp gives 100, ShadingMiddle 50,
	/// ShadingOut 4294967246, and ShadingDown leaves 0. Since 0 is never written, an absent
	/// property 396 is what reads back as ShadingDown.
	/// </summary>
	private void ApplyShadingFocus(WelriTec.Documents.GradientShadingStyle shadingStyle,
		WelriTec.Documents.GradientShadingVariant shadingVariant)
	{
		uint focus = 0;

		if (shadingStyle == WelriTec.Documents.GradientShadingStyle.FromCorner)
		{
			focus = 100;
		}
		else
		{
			switch (shadingVariant)
			{
				case WelriTec.Documents.GradientShadingVariant.ShadingUp:
					focus = 100;
					break;
				case WelriTec.Documents.GradientShadingVariant.ShadingDown:
					break;
				case WelriTec.Documents.GradientShadingVariant.ShadingOut:
					focus = 4294967246u;
					break;
				case WelriTec.Documents.GradientShadingVariant.ShadingMiddle:
					focus = 50;
					break;
			}
		}

		if (focus == 0)
		{
			return;
		}

		this.SetProperty(GetShapeProperties().GetProperties(), focus, 396, false);
	}

	/// <summary>
	/// FromCorner writes 5, FromCenter 6, and every other style 7 into property 384. The fill type
	/// is overwritten even if the shape already had one.
	/// </summary>
	private void ApplyShadingFillType(WelriTec.Documents.GradientShadingStyle shadingStyle)
	{
		uint fillType = 0;

		switch (shadingStyle)
		{
			case WelriTec.Documents.GradientShadingStyle.FromCorner:
				fillType = 5;
				break;
			case WelriTec.Documents.GradientShadingStyle.FromCenter:
				fillType = 6;
				break;
			default:
				fillType = 7;
				break;
		}

		this.SetProperty(GetShapeProperties().GetProperties(), fillType, 384, false);
	}

	/// <summary>
	/// Non-corner styles set all four focus edges to 32768. FromCorner sets full-size edges of
	/// 65536 by variant: ShadingDown sets left and top, ShadingOut sets right and bottom,
	/// ShadingMiddle sets all four, and ShadingUp sets none. Edges that stay 0 are skipped, which
	/// is how FromCornerShadingVariant reads the variant back.
	/// </summary>
	private void ApplyShadingFocusRect(WelriTec.Documents.GradientShadingStyle shadingStyle,
		WelriTec.Documents.GradientShadingVariant shadingVariant)
	{
		uint focusLeft = 0;
		uint focusTop = 0;
		uint focusRight = 0;
		uint focusBottom = 0;

		if (shadingStyle != WelriTec.Documents.GradientShadingStyle.FromCorner)
		{
			uint centered = 32768u;
			focusTop = centered;
			focusLeft = centered;
			focusBottom = centered;
			focusRight = centered;
		}
		else
		{
			if (shadingVariant == WelriTec.Documents.GradientShadingVariant.ShadingDown)
			{
				focusLeft = focusTop = 65536u;
			}

			if (shadingVariant == WelriTec.Documents.GradientShadingVariant.ShadingOut)
			{
				focusRight = focusBottom = 65536u;
			}

			if (shadingVariant == WelriTec.Documents.GradientShadingVariant.ShadingMiddle)
			{
				uint full = 65536u;
				focusTop = full;
				focusLeft = full;
				focusBottom = full;
				focusRight = full;
			}
		}

		if (focusLeft != 0)
		{
			this.SetProperty(GetShapeProperties().GetProperties(), focusLeft, 397, false);
		}

		if (focusTop != 0)
		{
			this.SetProperty(GetShapeProperties().GetProperties(), focusTop, 399, false);
		}

		if (focusRight != 0)
		{
			this.SetProperty(GetShapeProperties().GetProperties(), focusRight, 398, false);
		}

		if (focusBottom != 0)
		{
			this.SetProperty(GetShapeProperties().GetProperties(), focusBottom, 400, false);
		}
	}

	#endregion
}
