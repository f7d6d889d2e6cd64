/*
 * Builds, reads and edits one shape's container of drawing records, which holds a shape record, a
 * property table, anchor records and client data, plus an optional picture blip kept beside the
 * children rather than among them. The Add… and Initialize… methods append child records in a
 * fixed order; later steps find them again through the ShapeRecord, PropertyTable and ClientAnchor
 * getters, which return the first child of each type. Background, text box and picture options are
 * written into the property table as uint values keyed by numeric ids, mostly through SetProperty
 * and SetBits. The getters read the same ids back and treat uint.MaxValue as "property absent".
 * Load and SaveTo read and write the container followed by its blip, and Clone and SetDocument
 * carry that blip along with the container.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Core.Escher;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class ShapeContainer : EscherContainer
{
    public const int FixedPointScale = 65536;
    public const string WordPictureWatermarkName = "WordPictureWatermark";
    internal const string PowerPlusWatermarkName = "PowerPlusWaterMarkObject";
    internal const string NullString = "\0";

    private bool shapeLocked;

    /// <summary>
    /// Blip stored beside the container's children; SaveTo writes it right after the container, and
    /// Load fills it from the record that follows the container.
    /// </summary>
    internal BlipRecord PictureBlip
    {
        get { return pictureBlip; }
        set { pictureBlip = value; }
    }

    /// <summary>
    /// Returns -1 when the property table has no shape-id entry; the setter writes to that entry
    /// and does not create it.
    /// </summary>
    internal int ShapeId
    {
        get
        {
            if (PropertyTable.ShapeIdEntry() != null)
                return (int)PropertyTable.ShapeIdEntry().GetValue();
            return -1;
        }
        set
        {
            PropertyTable.ShapeIdEntry().SetValue((uint)value);
        }
    }

    /// <summary>
    /// Getter returns the first EscherShapeRecord child, or null when none has been added yet.
    /// </summary>
    internal EscherShapeRecord ShapeRecord
    {
        get
        {
            return FindChild(typeof(EscherShapeRecord)) as EscherShapeRecord;
        }
        set
        {
            EscherShapeRecord current = (EscherShapeRecord)FindChild(typeof(EscherShapeRecord));
        }
    }

    /// <summary>
    /// First EscherOptRecord child; most writers in this class go through it, so the options record
    /// must already be in Children() before they run.
    /// </summary>
    internal EscherOptRecord PropertyTable
    {
        get
        {
            return FindChild(typeof(EscherOptRecord)) as EscherOptRecord;
        }
    }

    /// <summary>
    /// Reads -1 when no blip-id entry exists; the setter requires both a property table and an
    /// existing entry under key 128, throwing otherwise.
    /// </summary>
    internal int BlipId
    {
        get
        {
            if (PropertyTable.BlipIdEntry() != null)
                return (int)PropertyTable.BlipIdEntry().GetValue();
            return -1;
        }
        set
        {
            if (PropertyTable == null)
                throw new ArgumentNullException("");
            PropertyTable entry = PropertyTable.Properties()[128] as PropertyTable;
            if (entry == null)
                throw new ArgumentException("");
            entry.SetValue((uint)value);
        }
    }

    /// <summary>
    /// First ShapePositionRecord child; AddTextBox relies on this finding the anchor it has just
    /// appended.
    /// </summary>
    internal ShapePositionRecord ClientAnchor
    {
        get
        {
            return FindChild(typeof(ShapePositionRecord)) as ShapePositionRecord;
        }
    }

    internal bool IsShapeLocked
    {
        get { return shapeLocked; }
        set { shapeLocked = value; }
    }

    internal ShapeContainer(Document document)
        : base(MSOFBT.msofbtSpContainer, document)
    {
    }

    /// <summary>
    /// uint.MaxValue doubles as "no property table" and "property missing" for every reader below,
    /// so a stored value of 0xFFFFFFFF cannot be told apart from absence.
    /// </summary>
    public uint GetPropertyValue(int propertyId)
    {
        EscherOptRecord options = PropertyTable;
        if (options != null)
            return options.GetValue(propertyId);
        return uint.MaxValue;
    }

    /// <summary>
    /// Returns null when there is no property table; otherwise the complex data stored for the id.
    /// </summary>
    public byte[] GetPropertyBytes(int propertyId)
    {
        EscherOptRecord options = PropertyTable;
        if (options != null)
            return options.GetComplexData(propertyId);
        return null;
    }

    /// <summary>
    /// With no entry 447 at all this reports true; with the entry present, only bit 16 decides, so
    /// a value of 0x10 gives true and 0 gives false.
    /// </summary>
    internal bool HasFillPicture()
    {
        if (PropertyTable == null)
            return false;
        if (!PropertyTable.Properties().ContainsKey(447))
            return true;
        uint flags = GetPropertyValue(447);
        if (flags == uint.MaxValue)
            return false;
        return (flags & 16u) == 16u;
    }

    /// <summary>
    /// Casts property 384 straight to the enum and falls back to msofillSolid when it is absent.
    /// </summary>
    internal BackgroundFillType GetBackgroundFillType()
    {
        uint fillType = GetPropertyValue(384);
        if (fillType != uint.MaxValue)
            return (BackgroundFillType)(int)fillType;
        return BackgroundFillType.msofillSolid;
    }

    /// <summary>
    /// Maps property 384 to a background kind: absent or pattern gives NoBackground, texture and
    /// picture map to themselves, and every other fill type, solid included, is reported as
    /// Gradient.
    /// </summary>
    internal BackgroundType GetBackgroundType()
    {
        uint value = GetPropertyValue(384);
        if (value == uint.MaxValue)
            return BackgroundType.NoBackground;
        BackgroundFillType fillType = (BackgroundFillType)(int)value;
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
    /// Property 390 is a 1-based index into the writer's blip store, matching ApplyBackground,
    /// which stores the store's Count after appending.
    /// </summary>
    internal ImageRecord2 GetBlipForFill(EscherShapeWriter writer)
    {
        uint blipIndex = GetPropertyValue(390);
        if (blipIndex == uint.MaxValue)
            return null;
        // Subtracting 1 in uint makes an index of 0 wrap to uint.MaxValue, so it fails this range
        // test just as an index past the end does; with 2 blips, index 3 gives 2 >= 2 and returns
        // null.
        if ((long)(ulong)(blipIndex - 1u) >= writer.Drawing.BlipStore().Children().Count)
            return null;
        BlipRecord blipRecord = (BlipRecord)writer.Drawing.BlipStore().Children()[(int)blipIndex - 1];
        if (blipRecord.GetBlip() == null)
            return null;
        // Any exception while reading the blip's properties is swallowed and reported as null.
        try
        {
            return blipRecord.GetBlip().BlipProperties;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Same lookup as GetBlipForFill, but it returns the raw image bytes instead of the image
    /// record.
    /// </summary>
    internal byte[] GetBlipBytes(EscherShapeWriter writer)
    {
        uint blipIndex = GetPropertyValue(390);
        if (blipIndex == uint.MaxValue)
            return null;
        if ((long)(ulong)(blipIndex - 1u) >= writer.Drawing.BlipStore().Children().Count)
            return null;
        BlipRecord blipRecord = (BlipRecord)writer.Drawing.BlipStore().Children()[(int)blipIndex - 1];
        if (blipRecord.GetBlip() == null)
            return null;
        try
        {
            return blipRecord.GetBlip().ImageData;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Property 387 holds the second fill color and 385 the first; either one reads as white when
    /// it is missing.
    /// </summary>
    internal Color GetFillColor(bool secondColor)
    {
        Color color = Color.White;
        int propertyId = secondColor ? 387 : 385;
        uint value = GetPropertyValue(propertyId);
        if (value != uint.MaxValue)
            color = ColorConverter2.FromEscherColor(value);
        return color;
    }

    /// <summary>
    /// Inverse of SetGradientAngle and SetGradientFillType: the two shade fill types decide the
    /// style first, then property 395 is matched against the three angle constants that
    /// SetGradientAngle writes.
    /// </summary>
    internal GradientShadingStyle ToGradientShadingStyle(BackgroundFillType fillType)
    {
        if (fillType == BackgroundFillType.msofillShadeCenter)
            return GradientShadingStyle.FromCorner;
        if (fillType == BackgroundFillType.msofillShadeShape)
            return GradientShadingStyle.FromCenter;
        uint angle = GetPropertyValue(395);
        // No angle stored means Horizontal, because SetGradientAngle writes nothing for that
        // style.
        if (angle == uint.MaxValue)
            return GradientShadingStyle.Horizontal;
        if (angle == 4286119936u)
            return GradientShadingStyle.DiagonalUp;
        if (angle == 4289069056u)
            return GradientShadingStyle.Vertical;
        if (angle == 4292018176u)
            return GradientShadingStyle.DiagonalDown;
        return GradientShadingStyle.Horizontal;
    }

    /// <summary>
    /// Inverse of SetGradientFocus for linear styles: 50 gives Middle, 4294967246 gives Out, absent
    /// gives Down (SetGradientFocus skips writing it), and any other value, including the 100
    /// written for Up, gives Up.
    /// </summary>
    internal GradientShadingVariant ToGradientShadingVariant(GradientShadingStyle style)
    {
        if (style == GradientShadingStyle.FromCorner)
            return GetCornerShadingVariant();
        uint focus = GetPropertyValue(396);
        if (focus == uint.MaxValue)
            return GradientShadingVariant.ShadingDown;
        if (focus == 50u)
            return GradientShadingVariant.ShadingMiddle;
        if (focus != 4294967246u)
            return GradientShadingVariant.ShadingUp;
        return GradientShadingVariant.ShadingOut;
    }

    /// <summary>
    /// Turns this container into a background rectangle with fixed shape id 1025, preset
    /// properties, an anchor and client data, and returns this so the call can be chained.
    /// </summary>
    internal ShapeContainer InitializeBackground()
    {
        EscherShapeRecord shape = new EscherShapeRecord(OwnerDocument);
        shape.SetShapeType(EscherShapeType.msosptRectangle);
        shape.SetHasAnchor(true);
        shape.SetHasSpt(true);
        shape.SetBackground(true);
        shape.SetShapeId(1025);

        EscherOptRecord options = new EscherOptRecord(OwnerDocument);
        options.Properties().AddEntry(new PropertyTable(447, false, 1048576u));
        options.Properties().AddEntry(new PropertyTable(459, false, 0u));
        options.Properties().AddEntry(new PropertyTable(511, false, 524288u));
        options.Properties().AddEntry(new PropertyTable(772, false, 9u));
        options.Properties().AddEntry(new PropertyTable(831, false, 65537u));
        // The header instance must equal the number of property entries, so it is set only after
        // the last AddEntry.
        options.Header().SetInstance(options.Properties().Count);

        EscherClientDataRecord clientData = new EscherClientDataRecord(OwnerDocument);
        byte[] data = new byte[4];
        data[0] = 1;
        clientData.SetData(data);

        ShapePositionRecord anchor = new ShapePositionRecord(OwnerDocument);
        anchor.SetBooleanProperties(6291520u);

        Children().Add(shape);
        Children().Add(options);
        Children().Add(anchor);
        Children().Add(clientData);
        return this;
    }

    /// <summary>
    /// Applies one background kind to the existing property table; NoBackground leaves the shape
    /// untouched.
    /// </summary>
    internal void ApplyBackground(Document document, Background background)
    {
        if (background.Type == BackgroundType.NoBackground)
            return;

        // EnsureEscher runs first so that document.Escher and its blip store exist before a
        // picture blip is appended.
        EnsureEscher(document);
        EscherShapeWriter writer = document.Escher;
        switch (background.Type)
        {
            case BackgroundType.Gradient:
                ApplyGradient(background.Gradient);
                break;
            case BackgroundType.Picture:
            case BackgroundType.Texture:
                if (background.ImageBytes != null || background.Picture != null)
                {
                    pictureBlip = new BlipRecord(OwnerDocument);
                    pictureBlip.SetImageRecord(background.ImageRecord);
                    // Old blip index and fill type are removed so that the picture path writes
                    // fresh values for both.
                    PropertyTable.Properties().Remove(390);
                    PropertyTable.Properties().Remove(384);
                    writer.Drawing.BlipStore().Children().Add(pictureBlip);
                    // The store's count after the append is the new blip's 1-based index, the form
                    // GetBlipForFill and GetBlipBytes expect in property 390.
                    int blipIndex = writer.Drawing.BlipStore().Children().Count;
                    ApplyPictureBackground(background, blipIndex);
                }
                break;
            case BackgroundType.Color:
                ApplyBackgroundColor(background.Color);
                break;
        }

        // Every non-color background also updates property 447 through SetProperty, replacing any
        // value already there.
        if (background.Type != BackgroundType.Color)
            SetProperty(PropertyTable.Properties(), 1310740u, 447, false);
    }

    /// <summary>
    /// Colors equal to white are not written, so a missing 385 or 387 reads back as white in
    /// GetFillColor.
    /// </summary>
    internal void ApplyGradient(BackgroundGradient gradient)
    {
        if (gradient.Color1 != Color.White)
        {
            uint color1 = ColorConverter2.ToEscherColor(gradient.Color1);
            SetProperty(PropertyTable.Properties(), color1, 385, false);
        }
        if (gradient.Color2 != Color.White)
        {
            uint color2 = ColorConverter2.ToEscherColor(gradient.Color2);
            SetProperty(PropertyTable.Properties(), color2, 387, false);
        }
        // Angle, fill type, fill-to rectangle and focus are written separately, each omitting its
        // own default case.
        SetGradientAngle(gradient.ShadingStyle);
        SetGradientFillType(gradient.ShadingStyle);
        SetGradientFillFocus(gradient.ShadingStyle, gradient.ShadingVariant);
        SetGradientFocus(gradient.ShadingStyle, gradient.ShadingVariant);
    }

    /// <summary>
    /// Fill type 3 is written for Picture and 2 for Texture, then the blip index goes into 390 with
    /// its blip flag set.
    /// </summary>
    internal void ApplyPictureBackground(Background background, int blipIndex)
    {
        if (background.Type != BackgroundType.Picture)
            SetProperty(PropertyTable.Properties(), 2u, 384, false);
        else
            SetProperty(PropertyTable.Properties(), 3u, 384, false);

        if (background.PictureBackColor != Color.White)
        {
            uint backColor = ColorConverter2.ToEscherColor(background.PictureBackColor);
            SetProperty(PropertyTable.Properties(), backColor, 387, false);
        }

        SetProperty(PropertyTable.Properties(), (uint)blipIndex, 390, true);
        SetProperty(PropertyTable.Properties(), 2u, 392, false);
    }

    /// <summary>
    /// Only the fill bit in property 447 changes when 447 exists; a new 447 receives the whole
    /// default value.
    /// </summary>
    internal void ApplyBackgroundColor(Color color)
    {
        uint escherColor = ColorConverter2.ToEscherColor(color);
        // For this converted value the fill bit is cleared and no color or opacity is stored.
        if (escherColor == 4278190080u)
        {
            SetBits(PropertyTable.Properties(), 447, 16, 4, 0, 1048576u);
            return;
        }

        uint white = ColorConverter2.ToEscherColor(Color.White, true);
        SetBits(PropertyTable.Properties(), 447, 16, 4, 1, 1048592u);
        // White is not stored, since 385 already reads as white when missing.
        if (escherColor != white)
            SetProperty(PropertyTable.Properties(), escherColor, 385, false);

        // Opacity is stored only for a partly transparent color; see GetOpacity.
        uint opacity = GetOpacity(color.A);
        if (opacity != uint.MaxValue)
            SetProperty(PropertyTable.Properties(), opacity, 386, false);
    }

    /// <summary>
    /// Builds a plain-text watermark shape; it assumes the container is still empty, because every
    /// record is appended afresh.
    /// </summary>
    internal void AddTextWatermark(int id, TextWatermark watermark)
    {
        EscherShapeRecord shape = new EscherShapeRecord(OwnerDocument);
        shape.SetShapeType(EscherShapeType.msosptTextPlainText);
        shape.SetHasSpt(true);
        shape.SetHasAnchor(true);

        EscherOptRecord options = new EscherOptRecord(OwnerDocument);
        if (watermark.Layout == WatermarkLayout.Diagonal)
            options.Properties().AddEntry(new PropertyTable(4, false, 20643840u));

        // Null text is replaced with an empty string on the watermark object itself before
        // encoding.
        watermark.Text = watermark.Text == null ? string.Empty : watermark.Text;
        byte[] text = Encoding.Unicode.GetBytes(watermark.Text.EndsWith("") ? watermark.Text : string.Concat(watermark.Text, ""));
        ComplexProperty textProperty = new ComplexProperty(192, false, text.Length);
        textProperty.SetData(text);
        options.Properties().AddEntry(textProperty);

        // Font size is shifted into the upper 16 bits; 36 points gives 36 << 16 = 2359296, and the
        // fractional part is dropped by the int cast.
        uint fontSize = (uint)((int)watermark.FontSize << 16);
        options.Properties().AddEntry(new PropertyTable(195, false, fontSize));

        byte[] fontName = Encoding.Unicode.GetBytes(watermark.FontName.EndsWith("") ? watermark.FontName : string.Concat(watermark.FontName, ""));
        ComplexProperty fontNameProperty = new ComplexProperty(197, false, fontName.Length);
        fontNameProperty.SetData(fontName);
        options.Properties().AddEntry(fontNameProperty);

        uint color = ColorConverter2.ToEscherColor(watermark.Color);
        options.Properties().AddEntry(new PropertyTable(385, false, color));

        // Semitransparent watermarks get opacity 32768, half of 65536.
        if (watermark.Semitransparent)
            options.Properties().AddEntry(new PropertyTable(386, false, 32768u));

        options.Properties().AddEntry(new PropertyTable(447, false, 1048529u));
        options.Properties().AddEntry(new PropertyTable(511, false, 524288u));
        options.Properties().AddEntry(new PropertyTable(959, false, 2097184u));

        // The shape name embeds the caller's id, so distinct ids yield distinct names.
        string name = string.Concat("", id.ToString(), "");
        byte[] nameBytes = Encoding.Unicode.GetBytes(name);
        ComplexProperty nameProperty = new ComplexProperty(896, false, nameBytes.Length);
        nameProperty.SetData(nameBytes);
        options.Properties().AddEntry(nameProperty);
        // Instance is set after all entries, including the name, so it matches the entry count.
        options.Header().SetInstance(options.Properties().Count);

        ShapePositionRecord anchor = new ShapePositionRecord(OwnerDocument);
        anchor.SetHorizontalPosition(2u);
        anchor.SetVerticalPosition(2u);
        anchor.SetHorizontalRelative(0u);
        anchor.SetVerticalRelative(0u);
        anchor.SetLayoutInCell(false);
        anchor.SetAllowOverlap(false);

        EscherClientAnchorRecord clientAnchor = new EscherClientAnchorRecord(OwnerDocument);
        byte[] anchorData = new byte[4];
        anchorData[0] = 2;
        clientAnchor.SetData(anchorData);

        EscherClientDataRecord clientData = new EscherClientDataRecord(OwnerDocument);
        byte[] clientDataBytes = new byte[4];
        clientDataBytes[0] = 1;
        clientData.SetData(clientDataBytes);

        // Text watermarks append the ShapePositionRecord before the client anchor;
        // AddPictureWatermark uses a different order.
        Children().Add(shape);
        Children().Add(options);
        Children().Add(anchor);
        Children().Add(clientAnchor);
        Children().Add(clientData);
    }

    /// <summary>
    /// Builds a picture-frame watermark; a new blip is created only when OriginalPib is -1,
    /// otherwise PictureBlip is left as it was.
    /// </summary>
    internal void AddPictureWatermark(int id, PictureWatermark watermark)
    {
        BlipRecord2 blip = null;
        EscherShapeRecord shape = new EscherShapeRecord(OwnerDocument);
        shape.SetShapeType(EscherShapeType.msosptPictureFrame);
        shape.SetHasSpt(true);
        shape.SetHasAnchor(true);

        EscherOptRecord options = new EscherOptRecord(OwnerDocument);
        options.Properties().AddEntry(new PropertyTable(260, true, 1u));
        options.Properties().AddEntry(new PropertyTable(262, false, 2u));

        // Washout adds preset values for properties 264 and 265, the same ids
        // ApplyPictureProperties uses for contrast and brightness.
        if (watermark.IsWashout)
        {
            options.Properties().AddEntry(new PropertyTable(264, false, 19661u));
            options.Properties().AddEntry(new PropertyTable(265, false, 22938u));
        }

        options.Properties().AddEntry(new PropertyTable(511, false, 524288u));
        options.Properties().AddEntry(new PropertyTable(959, false, 2097184u));

        string name = string.Concat("", id.ToString(), "");
        byte[] nameBytes = Encoding.Unicode.GetBytes(name);
        ComplexProperty nameProperty = new ComplexProperty(896, false, nameBytes.Length);
        nameProperty.SetData(nameBytes);
        options.Properties().AddEntry(nameProperty);
        options.Header().SetInstance(options.Properties().Count);

        if (watermark.OriginalPib == -1)
        {
            if (!watermark.WordPicture.IsMetaFile)
            {
                // Png, Bmp and MemoryBmp sources are flagged as bitmaps; other raster formats go
                // to BitmapBlip with the flag false.
                bool isBitmap = IsBitmapFormat(watermark.Picture.RawFormat);
                blip = new BitmapBlip(watermark.WordPicture.ImageRecord, isBitmap, OwnerDocument);
            }
            else
            {
                blip = new EmfBlip(watermark.WordPicture.ImageRecord, OwnerDocument);
            }

            // The blip record header instance and both platform types carry the blip type, and the
            // uid bytes come from the blip's primary uid.
            Guid uid = blip.UidPrimary;
            BlipRecord blipRecord = new BlipRecord(OwnerDocument);
            blipRecord.Header().SetInstance((int)blip.BlipType);
            blipRecord.Info().WinType = (int)blip.BlipType;
            blipRecord.Info().MacType = (int)blip.BlipType;
            blipRecord.Info().Uid = uid.ToByteArray();
            blipRecord.Info().Tag = 255;
            blipRecord.Info().RefCount = 1;
            blipRecord.SetBlip(blip);
            PictureBlip = blipRecord;
        }

        ShapePositionRecord anchor = new ShapePositionRecord(OwnerDocument);
        anchor.SetHorizontalPosition(2u);
        anchor.SetVerticalPosition(2u);
        anchor.SetHorizontalRelative(0u);
        anchor.SetVerticalRelative(0u);
        anchor.SetLayoutInCell(false);
        anchor.SetAllowOverlap(false);

        EscherClientAnchorRecord clientAnchor = new EscherClientAnchorRecord(OwnerDocument);
        byte[] anchorData = new byte[4];
        anchorData[0] = 2;
        clientAnchor.SetData(anchorData);

        EscherClientDataRecord clientData = new EscherClientDataRecord(OwnerDocument);
        byte[] clientDataBytes = new byte[4];
        clientDataBytes[0] = 1;
        clientData.SetData(clientDataBytes);

        Children().Add(shape);
        Children().Add(options);
        Children().Add(clientAnchor);
        Children().Add(clientData);
        Children().Add(anchor);
    }

    /// <summary>
    /// Builds a picture frame from a picture and its options, starting from a clone of the
    /// picture's existing property table when one exists, so earlier settings carry over.
    /// </summary>
    public ShapeContainer AddPictureWithOptions(DocPicture picture, PictureOptions pictureOptions)
    {
        BlipRecord2 blip;
        if (!picture.ImageRecord.IsMetafile())
        {
            bool isBitmap = IsBitmapFormat(picture.Image.RawFormat);
            blip = new BitmapBlip(picture.ImageRecord, isBitmap, OwnerDocument);
        }
        else
        {
            blip = new EmfBlip(picture.ImageRecord, OwnerDocument);
        }

        EscherShapeRecord shape = new EscherShapeRecord(OwnerDocument);
        shape.SetShapeType(EscherShapeType.msosptPictureFrame);
        shape.SetHasSpt(true);
        shape.SetHasAnchor(true);
        Children().Add(shape);

        EscherOptRecord options = new EscherOptRecord(OwnerDocument);
        if (picture.PictureShape.GetShapeContainer() != null && picture.PictureShape.GetShapeContainer().PropertyTable != null)
            options = picture.PictureShape.GetShapeContainer().PropertyTable.Clone() as EscherOptRecord;

        // Options are added to Children() before ApplyPictureProperties runs, because that method
        // reaches them through the PropertyTable getter.
        Children().Add(options);
        ApplyPictureProperties(pictureOptions);
        // Instance is counted after ApplyPictureProperties, which may add entries.
        options.Header().SetInstance(options.Properties().Count);

        BlipRecord blipRecord = new BlipRecord(OwnerDocument);
        blipRecord.Header().SetInstance((int)blip.BlipType);
        blipRecord.Info().WinType = (int)blip.BlipType;
        blipRecord.Info().MacType = (int)blip.BlipType;
        BlipInfo info = blipRecord.Info();
        Guid uid = blip.UidPrimary;
        info.Uid = uid.ToByteArray();
        blipRecord.Info().Tag = 255;
        blipRecord.Info().RefCount = 1;
        blipRecord.SetBlip(blip);
        PictureBlip = blipRecord;

        EscherClientAnchorRecord clientAnchor = new EscherClientAnchorRecord(OwnerDocument);
        byte[] anchorData = new byte[4];
        clientAnchor.SetData(anchorData);

        EscherClientDataRecord clientData = new EscherClientDataRecord(OwnerDocument);
        byte[] clientDataBytes = new byte[4];
        clientDataBytes[0] = 1;
        clientData.SetData(clientDataBytes);

        Children().Add(clientAnchor);
        Children().Add(clientData);
        // ShapeRecord finds the shape appended at the start of this method, so the shape must
        // already be in Children() before this call.
        ShapeRecord.SetShapeId(pictureOptions.ShapeId());

        ShapePositionRecord anchor = new ShapePositionRecord(OwnerDocument);
        Children().Add(anchor);
        // Alignment and origin enums are cast straight to the anchor's uint fields.
        anchor.SetHorizontalPosition((uint)pictureOptions.HorizontalAlignment());
        anchor.SetHorizontalRelative((uint)pictureOptions.HorizontalOrigin());
        anchor.SetVerticalPosition((uint)pictureOptions.VerticalAlignment());
        anchor.SetVerticalRelative((uint)pictureOptions.VerticalOrigin());
        anchor.SetLayoutInCell(picture.LayoutInCell);
        anchor.SetAllowOverlap(picture.AllowOverlap);
        return this;
    }

    /// <summary>
    /// Builds a picture frame with fresh defaults, marks the blip as embedded, and then applies the
    /// picture's crop, chromakey and alternative text through ApplyPictureProperties.
    /// </summary>
    public ShapeContainer AddPictureShape(DocPicture picture)
    {
        BlipRecord2 blip;
        EscherShapeRecord shape = new EscherShapeRecord(OwnerDocument);
        shape.SetShapeType(EscherShapeType.msosptPictureFrame);
        shape.SetHasSpt(true);
        shape.SetHasAnchor(true);

        EscherOptRecord options = new EscherOptRecord(OwnerDocument);
        options.Properties().AddEntry(new PropertyTable(260, true, 1u));
        options.Properties().AddEntry(new PropertyTable(262, false, 2u));

        // Alternative text is only written when non-empty, replacing any earlier 897 entry.
        if (!string.IsNullOrEmpty(picture.AlternativeText))
        {
            if (options.Properties().ContainsKey(897))
                options.Properties().Remove(897);
            byte[] altText = Encoding.Unicode.GetBytes(string.Concat(picture.AlternativeText, ""));
            ComplexProperty altTextProperty = new ComplexProperty(897, false, altText.Length);
            altTextProperty.SetData(altText);
            options.Properties().AddEntry(altTextProperty);
        }
        options.Header().SetInstance(options.Properties().Count);

        if (!picture.ImageRecord.IsMetafile())
        {
            bool isBitmap = IsBitmapFormat(picture.ImageRecord.GetFormat());
            blip = new BitmapBlip(picture.ImageRecord, isBitmap, OwnerDocument);
        }
        else
        {
            blip = new EmfBlip(picture.ImageRecord, OwnerDocument);
        }

        Guid uid = blip.UidPrimary;
        BlipRecord blipRecord = new BlipRecord(OwnerDocument);
        blipRecord.Header().SetInstance((int)blip.BlipType);
        blipRecord.Info().WinType = (int)blip.BlipType;
        blipRecord.Info().MacType = (int)blip.BlipType;
        blipRecord.Info().Uid = uid.ToByteArray();
        blipRecord.Info().Tag = 255;
        blipRecord.Info().RefCount = 1;
        blipRecord.SetEmbedded(true);
        blipRecord.SetBlip(blip);

        EscherClientAnchorRecord clientAnchor = new EscherClientAnchorRecord(OwnerDocument);
        byte[] anchorData = new byte[4];
        // Unlike AddPictureWithOptions, this client anchor has its last byte set to 128.
        anchorData[3] = 128;
        clientAnchor.SetData(anchorData);

        Children().Add(shape);
        Children().Add(options);
        Children().Add(clientAnchor);

        // The picture's own ShapePositionRecord object is added as a child, not a copy of it, so
        // both containers now refer to the same record.
        if (picture.PictureShape.GetShapeContainer() != null && picture.PictureShape.GetShapeContainer().ClientAnchor != null)
            Children().Add(picture.PictureShape.GetShapeContainer().ClientAnchor);

        PictureBlip = blipRecord;

        // Only alternative text, chromakey and the four crops are copied; brightness, contrast,
        // color mode and distances keep whatever defaults PictureOptions has.
        PictureOptions pictureOptions = new PictureOptions();
        pictureOptions.SetAlternativeText(picture.AlternativeText);
        pictureOptions.SetChromakey(picture.Chromakey);
        pictureOptions.SetCropBottom(picture.CropFromBottom);
        pictureOptions.SetCropLeft(picture.CropFromLeft);
        pictureOptions.SetCropRight(picture.CropFromRight);
        pictureOptions.SetCropTop(picture.CropFromTop);
        ApplyPictureProperties(pictureOptions);
        return this;
    }

    /// <summary>
    /// Builds a text box shape whose client textbox record carries the format's identificator; the
    /// same value is also written to property 128 by ApplyTextBoxFormat.
    /// </summary>
    public ShapeContainer AddTextBox(TextBoxFormat format)
    {
        EscherShapeRecord shape = new EscherShapeRecord(OwnerDocument);
        shape.SetShapeType(EscherShapeType.msosptTextBox);
        shape.SetHasSpt(true);
        shape.SetHasAnchor(true);
        Children().Add(shape);

        EscherOptRecord options = new EscherOptRecord(OwnerDocument);
        Children().Add(options);
        // The options record is already a child here, so ApplyTextBoxFormat can reach it through
        // PropertyTable.
        ApplyTextBoxFormat(format);
        options.Header().SetInstance(options.Properties().Count);

        EscherClientAnchorRecord clientAnchor = new EscherClientAnchorRecord(OwnerDocument);
        byte[] anchorData = new byte[4];
        clientAnchor.SetData(anchorData);

        EscherClientDataRecord clientData = new EscherClientDataRecord(OwnerDocument);
        byte[] clientDataBytes = new byte[4];
        clientDataBytes[0] = 1;
        clientData.SetData(clientDataBytes);

        ClientTextboxRecord textbox = new ClientTextboxRecord(OwnerDocument);
        textbox.SetTextId((int)format.TextBoxIdentificator);

        Children().Add(clientAnchor);
        Children().Add(clientData);
        Children().Add(textbox);

        // The anchor is appended before any ClientAnchor call, because that getter returns the
        // first ShapePositionRecord child and would be null otherwise.
        ShapePositionRecord anchor = new ShapePositionRecord(OwnerDocument);
        Children().Add(anchor);
        ClientAnchor.SetHorizontalPosition((uint)format.HorizontalAlignment);
        ClientAnchor.SetVerticalPosition((uint)format.VerticalAlignment);

        // Inline text boxes use relative origin 3 for both axes plus fixed boolean and extra
        // flags; floating ones take their origins from the format.
        if (format.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            ClientAnchor.SetHorizontalRelative(3u);
            ClientAnchor.SetVerticalRelative(3u);
            ClientAnchor.SetBooleanProperties(6291456u);
            ClientAnchor.SetExtraFlags(65537u);
        }
        else
        {
            ClientAnchor.SetHorizontalRelative((uint)format.HorizontalOrigin);
            ClientAnchor.SetVerticalRelative((uint)format.VerticalOrigin);
        }

        ShapeRecord.SetShapeId(format.TextBoxShapeID);
        return this;
    }

    /// <summary>
    /// Only Emf and Wmf count as vector formats.
    /// </summary>
    public bool IsVectorFormat(ImageFormat format)
    {
        if (!format.Equals(ImageFormat.Emf))
            return format.Equals(ImageFormat.Wmf);
        return true;
    }

    private bool IsBitmapFormat(ImageFormat format)
    {
        if (format.Equals(ImageFormat.Png))
            return true;
        if (format.Equals(ImageFormat.Bmp))
            return true;
        return format.Equals(ImageFormat.MemoryBmp);
    }

    /// <summary>
    /// Write order, container first and then blip, mirrors Load, which expects the blip as the
    /// second record.
    /// </summary>
    public void SaveTo(Stream stream)
    {
        WriteTo(stream);
        if (PictureBlip != null)
            PictureBlip.WriteTo(stream);
    }

    /// <summary>
    /// Minimal picture frame: a single property 127 entry, a client anchor with last byte 128, and
    /// an anchor with extra flags, with no client data or blip.
    /// </summary>
    internal ShapeContainer AddPlaceholderPicture()
    {
        EscherShapeRecord shape = new EscherShapeRecord(OwnerDocument);
        shape.SetShapeType(EscherShapeType.msosptPictureFrame);
        shape.SetHasSpt(true);
        shape.SetHasAnchor(true);

        EscherOptRecord options = new EscherOptRecord(OwnerDocument);
        options.Properties().AddEntry(new PropertyTable(127, false, 20971840u));
        options.Header().SetInstance(options.Properties().Count);

        EscherClientAnchorRecord clientAnchor = new EscherClientAnchorRecord(OwnerDocument);
        byte[] anchorData = new byte[4];
        anchorData[3] = 128;
        clientAnchor.SetData(anchorData);

        ShapePositionRecord anchor = new ShapePositionRecord(OwnerDocument);
        anchor.SetExtraFlags(65537u);

        Children().Add(shape);
        Children().Add(options);
        Children().Add(anchor);
        Children().Add(clientAnchor);
        return this;
    }

    /// <summary>
    /// Adds the two default picture properties only when the container has no options record yet,
    /// so repeat calls change nothing.
    /// </summary>
    internal void EnsurePictureOptions()
    {
        if (PropertyTable != null)
            return;

        EscherOptRecord options = new EscherOptRecord(OwnerDocument);
        options.Properties().AddEntry(new PropertyTable(260, true, 1u));
        options.Properties().AddEntry(new PropertyTable(262, false, 2u));
        options.Header().SetInstance(options.Properties().Count);
        Children().Add(options);
    }

    /// <summary>
    /// Reads length bytes of records; the first must be the container (otherwise null is returned),
    /// and a second BlipRecord, if present, becomes its picture blip.
    /// </summary>
    public static ShapeContainer Load(int length, Stream stream, Document document)
    {
        ShapeList shapes = new ShapeList(document);
        shapes.ReadRecords(stream, length);
        ShapeContainer container = shapes[0] as ShapeContainer;
        if (container != null && shapes.Count > 1)
            container.PictureBlip = shapes[1] as BlipRecord;
        return container;
    }

    /// <summary>
    /// Returns the blip image only for picture-frame or non-primitive shapes that have a blip; a
    /// null record throws NullReferenceException, and a non-container record throws
    /// ArgumentException.
    /// </summary>
    public static BlipRecord2 FindShapeContainer(EscherRecord record)
    {
        if (record == null)
            throw new NullReferenceException("");

        ShapeContainer container = record as ShapeContainer;
        if (container == null)
            throw new ArgumentException("");

        EscherShapeRecord shape = container.ShapeRecord;
        if (container.PictureBlip == null || container.PictureBlip.GetBlip() == null)
            return null;

        if (shape.GetShapeType() == EscherShapeType.msosptPictureFrame)
            return container.PictureBlip.GetBlip();
        if (shape.GetShapeType() != EscherShapeType.msosptNotPrimitive)
            return null;
        return container.PictureBlip.GetBlip();
    }

    /// <summary>
    /// The base clone does not carry the separately held blip, so it is cloned here and the owner
    /// document is set on the copy.
    /// </summary>
    internal override EscherRecord Clone()
    {
        ShapeContainer copy = (ShapeContainer)base.CloneRecord();
        if (pictureBlip != null)
            copy.PictureBlip = (BlipRecord)pictureBlip.CloneRecord();
        copy.OwnerDocument = OwnerDocument;
        return copy;
    }

    /// <summary>
    /// Moves the container, each child and the blip to another document, and then rebinds the
    /// blip's image to the target document's image collection.
    /// </summary>
    internal override void SetDocument(Document document)
    {
        OwnerDocument = document;
        Header().Document = document;
        foreach (EscherRecord child in Children())
        {
            child.OwnerDocument = document;
            child.Header().Document = document;
        }

        if (PictureBlip == null)
            return;

        PictureBlip.OwnerDocument = document;
        PictureBlip.Header().Document = document;
        if (PictureBlip.GetBlip() == null)
            return;

        BlipRecord2 blip = PictureBlip.GetBlip();
        blip.OwnerDocument = document;
        blip.Header().Document = document;
        // Size and format are captured before the image object is replaced, then restored onto the
        // new one.
        Size size = blip.BlipProperties.GetSize();
        ImageFormat format = blip.BlipProperties.GetFormat();

        // EMF blips reload their image from the raw bytes, while other blips are looked up by
        // their data in the document's images.
        if (blip is EmfBlip)
            ((EmfBlip)blip).BlipProperties = document.Images.LoadImage(blip.BlipProperties.ImageBytes, true);
        else
            blip.BlipProperties = document.Images.FindImage(blip.BlipProperties.GetData());

        blip.BlipProperties.SetSize(size);
        blip.BlipProperties.SetFormat(format);
    }

    /// <summary>
    /// Clears the OLE flag, drops property 267, and clears one bit of property 319 when that entry
    /// exists.
    /// </summary>
    internal void ClearTextBoxFlags()
    {
        ShapeRecord.SetOleShape(false);
        if (PropertyTable.Properties().ContainsKey(267))
            PropertyTable.Properties().Remove(267);

        PropertyTable entry = (PropertyTable)PropertyTable.Properties()[319];
        if (entry != null)
            entry.SetValue((uint)BitHelper.SetBits((int)entry.GetValue(), 1, 1, 0));
    }

    /// <summary>
    /// Writes only values that differ from the format's defaults, so an untouched format adds few
    /// entries; PropertyTable must already be a child.
    /// </summary>
    internal void ApplyTextBoxFormat(TextBoxFormat format)
    {
        PageIndex properties = PropertyTable.Properties();

        if (format.Rotation != 0f)
        {
            // Rotation becomes 16.16 fixed point; 45 degrees gives 45 * 65536 = 2949120.
            uint rotation = (uint)(format.Rotation * 65536f);
            SetProperty(properties, rotation, 4, false);
        }

        if (format.TextWrappingStyle == TextWrappingStyle.Inline)
            SetBits(properties, 127, 64, 6, 0, 20971840u);

        // Property 128 is always replaced with the text box identificator, while 138 is rewritten
        // only if it already exists.
        if (properties.ContainsKey(128))
            properties.Remove(128);
        properties.AddEntry(new PropertyTable(128, false, (uint)format.TextBoxIdentificator));

        if (properties.ContainsKey(138))
        {
            properties.Remove(138);
            properties.AddEntry(new PropertyTable(138, false, (uint)format.TextBoxShapeID));
        }

        // Widths are scaled by 12700: 1.5 gives 19050, and the 0.75 default is not written.
        float lineWidth = format.LineWidth * 12700f;
        if (format.LineWidth != 0.75f)
            SetProperty(properties, (uint)lineWidth, 459, false);

        if (format.LineDashing != LineDashing.Solid)
            SetProperty(properties, (uint)format.LineDashing, 462, false);

        if (format.LineStyle != TextBoxLineStyle.Simple)
            SetProperty(properties, (uint)format.LineStyle, 461, false);

        uint lineColor = ColorConverter2.ToEscherColor(format.LineColor);
        uint black = ColorConverter2.ToEscherColor(Color.Black);
        // Only non-black line colors are stored, re-converted with the second argument set to true
        // before writing to 448, and followed by opacity in 449 when partly transparent.
        if (lineColor != black)
        {
            lineColor = ColorConverter2.ToEscherColor(format.LineColor, true);
            SetProperty(properties, lineColor, 448, false);
            Color color = format.LineColor;
            uint opacity = GetOpacity(color.A);
            if (opacity != uint.MaxValue)
                SetProperty(properties, opacity, 449, false);
        }

        if (format.NoLine)
            SetBits(properties, 511, 8, 3, 0, 524288u);

        // Inline wrapping takes precedence; the below-text bit is only set for non-inline boxes.
        if (format.TextWrappingStyle == TextWrappingStyle.Inline)
            SetBits(properties, 959, 1, 0, 0, 2097152u);
        else if (format.IsBelowText)
            SetBits(properties, 959, 32, 5, 1, 2097184u);

        if (format.IsFitShapeToText)
            SetBits(properties, 191, 31, 1, 1, 131072u);

        // Margins default to 7.2 left/right and 3.6 top/bottom and are rounded after scaling; a
        // left margin of 5 gives 63500 in property 129.
        uint margin;
        if (format.InternalMargin.Left != 7.2f)
        {
            margin = (uint)Math.Round((double)(format.InternalMargin.Left * 12700f));
            SetProperty(properties, margin, 129, false);
        }
        if (format.InternalMargin.Right != 7.2f)
        {
            margin = (uint)Math.Round((double)(format.InternalMargin.Right * 12700f));
            SetProperty(properties, margin, 131, false);
        }
        if (format.InternalMargin.Top != 3.6f)
        {
            margin = (uint)Math.Round((double)(format.InternalMargin.Top * 12700f));
            SetProperty(properties, margin, 130, false);
        }
        if (format.InternalMargin.Bottom != 3.6f)
        {
            margin = (uint)Math.Round((double)(format.InternalMargin.Bottom * 12700f));
            SetProperty(properties, margin, 132, false);
        }

        // Fill effects are applied only when the format knows its document, because
        // ApplyBackground needs it to reach the blip store.
        if (format.Document != null)
            ApplyBackground(format.Document, format.FillEfects);
    }

    /// <summary>
    /// Merges picture options into the existing property table, adding the two picture defaults
    /// only if missing and writing other values only when they differ from their defaults.
    /// </summary>
    internal void ApplyPictureProperties(PictureOptions pictureOptions)
    {
        PageIndex properties = PropertyTable.Properties();

        if (!properties.ContainsKey(260))
            SetProperty(properties, 1u, 260, true);
        if (!properties.ContainsKey(262))
            SetProperty(properties, 2u, 262, false);

        if (!string.IsNullOrEmpty(pictureOptions.AlternativeText()))
        {
            if (properties.ContainsKey(897))
                properties.Remove(897);
            byte[] altText = Encoding.Unicode.GetBytes(string.Concat(pictureOptions.AlternativeText(), ""));
            ComplexProperty altTextProperty = new ComplexProperty(897, false, altText.Length);
            altTextProperty.SetData(altText);
            properties.AddEntry(altTextProperty);
        }

        if (pictureOptions.IsBehindText())
            SetBits(properties, 959, 32, 5, 1, 2097184u);

        // Brightness 50 is neutral; below it the value wraps downward from 4294934528 (25 gives
        // 4294934528 + 16375 = 4294950903), and above it the steps count up from zero (75 gives
        // 16375).
        if (pictureOptions.Brightness() != 50f)
        {
            uint brightness;
            if (pictureOptions.Brightness() < 50f)
                brightness = 4294934528u + (uint)pictureOptions.Brightness() * 655u;
            else
                brightness = (uint)(pictureOptions.Brightness() - 50f) * 655u;
            SetProperty(properties, brightness, 265, false);
        }

        // Contrast below 50 scales by 1310 (25 gives 32750); any value above 50 writes 0 to
        // property 264.
        if (pictureOptions.Contrast() != 50f)
        {
            uint contrast = 0u;
            if (pictureOptions.Contrast() < 50f)
                contrast = 1310u * (uint)pictureOptions.Contrast();
            SetProperty(properties, contrast, 264, false);
        }

        // Grayscale sets one bit of property 319, and black-and-white sets two; each SetBits call
        // adds the whole default value if 319 is missing.
        if (pictureOptions.ColorMode() != PictureColor.Automatic)
        {
            if (pictureOptions.ColorMode() == PictureColor.Grayscale)
            {
                SetBits(properties, 319, 4, 2, 1, 393220u);
            }
            else if (pictureOptions.ColorMode() == PictureColor.BlackAndWhite)
            {
                SetBits(properties, 319, 2, 1, 1, 393222u);
                SetBits(properties, 319, 4, 2, 1, 393222u);
            }
        }

        // An empty chromakey color means "none" and writes nothing.
        Color chromakey = pictureOptions.Chromakey();
        if (!chromakey.IsEmpty)
        {
            uint chromakeyColor = ColorConverter2.ToEscherColor(chromakey);
            SetProperty(properties, chromakeyColor, 263, false);
        }

        // Crops become 16.16 fixed point; a negative crop is first offset by 65536, so -0.25 gives
        // 65535.75 * 65536 = 4294950912, while 0.1 gives 6553.
        if (pictureOptions.CropLeft() != 0f)
        {
            float cropLeft = pictureOptions.CropLeft() < 0f ? 65536f + pictureOptions.CropLeft() : pictureOptions.CropLeft();
            SetProperty(properties, (uint)(cropLeft * 65536f), 258, false);
        }
        if (pictureOptions.CropRight() != 0f)
        {
            float cropRight = pictureOptions.CropRight() < 0f ? 65536f + pictureOptions.CropRight() : pictureOptions.CropRight();
            SetProperty(properties, (uint)(cropRight * 65536f), 259, false);
        }
        if (pictureOptions.CropTop() != 0f)
        {
            float cropTop = pictureOptions.CropTop() < 0f ? 65536f + pictureOptions.CropTop() : pictureOptions.CropTop();
            SetProperty(properties, (uint)(cropTop * 65536f), 256, false);
        }
        if (pictureOptions.CropBottom() != 0f)
        {
            float cropBottom = pictureOptions.CropBottom() < 0f ? 65536f + pictureOptions.CropBottom() : pictureOptions.CropBottom();
            SetProperty(properties, (uint)(cropBottom * 65536f), 257, false);
        }

        // Left and right distances default to 9 and top and bottom to 0; 4.5 is scaled by 12700 to
        // 57150.
        if (pictureOptions.DistanceLeft() != 9d)
            SetProperty(properties, (uint)(pictureOptions.DistanceLeft() * 12700f), 900, false);
        if (pictureOptions.DistanceRight() != 9d)
            SetProperty(properties, (uint)(pictureOptions.DistanceRight() * 12700f), 902, false);
        if (pictureOptions.DistanceBottom() != 0f)
            SetProperty(properties, (uint)(pictureOptions.DistanceBottom() * 12700f), 903, false);
        if (pictureOptions.DistanceTop() != 0f)
            SetProperty(properties, (uint)(pictureOptions.DistanceTop() * 12700f), 901, false);
    }

    /// <summary>
    /// Updates an existing entry in place or adds a new one; isBlip only matters when a new entry
    /// is created.
    /// </summary>
    private void SetProperty(PageIndex properties, uint value, int propertyId, bool isBlip)
    {
        if (properties.ContainsKey(propertyId))
        {
            PropertyTable entry = (PropertyTable)properties[propertyId];
            if (entry.GetValue() != value)
                entry.SetValue(value);
            return;
        }
        properties.AddEntry(new PropertyTable(propertyId, isBlip, value));
    }

    /// <summary>
    /// For an existing entry, only the field picked by mask and shift is set to bitValue and the
    /// other bits are kept; a missing entry is added with the full defaultValue, and bitValue is
    /// ignored.
    /// </summary>
    private void SetBits(PageIndex properties, int propertyId, int mask, int shift, int bitValue, uint defaultValue)
    {
        if (properties.ContainsKey(propertyId))
        {
            PropertyTable entry = (PropertyTable)properties[propertyId];
            int current = (int)BitHelper.GetBits(entry.GetValue(), mask, shift);
            if (current != bitValue)
                entry.SetValue((uint)BitHelper.SetBits((int)entry.GetValue(), mask, shift, bitValue));
            return;
        }
        properties.AddEntry(new PropertyTable(propertyId, false, defaultValue));
    }

    /// <summary>
    /// Returns uint.MaxValue when transparency computes to exactly 0, which callers treat as "write
    /// nothing"; alpha 128 gives transparency of about 49.8 and opacity of about 32896.
    /// </summary>
    private uint GetOpacity(byte alpha)
    {
        float transparency = (float)(100d - alpha / 2.55);
        if (transparency == 0f)
            return uint.MaxValue;
        return (uint)Math.Round((100f - transparency) * 655.35);
    }

    /// <summary>
    /// A missing writer, or one with no shapes, is replaced by a new writer with default shapes; an
    /// existing writer gets a DataContainer added to its drawing only when its blip store is
    /// missing.
    /// </summary>
    private void EnsureEscher(Document document)
    {
        if (document == null)
            return;

        EscherShapeWriter writer = document.Escher;
        if (writer == null || writer.Shapes.Count == 0)
        {
            writer = new EscherShapeWriter(document);
            writer.EnsureDefaultShapes();
            document.Escher = writer;
            return;
        }

        if (writer.Drawing.BlipStore() == null)
            writer.Drawing.Children().Add(new DataContainer(OwnerDocument));
    }

    /// <summary>
    /// Reads back what SetGradientFillFocus writes for FromCorner: neither 397 nor 400 gives Up,
    /// both give Middle, only 400 gives Out, and only 397 gives Down.
    /// </summary>
    private GradientShadingVariant GetCornerShadingVariant()
    {
        uint fillToLeft = GetPropertyValue(397);
        uint fillToBottom = GetPropertyValue(400);
        if (fillToLeft == uint.MaxValue && fillToBottom == uint.MaxValue)
            return GradientShadingVariant.ShadingUp;
        if (fillToLeft != uint.MaxValue && fillToBottom != uint.MaxValue)
            return GradientShadingVariant.ShadingMiddle;
        if (fillToLeft == uint.MaxValue)
            return GradientShadingVariant.ShadingOut;
        return GradientShadingVariant.ShadingDown;
    }

    /// <summary>
    /// Horizontal writes no angle; FromCorner and FromCenter fall to the default branch together
    /// with DiagonalDown.
    /// </summary>
    private void SetGradientAngle(GradientShadingStyle style)
    {
        if (style == GradientShadingStyle.Horizontal)
            return;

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
        SetProperty(PropertyTable.Properties(), angle, 395, false);
    }

    /// <summary>
    /// Focus 0 means "write nothing", so ShadingDown leaves 396 absent, and
    /// ToGradientShadingVariant reads that back as ShadingDown.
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
                case GradientShadingVariant.ShadingDown:
                    break;
                case GradientShadingVariant.ShadingOut:
                    focus = 4294967246u;
                    break;
                case GradientShadingVariant.ShadingMiddle:
                    focus = 50u;
                    break;
            }
        }

        if (focus == 0u)
            return;
        SetProperty(PropertyTable.Properties(), focus, 396, false);
    }

    /// <summary>
    /// Every style writes a fill type: 5 for FromCorner, 6 for FromCenter and 7 for all linear
    /// styles.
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
        SetProperty(PropertyTable.Properties(), fillType, 384, false);
    }

    /// <summary>
    /// Linear and center styles set all four edges to 32768, half of 65536; corner styles set 65536
    /// on the edge pairs that GetCornerShadingVariant later tests, and ShadingUp sets none.
    /// </summary>
    private void SetGradientFillFocus(GradientShadingStyle style, GradientShadingVariant variant)
    {
        uint fillToLeft = 0u;
        uint fillToRight = 0u;
        uint fillToTop = 0u;
        uint fillToBottom = 0u;

        if (style != GradientShadingStyle.FromCorner)
        {
            uint half = 32768u;
            fillToRight = half;
            fillToLeft = half;
            fillToBottom = half;
            fillToTop = half;
        }
        else if (variant == GradientShadingVariant.ShadingDown)
        {
            fillToLeft = fillToRight = 65536u;
        }
        else if (variant == GradientShadingVariant.ShadingOut)
        {
            fillToTop = fillToBottom = 65536u;
        }
        else if (variant == GradientShadingVariant.ShadingMiddle)
        {
            uint full = 65536u;
            fillToRight = full;
            fillToLeft = full;
            fillToBottom = full;
            fillToTop = full;
        }

        // Zero values are skipped, so only edges chosen above are written; 399 and 398 are never
        // read back by GetCornerShadingVariant.
        if (fillToLeft != 0u)
            SetProperty(PropertyTable.Properties(), fillToLeft, 397, false);
        if (fillToRight != 0u)
            SetProperty(PropertyTable.Properties(), fillToRight, 399, false);
        if (fillToTop != 0u)
            SetProperty(PropertyTable.Properties(), fillToTop, 398, false);
        if (fillToBottom != 0u)
            SetProperty(PropertyTable.Properties(), fillToBottom, 400, false);
    }
}
