/*
 * Holds ten single-byte classification values, each typed by one of the nested enums, and moves
 * them to and from a stream. Read and Write handle the bytes in one fixed order, from family type
 * through height, and ToBytes returns the same ten bytes as an array without needing a stream. The
 * casts check no ranges, so a byte with no matching enum member is kept as its number and written
 * back unchanged. CreateDefault yields a record whose values are all 0.
 */
using System.IO;

internal class Os2Table : TableRecord
{
    /// <summary>
    /// Every enum here uses 0 for PAN_ANY and 1 for PAN_NO_FIT, and the other members start at 2;
    /// each value has to fit in one byte, because Write and ToBytes cast it to byte.
    /// </summary>
    internal enum FamilyType
    {
        PAN_ANY = 0,
        PAN_NO_FIT = 1,
        PAN_FAMILY_TEXT_DISPLAY = 2,
        PAN_FAMILY_SCRIPT = 3,
        PAN_FAMILY_DECORATIVE = 4,
        PAN_FAMILY_PICTORIAL = 5
    }

    internal enum SerifStyle
    {
        PAN_ANY = 0,
        PAN_NO_FIT = 1,
        PAN_SERIF_COVE = 2,
        PAN_SERIF_OBTUSE_COVE = 3,
        PAN_SERIF_SQUARE_COVE = 4,
        PAN_SERIF_OBTUSE_SQUARE_COVE = 5,
        PAN_SERIF_SQUARE = 6,
        PAN_SERIF_THIN = 7,
        PAN_SERIF_BONE = 8,
        PAN_SERIF_EXAGGERATED = 9,
        PAN_SERIF_TRIANGLE = 10,
        PAN_SERIF_NORMAL_SANS = 11,
        PAN_SERIF_OBTUSE_SANS = 12,
        PAN_SERIF_PERP_SANS = 13,
        PAN_SERIF_FLARED = 14,
        PAN_SERIF_ROUNDED = 15
    }

    internal enum Weight
    {
        PAN_ANY = 0,
        PAN_NO_FIT = 1,
        PAN_WEIGHT_VERY_LIGHT = 2,
        PAN_WEIGHT_LIGHT = 3,
        PAN_WEIGHT_THIN = 4,
        PAN_WEIGHT_BOOK = 5,
        PAN_WEIGHT_MEDIUM = 6,
        PAN_WEIGHT_DEMI = 7,
        PAN_WEIGHT_BOLD = 8,
        PAN_WEIGHT_HEAVY = 9,
        PAN_WEIGHT_BLACK = 10,
        PAN_WEIGHT_NORD = 11
    }

    internal enum Proportion
    {
        PAN_ANY = 0,
        PAN_NO_FIT = 1,
        PAN_PROP_OLD_STYLE = 2,
        PAN_PROP_MODERN = 3,
        PAN_PROP_EVEN_WIDTH = 4,
        PAN_PROP_EXPANDED = 5,
        PAN_PROP_CONDENSED = 6,
        PAN_PROP_VERY_EXPANDED = 7,
        PAN_PROP_VERY_CONDENSED = 8,
        PAN_PROP_MONOSPACED = 9
    }

    internal enum Contrast
    {
        PAN_ANY = 0,
        PAN_NO_FIT = 1,
        PAN_CONTRAST_NONE = 2,
        PAN_CONTRAST_VERY_LOW = 3,
        PAN_CONTRAST_LOW = 4,
        PAN_CONTRAST_MEDIUM_LOW = 5,
        PAN_CONTRAST_MEDIUM = 6,
        PAN_CONTRAST_MEDIUM_HIGH = 7,
        PAN_CONTRAST_HIGH = 8,
        PAN_CONTRAST_VERY_HIGH = 9
    }

    /// <summary>
    /// Members 2 to 10 have only numbered names; their numbers are what is stored, just as in the
    /// other enums.
    /// </summary>
    internal enum StrokeVariation
    {
        PAN_ANY = 0,
        PAN_NO_FIT = 1,
        p2 = 2,
        p3 = 3,
        p4 = 4,
        p5 = 5,
        p6 = 6,
        p7 = 7,
        p8 = 8,
        p9 = 9,
        p10 = 10
    }

    internal enum ArmStyle
    {
        PAN_ANY = 0,
        PAN_NO_FIT = 1,
        PAN_STRAIGHT_ARMS_HORZ = 2,
        PAN_STRAIGHT_ARMS_WEDGE = 3,
        PAN_STRAIGHT_ARMS_VERT = 4,
        PAN_STRAIGHT_ARMS_SINGLE_SERIF = 5,
        PAN_STRAIGHT_ARMS_DOUBLE_SERIF = 6,
        PAN_BENT_ARMS_HORZ = 7,
        PAN_BENT_ARMS_WEDGE = 8,
        PAN_BENT_ARMS_VERT = 9,
        PAN_BENT_ARMS_SINGLE_SERIF = 10,
        PAN_BENT_ARMS_DOUBLE_SERIF = 11
    }

    internal enum Letterform
    {
        PAN_ANY = 0,
        PAN_NO_FIT = 1,
        PAN_LETT_NORMAL_CONTACT = 2,
        PAN_LETT_NORMAL_WEIGHTED = 3,
        PAN_LETT_NORMAL_BOXED = 4,
        PAN_LETT_NORMAL_FLATTENED = 5,
        PAN_LETT_NORMAL_ROUNDED = 6,
        PAN_LETT_NORMAL_OFF_CENTER = 7,
        PAN_LETT_NORMAL_SQUARE = 8,
        PAN_LETT_OBLIQUE_CONTACT = 9,
        PAN_LETT_OBLIQUE_WEIGHTED = 10,
        PAN_LETT_OBLIQUE_BOXED = 11,
        PAN_LETT_OBLIQUE_FLATTENED = 12,
        PAN_LETT_OBLIQUE_ROUNDED = 13,
        PAN_LETT_OBLIQUE_OFF_CENTER = 14,
        PAN_LETT_OBLIQUE_SQUARE = 15
    }

    internal enum Midline
    {
        PAN_ANY = 0,
        PAN_NO_FIT = 1,
        PAN_MIDLINE_STANDARD_TRIMMED = 2,
        PAN_MIDLINE_STANDARD_POINTED = 3,
        PAN_MIDLINE_STANDARD_SERIFED = 4,
        PAN_MIDLINE_HIGH_TRIMMED = 5,
        PAN_MIDLINE_HIGH_POINTED = 6,
        PAN_MIDLINE_HIGH_SERIFED = 7,
        PAN_MIDLINE_CONSTANT_TRIMMED = 8,
        PAN_MIDLINE_CONSTANT_POINTED = 9,
        PAN_MIDLINE_CONSTANT_SERIFED = 10,
        PAN_MIDLINE_LOW_TRIMMED = 11,
        PAN_MIDLINE_LOW_POINTED = 12,
        PAN_MIDLINE_LOW_SERIFED = 13
    }

    internal enum Height
    {
        PAN_ANY = 0,
        PAN_NO_FIT = 1,
        PAN_XHEIGHT_CONSTANT_SMALL = 2,
        PAN_XHEIGHT_CONSTANT_STD = 3,
        PAN_XHEIGHT_CONSTANT_LARGE = 4,
        PAN_XHEIGHT_DUCKING_SMALL = 5,
        PAN_XHEIGHT_DUCKING_STD = 6,
        PAN_XHEIGHT_DUCKING_LARGE = 7
    }

    /// <summary>
    /// The order these fields are declared in does not affect the stream; Read, Write and ToBytes
    /// fix the byte order. Each field starts at 0, which is PAN_ANY in every enum.
    /// </summary>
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

    /// <summary>
    /// These are plain accessors with no checks; Read and Write go through them, so any validation
    /// added here would also apply to data coming from the stream.
    /// </summary>
    internal FamilyType GetFamilyType() { return familyType; }
    internal void SetFamilyType(FamilyType A_0) { familyType = A_0; }
    internal SerifStyle GetSerifStyle() { return serifStyle; }
    internal void SetSerifStyle(SerifStyle A_0) { serifStyle = A_0; }
    internal Weight GetWeight() { return weight; }
    internal void SetWeight(Weight A_0) { weight = A_0; }
    internal Proportion GetProportion() { return proportion; }
    internal void SetProportion(Proportion A_0) { proportion = A_0; }
    internal Contrast GetContrast() { return contrast; }
    internal void SetContrast(Contrast A_0) { contrast = A_0; }
    internal StrokeVariation GetStrokeVariation() { return strokeVariation; }
    internal void SetStrokeVariation(StrokeVariation A_0) { strokeVariation = A_0; }
    internal ArmStyle GetArmStyle() { return armStyle; }
    internal void SetArmStyle(ArmStyle A_0) { armStyle = A_0; }
    internal Letterform GetLetterform() { return letterform; }
    internal void SetLetterform(Letterform A_0) { letterform = A_0; }
    internal Midline GetMidline() { return midline; }
    internal void SetMidline(Midline A_0) { midline = A_0; }
    internal Height GetHeight() { return height; }
    internal void SetHeight(Height A_0) { height = A_0; }

    /// <summary>
    /// Consumes exactly ten bytes, one per field, in this order; for example, the leading bytes 2,
    /// 11, 6 give PAN_FAMILY_TEXT_DISPLAY, PAN_SERIF_NORMAL_SANS and PAN_WEIGHT_MEDIUM. If the
    /// stream ends early, ReadByte throws EndOfStreamException partway through, and the fields
    /// already read stay set.
    /// </summary>
    protected override void Read(BinaryReader A_0)
    {
        SetFamilyType((FamilyType)A_0.ReadByte());
        SetSerifStyle((SerifStyle)A_0.ReadByte());
        SetWeight((Weight)A_0.ReadByte());
        SetProportion((Proportion)A_0.ReadByte());
        SetContrast((Contrast)A_0.ReadByte());
        SetStrokeVariation((StrokeVariation)A_0.ReadByte());
        SetArmStyle((ArmStyle)A_0.ReadByte());
        SetLetterform((Letterform)A_0.ReadByte());
        SetMidline((Midline)A_0.ReadByte());
        SetHeight((Height)A_0.ReadByte());
    }

    protected override void Write(BinaryWriter A_0)
    {
        // Uses the same order as Read; an enum value goes through int to byte, so only values from
        // 0 to 255 are written unchanged.
        A_0.Write((byte)((int)GetFamilyType()));
        A_0.Write((byte)((int)GetSerifStyle()));
        A_0.Write((byte)((int)GetWeight()));
        A_0.Write((byte)((int)GetProportion()));
        A_0.Write((byte)((int)GetContrast()));
        A_0.Write((byte)((int)GetStrokeVariation()));
        A_0.Write((byte)((int)GetArmStyle()));
        A_0.Write((byte)((int)GetLetterform()));
        A_0.Write((byte)((int)GetMidline()));
        A_0.Write((byte)((int)GetHeight()));
    }

    /// <summary>
    /// Returns the same ten bytes as Write, in the same order, in a new array on each call; keep it
    /// in step with Write and Read whenever a field is added or moved.
    /// </summary>
    internal byte[] ToBytes()
    {
        return new byte[]
        {
            (byte)((int)this.familyType),
            (byte)((int)this.serifStyle),
            (byte)((int)this.weight),
            (byte)((int)this.proportion),
            (byte)((int)this.contrast),
            (byte)((int)this.strokeVariation),
            (byte)((int)this.armStyle),
            (byte)((int)this.letterform),
            (byte)((int)this.midline),
            (byte)((int)this.height)
        };
    }

    /// <summary>
    /// Sets all ten values to PAN_ANY (0), which matches the defaults of a new instance, so writing
    /// the result emits ten zero bytes.
    /// </summary>
    internal static Os2Table CreateDefault()
    {
        Os2Table result = new Os2Table();
        result.SetArmStyle(Os2Table.ArmStyle.PAN_ANY);
        result.SetContrast(Os2Table.Contrast.PAN_ANY);
        result.SetFamilyType(Os2Table.FamilyType.PAN_ANY);
        result.SetHeight(Os2Table.Height.PAN_ANY);
        result.SetLetterform(Os2Table.Letterform.PAN_ANY);
        result.SetMidline(Os2Table.Midline.PAN_ANY);
        result.SetProportion(Os2Table.Proportion.PAN_ANY);
        result.SetSerifStyle(Os2Table.SerifStyle.PAN_ANY);
        result.SetStrokeVariation(Os2Table.StrokeVariation.PAN_ANY);
        result.SetWeight(Os2Table.Weight.PAN_ANY);
        return result;
    }
}
