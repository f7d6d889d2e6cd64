/*
 * Builds, reads and writes an Escher shape container whose children are a shape record, a property
 * table, geometry, flags and extra data, with a picture blip kept in a separate field. The
 * builders append those children in fixed orders and fill the property table. The Apply methods
 * then edit table entries through SetProperty and SetPropertyBits, which update an existing key or
 * add a new FixedProperty. Readers treat uint.MaxValue from GetPropertyValue as an unset entry and
 * fall back to defaults, and the gradient angle and focus constants the writers emit are the same
 * ones the getters match. WriteStream emits the container followed by its blip, and
 * ReadShapeContainer pairs the two again in that order.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using WelriTec;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Fields.Shape;

internal partial class ShapeContainer : ShapeContainer2
{
    /// <summary>
    /// Returns the blip kept in the pictureBlip field, which WriteStream, the copy override and
    /// AttachDocument each handle in addition to Children().
    /// </summary>
    [SpecialName]
    internal BlipStoreEntry PictureBlip()
    {
        return pictureBlip;
    }

    /// <summary>
    /// Stores the blip that WriteStream writes after the container; with null, WriteStream writes
    /// the container alone.
    /// </summary>
    [SpecialName]
    internal void SetPictureBlip(BlipStoreEntry blip)
    {
        pictureBlip = blip;
    }

    /// <summary>
    /// Returns the value of the property table's mms() entry as int, or -1 when that entry is
    /// absent; the table itself must exist, since ShapeProperties() is dereferenced without a
    /// check.
    /// </summary>
    [SpecialName]
    internal int PrimaryFillValue()
    {
        if (ShapeProperties().mms() != null)
        {
            return (int)ShapeProperties().mms().sfi();
        }
        return -1;
    }

    /// <summary>
    /// Writes through mms() without a null check, so that entry must already exist; negative values
    /// are stored as their unsigned bit pattern, e.g. -1 becomes 0xFFFFFFFF.
    /// </summary>
    [SpecialName]
    internal void SetPrimaryFillValue(int value)
    {
        ShapeProperties().mms().sfj((uint)value);
    }

    /// <summary>
    /// Uses the as-cast, so the result is null when FindChildByType yields nothing of type
    /// ShapeLeaf.
    /// </summary>
    [SpecialName]
    internal ShapeLeaf ShapeRecord()
    {
        return FindChildByType(typeof(ShapeLeaf)) as ShapeLeaf;
    }

    [SpecialName]
    internal void SetShapeRecord(ShapeLeaf shape)
    {
        _ = (ShapeLeaf)FindChildByType(typeof(ShapeLeaf));
    }

    /// <summary>
    /// Every property reader and writer in this file reaches the table through this lookup, so a
    /// builder must add its PropertyTable to Children() before calling ApplyPictureFormat or
    /// ApplyTextBoxFormat.
    /// </summary>
    [SpecialName]
    internal PropertyTable ShapeProperties()
    {
        return FindChildByType(typeof(PropertyTable)) as PropertyTable;
    }

    /// <summary>
    /// Same scheme as PrimaryFillValue but reading the mmt() entry; -1 signals that the entry is
    /// absent.
    /// </summary>
    [SpecialName]
    internal int SecondaryFillValue()
    {
        if (ShapeProperties().mmt() != null)
        {
            return (int)ShapeProperties().mmt().sfi();
        }
        return -1;
    }

    /// <summary>
    /// Overwrites the FixedProperty stored under key 128, which ApplyTextBoxFormat fills with the
    /// text box identifier; it never creates the entry and throws instead when the table is missing
    /// or key 128 holds no FixedProperty.
    /// </summary>
    [SpecialName]
    internal void SetFillPropertyValue(int value)
    {
        if (ShapeProperties() == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 19));
        }
        FixedProperty property = ShapeProperties().mmu()[128] as FixedProperty;
        if (property == null)
        {
            throw new ArgumentException(BookmarkStart.b("", 19));
        }
        property.sfj((uint)value);
    }

    /// <summary>
    /// Returns the ShapeGeometry child found by type, or null; AddTextBox relies on this finding
    /// the geometry it has just added.
    /// </summary>
    [SpecialName]
    internal ShapeGeometry ShapeGeometry()
    {
        return FindChildByType(typeof(ShapeGeometry)) as ShapeGeometry;
    }

    [SpecialName]
    internal bool IsBackgroundVisible()
    {
        return backgroundVisible;
    }

    [SpecialName]
    internal void SetBackgroundVisible(bool visible)
    {
        backgroundVisible = visible;
    }

    /// <summary>
    /// Creates an empty container tagged with the msofbtSpContainer record type; its children are
    /// supplied afterwards by one of the builders or by the parser in ReadShapeContainer.
    /// </summary>
    internal ShapeContainer(Document document)
        : base(WelriTec.Core.Escher.MSOFBT.msofbtSpContainer, document)
    {
    }

    /// <summary>
    /// Returns the raw value stored under key, or uint.MaxValue when there is no property table;
    /// callers throughout this file treat uint.MaxValue as unset, so a stored value equal to it
    /// cannot be told apart from absence.
    /// </summary>
    public uint GetPropertyValue(int key)
    {
        PropertyTable properties = ShapeProperties();
        if (properties != null)
        {
            return properties.mmv(key);
        }
        return uint.MaxValue;
    }

    /// <summary>
    /// Returns the byte data held for key in the property table, or null when the shape has no
    /// table.
    /// </summary>
    public byte[] GetComplexPropertyData(int key)
    {
        PropertyTable properties = ShapeProperties();
        if (properties != null)
        {
            return properties.__n6b86b273ff34fce19d6b804e(key);
        }
        return null;
    }

    /// <summary>
    /// Reports whether bit 0x10 of property 447 is set. With no table it returns false, with no 447
    /// entry true, and with the sentinel value false. ApplyColor writes this bit: 1048592
    /// (0x100010) gives true and 1048576 (0x100000) gives false.
    /// </summary>
    internal bool HasFillFlags()
    {
        if (ShapeProperties() == null)
        {
            return false;
        }
        if (!ShapeProperties().mmu().ContainsKey(447))
        {
            return true;
        }
        uint value = GetPropertyValue(447);
        if (value == uint.MaxValue)
        {
            return false;
        }
        return (value & 0x10) == 16;
    }

    /// <summary>
    /// Reads property 384 as a BackgroundFillType and defaults to msofillSolid when it is unset,
    /// whereas GetBackgroundType treats the same missing value as NoBackground.
    /// </summary>
    internal BackgroundFillType FillType()
    {
        uint value = GetPropertyValue(384);
        if (value != uint.MaxValue)
        {
            return (BackgroundFillType)(int)value;
        }
        return BackgroundFillType.msofillSolid;
    }

    internal BackgroundType GetBackgroundType()
    {
        uint value = GetPropertyValue(384);
        if (value == uint.MaxValue)
        {
            return BackgroundType.NoBackground;
        }
        BackgroundFillType fillType = (BackgroundFillType)(int)value;
        // Pattern fills map to NoBackground and texture and picture to their own types, while
        // every other fill type, solid included, falls through to Gradient.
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
    /// Resolves property 390 as a one-based index into the drawing group's lwe.kpp() children and
    /// returns that blip's image data. It returns null when the index is unset or out of range,
    /// when the blip has no data, or when get_ImageData throws.
    /// </summary>
    internal EscherReader FindPictureShape(DrawingGroup drawingGroup)
    {
        uint blipIndex = GetPropertyValue(390);
        // Subtracting 1 in unsigned arithmetic makes index 0 wrap to 4294967295, which the long
        // comparison rejects along with any index above the count; with 3 children, indices 1 to 3
        // pass and map to positions 0 to 2.
        if (blipIndex != uint.MaxValue && (long)(ulong)(blipIndex - 1) < drawingGroup.lwe.kpp().Children().Count)
        {
            BlipStoreEntry blip = (BlipStoreEntry)drawingGroup.lwe.kpp().Children()[(int)blipIndex - 1];
            if (blip.GetBlipData() == null)
            {
                return null;
            }
            // Any exception raised while reading the image is swallowed and reported as null.
            try
            {
                return blip.GetBlipData().get_ImageData();
            }
            catch
            {
                return null;
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup and range check as FindPictureShape, but returns the bytes from GetImageBytes
    /// instead of the image data object.
    /// </summary>
    internal byte[] FindPictureBytes(DrawingGroup drawingGroup)
    {
        uint blipIndex = GetPropertyValue(390);
        if (blipIndex != uint.MaxValue && (long)(ulong)(blipIndex - 1) < drawingGroup.lwe.kpp().Children().Count)
        {
            BlipStoreEntry blip = (BlipStoreEntry)drawingGroup.lwe.kpp().Children()[(int)blipIndex - 1];
            if (blip.GetBlipData() == null)
            {
                return null;
            }
            try
            {
                return blip.GetBlipData().GetImageBytes();
            }
            catch
            {
                return null;
            }
        }
        return null;
    }

    /// <summary>
    /// Picks property 387 for the back color and 385 for the fore color, converting with
    /// ColorConverter.qix; an unset entry yields White, which matches the writers that skip storing
    /// White.
    /// </summary>
    internal Color GetFillColor(bool backColor)
    {
        if (backColor)
        {
            uint backValue = GetPropertyValue(387);
            if (backValue == uint.MaxValue)
            {
                return Color.White;
            }
            return ColorConverter.qix(backValue);
        }
        uint foreValue = GetPropertyValue(385);
        if (foreValue == uint.MaxValue)
        {
            return Color.White;
        }
        return ColorConverter.qix(foreValue);
    }

    /// <summary>
    /// Two fill types decide the style outright. Otherwise the style comes from property 395,
    /// matched against the three constants SetGradientAngle writes, and an unset or unrecognised
    /// angle means Horizontal, the style for which SetGradientAngle writes nothing.
    /// </summary>
    internal GradientShadingStyle GetGradientStyle(BackgroundFillType fillType)
    {
        if (fillType == BackgroundFillType.msofillShadeCenter)
        {
            return GradientShadingStyle.FromCorner;
        }
        if (fillType == BackgroundFillType.msofillShadeShape)
        {
            return GradientShadingStyle.FromCenter;
        }
        uint angle = GetPropertyValue(395);
        if (angle == uint.MaxValue)
        {
            return GradientShadingStyle.Horizontal;
        }
        switch (angle)
        {
            case 4286119936u:
                return GradientShadingStyle.DiagonalUp;
            case 4289069056u:
                return GradientShadingStyle.Vertical;
            case 4292018176u:
                return GradientShadingStyle.DiagonalDown;
            default:
                return GradientShadingStyle.Horizontal;
        }
    }

    /// <summary>
    /// FromCorner variants are recovered from the fill rectangle by GetCornerVariant. Other styles
    /// read the focus in property 396, mirroring SetGradientFocus: 50 is Middle, 4294967246 (the
    /// uint pattern of -50) is Out, unset is Down, and any other value, such as 100, is Up.
    /// </summary>
    internal GradientShadingVariant GetGradientVariant(GradientShadingStyle style)
    {
        if (style == GradientShadingStyle.FromCorner)
        {
            return GetCornerVariant();
        }
        uint focus = GetPropertyValue(396);
        if (focus == uint.MaxValue)
        {
            return GradientShadingVariant.ShadingDown;
        }
        switch (focus)
        {
            case 50u:
                return GradientShadingVariant.ShadingMiddle;
            case 4294967246u:
                return GradientShadingVariant.ShadingOut;
            default:
                return GradientShadingVariant.ShadingUp;
        }
    }

    /// <summary>
    /// Builds the children of a default rectangle background: a shape record, a five-entry property
    /// table, geometry and extra data, appended in that order, then returns this for chaining.
    /// </summary>
    internal ShapeContainer AddDefaultBackground()
    {
        ShapeLeaf shape = new ShapeLeaf(bzj);
        shape.pup(EscherShapeType.msosptRectangle);
        shape.pul(true);
        shape.puo(true);
        shape.puq(true);
        shape.pup(1025);
        PropertyTable properties = new PropertyTable(bzj);
        // The 447 value 1048576 has bit 0x10 clear, so HasFillFlags reports false for this
        // background until ApplyColor or ApplyBackground rewrites it.
        properties.mmu().rak(new FixedProperty(447, false, 1048576u));
        properties.mmu().rak(new FixedProperty(459, false, 0u));
        properties.mmu().rak(new FixedProperty(511, false, 524288u));
        properties.mmu().rak(new FixedProperty(772, false, 9u));
        properties.mmu().rak(new FixedProperty(831, false, 65537u));
        // Passes the table's entry count to bzk().lre, so it runs after the last property add and
        // receives the final count, 5 here.
        properties.bzk().lre(properties.mmu().Count);
        ShapeExtraData extraData = new ShapeExtraData(bzj);
        extraData.cmi(new byte[4] { 1, 0, 0, 0 });
        ShapeGeometry geometry = new ShapeGeometry(bzj);
        geometry.lsd(6291520u);
        Children().Add(shape);
        Children().Add(properties);
        Children().Add(geometry);
        Children().Add(extraData);
        return this;
    }

    /// <summary>
    /// Does nothing for NoBackground. Otherwise it calls EnsureDrawingGroup first, because the
    /// picture path appends to escher.lwe.kpp().Children(), and then writes the fill for the chosen
    /// type into this container's properties.
    /// </summary>
    internal void ApplyBackground(Document document, Background background)
    {
        if (background.Type == BackgroundType.NoBackground)
        {
            return;
        }
        EnsureDrawingGroup(document);
        DrawingGroup escher = document.Escher;
        switch (background.Type)
        {
            case BackgroundType.Gradient:
                ApplyGradient(background.Gradient);
                break;
            case BackgroundType.Picture:
            case BackgroundType.Texture:
                // Picture and Texture only write a blip and fill type when the background carries
                // image bytes or a picture; property 447 is still set below either way.
                if (background.ImageBytes != null || background.Picture != null)
                {
                    pictureBlip = new BlipStoreEntry(bzj);
                    pictureBlip.__n5feceb66ffc86f38d952786c(background.ImageRecord);
                    // Removing 390 and 384 first makes ApplyPictureBackground create new
                    // FixedProperty entries, so 390 is created with its blip flag true;
                    // SetProperty on an existing key would only change the value and keep the old
                    // flag.
                    ShapeProperties().mmu().Remove(390);
                    ShapeProperties().mmu().Remove(384);
                    escher.lwe.kpp().Children().Add(pictureBlip);
                    // The count after adding is the new entry's one-based position, the form
                    // FindPictureShape expects: a store holding 2 entries gets the new blip as
                    // entry 3, which is read back at position 3 - 1 = 2.
                    int blipIndex = escher.lwe.kpp().Children().Count;
                    ApplyPictureBackground(background, blipIndex);
                }
                break;
            case BackgroundType.Color:
                ApplyColor(background.Color);
                break;
        }
        // Color backgrounds set property 447 through ApplyColor's bit update, so only the other
        // types overwrite it here; 1310740 is 0x140014, which has bit 0x10 set, so HasFillFlags
        // then reports true.
        if (background.Type != BackgroundType.Color)
        {
            SetProperty(ShapeProperties().mmu(), 1310740u, 447, false);
        }
    }

    /// <summary>
    /// White colors are not written, which relies on GetFillColor's White default for unset 385 and
    /// 387; the four steps that follow write the angle, fill type, fill rectangle and focus from
    /// the shading style and variant.
    /// </summary>
    internal void ApplyGradient(BackgroundGradient gradient)
    {
        if (gradient.Color1 != Color.White)
        {
            uint color1 = ColorConverter.qiv(gradient.Color1);
            SetProperty(ShapeProperties().mmu(), color1, 385, false);
        }
        if (gradient.Color2 != Color.White)
        {
            uint color2 = ColorConverter.qiv(gradient.Color2);
            SetProperty(ShapeProperties().mmu(), color2, 387, false);
        }
        SetGradientAngle(gradient.ShadingStyle);
        SetGradientFillType(gradient.ShadingStyle);
        SetGradientFillRect(gradient.ShadingStyle, gradient.ShadingVariant);
        SetGradientFocus(gradient.ShadingStyle, gradient.ShadingVariant);
    }

    /// <summary>
    /// Writes fill type 3 for Picture and 2 for Texture into 384, the back color into 387 unless it
    /// is White, the one-based blip index into 390 with the blip flag set, and 2 into 392.
    /// </summary>
    internal void ApplyPictureBackground(Background background, int blipIndex)
    {
        if (background.Type == BackgroundType.Picture)
        {
            SetProperty(ShapeProperties().mmu(), 3u, 384, false);
        }
        else
        {
            SetProperty(ShapeProperties().mmu(), 2u, 384, false);
        }
        if (background.PictureBackColor != Color.White)
        {
            uint backColor = ColorConverter.qiv(background.PictureBackColor);
            SetProperty(ShapeProperties().mmu(), backColor, 387, false);
        }
        SetProperty(ShapeProperties().mmu(), (uint)blipIndex, 390, true);
        SetProperty(ShapeProperties().mmu(), 2u, 392, false);
    }

    /// <summary>
    /// A color whose qiv value is 4278190080 only clears the 447 bit that HasFillFlags reads. Any
    /// other color sets that bit, writes itself to 385 unless it equals White's qix value, and
    /// stores an opacity in 386 unless GetOpacityValue returns its uint.MaxValue sentinel.
    /// </summary>
    internal void ApplyColor(Color color)
    {
        uint colorValue = ColorConverter.qiv(color);
        if (colorValue == 4278190080u)
        {
            SetPropertyBits(ShapeProperties().mmu(), 447, 16, 4, 0, 1048576u);
            return;
        }
        uint whiteValue = ColorConverter.qix(Color.White, true);
        SetPropertyBits(ShapeProperties().mmu(), 447, 16, 4, 1, 1048592u);
        if (colorValue != whiteValue)
        {
            SetProperty(ShapeProperties().mmu(), colorValue, 385, false);
        }
        uint opacity = GetOpacityValue(color.A);
        if (opacity != uint.MaxValue)
        {
            SetProperty(ShapeProperties().mmu(), opacity, 386, false);
        }
    }

    /// <summary>
    /// Builds a plain-text shape for a text watermark. Its property table holds the UTF-16 text,
    /// font size, font name, color, optional transparency and a name derived from shapeId.
    /// Geometry, flags and extra data follow, appended in that order.
    /// </summary>
    internal void AddTextWatermark(int shapeId, TextWatermark watermark)
    {
        ShapeLeaf shape = new ShapeLeaf(bzj);
        shape.pup(EscherShapeType.msosptTextPlainText);
        shape.puo(true);
        shape.pul(true);
        PropertyTable properties = new PropertyTable(bzj);
        // Only the Diagonal layout writes property 4; other layouts leave it unset.
        if (watermark.Layout == WatermarkLayout.Diagonal)
        {
            properties.mmu().rak(new FixedProperty(4, false, 20643840u));
        }
        // A null text is replaced by an empty string on the watermark object itself, so the caller
        // sees the change.
        watermark.Text = ((watermark.Text == null) ? string.Empty : watermark.Text);
        // The terminator is appended only when the text does not already end with it, so it is
        // never doubled; the BinaryOptionData length is the UTF-16 byte count, two bytes per code
        // unit.
        byte[] textBytes = Encoding.Unicode.GetBytes(watermark.Text.EndsWith(BookmarkStart.b("", 0)) ? watermark.Text : (watermark.Text + BookmarkStart.b("", 0)));
        BinaryOptionData textData = new BinaryOptionData(192, false, textBytes.Length);
        textData.iyv(textBytes);
        properties.mmu().rak(textData);
        // The font size is truncated to an integer and shifted into the upper 16 bits: 36 becomes
        // 36 × 65536 = 2359296, and 10.5 is stored as 10 × 65536 = 655360.
        uint fontSize = (uint)((int)watermark.FontSize << 16);
        properties.mmu().rak(new FixedProperty(195, false, fontSize));
        // Unlike Text, FontName is not replaced when null, so a null font name throws at EndsWith.
        byte[] fontBytes = Encoding.Unicode.GetBytes(watermark.FontName.EndsWith(BookmarkStart.b("", 0)) ? watermark.FontName : (watermark.FontName + BookmarkStart.b("", 0)));
        BinaryOptionData fontData = new BinaryOptionData(197, false, fontBytes.Length);
        fontData.iyv(fontBytes);
        properties.mmu().rak(fontData);
        uint color = ColorConverter.qiv(watermark.Color);
        properties.mmu().rak(new FixedProperty(385, false, color));
        // Semitransparent writes 32768 to 386, the same key ApplyColor uses for its opacity value.
        if (watermark.Semitransparent)
        {
            properties.mmu().rak(new FixedProperty(386, false, 32768u));
        }
        properties.mmu().rak(new FixedProperty(447, false, 1048529u));
        properties.mmu().rak(new FixedProperty(511, false, 524288u));
        properties.mmu().rak(new FixedProperty(959, false, 2097184u));
        // The name is shapeId placed between two copies of the same prefix string, stored UTF-16
        // encoded under 896.
        string name = BookmarkStart.b("", 0) + shapeId.ToString() + BookmarkStart.b("", 0);
        byte[] nameBytes = Encoding.Unicode.GetBytes(name);
        BinaryOptionData nameData = new BinaryOptionData(896, false, nameBytes.Length);
        nameData.iyv(nameBytes);
        properties.mmu().rak(nameData);
        properties.bzk().lre(properties.mmu().Count);
        ShapeGeometry geometry = new ShapeGeometry(bzj);
        geometry.lrv(2u);
        geometry.lrz(2u);
        geometry.lrx(0u);
        geometry.lsa(0u);
        geometry.lsa(false);
        geometry.lrt(false);
        ShapeFlags flags = new ShapeFlags(bzj);
        flags.cmi(new byte[4] { 2, 0, 0, 0 });
        ShapeExtraData extraData = new ShapeExtraData(bzj);
        extraData.cmi(new byte[4] { 1, 0, 0, 0 });
        Children().Add(shape);
        Children().Add(properties);
        Children().Add(geometry);
        Children().Add(flags);
        Children().Add(extraData);
    }

    /// <summary>
    /// Builds a picture-frame watermark with properties that include optional entries 264 and 265
    /// for washout and a name from shapeId. A new blip is created only when OriginalPib is -1.
    /// Children go in as shape, properties, flags, extra data and geometry, an order that differs
    /// from AddTextWatermark.
    /// </summary>
    internal void AddPictureWatermark(int shapeId, PictureWatermark watermark)
    {
        ShapeBase pictureRecord = null;
        ShapeLeaf shape = new ShapeLeaf(bzj);
        shape.pup(EscherShapeType.msosptPictureFrame);
        shape.puo(true);
        shape.pul(true);
        PropertyTable properties = new PropertyTable(bzj);
        properties.mmu().rak(new FixedProperty(260, true, 1u));
        properties.mmu().rak(new FixedProperty(262, false, 2u));
        if (watermark.IsWashout)
        {
            properties.mmu().rak(new FixedProperty(264, false, 19661u));
            properties.mmu().rak(new FixedProperty(265, false, 22938u));
        }
        properties.mmu().rak(new FixedProperty(511, false, 524288u));
        properties.mmu().rak(new FixedProperty(959, false, 2097184u));
        string name = BookmarkStart.b("", 14) + shapeId.ToString() + BookmarkStart.b("", 14);
        byte[] bytes = Encoding.Unicode.GetBytes(name);
        BinaryOptionData nameData = new BinaryOptionData(896, false, bytes.Length);
        nameData.iyv(bytes);
        properties.mmu().rak(nameData);
        properties.bzk().lre(properties.mmu().Count);
        // For any other OriginalPib no blip is set here, so pictureBlip keeps whatever it already
        // held.
        if (watermark.OriginalPib == -1)
        {
            // Metafiles are wrapped in PictureShape2, and other images in PictureFill, which is
            // told whether the raw format is PNG, BMP or an in-memory bitmap.
            if (watermark.WordPicture.IsMetaFile)
            {
                pictureRecord = new PictureShape2(watermark.WordPicture.ImageRecord, bzj);
            }
            else
            {
                bool isBitmap = IsBitmapFormat(watermark.Picture.RawFormat);
                pictureRecord = new PictureFill(watermark.WordPicture.ImageRecord, isBitmap, bzj);
            }
            Guid uid = pictureRecord.bzu();
            BlipStoreEntry blip = new BlipStoreEntry(bzj);
            // The value from bzs() feeds both the entry's bzk().lre and the sfq and sfr fields,
            // and the 16-byte GUID from bzu() goes into sfs; AddPicture and AddPictureWithText
            // fill their entries the same way.
            blip.bzk().lre((int)pictureRecord.bzs());
            blip.GetBlipProperties().sfq = (int)pictureRecord.bzs();
            blip.GetBlipProperties().sfr = (int)pictureRecord.bzs();
            blip.GetBlipProperties().sfs = uid.ToByteArray();
            blip.GetBlipProperties().sft = byte.MaxValue;
            blip.GetBlipProperties().sfv = 1;
            blip.__n5feceb66ffc86f38d952786c(pictureRecord);
            SetPictureBlip(blip);
        }
        ShapeGeometry geometry = new ShapeGeometry(bzj);
        geometry.lrv(2u);
        geometry.lrz(2u);
        geometry.lrx(0u);
        geometry.lsa(0u);
        geometry.lsa(false);
        geometry.lrt(false);
        ShapeFlags flags = new ShapeFlags(bzj);
        flags.cmi(new byte[4] { 2, 0, 0, 0 });
        ShapeExtraData extraData = new ShapeExtraData(bzj);
        extraData.cmi(new byte[4] { 1, 0, 0, 0 });
        Children().Add(shape);
        Children().Add(properties);
        Children().Add(flags);
        Children().Add(extraData);
        Children().Add(geometry);
    }

    /// <summary>
    /// Wraps the picture record, builds a picture-frame container, applies the format to its
    /// properties and stores a new blip for WriteStream, then returns this.
    /// </summary>
    public ShapeContainer AddPicture(DocPicture picture, PictureFormat format)
    {
        ShapeBase pictureRecord = null;
        if (picture.ImageRecord.icu())
        {
            pictureRecord = new PictureShape2(picture.ImageRecord, bzj);
        }
        else
        {
            bool isBitmap = IsBitmapFormat(picture.Image.RawFormat);
            pictureRecord = new PictureFill(picture.ImageRecord, isBitmap, bzj);
        }
        ShapeLeaf shape = new ShapeLeaf(bzj);
        shape.pup(EscherShapeType.msosptPictureFrame);
        shape.puo(true);
        shape.pul(true);
        Children().Add(shape);
        PropertyTable properties = new PropertyTable(bzj);
        // When the picture already has a property table, a copy made with the copy method this
        // class overrides replaces the new empty table, so its entries survive and the format then
        // updates or adds to them.
        if (picture.PictureShape.pgb() != null && picture.PictureShape.pgb().ShapeProperties() != null)
        {
            properties = picture.PictureShape.pgb().ShapeProperties().__n4e07408562bedb8b60ce05c1() as PropertyTable;
        }
        // Added before ApplyPictureFormat because that method finds the table only through
        // ShapeProperties().
        Children().Add(properties);
        ApplyPictureFormat(format);
        properties.bzk().lre(properties.mmu().Count);
        BlipStoreEntry blip = new BlipStoreEntry(bzj);
        blip.bzk().lre((int)pictureRecord.bzs());
        blip.GetBlipProperties().sfq = (int)pictureRecord.bzs();
        blip.GetBlipProperties().sfr = (int)pictureRecord.bzs();
        blip.GetBlipProperties().sfs = pictureRecord.bzu().ToByteArray();
        blip.GetBlipProperties().sft = byte.MaxValue;
        blip.GetBlipProperties().sfv = 1;
        blip.__n5feceb66ffc86f38d952786c(pictureRecord);
        SetPictureBlip(blip);
        ShapeFlags flags = new ShapeFlags(bzj);
        flags.cmi(new byte[4]);
        ShapeExtraData extraData = new ShapeExtraData(bzj);
        extraData.cmi(new byte[4] { 1, 0, 0, 0 });
        Children().Add(flags);
        Children().Add(extraData);
        ShapeRecord().pup(format.fqj());
        ShapeGeometry geometry = new ShapeGeometry(bzj);
        Children().Add(geometry);
        // Geometry values come from the format's frl, fqv, frn and fqw results and from the
        // picture's LayoutInCell and AllowOverlap flags; each enum is cast to int and then to
        // uint.
        geometry.lrv((uint)(int)format.frl());
        geometry.lrx((uint)(int)format.fqv());
        geometry.lrz((uint)(int)format.frn());
        geometry.lsa((uint)(int)format.fqw());
        geometry.lsa(picture.LayoutInCell);
        geometry.lrt(picture.AllowOverlap);
        return this;
    }

    /// <summary>
    /// Builds a picture-frame container for a picture with alternative text. It writes fixed 260
    /// and 262 entries, the alt text under 897, a new blip, flags and the picture's existing
    /// geometry when there is one. It finishes by applying a PictureFormat filled from the picture.
    /// </summary>
    public ShapeContainer AddPictureWithText(DocPicture picture)
    {
        ShapeBase pictureRecord = null;
        ShapeLeaf shape = new ShapeLeaf(bzj);
        shape.pup(EscherShapeType.msosptPictureFrame);
        shape.puo(true);
        shape.pul(true);
        PropertyTable properties = new PropertyTable(bzj);
        properties.mmu().rak(new FixedProperty(260, true, 1u));
        properties.mmu().rak(new FixedProperty(262, false, 2u));
        if (!string.IsNullOrEmpty(picture.AlternativeText))
        {
            if (properties.mmu().ContainsKey(897))
            {
                properties.mmu().Remove(897);
            }
            // The alt text is UTF-16 encoded after the terminator string is appended, and its byte
            // length sizes the BinaryOptionData.
            byte[] bytes = Encoding.Unicode.GetBytes(picture.AlternativeText + BookmarkStart.b("", 2));
            BinaryOptionData altText = new BinaryOptionData(897, false, bytes.Length);
            altText.iyv(bytes);
            properties.mmu().rak(altText);
        }
        properties.bzk().lre(properties.mmu().Count);
        if (picture.ImageRecord.icu())
        {
            pictureRecord = new PictureShape2(picture.ImageRecord, bzj);
        }
        else
        {
            // Unlike AddPicture, the bitmap check uses the image record's icv() format rather than
            // an Image object.
            bool isBitmap = IsBitmapFormat(picture.ImageRecord.icv());
            pictureRecord = new PictureFill(picture.ImageRecord, isBitmap, bzj);
        }
        Guid uid = pictureRecord.bzu();
        BlipStoreEntry blip = new BlipStoreEntry(bzj);
        blip.bzk().lre((int)pictureRecord.bzs());
        blip.GetBlipProperties().sfq = (int)pictureRecord.bzs();
        blip.GetBlipProperties().sfr = (int)pictureRecord.bzs();
        blip.GetBlipProperties().sfs = uid.ToByteArray();
        blip.GetBlipProperties().sft = byte.MaxValue;
        blip.GetBlipProperties().sfv = 1;
        blip.__n5feceb66ffc86f38d952786c(true);
        blip.__n5feceb66ffc86f38d952786c(pictureRecord);
        ShapeFlags flags = new ShapeFlags(bzj);
        flags.cmi(new byte[4] { 0, 0, 0, 128 });
        Children().Add(shape);
        Children().Add(properties);
        Children().Add(flags);
        // Geometry is taken from the picture's own container only when that container and its
        // geometry both exist; otherwise this container gets no ShapeGeometry child and
        // ShapeGeometry() returns null.
        if (picture.PictureShape.pgb() != null && picture.PictureShape.pgb().ShapeGeometry() != null)
        {
            Children().Add(picture.PictureShape.pgb().ShapeGeometry());
        }
        SetPictureBlip(blip);
        // Because 260 and 262 are already in the table, ApplyPictureFormat leaves them alone and
        // writes only the values that differ from its defaults.
        PictureFormat format = new PictureFormat();
        format.ixx(picture.AlternativeText);
        format.ixx(picture.Chromakey);
        format.ixt(picture.CropFromBottom);
        format.ixy(picture.CropFromLeft);
        format.iyb(picture.CropFromRight);
        format.ixq(picture.CropFromTop);
        ApplyPictureFormat(format);
        return this;
    }

    /// <summary>
    /// Builds a text box container from shape, property table, flags, extra data, a ShapeText
    /// carrying the text box identifier, and geometry. It then sets the geometry and the shape ID
    /// from the format and returns this.
    /// </summary>
    public ShapeContainer AddTextBox(TextBoxFormat format)
    {
        ShapeLeaf shape = new ShapeLeaf(bzj);
        shape.pup(EscherShapeType.msosptTextBox);
        shape.puo(true);
        shape.pul(true);
        Children().Add(shape);
        PropertyTable properties = new PropertyTable(bzj);
        // Must be a child before ApplyTextBoxFormat, which reaches the table through
        // ShapeProperties() and may pass it on to ApplyBackground.
        Children().Add(properties);
        ApplyTextBoxFormat(format);
        properties.bzk().lre(properties.mmu().Count);
        ShapeFlags flags = new ShapeFlags(bzj);
        flags.cmi(new byte[4]);
        ShapeExtraData extraData = new ShapeExtraData(bzj);
        extraData.cmi(new byte[4] { 1, 0, 0, 0 });
        ShapeText shapeText = new ShapeText(bzj);
        shapeText.gnw((int)format.TextBoxIdentificator);
        Children().Add(flags);
        Children().Add(extraData);
        Children().Add(shapeText);
        ShapeGeometry geometry = new ShapeGeometry(bzj);
        Children().Add(geometry);
        // These calls go through ShapeGeometry(), so the geometry must already be among the
        // children.
        ShapeGeometry().lrv((uint)format.HorizontalAlignment);
        ShapeGeometry().lrz((uint)format.VerticalAlignment);
        // Inline boxes get fixed origins of 3 plus extra geometry values, while floating boxes
        // copy their horizontal and vertical origins from the format.
        if (format.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            ShapeGeometry().lrx((uint)format.HorizontalOrigin);
            ShapeGeometry().lsa((uint)format.VerticalOrigin);
        }
        else
        {
            ShapeGeometry().lrx(3u);
            ShapeGeometry().lsa(3u);
            ShapeGeometry().lsd(6291456u);
            ShapeGeometry().lrt(65537u);
        }
        ShapeRecord().pup(format.TextBoxShapeID);
        return this;
    }

    /// <summary>
    /// True only for EMF and WMF; ImageFormat.Equals compares the formats' GUIDs.
    /// </summary>
    public bool IsMetafileFormat(ImageFormat format)
    {
        if (!format.Equals(ImageFormat.Emf))
        {
            return format.Equals(ImageFormat.Wmf);
        }
        return true;
    }

    /// <summary>
    /// True for PNG, BMP and MemoryBmp; JPEG, GIF and all other formats give false, which is the
    /// value passed to PictureFill.
    /// </summary>
    private bool IsBitmapFormat(ImageFormat format)
    {
        if (!format.Equals(ImageFormat.Png) && !format.Equals(ImageFormat.Bmp))
        {
            return format.Equals(ImageFormat.MemoryBmp);
        }
        return true;
    }

    /// <summary>
    /// Writes the container through bzn and then, when present, the blip through its own bzn, so
    /// the blip lands directly after the container in the stream, which is the layout
    /// ReadShapeContainer expects.
    /// </summary>
    public void WriteStream(Stream stream)
    {
        bzn(stream);
        if (PictureBlip() != null)
        {
            PictureBlip().bzn(stream);
        }
    }

    /// <summary>
    /// Builds a bare picture frame with a single property (127), geometry, and flags whose last
    /// byte is 128, appended as shape, properties, geometry, flags; returns this.
    /// </summary>
    internal ShapeContainer AddPictureFrame()
    {
        ShapeLeaf shape = new ShapeLeaf(bzj);
        shape.pup(EscherShapeType.msosptPictureFrame);
        shape.puo(true);
        shape.pul(true);
        PropertyTable properties = new PropertyTable(bzj);
        properties.mmu().rak(new FixedProperty(127, false, 20971840u));
        properties.bzk().lre(properties.mmu().Count);
        ShapeFlags flags = new ShapeFlags(bzj);
        flags.cmi(new byte[4] { 0, 0, 0, 128 });
        ShapeGeometry geometry = new ShapeGeometry(bzj);
        geometry.lrt(65537u);
        Children().Add(shape);
        Children().Add(properties);
        Children().Add(geometry);
        Children().Add(flags);
        return this;
    }

    /// <summary>
    /// Adds a table with the default 260 and 262 entries only when none exists, so repeated calls
    /// leave an existing table untouched.
    /// </summary>
    internal void AddShapeFrame()
    {
        if (ShapeProperties() == null)
        {
            PropertyTable properties = new PropertyTable(bzj);
            properties.mmu().rak(new FixedProperty(260, true, 1u));
            properties.mmu().rak(new FixedProperty(262, false, 2u));
            properties.bzk().lre(properties.mmu().Count);
            Children().Add(properties);
        }
    }

    /// <summary>
    /// Parses length bytes from stream into a ShapeList and takes the first record as the
    /// container; when a second record follows it is adopted as the blip if it is a BlipStoreEntry.
    /// A first record that is not a ShapeContainer gives null.
    /// </summary>
    public static ShapeContainer ReadShapeContainer(int length, Stream stream, Document document)
    {
        ShapeList shapes = new ShapeList(document);
        shapes.hiy(stream, length);
        ShapeContainer container = shapes[0] as ShapeContainer;
        if (container != null && shapes.Count > 1)
        {
            container.SetPictureBlip(shapes[1] as BlipStoreEntry);
        }
        return container;
    }

    /// <summary>
    /// Returns the blip data of a container's picture only when the blip and its data exist and the
    /// shape is a picture frame or not a primitive. Null input throws NullReferenceException, and a
    /// record that is not a ShapeContainer throws ArgumentException.
    /// </summary>
    public static ShapeBase GetShapeObject(BlipRecordBase record)
    {
        if (record == null)
        {
            throw new NullReferenceException(BookmarkStart.b("", 6));
        }
        ShapeContainer container = record as ShapeContainer;
        if (container == null)
        {
            throw new ArgumentException(BookmarkStart.b("", 6));
        }
        ShapeLeaf shape = container.ShapeRecord();
        if (container.PictureBlip() == null || container.PictureBlip().GetBlipData() == null)
        {
            return null;
        }
        if (shape.puc() == EscherShapeType.msosptPictureFrame || shape.puc() == EscherShapeType.msosptNotPrimitive)
        {
            return container.PictureBlip().GetBlipData();
        }
        return null;
    }

    /// <summary>
    /// Takes the base copy, gives it its own copy of pictureBlip made with the blip's copy method,
    /// and points the copy at this container's document.
    /// </summary>
    internal override BlipRecordBase __n4e07408562bedb8b60ce05c1()
    {
        ShapeContainer copy = (ShapeContainer)base.__n4e07408562bedb8b60ce05c1();
        if (pictureBlip != null)
        {
            copy.SetPictureBlip((BlipStoreEntry)pictureBlip.__n4e07408562bedb8b60ce05c1());
        }
        copy.bzj = bzj;
        return copy;
    }

    /// <summary>
    /// Points this container, each child, the blip and the blip's data at document through bzj and
    /// bzk().lrc, then re-registers the blip's image with the document's image collection.
    /// </summary>
    internal override void AttachDocument(Document document)
    {
        bzj = document;
        bzk().lrc = document;
        foreach (BlipRecordBase item in Children())
        {
            item.bzj = document;
            item.bzk().lrc = document;
        }
        if (PictureBlip() == null)
        {
            return;
        }
        PictureBlip().bzj = document;
        PictureBlip().bzk().lrc = document;
        if (PictureBlip().GetBlipData() == null)
        {
            return;
        }
        PictureBlip().GetBlipData().bzj = document;
        PictureBlip().GetBlipData().bzk().lrc = document;
        // Size and format are read before the image data is replaced and written back to the new
        // image data afterwards, so both carry over through re-registration.
        Size size = PictureBlip().GetBlipData().get_ImageData().ict();
        ImageFormat format = PictureBlip().GetBlipData().get_ImageData().icv();
        // PictureShape2 data is re-registered through Images.dhh with the ich field and true, and
        // other blip data through Images.dhj with icq().
        if (PictureBlip().GetBlipData() is PictureShape2)
        {
            ((PictureShape2)PictureBlip().GetBlipData()).__n5feceb66ffc86f38d952786c(document.Images.dhh(PictureBlip().GetBlipData().get_ImageData().ich, true));
        }
        else
        {
            PictureBlip().GetBlipData().__n5feceb66ffc86f38d952786c(document.Images.dhj(PictureBlip().GetBlipData().get_ImageData().icq()));
        }
        PictureBlip().GetBlipData().get_ImageData().icp(size);
        PictureBlip().GetBlipData().get_ImageData().icp(format);
    }

    /// <summary>
    /// Calls pug(false) on the shape record, drops property 267 if present, and updates property
    /// 319 with BitHelper.bzd using mask 1, shift 1 and value 0; the shape record and property
    /// table must both exist.
    /// </summary>
    internal void UpdateShapeFlags()
    {
        ShapeRecord().pug(false);
        if (ShapeProperties().mmu().ContainsKey(267))
        {
            ShapeProperties().mmu().Remove(267);
        }
        FixedProperty property = (FixedProperty)ShapeProperties().mmu()[319];
        if (property != null)
        {
            property.sfj((uint)BitHelper.bzd((int)property.sfi(), 1, 1, 0));
        }
    }

    /// <summary>
    /// Writes a text box format into the property table. Most values are written only when they
    /// differ from a built-in default, so defaults stay implicit. It ends by applying the fill
    /// background when the format has a document.
    /// </summary>
    internal void ApplyTextBoxFormat(TextBoxFormat format)
    {
        PropertyDictionary properties = ShapeProperties().mmu();
        if (format.Rotation != 0f)
        {
            // Rotation is scaled by 65536, so 45 becomes 2949120; zero writes nothing.
            uint rotation = (uint)(format.Rotation * 65536f);
            SetProperty(properties, rotation, 4, false);
        }
        if (format.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            SetPropertyBits(properties, 127, 64, 6, 0, 20971840u);
        }
        // Key 128 is always replaced with the identifier, while 138 is rewritten only if it
        // already exists.
        if (properties.ContainsKey(128))
        {
            properties.Remove(128);
        }
        properties.rak(new FixedProperty(128, false, (uint)format.TextBoxIdentificator));
        if (properties.ContainsKey(138))
        {
            properties.Remove(138);
            properties.rak(new FixedProperty(138, false, (uint)format.TextBoxShapeID));
        }
        // Line width is scaled by 12700 and skipped at exactly 0.75; 1.5 gives 19050, and 0.75
        // would have given 9525.
        float lineWidth = format.LineWidth * 12700f;
        if (format.LineWidth != 0.75f)
        {
            SetProperty(properties, (uint)lineWidth, 459, false);
        }
        if (format.LineDashing != LineDashing.Solid)
        {
            SetProperty(properties, (uint)format.LineDashing, 462, false);
        }
        if (format.LineStyle != TextBoxLineStyle.Simple)
        {
            SetProperty(properties, (uint)format.LineStyle, 461, false);
        }
        // The comparison with black uses qiv values, but the stored color comes from qix with
        // true; the color's alpha feeds 449 through GetOpacityValue.
        uint lineColor = ColorConverter.qiv(format.LineColor);
        uint blackColor = ColorConverter.qiv(Color.Black);
        if (lineColor != blackColor)
        {
            lineColor = ColorConverter.qix(format.LineColor, true);
            SetProperty(properties, lineColor, 448, false);
            uint lineOpacity = GetOpacityValue(format.LineColor.A);
            if (lineOpacity != uint.MaxValue)
            {
                SetProperty(properties, lineOpacity, 449, false);
            }
        }
        if (format.NoLine)
        {
            SetPropertyBits(properties, 511, 8, 3, 0, 524288u);
        }
        // Inline wrapping takes precedence, so IsBelowText sets bit 5 of 959 only for non-inline
        // boxes.
        if (format.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            SetPropertyBits(properties, 959, 1, 0, 0, 2097152u);
        }
        else if (format.IsBelowText)
        {
            SetPropertyBits(properties, 959, 32, 5, 1, 2097184u);
        }
        if (format.IsFitShapeToText)
        {
            SetPropertyBits(properties, 191, 31, 1, 1, 131072u);
        }
        // Each margin is written only when it differs from its default, 7.087 for cit and civ and
        // 3.685 for ciu and cix, after scaling by 12700 and rounding: 7.087 would be 90004.9,
        // rounded to 90005, and 0 stores 0.
        uint margin;
        if (format.InternalMargin.cit() != 7.087f)
        {
            margin = (uint)Math.Round((double)(format.InternalMargin.cit() * 12700f));
            SetProperty(properties, margin, 129, false);
        }
        if (format.InternalMargin.civ() != 7.087f)
        {
            margin = (uint)Math.Round((double)(format.InternalMargin.civ() * 12700f));
            SetProperty(properties, margin, 131, false);
        }
        if (format.InternalMargin.ciu() != 3.685f)
        {
            margin = (uint)Math.Round((double)(format.InternalMargin.ciu() * 12700f));
            SetProperty(properties, margin, 130, false);
        }
        if (format.InternalMargin.cix() != 3.685f)
        {
            margin = (uint)Math.Round((double)(format.InternalMargin.cix() * 12700f));
            SetProperty(properties, margin, 132, false);
        }
        // The fill goes through ApplyBackground, which may add a blip to the document's drawing
        // group and overwrite property 447.
        if (format.Document != null)
        {
            ApplyBackground(format.Document, format.FillEfects);
        }
    }

    /// <summary>
    /// Writes a PictureFormat into the property table. Entries 260 and 262 are added only when
    /// missing. Every other value is written only when it differs from its default: 50 for ixq and
    /// ixt, 0 for the crops and for ixx and ixr, and 9 for iye and iyf.
    /// </summary>
    internal void ApplyPictureFormat(PictureFormat format)
    {
        PropertyDictionary properties = ShapeProperties().mmu();
        if (!properties.ContainsKey(260))
        {
            SetProperty(properties, 1u, 260, true);
        }
        if (!properties.ContainsKey(262))
        {
            SetProperty(properties, 2u, 262, false);
        }
        if (!string.IsNullOrEmpty(format.ixy()))
        {
            if (properties.ContainsKey(897))
            {
                properties.Remove(897);
            }
            byte[] bytes = Encoding.Unicode.GetBytes(format.ixy() + BookmarkStart.b("", 13));
            BinaryOptionData altText = new BinaryOptionData(897, false, bytes.Length);
            altText.iyv(bytes);
            properties.rak(altText);
        }
        if (format.frb())
        {
            SetPropertyBits(properties, 959, 32, 5, 1, 2097184u);
        }
        // 4294934528 is 2^32 minus 32768, so below 50 the result is a negative 32-bit pattern: 0
        // gives -32768 and 25 gives -32768 + 16375 = -16393. Above 50, 75 gives 25 × 655 = 16375.
        // The float is truncated before the multiply.
        if (format.ixq() != 50f)
        {
            uint brightness;
            if (format.ixq() < 50f)
            {
                brightness = 4294934528u + (uint)format.ixq() * 655u;
            }
            else
            {
                brightness = (uint)(format.ixq() - 50f) * 655u;
            }
            SetProperty(properties, brightness, 265, false);
        }
        // Below 50 the value is 1310 times the truncated setting, so 25 gives 32750; any setting
        // above 50 writes 0.
        if (format.ixt() != 50f)
        {
            uint contrast = 0u;
            if (format.ixt() < 50f)
            {
                contrast = 1310u * (uint)format.ixt();
            }
            SetProperty(properties, contrast, 264, false);
        }
        // Grayscale sets one bit field of 319 and BlackAndWhite sets two. When 319 is absent, the
        // first SetPropertyBits call adds 393222, and the second call then finds the key and
        // changes its bit only if needed.
        if (format.ixw() != PictureColor.Automatic)
        {
            if (format.ixw() == PictureColor.Grayscale)
            {
                SetPropertyBits(properties, 319, 4, 2, 1, 393220u);
            }
            if (format.ixw() == PictureColor.BlackAndWhite)
            {
                SetPropertyBits(properties, 319, 2, 1, 1, 393222u);
                SetPropertyBits(properties, 319, 4, 2, 1, 393222u);
            }
        }
        // An empty Color means no chroma key, so nothing is written.
        Color chromaKey = format.iyg();
        if (!chromaKey.IsEmpty)
        {
            uint chromaValue = ColorConverter.qiv(format.iyg());
            SetProperty(properties, chromaValue, 263, false);
        }
        uint value;
        // The four crop values are scaled by 65536, e.g. 0.25 becomes 16384, and stored under 258,
        // 259, 256 and 257.
        if (format.ixz() != 0f)
        {
            value = (uint)(format.ixz() * 65536f);
            SetProperty(properties, value, 258, false);
        }
        if (format.iya() != 0f)
        {
            value = (uint)(format.iya() * 65536f);
            SetProperty(properties, value, 259, false);
        }
        if (format.iyc() != 0f)
        {
            value = (uint)(format.iyc() * 65536f);
            SetProperty(properties, value, 256, false);
        }
        if (format.iyd() != 0f)
        {
            value = (uint)(format.iyd() * 65536f);
            SetProperty(properties, value, 257, false);
        }
        // iye and iyf default to 9 and ixx and ixr to 0; each is scaled by 12700, so 4.5 stores
        // 57150.
        if (format.iye() != 9.0)
        {
            value = (uint)(format.iye() * 12700f);
            SetProperty(properties, value, 900, false);
        }
        if (format.iyf() != 9.0)
        {
            value = (uint)(format.iyf() * 12700f);
            SetProperty(properties, value, 902, false);
        }
        if (format.ixx() != 0f)
        {
            value = (uint)(format.ixx() * 12700f);
            SetProperty(properties, value, 903, false);
        }
        if (format.ixr() != 0f)
        {
            value = (uint)(format.ixr() * 12700f);
            SetProperty(properties, value, 901, false);
        }
    }

    /// <summary>
    /// Updates the value of an existing FixedProperty under key, or adds a new one. isBlipId is
    /// used only when creating, so an existing entry keeps its flag. The cast requires any existing
    /// entry under key to be a FixedProperty.
    /// </summary>
    private void SetProperty(PropertyDictionary properties, uint value, int key, bool isBlipId)
    {
        if (properties.ContainsKey(key))
        {
            FixedProperty property = (FixedProperty)properties[key];
            if (property.sfi() != value)
            {
                property.sfj(value);
            }
        }
        else
        {
            properties.rak(new FixedProperty(key, isBlipId, value));
        }
    }

    /// <summary>
    /// Sets one bit field of an existing FixedProperty: it reads the field with BitHelper.bze and
    /// rewrites it with BitHelper.bzd only when it differs from bitValue. A missing key gets
    /// defaultValue stored whole, so that value must already carry the wanted bit; ApplyColor's
    /// 1048576 and 1048592 differ only in 0x10.
    /// </summary>
    private void SetPropertyBits(PropertyDictionary properties, int key, int mask, int shift, int bitValue, uint defaultValue)
    {
        if (properties.ContainsKey(key))
        {
            FixedProperty property = (FixedProperty)properties[key];
            int current = (int)BitHelper.bze(property.sfi(), mask, shift);
            if (current != bitValue)
            {
                property.sfj((uint)BitHelper.bzd((int)property.sfi(), mask, shift, bitValue));
            }
        }
        else
        {
            properties.rak(new FixedProperty(key, false, defaultValue));
        }
    }

    /// <summary>
    /// Computes transparency as 100 minus alpha/2.55 and returns the remaining opacity scaled by
    /// 655.35 and rounded, so alpha 128 gives transparency of about 49.8 and a result of about
    /// 32896. A transparency of exactly 0 returns uint.MaxValue, which callers read as write
    /// nothing.
    /// </summary>
    private uint GetOpacityValue(byte alpha)
    {
        float transparency = (float)(100.0 - (float)alpha / 2.55);
        if (transparency == 0f)
        {
            return uint.MaxValue;
        }
        return (uint)Math.Round((100f - transparency) * 655.35);
    }

    /// <summary>
    /// Returns early on null. With no drawing group, or one whose lwf is empty, it installs a fresh
    /// DrawingGroup prepared by lwp(). Otherwise it appends a ShapeTextBody to lwe's children when
    /// lwe.kpp() is null, since ApplyBackground adds blips to lwe.kpp().Children().
    /// </summary>
    private void EnsureDrawingGroup(Document document)
    {
        if (document == null)
        {
            return;
        }
        DrawingGroup drawingGroup = document.Escher;
        if (drawingGroup == null || drawingGroup.lwf.Count == 0)
        {
            drawingGroup = new DrawingGroup(document);
            drawingGroup.lwp();
            document.Escher = drawingGroup;
            return;
        }
        if (drawingGroup.lwe.kpp() == null)
        {
            drawingGroup.lwe.Children().Add(new ShapeTextBody(bzj));
        }
    }

    /// <summary>
    /// Infers the corner variant from which fill-rectangle entries SetGradientFillRect wrote: none
    /// means Up, both 397 and 400 mean Middle, only 400 (from top and bottom) means Out, and only
    /// 397 (from left and right) means Down.
    /// </summary>
    private GradientShadingVariant GetCornerVariant()
    {
        uint fillToLeft = GetPropertyValue(397);
        uint fillToBottom = GetPropertyValue(400);
        if (fillToLeft == uint.MaxValue && fillToBottom == uint.MaxValue)
        {
            return GradientShadingVariant.ShadingUp;
        }
        if (fillToLeft != uint.MaxValue && fillToBottom != uint.MaxValue)
        {
            return GradientShadingVariant.ShadingMiddle;
        }
        if (fillToLeft == uint.MaxValue)
        {
            return GradientShadingVariant.ShadingOut;
        }
        return GradientShadingVariant.ShadingDown;
    }

    /// <summary>
    /// Horizontal writes no angle, matching GetGradientStyle's Horizontal default for an unset 395;
    /// every style not matched below, FromCorner and FromCenter included, takes the last constant.
    /// </summary>
    private void SetGradientAngle(GradientShadingStyle style)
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
        SetProperty(ShapeProperties().mmu(), angle, 395, false);
    }

    /// <summary>
    /// FromCorner always writes 100. Other styles write 100 for Up, 4294967246 (-50 as a 32-bit
    /// pattern) for Out and 50 for Middle. Down leaves 0, which is skipped, so GetGradientVariant
    /// reads the unset key as Down.
    /// </summary>
    private void SetGradientFocus(GradientShadingStyle style, GradientShadingVariant variant)
    {
        uint focus = 0u;
        if (style == GradientShadingStyle.FromCorner)
        {
            focus = 100u;
        }
        else
        {
            switch (variant)
            {
                case GradientShadingVariant.ShadingUp:
                    focus = 100u;
                    break;
                case GradientShadingVariant.ShadingOut:
                    focus = 4294967246u;
                    break;
                case GradientShadingVariant.ShadingMiddle:
                    focus = 50u;
                    break;
            }
        }
        if (focus != 0)
        {
            SetProperty(ShapeProperties().mmu(), focus, 396, false);
        }
    }

    /// <summary>
    /// Fill type 5 for FromCorner, 6 for FromCenter and 7 for the linear styles, stored in 384,
    /// where FillType and GetBackgroundType read it.
    /// </summary>
    private void SetGradientFillType(GradientShadingStyle style)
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
        SetProperty(ShapeProperties().mmu(), fillType, 384, false);
    }

    /// <summary>
    /// FromCorner sets 65536 on left and right for Down, on top and bottom for Out, and on all four
    /// for Middle, leaving Up with none, while other styles set all four to 32768.
    /// </summary>
    private void SetGradientFillRect(GradientShadingStyle style, GradientShadingVariant variant)
    {
        uint fillToLeft = 0u;
        uint fillToRight = 0u;
        uint fillToTop = 0u;
        uint fillToBottom = 0u;
        if (style == GradientShadingStyle.FromCorner)
        {
            if (variant == GradientShadingVariant.ShadingDown)
            {
                fillToLeft = fillToRight = 65536u;
            }
            if (variant == GradientShadingVariant.ShadingOut)
            {
                fillToTop = fillToBottom = 65536u;
            }
            if (variant == GradientShadingVariant.ShadingMiddle)
            {
                fillToLeft = fillToRight = fillToTop = fillToBottom = 65536u;
            }
        }
        else
        {
            fillToLeft = fillToRight = fillToTop = fillToBottom = 32768u;
        }
        // Zero entries are skipped, which lets GetCornerVariant tell the corner variants apart by
        // which of keys 397 (left), 399 (right), 398 (top) and 400 (bottom) exist.
        if (fillToLeft != 0)
        {
            SetProperty(ShapeProperties().mmu(), fillToLeft, 397, false);
        }
        if (fillToRight != 0)
        {
            SetProperty(ShapeProperties().mmu(), fillToRight, 399, false);
        }
        if (fillToTop != 0)
        {
            SetProperty(ShapeProperties().mmu(), fillToTop, 398, false);
        }
        if (fillToBottom != 0)
        {
            SetProperty(ShapeProperties().mmu(), fillToBottom, 400, false);
        }
    }
}
