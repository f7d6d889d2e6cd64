/*
 * Builds, reads and rewrites the Escher records of one drawing shape, and keeps its picture data
 * in a separate blip store entry. The Add… builders append a shape record, a property table,
 * anchor, client data and layout records to Children(), then the Apply… methods fill property ids
 * through SetPropertyValue and SetPropertyBits. The Get… and To… readers decode those same ids,
 * using uint.MaxValue as "not set", so values written by the Apply methods read back as the same
 * styles. WriteTo and Load store the container followed by its blip entry. CloneRecord and
 * SetDocument carry that entry along, because it lives outside Children().
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class PictureShape3 : GroupShape2
{
	/// <summary>
	/// The blip store entry paired with this shape. It is held in a field rather than in
	/// Children(), so WriteTo, Load, CloneRecord and SetDocument each handle it explicitly.
	/// </summary>
	internal BlipStoreEntry Blip
	{
		get
		{
			return this.blip;
		}
		set
		{
			this.blip = value;
		}
	}

	/// <summary>
	/// Returns the value of the property found by GetBlipPropertyOrNull, cast to int, or -1 when
	/// the shape has no such property.
	/// </summary>
	internal int GetBlipIndex()
	{
		if (this.PropertyRecord.GetBlipPropertyOrNull() != null)
		{
			return (int)this.PropertyRecord.GetBlipPropertyOrNull().FlagValue();
		}
		return -1;
	}

	/// <summary>
	/// Requires an existing property record with a blip property. The index is stored as an
	/// unsigned flag value.
	/// </summary>
	internal void SetBlipIndex(int index)
	{
		this.PropertyRecord.GetBlipPropertyOrNull().FlagValue((uint)index);
	}

	/// <summary>
	/// Finds the first child of type EscherShapeProperties, or returns null when there is none.
	/// </summary>
	internal EscherShapeProperties ShapeAtom
	{
		get
		{
			return this.FindByType(typeof(EscherShapeProperties)) as EscherShapeProperties;
		}
		set
		{
			EscherShapeProperties shapeAtom = (EscherShapeProperties)this.FindByType(typeof(EscherShapeProperties));
		}
	}

	/// <summary>
	/// Looked up again on every access, so the Apply methods only see a property record that has
	/// already been added to Children().
	/// </summary>
	internal EscherOptRecord PropertyRecord
	{
		get
		{
			return this.FindByType(typeof(EscherOptRecord)) as EscherOptRecord;
		}
	}

	/// <summary>
	/// Same pattern as GetBlipIndex but over GetPropertyOrNull; -1 means the property is absent.
	/// </summary>
	internal int GetSecondaryBlipIndex()
	{
		if (this.PropertyRecord.GetPropertyOrNull() != null)
		{
			return (int)this.PropertyRecord.GetPropertyOrNull().FlagValue();
		}
		return -1;
	}

	/// <summary>
	/// Writes the index into property 128. It throws when there is no property record, or when
	/// entry 128 is not a FlaggedRecord.
	/// </summary>
	internal void SetPictureBlipIndex(int index)
	{
		FlaggedRecord flags = null;
		// Checked first so that a missing record gives a clear exception instead of a null
		// dereference on the next line.
		if (this.PropertyRecord == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("⦞ᵡ↸傉憋攭氥摥垉ῥ皡", 12));
		}
		flags = (this.PropertyRecord.GetProperties()[128] as FlaggedRecord);
		if (flags == null)
		{
			throw new ArgumentException(ColumnCollection.b("⦞ᵡ↸傉憋攭氥摥垉⍋ㅍ", 12));
		}
		flags.FlagValue((uint)index);
	}

	/// <summary>
	/// The first ShapeLayoutRecord child, or null.
	/// </summary>
	internal ShapeLayoutRecord ShapePosition
	{
		get
		{
			return this.FindByType(typeof(ShapeLayoutRecord)) as ShapeLayoutRecord;
		}
	}

	internal bool IsHidden
	{
		get
		{
			return this.isHidden;
		}
		set
		{
			this.isHidden = value;
		}
	}

	/// <summary>
	/// Every instance is created as an spContainer record bound to the given document; the builders
	/// fill in its children afterwards.
	/// </summary>
	internal PictureShape3(Document document) : base(WelriTec.Core.Escher.MSOFBT.msofbtSpContainer, document)
	{
	}

	/// <summary>
	/// Returns uint.MaxValue when there is no property record. The readers below treat that value
	/// as "not set", so a stored value of uint.MaxValue reads as absent too.
	/// </summary>
	public uint GetPropertyValue(int propertyId)
	{
		EscherOptRecord properties = this.PropertyRecord;
		if (properties != null)
		{
			return properties.GetPropertyValue(propertyId);
		}
		return uint.MaxValue;
	}

	/// <summary>
	/// Returns null when there is no property record. Otherwise the bytes come from the record's
	/// own lookup for that id.
	/// </summary>
	public byte[] GetComplexPropertyBytes(int propertyId)
	{
		EscherOptRecord properties = this.PropertyRecord;
		if (properties == null)
		{
			return null;
		}
		return properties.GetPropertyBytes(propertyId);
	}

	/// <summary>
	/// Returns false without a property record and true when property 447 is missing. Otherwise it
	/// tests bit 0x10: 1048592 (0x100010) gives true, 1048576 (0x100000) gives false.
	/// </summary>
	internal bool HasFillProperties()
	{
		if (this.PropertyRecord == null)
		{
			return false;
		}
		if (!this.PropertyRecord.GetProperties().ContainsKey(447))
		{
			return true;
		}
		uint value = this.GetPropertyValue(447);
		if (value == uint.MaxValue)
		{
			return false;
		}
		return (value & 16u) == 16u;
	}

	/// <summary>
	/// With property 384 unset, the fill type is reported as msofillSolid.
	/// </summary>
	internal BackgroundFillType GetFillType()
	{
		uint value = this.GetPropertyValue(384);
		if (value != uint.MaxValue)
		{
			return (BackgroundFillType)value;
		}
		return BackgroundFillType.msofillSolid;
	}

	/// <summary>
	/// Property 384 unset gives NoBackground, and so does a pattern fill. Texture and picture fills
	/// map directly, and every other fill type, solid included, is reported as Gradient.
	/// </summary>
	internal BackgroundType GetBackgroundType()
	{
		uint value = this.GetPropertyValue(384);
		if (value == uint.MaxValue)
		{
			return BackgroundType.NoBackground;
		}
		BackgroundFillType fillType = (BackgroundFillType)value;
		switch (fillType)
		{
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
	/// Property 390 holds a 1-based index into the blip store list reached through
	/// writer.uha.fbi().Children(). Value 1 picks item 0. Value 0 wraps to uint.MaxValue when 1 is
	/// subtracted, so as a long it fails the bounds test and null is returned.
	/// </summary>
	internal ImageData GetBlipImage(ContentWriter2 writer)
	{
		uint index = this.GetPropertyValue(390);
		if (index != uint.MaxValue && (long)(index - 1u) < (long)writer.uha.fbi().Children().Count)
		{
			BlipStoreEntry entry = (BlipStoreEntry)writer.uha.fbi().Children()[(int)index - 1];
			if (entry.BlipData != null)
			{
				// Any failure while reading the blip record is swallowed and reported as null.
				try
				{
					return entry.BlipData.GetBlipRecord();
				}
				catch
				{
					return null;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the same 1-based lookup through property 390 as GetBlipImage, but returns the raw
	/// picture bytes. It returns null when the index is out of range, the entry has no data, or
	/// reading throws.
	/// </summary>
	internal byte[] GetBlipData(ContentWriter2 writer)
	{
		uint index = this.GetPropertyValue(390);
		if (index != uint.MaxValue && (long)(index - 1u) < (long)writer.uha.fbi().Children().Count)
		{
			BlipStoreEntry entry = (BlipStoreEntry)writer.uha.fbi().Children()[(int)index - 1];
			if (entry.BlipData != null)
			{
				try
				{
					return entry.BlipData.GetPictureData();
				}
				catch
				{
					return null;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Reads property 387 when backColor is true and property 385 otherwise. When the property is
	/// unset the result is White.
	/// </summary>
	internal Color GetFillColor(bool backColor)
	{
		Color white = Color.White;
		int propertyId;
		if (backColor)
		{
			propertyId = 387;
		}
		else
		{
			propertyId = 385;
		}
		uint value = this.GetPropertyValue(propertyId);
		if (value != uint.MaxValue)
		{
			return ColorConverter.ewm(value);
		}
		return white;
	}

	/// <summary>
	/// Reverses ApplyShadingType and ApplyShadingAngle. The two shade fill types map straight to
	/// FromCorner and FromCenter. Otherwise property 395 is compared with the three constants
	/// ApplyShadingAngle writes, and an unset or unknown value gives Horizontal, which
	/// ApplyShadingAngle never stores.
	/// </summary>
	internal GradientShadingStyle ToGradientShadingStyle(BackgroundFillType fillType)
	{
		if (fillType == BackgroundFillType.msofillShadeCenter)
		{
			return GradientShadingStyle.FromCorner;
		}
		if (fillType == BackgroundFillType.msofillShadeShape)
		{
			return GradientShadingStyle.FromCenter;
		}
		uint angle = this.GetPropertyValue(395);
		if (angle == uint.MaxValue)
		{
			return GradientShadingStyle.Horizontal;
		}
		if (angle == 4286119936u)
		{
			return GradientShadingStyle.DiagonalUp;
		}
		if (angle == 4289069056u)
		{
			return GradientShadingStyle.Vertical;
		}
		if (angle == 4292018176u)
		{
			return GradientShadingStyle.DiagonalDown;
		}
		return GradientShadingStyle.Horizontal;
	}

	/// <summary>
	/// Reverses ApplyShadingFocus. Unset gives ShadingDown, 50 gives ShadingMiddle and 4294967246
	/// gives ShadingOut. Any other value, including the 100 written for ShadingUp, gives ShadingUp.
	/// FromCorner is decoded from the fill rectangle instead.
	/// </summary>
	internal GradientShadingVariant ToGradientShadingVariant(GradientShadingStyle style)
	{
		if (style == GradientShadingStyle.FromCorner)
		{
			return this.GetCornerShadingVariant();
		}
		uint focus = this.GetPropertyValue(396);
		if (focus == uint.MaxValue)
		{
			return GradientShadingVariant.ShadingDown;
		}
		if (focus == 50u)
		{
			return GradientShadingVariant.ShadingMiddle;
		}
		if (focus != 4294967246u)
		{
			return GradientShadingVariant.ShadingUp;
		}
		return GradientShadingVariant.ShadingOut;
	}

	/// <summary>
	/// Turns this container into a rectangle background shape with a fixed property table. Children
	/// are added in the order shape record, properties, layout, client data, and the shape itself
	/// is returned so calls can be chained.
	/// </summary>
	internal PictureShape3 AddBackgroundShape()
	{
		EscherShapeProperties shapeAtom = new EscherShapeProperties(this.ownerDocument);
		shapeAtom.ShapeType(EscherShapeType.msosptRectangle);
		shapeAtom.Flag9(true);
		shapeAtom.Flag11(true);
		shapeAtom.Flag10(true);
		shapeAtom.Instance(1025);
		EscherOptRecord properties = new EscherOptRecord(this.ownerDocument);
		properties.GetProperties().AddEntry(new FlaggedRecord(447, false, 1048576u));
		properties.GetProperties().AddEntry(new FlaggedRecord(459, false, 0u));
		properties.GetProperties().AddEntry(new FlaggedRecord(511, false, 524288u));
		properties.GetProperties().AddEntry(new FlaggedRecord(772, false, 9u));
		properties.GetProperties().AddEntry(new FlaggedRecord(831, false, 65537u));
		// The header instance must equal the number of property entries, so it is set only after
		// the last AddEntry.
		properties.GetHeader().Instance = properties.GetProperties().Count;
		ClientDataRecord clientData = new ClientDataRecord(this.ownerDocument);
		clientData.SetBuffer(new byte[]
		{
			1,
			0,
			0,
			0
		});
		ShapeLayoutRecord position = new ShapeLayoutRecord(this.ownerDocument);
		position.SetPositionFlags(6291520u);
		this.Children().Add(shapeAtom);
		this.Children().Add(properties);
		this.Children().Add(position);
		this.Children().Add(clientData);
		return this;
	}

	/// <summary>
	/// Does nothing for NoBackground. Gradient, picture or texture, and color are each written
	/// through their own Apply method. Every type except Color then overwrites property 447 with
	/// 1310740.
	/// </summary>
	internal void ApplyBackground(Document document, Background background)
	{
		if (background.Type == BackgroundType.NoBackground)
		{
			return;
		}
		// Must run before document.Escher is read, because EnsureEscher may replace it with a
		// newly created writer.
		this.EnsureEscher(document);
		ContentWriter2 escher = document.Escher;
		BackgroundType type = background.Type;
		if (type == BackgroundType.Gradient)
		{
			this.ApplyGradient(background.Gradient);
		}
		else if (type == BackgroundType.Picture || type == BackgroundType.Texture)
		{
			// A picture or texture without image bytes or a Picture object writes no blip and no
			// fill type, yet still reaches the 447 update below.
			if (background.ImageBytes != null || background.Picture != null)
			{
				this.Blip = new BlipStoreEntry(this.ownerDocument);
				this.Blip.FillFromSource(background.ImageRecord);
				// Properties 390 and 384 are removed first so that ApplyBackgroundFill adds them
				// fresh instead of updating stale values.
				this.PropertyRecord.GetProperties().Remove(390);
				this.PropertyRecord.GetProperties().Remove(384);
				escher.uha.fbi().Children().Add(this.Blip);
				// The entry was just appended, so the list count is its 1-based position. This
				// matches the index - 1 lookup in GetBlipImage and GetBlipData.
				int index = escher.uha.fbi().Children().Count;
				this.ApplyBackgroundFill(background, index);
			}
		}
		else if (type == BackgroundType.Color)
		{
			this.ApplyFillColor(background.Color);
		}
		if (background.Type != BackgroundType.Color)
		{
			this.SetPropertyValue(this.PropertyRecord.GetProperties(), 1310740u, 447, false);
		}
	}

	/// <summary>
	/// A colour equal to White is skipped, so properties 385 and 387 keep whatever value they
	/// already had. Angle, fill type, fill rectangle and focus are then written from the shading
	/// style and variant.
	/// </summary>
	internal void ApplyGradient(BackgroundGradient gradient)
	{
		if (gradient.Color1 != Color.White)
		{
			uint color1 = ColorConverter.ewk(gradient.Color1);
			this.SetPropertyValue(this.PropertyRecord.GetProperties(), color1, 385, false);
		}
		if (gradient.Color2 != Color.White)
		{
			uint color2 = ColorConverter.ewk(gradient.Color2);
			this.SetPropertyValue(this.PropertyRecord.GetProperties(), color2, 387, false);
		}
		this.ApplyShadingAngle(gradient.ShadingStyle);
		this.ApplyShadingType(gradient.ShadingStyle);
		this.ApplyFillRect(gradient.ShadingStyle, gradient.ShadingVariant);
		this.ApplyShadingFocus(gradient.ShadingStyle, gradient.ShadingVariant);
	}

	/// <summary>
	/// Property 384 gets 3 for Picture and 2 for any other type (Texture here). The back colour
	/// goes to 387 unless it is White. The blip index goes to 390 with the blip flag set, and 392
	/// is fixed at 2.
	/// </summary>
	internal void ApplyBackgroundFill(Background background, int blipIndex)
	{
		if (background.Type == BackgroundType.Picture)
		{
			this.SetPropertyValue(this.PropertyRecord.GetProperties(), 3u, 384, false);
		}
		else
		{
			this.SetPropertyValue(this.PropertyRecord.GetProperties(), 2u, 384, false);
		}
		if (background.PictureBackColor != Color.White)
		{
			uint backColor = ColorConverter.ewk(background.PictureBackColor);
			this.SetPropertyValue(this.PropertyRecord.GetProperties(), backColor, 387, false);
		}
		this.SetPropertyValue(this.PropertyRecord.GetProperties(), (uint)blipIndex, 390, true);
		this.SetPropertyValue(this.PropertyRecord.GetProperties(), 2u, 392, false);
	}

	/// <summary>
	/// A colour whose converted value is 4278190080 only clears the field at mask 16, shift 4 of
	/// property 447, or adds 447 as 1048576. No colour or opacity is stored in that case.
	/// </summary>
	internal void ApplyFillColor(Color color)
	{
		uint colorValue = ColorConverter.ewk(color);
		if (colorValue == 4278190080u)
		{
			this.SetPropertyBits(this.PropertyRecord.GetProperties(), 447, 16, 4, 0, 1048576u);
			return;
		}
		uint white = ColorConverter.ewm(Color.White, true);
		// Sets that same field to 1. When 447 is missing it is added as 1048592, which already has
		// bit 0x10 set, so HasFillProperties then returns true.
		this.SetPropertyBits(this.PropertyRecord.GetProperties(), 447, 16, 4, 1, 1048592u);
		if (colorValue != white)
		{
			this.SetPropertyValue(this.PropertyRecord.GetProperties(), colorValue, 385, false);
		}
		// ToOpacityValue returns uint.MaxValue for a fully opaque colour, and then no opacity
		// property is written.
		uint opacity = this.ToOpacityValue(color.A);
		if (opacity != uint.MaxValue)
		{
			this.SetPropertyValue(this.PropertyRecord.GetProperties(), opacity, 386, false);
		}
	}

	/// <summary>
	/// Fills this container as a plain-text shape that carries the watermark text, font, colour and
	/// a name built from index. Text and font strings get the same terminator appended unless they
	/// already end with it. Children are added as shape record, properties, layout, anchor, client
	/// data.
	/// </summary>
	internal void AddTextWatermark(int index, TextWatermark watermark)
	{
		EscherShapeProperties shapeAtom = new EscherShapeProperties(this.ownerDocument);
		shapeAtom.ShapeType(EscherShapeType.msosptTextPlainText);
		shapeAtom.Flag11(true);
		shapeAtom.Flag9(true);
		EscherOptRecord properties = new EscherOptRecord(this.ownerDocument);
		if (watermark.Layout == WatermarkLayout.Diagonal)
		{
			properties.GetProperties().AddEntry(new FlaggedRecord(4, false, 20643840u));
		}
		// A null text is replaced by an empty string, so EndsWith below never sees null. FontName
		// gets no such replacement.
		watermark.Text = ((watermark.Text == null) ? string.Empty : watermark.Text);
		byte[] textBytes = Encoding.Unicode.GetBytes(watermark.Text.EndsWith(ColumnCollection.b("⦢ᵡ↸傉憋攭氥摥垉ῥ皡", 5)) ? watermark.Text : (watermark.Text + ColumnCollection.b("⦢ᵡ↸傉憋攭氥摥垉ῥ皡", 5)));
		BinaryBlip textEntry = new BinaryBlip(192, false, textBytes.Length);
		textEntry.Data = textBytes;
		properties.GetProperties().AddEntry(textEntry);
		// The size sits in the upper 16 bits. FontSize 36 becomes 36 << 16 = 2359296, and any
		// fraction is dropped by the int cast.
		uint fontSize = (uint)((int)watermark.FontSize << 16);
		properties.GetProperties().AddEntry(new FlaggedRecord(195, false, fontSize));
		byte[] fontBytes = Encoding.Unicode.GetBytes(watermark.FontName.EndsWith(ColumnCollection.b("⦢ᵡ↸傉憋攭氥摥垉ῥ皡", 5)) ? watermark.FontName : (watermark.FontName + ColumnCollection.b("⦢ᵡ↸傉憋攭氥摥垉ῥ皡", 5)));
		BinaryBlip fontEntry = new BinaryBlip(197, false, fontBytes.Length);
		fontEntry.Data = fontBytes;
		properties.GetProperties().AddEntry(fontEntry);
		uint color = ColorConverter.ewk(watermark.Color);
		properties.GetProperties().AddEntry(new FlaggedRecord(385, false, color));
		if (watermark.Semitransparent)
		{
			properties.GetProperties().AddEntry(new FlaggedRecord(386, false, 32768u));
		}
		properties.GetProperties().AddEntry(new FlaggedRecord(447, false, 1048529u));
		properties.GetProperties().AddEntry(new FlaggedRecord(511, false, 524288u));
		properties.GetProperties().AddEntry(new FlaggedRecord(959, false, 2097184u));
		string name = ColumnCollection.b("⦢ᵡ↸傉憋攭氥摥垉ῥ皡", 5) + index.ToString() + ColumnCollection.b("⦢ᵡ↸傉憋攭氥摥垉ῥ皡", 5);
		byte[] nameBytes = Encoding.Unicode.GetBytes(name);
		BinaryBlip nameEntry = new BinaryBlip(896, false, nameBytes.Length);
		nameEntry.Data = nameBytes;
		properties.GetProperties().AddEntry(nameEntry);
		// Set after the name entry, the last AddEntry, so the count includes every property.
		properties.GetHeader().Instance = properties.GetProperties().Count;
		ShapeLayoutRecord position = new ShapeLayoutRecord(this.ownerDocument);
		position.SetHorizontalAlignment(2u);
		position.SetVerticalAlignment(2u);
		position.SetHorizontalRelation(0u);
		position.SetVerticalRelation(0u);
		position.SetLayoutInCell(false);
		position.SetAllowOverlap(false);
		ClientAnchorRecord anchor = new ClientAnchorRecord(this.ownerDocument);
		anchor.SetBuffer(new byte[]
		{
			2,
			0,
			0,
			0
		});
		ClientDataRecord clientData = new ClientDataRecord(this.ownerDocument);
		clientData.SetBuffer(new byte[]
		{
			1,
			0,
			0,
			0
		});
		this.Children().Add(shapeAtom);
		this.Children().Add(properties);
		this.Children().Add(position);
		this.Children().Add(anchor);
		this.Children().Add(clientData);
	}

	/// <summary>
	/// Builds a picture-frame shape for the watermark. A new blip entry is created only when
	/// OriginalPib is -1; otherwise Blip keeps its current value. Unlike AddTextWatermark, the
	/// layout record is added last.
	/// </summary>
	internal void AddPictureWatermark(int index, PictureWatermark watermark)
	{
		EscherBlipRecord blip = null;
		EscherShapeProperties shapeAtom = new EscherShapeProperties(this.ownerDocument);
		shapeAtom.ShapeType(EscherShapeType.msosptPictureFrame);
		shapeAtom.Flag11(true);
		shapeAtom.Flag9(true);
		EscherOptRecord properties = new EscherOptRecord(this.ownerDocument);
		properties.GetProperties().AddEntry(new FlaggedRecord(260, true, 1u));
		properties.GetProperties().AddEntry(new FlaggedRecord(262, false, 2u));
		// Washout adds fixed values for properties 264 and 265, the same ids that
		// ApplyPictureOptions fills from the settings.
		if (watermark.IsWashout)
		{
			properties.GetProperties().AddEntry(new FlaggedRecord(264, false, 19661u));
			properties.GetProperties().AddEntry(new FlaggedRecord(265, false, 22938u));
		}
		properties.GetProperties().AddEntry(new FlaggedRecord(511, false, 524288u));
		properties.GetProperties().AddEntry(new FlaggedRecord(959, false, 2097184u));
		string name = ColumnCollection.b("⦢ᵡ↸傉憋攭氥摥垉ῥ皡", 6) + index.ToString() + ColumnCollection.b("⦢ᵡ↸傉憋攭氥摥垉ῥ皡", 6);
		byte[] nameBytes = Encoding.Unicode.GetBytes(name);
		BinaryBlip nameEntry = new BinaryBlip(896, false, nameBytes.Length);
		nameEntry.Data = nameBytes;
		properties.GetProperties().AddEntry(nameEntry);
		properties.GetHeader().Instance = properties.GetProperties().Count;
		if (watermark.OriginalPib == -1)
		{
			// Metafile pictures are wrapped as BlipShape. Any other picture becomes a BlipImage,
			// with a flag telling whether its raw format is PNG or BMP.
			if (watermark.WordPicture.IsMetaFile)
			{
				blip = new BlipShape(watermark.WordPicture.ImageRecord, this.ownerDocument);
			}
			else
			{
				bool isBitmap = this.IsBitmapFormat(watermark.Picture.RawFormat);
				blip = new BlipImage(watermark.WordPicture.ImageRecord, isBitmap, this.ownerDocument);
			}
			Guid guid = blip.GetPrimaryGuid();
			BlipStoreEntry entry = new BlipStoreEntry(this.ownerDocument);
			// The header instance and both version fields all hold the blip type, and the
			// signature is the blip's primary GUID. The same pattern is used by every builder that
			// creates an entry.
			entry.GetHeader().Instance = (int)blip.GetBlipType();
			entry.Header.MajorVersion = (int)blip.GetBlipType();
			entry.Header.MinorVersion = (int)blip.GetBlipType();
			entry.Header.Signature = guid.ToByteArray();
			entry.Header.ItemCount = 255;
			entry.Header.SecondOffset = 1;
			entry.BlipData = blip;
			this.Blip = entry;
		}
		ShapeLayoutRecord position = new ShapeLayoutRecord(this.ownerDocument);
		position.SetHorizontalAlignment(2u);
		position.SetVerticalAlignment(2u);
		position.SetHorizontalRelation(0u);
		position.SetVerticalRelation(0u);
		position.SetLayoutInCell(false);
		position.SetAllowOverlap(false);
		ClientAnchorRecord anchor = new ClientAnchorRecord(this.ownerDocument);
		anchor.SetBuffer(new byte[]
		{
			2,
			0,
			0,
			0
		});
		ClientDataRecord clientData = new ClientDataRecord(this.ownerDocument);
		clientData.SetBuffer(new byte[]
		{
			1,
			0,
			0,
			0
		});
		this.Children().Add(shapeAtom);
		this.Children().Add(properties);
		this.Children().Add(anchor);
		this.Children().Add(clientData);
		this.Children().Add(position);
	}

	/// <summary>
	/// Chooses BlipImage when the image record is not stored and BlipShape when it is. It copies
	/// the source picture's property table if there is one, applies settings, pairs a new blip
	/// entry and adds anchor, client data and layout from the settings.
	/// </summary>
	public PictureShape3 AddPictureWithOptions(DocPicture picture, PictureSettings settings)
	{
		EscherBlipRecord blip;
		if (!picture.ImageRecord.IsStored())
		{
			bool isBitmap = this.IsBitmapFormat(picture.Image.RawFormat);
			blip = new BlipImage(picture.ImageRecord, isBitmap, this.ownerDocument);
		}
		else
		{
			blip = new BlipShape(picture.ImageRecord, this.ownerDocument);
		}
		EscherShapeProperties shapeAtom = new EscherShapeProperties(this.ownerDocument);
		shapeAtom.ShapeType(EscherShapeType.msosptPictureFrame);
		shapeAtom.Flag11(true);
		shapeAtom.Flag9(true);
		// The shape record must be in Children() before the ShapeAtom lookup used for Orientation
		// further down.
		this.Children().Add(shapeAtom);
		EscherOptRecord properties = new EscherOptRecord(this.ownerDocument);
		if (picture.PictureShape.sll() != null && picture.PictureShape.sll().PropertyRecord != null)
		{
			properties = (picture.PictureShape.sll().PropertyRecord.Duplicate() as EscherOptRecord);
		}
		// Added before ApplyPictureOptions, because that method reaches the table through
		// PropertyRecord, which searches Children().
		this.Children().Add(properties);
		this.ApplyPictureOptions(settings);
		// Set after ApplyPictureOptions, since that call can add entries to the table.
		properties.GetHeader().Instance = properties.GetProperties().Count;
		BlipStoreEntry entry = new BlipStoreEntry(this.ownerDocument);
		entry.GetHeader().Instance = (int)blip.GetBlipType();
		entry.Header.MajorVersion = (int)blip.GetBlipType();
		entry.Header.MinorVersion = (int)blip.GetBlipType();
		entry.Header.Signature = blip.GetPrimaryGuid().ToByteArray();
		entry.Header.ItemCount = 255;
		entry.Header.SecondOffset = 1;
		entry.BlipData = blip;
		this.Blip = entry;
		ClientAnchorRecord anchor = new ClientAnchorRecord(this.ownerDocument);
		anchor.SetBuffer(new byte[4]);
		ClientDataRecord clientData = new ClientDataRecord(this.ownerDocument);
		clientData.SetBuffer(new byte[]
		{
			1,
			0,
			0,
			0
		});
		this.Children().Add(anchor);
		this.Children().Add(clientData);
		this.ShapeAtom.Orientation(settings.cka());
		ShapeLayoutRecord position = new ShapeLayoutRecord(this.ownerDocument);
		this.Children().Add(position);
		position.SetHorizontalAlignment((uint)settings.cld());
		position.SetHorizontalRelation((uint)settings.ckl());
		position.SetVerticalAlignment((uint)settings.clf());
		position.SetVerticalRelation((uint)settings.ckn());
		position.SetLayoutInCell(picture.LayoutInCell);
		position.SetAllowOverlap(picture.AllowOverlap);
		return this;
	}

	/// <summary>
	/// Builds a picture frame from a DocPicture: a property table with alternative text, a new blip
	/// entry marked as loaded, and the source picture's layout record when one exists. It then maps
	/// the picture's values into PictureSettings and applies them.
	/// </summary>
	public PictureShape3 AddPictureFrame(DocPicture picture)
	{
		EscherBlipRecord blip;
		EscherShapeProperties shapeAtom = new EscherShapeProperties(this.ownerDocument);
		shapeAtom.ShapeType(EscherShapeType.msosptPictureFrame);
		shapeAtom.Flag11(true);
		shapeAtom.Flag9(true);
		EscherOptRecord properties = new EscherOptRecord(this.ownerDocument);
		properties.GetProperties().AddEntry(new FlaggedRecord(260, true, 1u));
		properties.GetProperties().AddEntry(new FlaggedRecord(262, false, 2u));
		if (!string.IsNullOrEmpty(picture.AlternativeText))
		{
			if (properties.GetProperties().ContainsKey(897))
			{
				properties.GetProperties().Remove(897);
			}
			byte[] bytes = Encoding.Unicode.GetBytes(picture.AlternativeText + ColumnCollection.b("⦣ᵡ↸傉憋攭氥摥垉ῥ皡", 11));
			BinaryBlip item = new BinaryBlip(897, false, bytes.Length);
			item.Data = bytes;
			properties.GetProperties().AddEntry(item);
		}
		properties.GetHeader().Instance = properties.GetProperties().Count;
		// Here a stored image record becomes a BlipShape. Otherwise the image format decides the
		// bitmap flag of a BlipImage.
		if (picture.ImageRecord.IsStored())
		{
			blip = new BlipShape(picture.ImageRecord, this.ownerDocument);
		}
		else
		{
			bool isBitmap = this.IsBitmapFormat(picture.ImageRecord.GetImageFormat());
			blip = new BlipImage(picture.ImageRecord, isBitmap, this.ownerDocument);
		}
		Guid guid = blip.GetPrimaryGuid();
		BlipStoreEntry entry = new BlipStoreEntry(this.ownerDocument);
		entry.GetHeader().Instance = (int)blip.GetBlipType();
		entry.Header.MajorVersion = (int)blip.GetBlipType();
		entry.Header.MinorVersion = (int)blip.GetBlipType();
		entry.Header.Signature = guid.ToByteArray();
		entry.Header.ItemCount = 255;
		entry.Header.SecondOffset = 1;
		entry.IsLoaded = true;
		entry.BlipData = blip;
		ClientAnchorRecord anchor = new ClientAnchorRecord(this.ownerDocument);
		anchor.SetBuffer(new byte[]
		{
			0,
			0,
			0,
			128
		});
		this.Children().Add(shapeAtom);
		this.Children().Add(properties);
		this.Children().Add(anchor);
		if (picture.PictureShape.sll() != null && picture.PictureShape.sll().ShapePosition != null)
		{
			this.Children().Add(picture.PictureShape.sll().ShapePosition);
		}
		this.Blip = entry;
		PictureSettings settings = new PictureSettings();
		settings.SetDescription(picture.AlternativeText);
		settings.SetBorderColor(picture.ChromaKey);
		settings.SetCropBottom(picture.CropFromBottom);
		settings.SetCropLeft(picture.CropFromLeft);
		settings.SetCropTop(picture.CropFromRight);
		settings.SetCropRight(picture.CropFromTop);
		settings.SetBorderSpacing(picture.WrapDistanceBottom);
		settings.SetScaleX(picture.WrapDistanceLeft);
		settings.SetScaleY(picture.WrapDistanceRight);
		settings.SetBorderWidth(picture.WrapDistanceTop);
		settings.SetColorMode(picture.Color);
		// Brightness is mapped onto a 0 to 100 scale centred on 50: Brightness -40 gives 30 and
		// Brightness 0 gives 50, which ApplyPictureOptions treats as nothing to write.
		if (picture.ShapePr.HasKey(265))
		{
			settings.SetScalePercent((picture.Brightness + 100f) / 2f);
		}
		if (picture.ShapePr.HasKey(264))
		{
			settings.SetFixedScale((int)picture.__nd4735e3a265e16eee03f5971(264));
		}
		// Runs after the property record is in Children(), which ApplyPictureOptions needs.
		this.ApplyPictureOptions(settings);
		if (picture.PictureShape.sll() != null && picture.PictureShape.sll().ShapePosition != null)
		{
			this.Children().Add(picture.PictureShape.sll().ShapePosition);
			return this;
		}
		// With no source layout record, a new one is built from the alignment and relation values
		// in the settings.
		ShapeLayoutRecord position = new ShapeLayoutRecord(this.ownerDocument);
		this.Children().Add(position);
		position.SetHorizontalAlignment((uint)settings.cld());
		position.SetHorizontalRelation((uint)settings.ckl());
		position.SetVerticalAlignment((uint)settings.clf());
		position.SetVerticalRelation((uint)settings.ckn());
		position.SetLayoutInCell(picture.LayoutInCell);
		position.SetAllowOverlap(picture.AllowOverlap);
		return this;
	}

	/// <summary>
	/// Builds a text-box shape whose type and orientation come from the parent text box. Children
	/// are added as shape, anchor, client data, text-box id, layout and properties. The parent
	/// fills the property and layout tables, then ApplyTextBoxFormat and the alignment settings are
	/// applied and the shape id goes into the shape record.
	/// </summary>
	public PictureShape3 AddTextBox(TextBoxFormat format)
	{
		EscherShapeProperties shapeAtom = new EscherShapeProperties(this.ownerDocument);
		// Called before FSPA.cka() is read, so the orientation comes from the parent's state after
		// wj() has run.
		format.ParentTextBox.wj();
		shapeAtom.Orientation(format.ParentTextBox.FSPA.cka());
		shapeAtom.ShapeType((EscherShapeType)format.ParentTextBox.ShapeType);
		shapeAtom.Flag11(true);
		shapeAtom.Flag9(true);
		this.Children().Add(shapeAtom);
		ClientAnchorRecord anchor = new ClientAnchorRecord(this.ownerDocument);
		anchor.SetBuffer(new byte[4]);
		ClientDataRecord clientData = new ClientDataRecord(this.ownerDocument);
		clientData.SetBuffer(new byte[]
		{
			1,
			0,
			0,
			0
		});
		ClientTextboxRecord textboxData = new ClientTextboxRecord(this.ownerDocument);
		textboxData.TextboxId((int)format.TextBoxIdentificator);
		this.Children().Add(anchor);
		this.Children().Add(clientData);
		this.Children().Add(textboxData);
		ShapeLayoutRecord position = new ShapeLayoutRecord(this.ownerDocument);
		this.Children().Add(position);
		EscherOptRecord properties = new EscherOptRecord(this.ownerDocument);
		this.Children().Add(properties);
		format.ParentTextBox.xf(properties.GetProperties(), position.GetProperties(), shapeAtom.Flag10());
		properties.GetHeader().Instance = properties.GetProperties().Count;
		this.ApplyTextBoxFormat(format);
		this.ShapePosition.SetHorizontalAlignment((uint)format.HorizontalAlignment);
		this.ShapePosition.SetVerticalAlignment((uint)format.VerticalAlignment);
		// Inline boxes ignore the format's origins: both relations become 3 and fixed position and
		// layout flags are written.
		if (format.TextWrappingStyle != TextWrappingStyle.Inline)
		{
			this.ShapePosition.SetHorizontalRelation((uint)format.HorizontalOrigin);
			this.ShapePosition.SetVerticalRelation((uint)format.VerticalOrigin);
		}
		else
		{
			this.ShapePosition.SetHorizontalRelation(3u);
			this.ShapePosition.SetVerticalRelation(3u);
			this.ShapePosition.SetPositionFlags(6291456u);
			this.ShapePosition.SetLayoutFlags(65537u);
		}
		this.ShapeAtom.Instance(format.TextBoxShapeID);
		return this;
	}

	/// <summary>
	/// True only for EMF and WMF formats.
	/// </summary>
	public bool IsMetafileFormat(ImageFormat format)
	{
		return format.Equals(ImageFormat.Emf) || format.Equals(ImageFormat.Wmf);
	}

	/// <summary>
	/// PNG, BMP and in-memory bitmaps count as bitmaps; JPEG, GIF and others do not.
	/// </summary>
	private bool IsBitmapFormat(ImageFormat format)
	{
		return format.Equals(ImageFormat.Png) || format.Equals(ImageFormat.Bmp) || format.Equals(ImageFormat.MemoryBmp);
	}

	/// <summary>
	/// The blip entry is written directly after the container. Load reads it back in that order.
	/// </summary>
	public void WriteTo(Stream stream)
	{
		this.WriteRecord(stream);
		if (this.Blip != null)
		{
			this.Blip.WriteRecord(stream);
		}
	}

	/// <summary>
	/// Builds a bare picture frame with one property (127) and no blip. Children are added as
	/// shape, properties, layout, anchor.
	/// </summary>
	internal PictureShape3 AddFramePicture()
	{
		EscherShapeProperties shapeAtom = new EscherShapeProperties(this.ownerDocument);
		shapeAtom.ShapeType(EscherShapeType.msosptPictureFrame);
		shapeAtom.Flag11(true);
		shapeAtom.Flag9(true);
		EscherOptRecord properties = new EscherOptRecord(this.ownerDocument);
		properties.GetProperties().AddEntry(new FlaggedRecord(127, false, 20971840u));
		properties.GetHeader().Instance = properties.GetProperties().Count;
		ClientAnchorRecord anchor = new ClientAnchorRecord(this.ownerDocument);
		anchor.SetBuffer(new byte[]
		{
			0,
			0,
			0,
			128
		});
		ShapeLayoutRecord position = new ShapeLayoutRecord(this.ownerDocument);
		position.SetLayoutFlags(65537u);
		this.Children().Add(shapeAtom);
		this.Children().Add(properties);
		this.Children().Add(position);
		this.Children().Add(anchor);
		return this;
	}

	/// <summary>
	/// Adds a property table with entries 260 and 262 only when the shape has none. An existing
	/// table is left untouched.
	/// </summary>
	internal void AddLockProperties()
	{
		if (this.PropertyRecord == null)
		{
			EscherOptRecord properties = new EscherOptRecord(this.ownerDocument);
			properties.GetProperties().AddEntry(new FlaggedRecord(260, true, 1u));
			properties.GetProperties().AddEntry(new FlaggedRecord(262, false, 2u));
			properties.GetHeader().Instance = properties.GetProperties().Count;
			this.Children().Add(properties);
		}
	}

	/// <summary>
	/// Parses length bytes into a record collection. The first record is the shape and an optional
	/// second BlipStoreEntry becomes its Blip. If the first record is not a PictureShape3 the
	/// result is null, and a second record of another type leaves Blip null.
	/// </summary>
	public static PictureShape3 Load(int length, Stream stream, Document document)
	{
		EscherRecordCollection records = new EscherRecordCollection(document);
		records.abxk(stream, length);
		PictureShape3 shape = records[0] as PictureShape3;
		if (shape != null && records.Count > 1)
		{
			shape.Blip = (records[1] as BlipStoreEntry);
		}
		return shape;
	}

	/// <summary>
	/// Throws for a null record or one that is not a PictureShape3. It returns the blip data only
	/// for picture-frame or non-primitive shapes that have it, and null in every other case.
	/// </summary>
	public static EscherBlipRecord GetShapeObject(EscherRecordBase2 record)
	{
		if (record == null)
		{
			throw new NullReferenceException(ColumnCollection.b("⦝ᵡ↸傉憋攭氥摥垉晋敇ㅽ", 13));
		}
		PictureShape3 shape = record as PictureShape3;
		if (shape == null)
		{
			throw new ArgumentException(ColumnCollection.b("⦝ᵡ↸傉憋攭氥摥垉晋敇ㅽ", 13));
		}
		EscherShapeProperties shapeAtom = shape.ShapeAtom;
		if (shape.Blip == null || shape.Blip.BlipData == null)
		{
			return null;
		}
		if (shapeAtom.ShapeType() == EscherShapeType.msosptPictureFrame || shapeAtom.ShapeType() == EscherShapeType.msosptNotPrimitive)
		{
			return shape.Blip.BlipData;
		}
		return null;
	}

	/// <summary>
	/// Clones the blip entry separately, since it is not one of Children(), and carries over the
	/// owner document.
	/// </summary>
	internal override EscherRecordBase2 CloneRecord()
	{
		PictureShape3 result = (PictureShape3)base.CloneRecord();
		if (this.blip != null)
		{
			result.Blip = (BlipStoreEntry)this.blip.CloneRecord();
		}
		result.ownerDocument = this.ownerDocument;
		return result;
	}

	/// <summary>
	/// Moves the shape, each direct child, the blip entry and its blip record to the given
	/// document. The image is then registered in that document's Images: FindOrAdd on the bytes for
	/// a BlipShape, Add on the loaded bytes otherwise.
	/// </summary>
	internal override void SetDocument(Document document)
	{
		this.ownerDocument = document;
		this.GetHeader().Document = document;
		foreach (object child in this.Children())
		{
			EscherRecordBase2 record = (EscherRecordBase2)child;
			record.ownerDocument = document;
			record.GetHeader().Document = document;
		}
		if (this.Blip == null)
		{
			return;
		}
		this.Blip.ownerDocument = document;
		this.Blip.GetHeader().Document = document;
		EscherBlipRecord blipRecord = this.Blip.BlipData;
		if (blipRecord == null)
		{
			return;
		}
		blipRecord.ownerDocument = document;
		blipRecord.GetHeader().Document = document;
		// Size and format are read before the image record is replaced and written back
		// afterwards, so the new record keeps the old dimensions and format.
		Size size = blipRecord.GetBlipRecord().GetSize();
		ImageFormat imageFormat = blipRecord.GetBlipRecord().GetImageFormat();
		if (blipRecord is BlipShape)
		{
			(blipRecord as BlipShape).SetBlipRecord(document.Images.FindOrAdd(blipRecord.GetBlipRecord().imageBytes, true));
		}
		else
		{
			blipRecord.SetBlipRecord(document.Images.Add(blipRecord.GetBlipRecord().LoadBytes()));
		}
		blipRecord.GetBlipRecord().SetSize(size);
		blipRecord.GetBlipRecord().SetImageFormat(imageFormat);
	}

	/// <summary>
	/// Needs a shape record and a property table. It clears Flag4, drops property 267 and, when
	/// entry 319 yields a record, clears the field at mask 1, shift 1.
	/// </summary>
	internal void ResetShapeFlags()
	{
		this.ShapeAtom.Flag4(false);
		if (this.PropertyRecord.GetProperties().ContainsKey(267))
		{
			this.PropertyRecord.GetProperties().Remove(267);
		}
		FlaggedRecord flags = (FlaggedRecord)this.PropertyRecord.GetProperties()[319];
		if (flags != null)
		{
			flags.FlagValue((uint)BinaryIoHelper.InsertIntBits((int)flags.FlagValue(), 1, 1, 0));
		}
	}

	/// <summary>
	/// Writes only values that differ from their defaults: line width 0.75, solid dashing, single
	/// style, black line, and margins of 7.2 left and right and 3.6 top and bottom. Any value
	/// already in the table stays when the format holds the default.
	/// </summary>
	internal void ApplyTextBoxFormat(TextBoxFormat format)
	{
		RecordIndex properties = this.PropertyRecord.GetProperties();
		if (format.Rotation != 0f)
		{
			// Stored with 16 fractional bits: 30 becomes 30 × 65536 = 1966080.
			uint rotation = (uint)(format.Rotation * 65536f);
			this.SetPropertyValue(properties, rotation, 4, false);
		}
		if (format.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			this.SetPropertyBits(properties, 127, 64, 6, 0, 20971840u);
		}
		if (properties.ContainsKey(128))
		{
			properties.Remove(128);
		}
		// Property 128 is always replaced with the text-box id. Property 138 below is rewritten
		// only when it is already present.
		properties.AddEntry(new FlaggedRecord(128, false, (uint)format.TextBoxIdentificator));
		if (properties.ContainsKey(138))
		{
			properties.Remove(138);
			properties.AddEntry(new FlaggedRecord(138, false, (uint)format.TextBoxShapeID));
		}
		// Widths are scaled by 12700, so 2 becomes 25400.
		float lineWidth = format.LineWidth * 12700f;
		if (format.LineWidth != 0.75f)
		{
			this.SetPropertyValue(properties, (uint)lineWidth, 459, false);
		}
		if (format.LineDashing != LineDashing.Solid)
		{
			this.SetPropertyValue(properties, (uint)format.LineDashing, 462, false);
		}
		if (format.LineStyle != LineStyle.Single)
		{
			this.SetPropertyValue(properties, (uint)format.LineStyle, 461, false);
		}
		uint lineColor = ColorConverter.ewk(format.LineColor);
		uint blackColor = ColorConverter.ewk(Color.Black);
		if (lineColor != blackColor)
		{
			// The stored colour uses the two-argument ewm conversion, not the ewk value used in
			// the comparison.
			lineColor = ColorConverter.ewm(format.LineColor, true);
			this.SetPropertyValue(properties, lineColor, 448, false);
			uint opacity = this.ToOpacityValue(format.LineColor.A);
			if (opacity != uint.MaxValue)
			{
				this.SetPropertyValue(properties, opacity, 449, false);
			}
		}
		if (format.NoLine)
		{
			this.SetPropertyBits(properties, 511, 8, 3, 0, 524288u);
		}
		// Inline takes priority: the field at mask 1, shift 0 of 959 is cleared and IsBelowText is
		// then ignored.
		if (format.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			this.SetPropertyBits(properties, 959, 1, 0, 0, 2097152u);
		}
		else if (format.IsBelowText)
		{
			this.SetPropertyBits(properties, 959, 32, 5, 1, 2097184u);
		}
		if (format.IsFitShapeToText)
		{
			this.SetPropertyBits(properties, 191, 31, 1, 1, 131072u);
		}
		uint margin;
		if (format.InternalMargin.Left != 7.2f)
		{
			// Each margin is rounded after scaling by 12700, so Left 10 gives 127000.
			margin = (uint)Math.Round((double)(format.InternalMargin.Left * 12700f));
			this.SetPropertyValue(properties, margin, 129, false);
		}
		if (format.InternalMargin.Right != 7.2f)
		{
			margin = (uint)Math.Round((double)(format.InternalMargin.Right * 12700f));
			this.SetPropertyValue(properties, margin, 131, false);
		}
		if (format.InternalMargin.Top != 3.6f)
		{
			margin = (uint)Math.Round((double)(format.InternalMargin.Top * 12700f));
			this.SetPropertyValue(properties, margin, 130, false);
		}
		if (format.InternalMargin.Bottom != 3.6f)
		{
			margin = (uint)Math.Round((double)(format.InternalMargin.Bottom * 12700f));
			this.SetPropertyValue(properties, margin, 132, false);
		}
		// The background is applied only when the format has a document; otherwise the fill
		// effects are skipped.
		if (format.Document != null)
		{
			this.ApplyBackground(format.Document, format.FillEfects);
		}
	}

	/// <summary>
	/// Needs a property record in Children(). It ensures properties 260 and 262, sets visibility,
	/// then writes description, brightness, contrast, colour mode, border colour, crops and
	/// distances, each only when it differs from its default.
	/// </summary>
	internal void ApplyPictureOptions(PictureSettings settings)
	{
		RecordIndex properties = this.PropertyRecord.GetProperties();
		if (!properties.ContainsKey(260))
		{
			this.SetPropertyValue(properties, 1u, 260, true);
		}
		if (!properties.ContainsKey(262))
		{
			this.SetPropertyValue(properties, 2u, 262, false);
		}
		this.PropertyRecord.GetFlagsRecord().hfg(settings.GetIsVisible());
		if (!string.IsNullOrEmpty(settings.GetDescription()))
		{
			if (properties.ContainsKey(897))
			{
				properties.Remove(897);
			}
			byte[] bytes = Encoding.Unicode.GetBytes(settings.GetDescription() + ColumnCollection.b("⦣ᵡ↸傉憋攭氥摥垉晋敇ㅽ", 1));
			BinaryBlip item = new BinaryBlip(897, false, bytes.Length);
			item.Data = bytes;
			properties.AddEntry(item);
		}
		if (settings.cks())
		{
			this.SetPropertyBits(properties, 959, 32, 5, 1, 2097184u);
		}
		// 50 is neutral. Below it the value counts up from 4294934528: 30 gives 4294934528 + 30 ×
		// 655 = 4294954178. Above it the excess is scaled: 70 gives 20 × 655 = 13100. The
		// percentage is truncated to a whole number before multiplying.
		if (settings.GetScalePercent() != 50f)
		{
			uint brightness = 0u;
			if (settings.GetScalePercent() < 50f)
			{
				brightness = 4294934528u + (uint)settings.GetScalePercent() * 655u;
			}
			else
			{
				brightness = (uint)(settings.GetScalePercent() - 50f) * 655u;
			}
			this.SetPropertyValue(properties, brightness, 265, false);
		}
		// 65536 is the default and is not written; any other value goes to property 264 unchanged.
		if (settings.GetFixedScale() != 65536)
		{
			uint contrast = (uint)settings.GetFixedScale();
			this.SetPropertyValue(properties, contrast, 264, false);
		}
		if (settings.GetColorMode() == PictureColor.Grayscale)
		{
			this.SetPropertyBits(properties, 319, 4, 2, 1, 393220u);
		}
		else if (settings.GetColorMode() == PictureColor.BlackAndWhite)
		{
			// Black-and-white sets two fields of 319, at mask 2 and mask 4. When 319 is missing,
			// each call finds or adds the same default 393222.
			this.SetPropertyBits(properties, 319, 2, 1, 1, 393222u);
			this.SetPropertyBits(properties, 319, 4, 2, 1, 393222u);
		}
		Color borderColor = settings.GetBorderColor();
		if (!borderColor.IsEmpty)
		{
			uint colorValue = ColorConverter.ewk(settings.GetBorderColor());
			this.SetPropertyValue(properties, colorValue, 263, false);
		}
		float crop;
		// Negative crops are offset by 65536 before scaling by 65536: 0.25 gives 16384, and -0.25
		// gives 65535.75 × 65536 = 4294950912.
		if (settings.GetCropLeft() != 0f)
		{
			if (settings.GetCropLeft() < 0f)
			{
				crop = 65536f + settings.GetCropLeft();
			}
			else
			{
				crop = settings.GetCropLeft();
			}
			this.SetPropertyValue(properties, (uint)(crop * 65536f), 258, false);
		}
		if (settings.GetCropTop() != 0f)
		{
			if (settings.GetCropTop() < 0f)
			{
				crop = 65536f + settings.GetCropTop();
			}
			else
			{
				crop = settings.GetCropTop();
			}
			this.SetPropertyValue(properties, (uint)(crop * 65536f), 259, false);
		}
		if (settings.GetCropRight() != 0f)
		{
			if (settings.GetCropRight() < 0f)
			{
				crop = 65536f + settings.GetCropRight();
			}
			else
			{
				crop = settings.GetCropRight();
			}
			this.SetPropertyValue(properties, (uint)(crop * 65536f), 256, false);
		}
		if (settings.GetCropBottom() != 0f)
		{
			if (settings.GetCropBottom() < 0f)
			{
				crop = 65536f + settings.GetCropBottom();
			}
			else
			{
				crop = settings.GetCropBottom();
			}
			this.SetPropertyValue(properties, (uint)(crop * 65536f), 257, false);
		}
		uint distance;
		// 9 is the default here. Other values are scaled by 12700, so 18 gives 228600.
		if (settings.GetScaleX() != 9.0)
		{
			distance = (uint)(settings.GetScaleX() * 12700f);
			this.SetPropertyValue(properties, distance, 900, false);
		}
		if (settings.GetScaleY() != 9.0)
		{
			distance = (uint)(settings.GetScaleY() * 12700f);
			this.SetPropertyValue(properties, distance, 902, false);
		}
		if (settings.GetBorderSpacing() != 0f)
		{
			distance = (uint)(settings.GetBorderSpacing() * 12700f);
			this.SetPropertyValue(properties, distance, 903, false);
		}
		if (settings.GetBorderWidth() != 0f)
		{
			distance = (uint)(settings.GetBorderWidth() * 12700f);
			this.SetPropertyValue(properties, distance, 901, false);
		}
	}

	/// <summary>
	/// Updates an existing entry in place, writing only when the value changes, or appends a new
	/// FlaggedRecord with the given blip flag. An existing entry under that id must be a
	/// FlaggedRecord, or the cast throws.
	/// </summary>
	private void SetPropertyValue(RecordIndex properties, uint value, int propertyId, bool isBlipId)
	{
		if (properties.ContainsKey(propertyId))
		{
			FlaggedRecord flags = (FlaggedRecord)properties[propertyId];
			if (flags.FlagValue() != value)
			{
				flags.FlagValue(value);
			}
			return;
		}
		properties.AddEntry(new FlaggedRecord(propertyId, isBlipId, value));
	}

	/// <summary>
	/// For an existing entry it reads the field selected by mask and shift and inserts bitValue
	/// only when it differs. A missing entry is added as defaultValue unchanged, so the caller's
	/// default must already hold the wanted bits.
	/// </summary>
	private void SetPropertyBits(RecordIndex properties, int propertyId, int mask, int shift, int bitValue, uint defaultValue)
	{
		if (properties.ContainsKey(propertyId))
		{
			FlaggedRecord flags = (FlaggedRecord)properties[propertyId];
			int current = (int)BinaryIoHelper.ExtractUIntBits(flags.FlagValue(), mask, shift);
			if (current != bitValue)
			{
				flags.FlagValue((uint)BinaryIoHelper.InsertIntBits((int)flags.FlagValue(), mask, shift, bitValue));
			}
			return;
		}
		properties.AddEntry(new FlaggedRecord(propertyId, false, defaultValue));
	}

	/// <summary>
	/// Converts alpha to a 0 to 65535 range. Alpha 0 gives 0, and alpha 128 gives about (128 /
	/// 2.55) × 655.35 ≈ 32896. uint.MaxValue is returned, meaning write nothing, when the computed
	/// transparency is exactly zero.
	/// </summary>
	private uint ToOpacityValue(byte alpha)
	{
		float transparency = (float)(100.0 - (double)alpha / 2.55);
		if (transparency == 0f)
		{
			return uint.MaxValue;
		}
		return (uint)Math.Round((double)(100f - transparency) * 655.35);
	}

	/// <summary>
	/// A null document is ignored. A missing or empty Escher writer is replaced by a new one set up
	/// through uhm(). An existing writer only gets a DefaultBlipRecord added when uha.fbi() is
	/// null.
	/// </summary>
	private void EnsureEscher(Document document)
	{
		if (document == null)
		{
			return;
		}
		ContentWriter2 escher = document.Escher;
		if (escher == null || escher.uhb.Count == 0)
		{
			escher = new ContentWriter2(document);
			escher.uhm();
			document.Escher = escher;
			return;
		}
		if (escher.uha.fbi() == null)
		{
			escher.uha.Children().Add(new DefaultBlipRecord(this.ownerDocument));
		}
	}

	/// <summary>
	/// Reverses ApplyFillRect for FromCorner: 397 and 400 both set gives ShadingMiddle, only 397
	/// gives ShadingDown, only 400 gives ShadingOut and neither gives ShadingUp.
	/// </summary>
	private GradientShadingVariant GetCornerShadingVariant()
	{
		uint fillToLeft = this.GetPropertyValue(397);
		uint fillToBottom = this.GetPropertyValue(400);
		if (fillToLeft != uint.MaxValue)
		{
			if (fillToBottom != uint.MaxValue)
			{
				return GradientShadingVariant.ShadingMiddle;
			}
			return GradientShadingVariant.ShadingDown;
		}
		if (fillToBottom != uint.MaxValue)
		{
			return GradientShadingVariant.ShadingOut;
		}
		return GradientShadingVariant.ShadingUp;
	}

	/// <summary>
	/// Horizontal writes nothing, which ToGradientShadingStyle reads back as Horizontal. Every
	/// style other than Vertical and DiagonalUp, including FromCorner and FromCenter, writes the
	/// DiagonalDown constant.
	/// </summary>
	private void ApplyShadingAngle(GradientShadingStyle style)
	{
		if (style == GradientShadingStyle.Horizontal)
		{
			return;
		}
		uint angle;
		switch (style)
		{
		case GradientShadingStyle.Vertical:
			angle = 4289069056u;
			break;
		case GradientShadingStyle.DiagonalUp:
			angle = 4286119936u;
			break;
		default:
			angle = 4292018176u;
			break;
		}
		this.SetPropertyValue(this.PropertyRecord.GetProperties(), angle, 395, false);
	}

	/// <summary>
	/// A focus of 0 means write nothing: ShadingDown outside FromCorner leaves 396 untouched, which
	/// ToGradientShadingVariant reads as ShadingDown. FromCorner always writes 100.
	/// </summary>
	private void ApplyShadingFocus(GradientShadingStyle style, GradientShadingVariant variant)
	{
		uint focus = 0u;
		if (style == GradientShadingStyle.FromCorner)
		{
			focus = 100u;
		}
		else if (variant == GradientShadingVariant.ShadingUp)
		{
			focus = 100u;
		}
		else if (variant == GradientShadingVariant.ShadingOut)
		{
			focus = 4294967246u;
		}
		else if (variant == GradientShadingVariant.ShadingMiddle)
		{
			focus = 50u;
		}
		if (focus != 0u)
		{
			this.SetPropertyValue(this.PropertyRecord.GetProperties(), focus, 396, false);
		}
	}

	/// <summary>
	/// FromCorner writes 5, FromCenter writes 6, and every other style writes 7 to property 384.
	/// </summary>
	private void ApplyShadingType(GradientShadingStyle style)
	{
		uint fillType;
		switch (style)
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
		this.SetPropertyValue(this.PropertyRecord.GetProperties(), fillType, 384, false);
	}

	/// <summary>
	/// Outside FromCorner all four edges get 32768. For FromCorner the variant decides which edges
	/// get 65536: left and right for Down, top and bottom for Out, all four for Middle, none for
	/// Up. GetCornerShadingVariant decodes exactly that pattern.
	/// </summary>
	private void ApplyFillRect(GradientShadingStyle style, GradientShadingVariant variant)
	{
		uint fillToLeft = 0u;
		uint fillToRight = 0u;
		uint fillToTop = 0u;
		uint fillToBottom = 0u;
		if (style != GradientShadingStyle.FromCorner)
		{
			fillToLeft = (fillToRight = (fillToTop = (fillToBottom = 32768u)));
		}
		else if (variant == GradientShadingVariant.ShadingDown)
		{
			fillToLeft = (fillToRight = 65536u);
		}
		else if (variant == GradientShadingVariant.ShadingOut)
		{
			fillToTop = (fillToBottom = 65536u);
		}
		else if (variant == GradientShadingVariant.ShadingMiddle)
		{
			fillToLeft = (fillToRight = (fillToTop = (fillToBottom = 65536u)));
		}
		// Zero marks an edge as unused. Nothing is removed, so values left from an earlier call
		// stay in the table.
		if (fillToLeft != 0u)
		{
			this.SetPropertyValue(this.PropertyRecord.GetProperties(), fillToLeft, 397, false);
		}
		if (fillToRight != 0u)
		{
			this.SetPropertyValue(this.PropertyRecord.GetProperties(), fillToRight, 399, false);
		}
		if (fillToTop != 0u)
		{
			this.SetPropertyValue(this.PropertyRecord.GetProperties(), fillToTop, 398, false);
		}
		if (fillToBottom != 0u)
		{
			this.SetPropertyValue(this.PropertyRecord.GetProperties(), fillToBottom, 400, false);
		}
	}
}
