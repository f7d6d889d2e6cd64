internal partial class PanoseClassification : RecordBase {
    /// <summary>
    /// Ten classification fields, each a nested enum stored as one byte; ReadFields, WriteFields
    /// and ToBytes all use this same order, family through height, which matches the ten-digit
    /// PANOSE sequence.
    /// </summary>
    private PanoseClassification.FamilyType familyType;
    private PanoseClassification.SerifStyle serifStyle;
    private PanoseClassification.Weight weight;
    private PanoseClassification.Proportion proportion;
    private PanoseClassification.Contrast contrast;
    private PanoseClassification.StrokeVariation strokeVariation;
    private PanoseClassification.ArmStyle armStyle;
    private PanoseClassification.Letterform letterform;
    private PanoseClassification.Midline midline;
    private PanoseClassification.Height height;

    /// <summary>
    /// The accessors are plain field reads and writes with no range check, so any enum value,
    /// defined or not, can be stored.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal PanoseClassification.FamilyType Family() {
        return familyType;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFamily(PanoseClassification.FamilyType value) {
        familyType = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PanoseClassification.SerifStyle Serif() {
        return serifStyle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSerif(PanoseClassification.SerifStyle value) {
        serifStyle = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PanoseClassification.Weight GetWeight() {
        return weight;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetWeight(PanoseClassification.Weight value) {
        weight = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PanoseClassification.Proportion GetProportion() {
        return proportion;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetProportion(PanoseClassification.Proportion value) {
        proportion = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PanoseClassification.Contrast GetContrast() {
        return contrast;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetContrast(PanoseClassification.Contrast value) {
        contrast = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PanoseClassification.StrokeVariation GetStrokeVariation() {
        return strokeVariation;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetStrokeVariation(PanoseClassification.StrokeVariation value) {
        strokeVariation = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PanoseClassification.ArmStyle Arm() {
        return armStyle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetArmStyle(PanoseClassification.ArmStyle value) {
        armStyle = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PanoseClassification.Letterform Letter() {
        return letterform;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLetterform(PanoseClassification.Letterform value) {
        letterform = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PanoseClassification.Midline GetMidline() {
        return midline;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetMidline(PanoseClassification.Midline value) {
        midline = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PanoseClassification.Height GetHeight() {
        return height;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetHeight(PanoseClassification.Height value) {
        height = value;
    }

    /// <summary>
    /// Consumes exactly ten bytes, one per field. Casting a byte to an enum in C# does not validate
    /// it, so an unknown byte value is kept as is rather than rejected, and WriteFields writes it
    /// back unchanged.
    /// </summary>
    protected override void ReadFields(System.IO.BinaryReader reader) {
        // Family comes first; in ToBytes output it sits at index 0 and height at index 9.
        SetFamily((PanoseClassification.FamilyType)reader.ReadByte());
        SetSerif((PanoseClassification.SerifStyle)reader.ReadByte());
        SetWeight((PanoseClassification.Weight)reader.ReadByte());
        SetProportion((PanoseClassification.Proportion)reader.ReadByte());
        SetContrast((PanoseClassification.Contrast)reader.ReadByte());
        SetStrokeVariation((PanoseClassification.StrokeVariation)reader.ReadByte());
        SetArmStyle((PanoseClassification.ArmStyle)reader.ReadByte());
        SetLetterform((PanoseClassification.Letterform)reader.ReadByte());
        SetMidline((PanoseClassification.Midline)reader.ReadByte());
        // Height is the last byte; after this call the reader sits ten bytes past where ReadFields
        // began.
        SetHeight((PanoseClassification.Height)reader.ReadByte());
    }

    /// <summary>
    /// Writes the same ten bytes in the same order as ReadFields reads them; each value is cast to
    /// byte, so the record occupies ten bytes in the stream.
    /// </summary>
    protected override void WriteFields(System.IO.BinaryWriter writer) {
        writer.Write((byte)Family());
        writer.Write((byte)Serif());
        writer.Write((byte)GetWeight());
        writer.Write((byte)GetProportion());
        writer.Write((byte)GetContrast());
        writer.Write((byte)GetStrokeVariation());
        writer.Write((byte)Arm());
        writer.Write((byte)Letter());
        writer.Write((byte)GetMidline());
        writer.Write((byte)GetHeight());
    }

    /// <summary>
    /// Returns the same ten bytes WriteFields would emit, for callers that need the classification
    /// as a raw array rather than as a stream write.
    /// </summary>
    internal byte[] ToBytes() {
        return new byte[] {(byte)Family(), (byte)Serif(), (byte)GetWeight(), (byte)GetProportion(), (byte)GetContrast(),
                              (byte)GetStrokeVariation(), (byte)Arm(), (byte)Letter(), (byte)GetMidline(), (byte)GetHeight()};
    }

    /// <summary>
    /// Builds an instance in which each of the ten fields is PAN_ANY, so a caller gets a full
    /// classification without choosing values. The setters are called in a different order from the
    /// byte layout, which has no effect because each sets an independent field; the byte order
    /// comes only from WriteFields and ToBytes.
    /// </summary>
    internal static PanoseClassification CreateDefault() {
        PanoseClassification result = new PanoseClassification();
        result.SetArmStyle(PanoseClassification.ArmStyle.PAN_ANY);
        result.SetContrast(PanoseClassification.Contrast.PAN_ANY);
        result.SetFamily(PanoseClassification.FamilyType.PAN_ANY);
        result.SetHeight(PanoseClassification.Height.PAN_ANY);
        result.SetLetterform(PanoseClassification.Letterform.PAN_ANY);
        result.SetMidline(PanoseClassification.Midline.PAN_ANY);
        result.SetProportion(PanoseClassification.Proportion.PAN_ANY);
        result.SetSerif(PanoseClassification.SerifStyle.PAN_ANY);
        result.SetStrokeVariation(PanoseClassification.StrokeVariation.PAN_ANY);
        result.SetWeight(PanoseClassification.Weight.PAN_ANY);
        return result;
    }
}
