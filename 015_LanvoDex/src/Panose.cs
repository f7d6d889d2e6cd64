/// <summary>
/// Models the ten-field PANOSE font classification, with one enum per field and each field stored
/// as one byte. The reader and writer overrides move the fields as ten consecutive bytes in a fixed
/// order, from family type to height. ToBytes returns the same ten bytes in that order, so all
/// three must be changed together. CreateDefault yields an instance whose every field is PAN_ANY.
/// Every enum begins with the same two members, PAN_ANY at 0 and PAN_NO_FIT at 1, and its
/// field-specific members start at 2.
/// </summary>
internal class Panose : ct
{
    // Fields
    private FamilyType familyType;

    private SerifStyle serifStyle;

    private Weight weight;

    private Proportion proportion;

    private Contrast contrast;

    private StrokeVariation strokeVariation;

    private ArmStyle armStyle;

    private Letterform letterform;

    private Midline midline;

    private Height height;

    internal FamilyType GetFamilyType()
    {
        return familyType;
    }

    internal void SetFamilyType(FamilyType value)
    {
        familyType = value;
    }

    internal SerifStyle GetSerifStyle()
    {
        return serifStyle;
    }

    internal void SetSerifStyle(SerifStyle value)
    {
        serifStyle = value;
    }

    internal Weight GetWeight()
    {
        return weight;
    }

    internal void SetWeight(Weight value)
    {
        weight = value;
    }

    internal Proportion GetProportion()
    {
        return proportion;
    }

    internal void SetProportion(Proportion value)
    {
        proportion = value;
    }

    internal Contrast GetContrast()
    {
        return contrast;
    }

    internal void SetContrast(Contrast value)
    {
        contrast = value;
    }

    internal StrokeVariation GetStrokeVariation()
    {
        return strokeVariation;
    }

    internal void SetStrokeVariation(StrokeVariation value)
    {
        strokeVariation = value;
    }

    internal ArmStyle GetArmStyle()
    {
        return armStyle;
    }

    internal void SetArmStyle(ArmStyle value)
    {
        armStyle = value;
    }

    internal Letterform GetLetterform()
    {
        return letterform;
    }

    internal void SetLetterform(Letterform value)
    {
        letterform = value;
    }

    internal Midline GetMidline()
    {
        return midline;
    }

    internal void SetMidline(Midline value)
    {
        midline = value;
    }

    internal Height GetHeight()
    {
        return height;
    }

    internal void SetHeight(Height value)
    {
        height = value;
    }

    /// <summary>
    /// Consumes exactly ten bytes. Each byte is cast without a range check, so an undefined byte
    /// such as 200 is kept as an unnamed enum value and written back unchanged.
    /// </summary>
    protected override void ᜀ(System.IO.BinaryReader reader)
    {
        SetFamilyType(((FamilyType)reader.ReadByte()));
        SetSerifStyle(((SerifStyle)reader.ReadByte()));
        SetWeight(((Weight)reader.ReadByte()));
        SetProportion(((Proportion)reader.ReadByte()));
        SetContrast(((Contrast)reader.ReadByte()));
        SetStrokeVariation(((StrokeVariation)reader.ReadByte()));
        SetArmStyle(((ArmStyle)reader.ReadByte()));
        SetLetterform(((Letterform)reader.ReadByte()));
        SetMidline(((Midline)reader.ReadByte()));
        SetHeight(((Height)reader.ReadByte()));
    }

    /// <summary>
    /// Writes the ten bytes in exactly the order the reader consumes them, so a byte read in comes
    /// back out at the same position.
    /// </summary>
    protected override void ᜀ(System.IO.BinaryWriter writer)
    {
        writer.Write(((byte)GetFamilyType()));
        writer.Write(((byte)GetSerifStyle()));
        writer.Write(((byte)GetWeight()));
        writer.Write(((byte)GetProportion()));
        writer.Write(((byte)GetContrast()));
        writer.Write(((byte)GetStrokeVariation()));
        writer.Write(((byte)GetArmStyle()));
        writer.Write(((byte)GetLetterform()));
        writer.Write(((byte)GetMidline()));
        writer.Write(((byte)GetHeight()));
    }

    // Methods
    internal byte[] ToBytes()
    {
        // Produces the same byte sequence the writer emits, for callers that need the raw ten
        // bytes without a stream. With every field at its default it returns ten zero bytes.
        return new byte[] { ((byte)GetFamilyType()), ((byte)GetSerifStyle()), ((byte)GetWeight()), ((byte)GetProportion()), ((byte)GetContrast()), ((byte)GetStrokeVariation()), ((byte)GetArmStyle()), ((byte)GetLetterform()), ((byte)GetMidline()), ((byte)GetHeight()) };
    }

    /// <summary>
    /// Every setter call here assigns 0, which is also each field's default value, so the result
    /// equals a plain new Panose(). The setter order differs from the byte order, but that has no
    /// effect.
    /// </summary>
    internal static Panose CreateDefault()
    {
        Panose panose = new Panose();
        panose.SetArmStyle(ArmStyle.PAN_ANY);
        panose.SetContrast(Contrast.PAN_ANY);
        panose.SetFamilyType(FamilyType.PAN_ANY);
        panose.SetHeight(Height.PAN_ANY);
        panose.SetLetterform(Letterform.PAN_ANY);
        panose.SetMidline(Midline.PAN_ANY);
        panose.SetProportion(Proportion.PAN_ANY);
        panose.SetSerifStyle(SerifStyle.PAN_ANY);
        panose.SetStrokeVariation(StrokeVariation.PAN_ANY);
        panose.SetWeight(Weight.PAN_ANY);
        return panose;
    }

    /// <summary>
    /// Values 2–6 are the straight-arm members and 7–11 the bent-arm members. Each group is ordered
    /// horizontal, wedge, vertical, single serif, double serif.
    /// </summary>
    internal enum ArmStyle
    {
        PAN_ANY,
        PAN_NO_FIT,
        PAN_STRAIGHT_ARMS_HORZ,
        PAN_STRAIGHT_ARMS_WEDGE,
        PAN_STRAIGHT_ARMS_VERT,
        PAN_STRAIGHT_ARMS_SINGLE_SERIF,
        PAN_STRAIGHT_ARMS_DOUBLE_SERIF,
        PAN_BENT_ARMS_HORZ,
        PAN_BENT_ARMS_WEDGE,
        PAN_BENT_ARMS_VERT,
        PAN_BENT_ARMS_SINGLE_SERIF,
        PAN_BENT_ARMS_DOUBLE_SERIF
    }

    /// <summary>
    /// Contrast members rise from none at 2 to very high at 9.
    /// </summary>
    internal enum Contrast
    {
        PAN_ANY,
        PAN_NO_FIT,
        PAN_CONTRAST_NONE,
        PAN_CONTRAST_VERY_LOW,
        PAN_CONTRAST_LOW,
        PAN_CONTRAST_MEDIUM_LOW,
        PAN_CONTRAST_MEDIUM,
        PAN_CONTRAST_MEDIUM_HIGH,
        PAN_CONTRAST_HIGH,
        PAN_CONTRAST_VERY_HIGH
    }

    /// <summary>
    /// Members end at 5, so any byte above 5 has no name here.
    /// </summary>
    internal enum FamilyType
    {
        PAN_ANY,
        PAN_NO_FIT,
        PAN_FAMILY_TEXT_DISPLAY,
        PAN_FAMILY_SCRIPT,
        PAN_FAMILY_DECORATIVE,
        PAN_FAMILY_PICTORIAL
    }
    /// <summary>
    /// Constant x-height sizes take 2–4 and ducking sizes 5–7, each in small, standard, large
    /// order.
    /// </summary>
    internal enum Height
    {
        PAN_ANY,
        PAN_NO_FIT,
        PAN_XHEIGHT_CONSTANT_SMALL,
        PAN_XHEIGHT_CONSTANT_STD,
        PAN_XHEIGHT_CONSTANT_LARGE,
        PAN_XHEIGHT_DUCKING_SMALL,
        PAN_XHEIGHT_DUCKING_STD,
        PAN_XHEIGHT_DUCKING_LARGE
    }

    /// <summary>
    /// Normal letterforms take 2–8 and oblique ones 9–15, and both groups use the same seven-member
    /// order.
    /// </summary>
    internal enum Letterform
    {
        PAN_ANY,
        PAN_NO_FIT,
        PAN_LETT_NORMAL_CONTACT,
        PAN_LETT_NORMAL_WEIGHTED,
        PAN_LETT_NORMAL_BOXED,
        PAN_LETT_NORMAL_FLATTENED,
        PAN_LETT_NORMAL_ROUNDED,
        PAN_LETT_NORMAL_OFF_CENTER,
        PAN_LETT_NORMAL_SQUARE,
        PAN_LETT_OBLIQUE_CONTACT,
        PAN_LETT_OBLIQUE_WEIGHTED,
        PAN_LETT_OBLIQUE_BOXED,
        PAN_LETT_OBLIQUE_FLATTENED,
        PAN_LETT_OBLIQUE_ROUNDED,
        PAN_LETT_OBLIQUE_OFF_CENTER,
        PAN_LETT_OBLIQUE_SQUARE
    }

    /// <summary>
    /// Standard, high, constant and low midlines each take three values in trimmed, pointed,
    /// serifed order, starting at 2, 5, 8 and 11.
    /// </summary>
    internal enum Midline
    {
        PAN_ANY,
        PAN_NO_FIT,
        PAN_MIDLINE_STANDARD_TRIMMED,
        PAN_MIDLINE_STANDARD_POINTED,
        PAN_MIDLINE_STANDARD_SERIFED,
        PAN_MIDLINE_HIGH_TRIMMED,
        PAN_MIDLINE_HIGH_POINTED,
        PAN_MIDLINE_HIGH_SERIFED,
        PAN_MIDLINE_CONSTANT_TRIMMED,
        PAN_MIDLINE_CONSTANT_POINTED,
        PAN_MIDLINE_CONSTANT_SERIFED,
        PAN_MIDLINE_LOW_TRIMMED,
        PAN_MIDLINE_LOW_POINTED,
        PAN_MIDLINE_LOW_SERIFED
    }

    /// <summary>
    /// Proportion members run from old style at 2 to monospaced at 9.
    /// </summary>
    internal enum Proportion
    {
        PAN_ANY,
        PAN_NO_FIT,
        PAN_PROP_OLD_STYLE,
        PAN_PROP_MODERN,
        PAN_PROP_EVEN_WIDTH,
        PAN_PROP_EXPANDED,
        PAN_PROP_CONDENSED,
        PAN_PROP_VERY_EXPANDED,
        PAN_PROP_VERY_CONDENSED,
        PAN_PROP_MONOSPACED
    }

    /// <summary>
    /// Serif styles span 2–15, with the three sans members at 11–13.
    /// </summary>
    internal enum SerifStyle
    {
        PAN_ANY,
        PAN_NO_FIT,
        PAN_SERIF_COVE,
        PAN_SERIF_OBTUSE_COVE,
        PAN_SERIF_SQUARE_COVE,
        PAN_SERIF_OBTUSE_SQUARE_COVE,
        PAN_SERIF_SQUARE,
        PAN_SERIF_THIN,
        PAN_SERIF_BONE,
        PAN_SERIF_EXAGGERATED,
        PAN_SERIF_TRIANGLE,
        PAN_SERIF_NORMAL_SANS,
        PAN_SERIF_OBTUSE_SANS,
        PAN_SERIF_PERP_SANS,
        PAN_SERIF_FLARED,
        PAN_SERIF_ROUNDED
    }

    /// <summary>
    /// Each pN member has the numeric value N, from p2 at 2 up to p10 at 10.
    /// </summary>
    internal enum StrokeVariation
    {
        PAN_ANY,
        PAN_NO_FIT,
        p2,
        p3,
        p4,
        p5,
        p6,
        p7,
        p8,
        p9,
        p10,
    }

    /// <summary>
    /// Members run from PAN_WEIGHT_VERY_LIGHT at 2 to PAN_WEIGHT_NORD at 11.
    /// </summary>
    internal enum Weight
    {
        PAN_ANY,
        PAN_NO_FIT,
        PAN_WEIGHT_VERY_LIGHT,
        PAN_WEIGHT_LIGHT,
        PAN_WEIGHT_THIN,
        PAN_WEIGHT_BOOK,
        PAN_WEIGHT_MEDIUM,
        PAN_WEIGHT_DEMI,
        PAN_WEIGHT_BOLD,
        PAN_WEIGHT_HEAVY,
        PAN_WEIGHT_BLACK,
        PAN_WEIGHT_NORD
    }
}
