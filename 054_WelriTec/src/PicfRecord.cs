/*
 * Holds one picture header record and moves it between three forms. The reader constructor parses
 * it from a binary stream, the ShapeBase constructor derives it from a shape's type, scale, size,
 * borders and rotation, and Write serializes the fields in exactly the order the reader consumes
 * them. Adjust works the other way: it pushes the stored size and crop scales onto a shape,
 * corrected for a 90° or 270° rotation by AdjustAngle, and hands the shape's border sides to the
 * stored borders. GetBorder and ConvertBorder convert between Border and aae, and GetChildBorder
 * moves a color property from a shape into a border.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec.Documents.Converters.BinaryDoc.Shapes;
using System.IO;
using WelriTec.Formatting;
using System.Drawing;
using WelriTec.Fields.Shape;
using WelriTec.Documents;
using WelriTec.Fields;

internal class PicfRecord
{
    /// <summary>
    /// Default for cbHeader on records built in memory; the reader constructor replaces it with the
    /// stored value.
    /// </summary>
    internal const int HeaderSize = 68;
    /// <summary>
    /// Crop scale meaning no change: the shape constructor stores a size ratio times 1000, so equal
    /// sizes give 1000.
    /// </summary>
    internal const int DefaultUpPicfCropScale = 1000;

    #region Fields
    internal int lcb;
    internal int cbHeader;
    internal PicfType mfpMfpType;
    private int mfpXExt;
    private int mfpYExt;
    private int mfpSWMF;
    internal PicfSubType picfType;
    private int scaleX;
    private int scaleY;
    private int boundsWidth;
    private int boundsHeight;
    private int dxaOrigin;
    private int dyaOrigin;
    private int SizeX;
    private int SizeY;
    private int cropLeft;
    private int cropTop;
    private int cropRight;
    private int cropBottom;
    private int brcp;
    private bool isBrcpTop;
    private bool isBrcpLeft;
    private bool isBrcpBottom;
    private bool isBrcpRight;
    private int shadow;
    private Border brcTop;
    private Border brcLeft;
    private Border brcBottom;
    private Border brcRight;
    private int hspNext;
    private int shadowHeight;
    private int dGoseShapeType;
    private int UpPicfScale;
    private int RightPicfScale;
    /// <summary>
    /// Static, so one setting gates the diagnostic text in the reader constructor for every
    /// instance.
    /// </summary>
    internal static bool picfLogEnabled;
    #endregion

    #region Constructors

    /// <summary>
    /// Both other constructors chain here, so every record starts with HeaderSize and both crop
    /// scales at 1000 before they are overwritten.
    /// </summary>
    internal PicfRecord()
    {
        cbHeader = PicfRecord.HeaderSize;
        UpPicfScale = DefaultUpPicfCropScale;
        RightPicfScale = DefaultUpPicfCropScale;
    }

    internal PicfRecord(BinaryReader reader)
        : this()
    {
        // Fields are read in a fixed order that Write repeats exactly, so adding or moving a field
        // in one place needs the same change in the other. Unsigned 16-bit values widen into int
        // fields and stay in 0..65535.
        lcb = reader.ReadInt32();
        cbHeader = reader.ReadUInt16();
        mfpMfpType = (PicfType)reader.ReadUInt16();
        mfpXExt = reader.ReadUInt16();
        mfpYExt = reader.ReadUInt16();
        mfpSWMF = reader.ReadUInt16();
        picfType = (PicfSubType)reader.ReadUInt16();
        scaleX = reader.ReadUInt16();
        scaleY = reader.ReadUInt16();
        boundsWidth = reader.ReadUInt16();
        boundsHeight = reader.ReadUInt16();
        dxaOrigin = reader.ReadUInt16();
        dyaOrigin = reader.ReadUInt16();
        SizeX = reader.ReadUInt16();
        SizeY = reader.ReadUInt16();
        UpPicfScale = reader.ReadUInt16();
        RightPicfScale = reader.ReadUInt16();

        // Crop values are read as signed, unlike the fields above, so they may be negative.
        cropLeft = reader.ReadInt16();
        cropTop = reader.ReadInt16();
        cropRight = reader.ReadInt16();
        cropBottom = reader.ReadInt16();
        // One 16-bit word packs the border flags: bits 0-3 give brcp, bits 4-7 the four side
        // flags, and the high byte the shadow. For 0x0235, brcp is 5, isBrcpTop and isBrcpLeft are
        // true, the other two false, and shadow is 2.
        int flags = reader.ReadUInt16();
        brcp = flags & 15;
        isBrcpTop = (flags & 0x10) != 0;
        isBrcpLeft = (flags & 0x20) != 0;
        isBrcpBottom = (flags & 0x40) != 0;
        isBrcpRight = (flags & 0x80) != 0;
        shadow = (flags & 0xFF00) >> 8;
        // Each border field is passed with the reader in the order top, left, bottom, right, which
        // Write matches.
        brcTop = fq.ᜁ(reader, brcTop);
        brcLeft = fq.ᜁ(reader, brcLeft);
        brcBottom = fq.ᜁ(reader, brcBottom);
        brcRight = fq.ᜁ(reader, brcRight);
        hspNext = reader.ReadInt16();
        shadowHeight = reader.ReadInt16();
        dGoseShapeType = reader.ReadInt16();
        if (PicfRecord.picfLogEnabled)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("\n#PicF common#");
            sb.AppendFormat("\nMiscInfo: mfpMfpType: 0x{0:x} mfpXExt: {1} mpfYExt: {2} mpfSWMF: {3}", mfpMfpType, mfpXExt, mfpYExt, mfpSWMF);
            sb.AppendFormat("\nOleInfo: picfType: 0x{0:x} scaleX: {1} scaleY: {2} sizeX: {3} sizeY: {4} dxaOrigin: {5} dyaOrigin: {6}", picfType, scaleX, scaleY, boundsWidth, boundsHeight, dxaOrigin, dyaOrigin);
            sb.AppendFormat("\nOleInfo: cProps : {0} UpPicfScale: {1}", SizeX, SizeY, UpPicfScale, RightPicfScale);
            sb.AppendFormat("\nOleInfo: brcp: {2} isBrcpTop: {0} isBrcpLeft: {1} brcTop: {3}", SizeX, SizeY, cropRight, cropBottom);
            sb.AppendFormat("\nOleInfo: brcl: {0} fFrameEmpty: {1} shadow: {2}", hspNext, shadowHeight, dGoseShapeType);
        }
    }

    #endregion

    /// <summary>
    /// Swaps width and height of the specified size when the angle is a quarter or three-quarter turn.
    /// </summary>
    /// <param name="size"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    internal static SizeF AdjustAngle(SizeF size, double angle)
    {
        SizeF dirSize = size;
        // Truncation to int means only angles in [90,91) or [270,271) swap: 89.9 becomes 89 and
        // keeps the size, while -90 normalizes to 270 and swaps.
        switch (((int)NormalizeAngle(angle)))
        {
            case 90:
            case 270:
                dirSize = new SizeF(size.Height, size.Width);
                break;
            case 360:
            case 0:
            default:
                break;
        }
        return dirSize;
    }

    //Normalizes the specified angle to [0-360].

    private static double NormalizeAngle(double angle)
    {
        // The % result keeps the sign of the angle, so negatives are shifted up: -90 gives 270 and
        // 725 gives 5.
        double newAngle = angle % 360;
        if (newAngle < 0)
            return 360 + newAngle;
        else
            return newAngle;
    }

    /// <summary>
    /// Creates PicF record for specified shape
    /// </summary>
    /// <param name="shape">The shape</param>
    internal PicfRecord(ShapeBase shape)
        : this()
    {
        // Set mapping of properties
        if (shape.IsHorizontalRule)
        {
            // Horizontal rules are tested before WordArt and before the shape type. An Image rule
            // gets InlineHorizLine and any other rule gets InlineVertLine.
            mfpMfpType = PicfType.InlineEscher;
            picfType = (shape.ShapeType == ShapeType.Image) ? PicfSubType.InlineHorizLine : PicfSubType.InlineVertLine;
        }
        else if (shape.IsWordArt)
        {
            mfpMfpType = PicfType.InlineEscher;
            picfType = PicfSubType.InlineWordArt;
        }
        else
            switch (shape.ShapeType)
            {
                case ShapeType.Image:
                    ShapeObject shapeImage = (ShapeObject)shape;
                    // A linked picture whose bytes are not held becomes InlineOleLink; an embedded
                    // picture, or a linked one with bytes, becomes InlineImage.
                    mfpMfpType = (shapeImage.ImageData.IsLink && !shapeImage.HasImageBytes) ? PicfType.InlineOleLink : PicfType.InlineImage;
                    picfType = PicfSubType.InlineImage8;
                    break;
                case ShapeType.OleObject:
                case ShapeType.OleControl:
                    mfpMfpType = PicfType.InlineEscher;
                    picfType = PicfSubType.InlineOleObject;
                    break;
                default:
                    mfpMfpType = PicfType.InlineEscher;
                    picfType = PicfSubType.InlineShape;
                    break;
            }

        //Set the scale factor
        float scalex = 1f;
        float scaley = 1f;
        // Only images and OLE objects take their percentage scales from ImageData, so 150 becomes
        // 1.5; all other shapes keep 1.
        if (shape.ShapeType == ShapeType.Image || shape.ShapeType == ShapeType.OleObject)
        {
            DocPicture imageData = (shape as ShapeObject).ImageData;
            scalex = imageData.WidthScale / 100f;
            scaley = imageData.HeightScale / 100f;
        }

        // Top-level shapes store sizes multiplied by 20, so a Width of 72 at 100% gives 1440.
        // Nested shapes keep the scaled value without that factor.
        if (shape.IsTopLevel)
        {
            //SizeX and SizeY are rectangle's boudaries of shape in docunit's (1440 per inch).
            SizeX = (int)Math.Round(shape.Width * scalex * 20);
            SizeY = (int)Math.Round(shape.Height * scaley * 20);
        }
        else
        {
            //SizeX and SizeY are rectangle's boudaries of shape in view units.
            SizeX = (int)Math.Round(shape.Width * scalex);
            SizeY = (int)Math.Round(shape.Height * scaley);
        }

        //Get shape properties
        sprᷭ shapeProperties = shape.ShapePr;
        // Adjust later hands the same four sides of the shape to these fields.
        brcTop = shapeProperties.ᜄ().Top;
        brcLeft = shapeProperties.ᜄ().Left;
        brcBottom = shapeProperties.ᜄ().Bottom;
        brcRight = shapeProperties.ᜄ().Right;

        //Get cropping scale factors
        SizeF dirSize = AdjustAngle(shape.Size, shape.Rotation);

        // Ratios are stored times 1000. For Width 200, Height 100, Rotation 90 and a Size of
        // (200,100), dirSize is (100,200), giving UpPicfScale 500 and RightPicfScale 2000. At
        // rotation 0 both are 1000.
        UpPicfScale = (int)Math.Round(dirSize.Width / shape.Width * 1000);
        RightPicfScale = (int)Math.Round(dirSize.Height / shape.Height * 1000);
    }


    /// <summary>
    /// Gets border properties
    /// </summary>
    /// <param name="tcBorder">The border properties</param>
    internal Border GetBorder(Object tcBorder)
    {
        // tcBorder must be an aae; any other type makes this cast throw InvalidCastException.
        aae aaeBorder = (aae)tcBorder;
        Border border = new Border();
        border.BorderType = aaeBorder.ᜈ();
        border.LineWidth = (float)aaeBorder.klk();
        border.Color = aaeBorder.kll();
        border.Space = aaeBorder.klo();
        border.Shadow = aaeBorder.klm();
        border.ShadeTheme = aaeBorder.ᜎ();
        return border;
    }

    /// <summary>
    /// Writes structure to the output stream
    /// </summary>
    /// <param name="writer">Output stream writer</param>
    internal void Write(BinaryWriter writer)
    {
        // Mirrors the reader constructor field for field. In an unchecked context the UInt16 casts
        // keep only the low 16 bits, so values outside 0..65535 wrap instead of failing.
        writer.Write(lcb);
        writer.Write((UInt16)cbHeader);
        writer.Write((UInt16)mfpMfpType);
        writer.Write((UInt16)mfpXExt);
        writer.Write((UInt16)mfpYExt);
        writer.Write((UInt16)mfpSWMF);
        writer.Write((UInt16)picfType);
        writer.Write((UInt16)scaleX);
        writer.Write((UInt16)scaleY);
        writer.Write((UInt16)boundsWidth);
        writer.Write((UInt16)boundsHeight);
        writer.Write((UInt16)dxaOrigin);
        writer.Write((UInt16)dyaOrigin);
        writer.Write((UInt16)SizeX);
        writer.Write((UInt16)SizeY);
        writer.Write((UInt16)UpPicfScale);
        writer.Write((UInt16)RightPicfScale);

        writer.Write((Int16)cropLeft);
        writer.Write((Int16)cropTop);
        writer.Write((Int16)cropRight);
        writer.Write((Int16)cropBottom);
        // Uses the same layout the reader unpacks. brcp must fit in 4 bits and shadow in 8 bits
        // for a round trip to return the same values.
        int flags = 0;
        flags |= brcp;
        flags |= isBrcpTop ? 0x10 : 0x00;
        flags |= isBrcpLeft ? 0x20 : 0x00;
        flags |= isBrcpBottom ? 0x40 : 0x00;
        flags |= isBrcpRight ? 0x80 : 0x00;
        flags |= (shadow << 8);
        writer.Write((UInt16)flags);
        fq.ᜀ(brcTop, writer, false, 8f);
        fq.ᜀ(brcLeft, writer, false, 8f);
        fq.ᜀ(brcBottom, writer, false, 8f);
        fq.ᜀ(brcRight, writer, false, 8f);
        writer.Write((Int16)hspNext);
        writer.Write((Int16)shadowHeight);
        writer.Write((Int16)dGoseShapeType);
    }

    /// <summary>
    /// Adjusts size and crop scale parameters, because image can be flipped/rotated in arbitrary angle in Word primitives engine
    /// </summary>
    /// <param name="shape">The shape</param>
    internal void Adjust(ShapeBase shape)
    {
        // SizeX and SizeY swap for 90° or 270°, so scaleX is 1000 without a swap and
        // SizeY/SizeX*1000 with one. These locals hide the fields of the same name, which stay
        // unchanged.
        SizeF dirSize = AdjustAngle(new SizeF(SizeX, SizeY), shape.Rotation);
        double scaleX = dirSize.Width / SizeX * 1000f;
        double scaleY = dirSize.Height / SizeY * 1000f;
        // Divides each stored crop scale by the rotation ratio. With SizeX 2000, SizeY 1000,
        // rotation 90 and both scales 1000, scaleX is 500 and scaleY 2000, so cropX is 2 and cropY
        // 0.5. That makes right 4000 and bottom 500.
        double cropX = UpPicfScale / scaleX;
        double cropY = RightPicfScale / scaleY;
        // A zero crop ratio is replaced by 1, so the size passes uncropped instead of collapsing
        // to zero.
        cropX = Math.Abs(cropX) < double.Epsilon ? 1d : cropX;
        cropY = Math.Abs(cropY) < double.Epsilon ? 1d : cropY;
        double right = SizeX * cropX;
        double bottom = SizeY * cropY;

        // Both values are divided by 20, reversing the top-level factor in the shape constructor;
        // the example gives 25 for bottom and 200 for right.
        shape.ᜀ(bottom / 20.0);
        shape.ᜁ(right / 20.0);
        shape.afw();

        //Write down border info to picf structures
        if (brcLeft != null)
        {
            brcLeft.ᜀ(shape.ShapePr.ᜄ().Left);
        }
        if (brcTop != null)
        {
            brcTop.ᜀ(shape.ShapePr.ᜄ().Top);
        }
        if (brcRight != null)
        {
            brcRight.ᜀ(shape.ShapePr.ᜄ().Right);
        }
        if (brcBottom != null)
        {
            brcBottom.ᜀ(shape.ShapePr.ᜄ().Bottom);
        }
    }

    /// <summary>
    /// Moves the color stored under the specified property id of the shape into the border and removes the property
    /// </summary>
    /// <param name="childBorder">Object for border properties</param>
    /// <param name="shape">The shape</param>
    /// <param name="pid">Number of picture property</param>
    /// <param name="pit">Picture property type</param>
    private static void GetChildBorder(Border childBorder, ShapeBase shape, int pit, int pid)
    {
        // When dwz reports pid, its value is cast to Color and the property removed, so a second
        // call for the same pid leaves the border unchanged. A value that is not a Color makes the
        // cast throw.
        sprᷭ childProperties = shape.ShapePr;
        if (childProperties.dwz(pid))
        {
            childBorder.Color = (Color)childProperties.ᜐ(pid);
            childProperties.Remove(pid);
        }
    }

    /// <summary>
    /// Converts border from Border structure to TC border
    /// </summary>
    /// <param name="childBorder">The border to convert</param>
    private static aae ConvertBorder(Border childBorder)
    {
        // Sets the same six values GetBorder reads, so the two methods map between Border and aae
        // in opposite directions.
        aae border = new aae();
        border.ᜁ(childBorder.BorderType);
        border.ᜀ((double)childBorder.LineWidth);
        border.ᜀ(childBorder.Color);
        border.ᜁ((int)childBorder.Space);
        border.ᜀ(childBorder.Shadow);
        border.ᜂ(childBorder.ShadeTheme);
        return border;
    }

    /// <summary>
    /// Gets whether the picture has a non-zero size
    /// </summary>
    internal bool HasSize
    {
        get
        {
            // True when either dimension is non-zero, so a 0 by 500 picture counts as sized; only
            // 0 by 0 gives false.
            return SizeX != 0 || SizeY != 0;
        }
    }
}
