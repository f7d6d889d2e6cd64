/// <summary>
/// Pairs two byte-flag records with a pattern style and tests them for two fixed marker patterns.
/// Both side records are created in the constructor and filled in place by ReadFields, so reading
/// and writing need both to be set rather than replaced with null through SetLeft or SetRight.
/// </summary>
internal class ParagraphBorders : RecordBase {
    private ByteFlagsRecord left;
    private ByteFlagsRecord right;
    private LanvoDex.General.Paper.Word.Doc.Structures.Ipat style;

    [System.Runtime.CompilerServices.SpecialName]
    internal ByteFlagsRecord GetLeft() {
        return left;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLeft(ByteFlagsRecord value) {
        left = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ByteFlagsRecord GetRight() {
        return right;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetRight(ByteFlagsRecord value) {
        right = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Word.Doc.Structures.Ipat GetStyle() {
        return style;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetStyle(LanvoDex.General.Paper.Word.Doc.Structures.Ipat value) {
        style = value;
    }

    /// <summary>
    /// True only when both sides have format, level and kind codes of 0 and a flag code of 255, and
    /// the style is ipatAuto; the first field that differs returns false at once.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasLeadingAutoBorder() {
        if (GetLeft().FormatCode != 0) {
            return false;
        }
        if (GetLeft().LevelCode != 0) {
            return false;
        }
        if (GetLeft().FlagCode != 255) {
            return false;
        }
        if (GetRight().FormatCode != 0) {
            return false;
        }
        if (GetRight().LevelCode != 0) {
            return false;
        }
        if (GetRight().FlagCode != 255) {
            return false;
        }
        if (GetLeft().KindCode != 0) {
            return false;
        }
        if (GetRight().KindCode != 0) {
            return false;
        }
        return GetStyle() == LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatAuto;
    }

    /// <summary>
    /// True only when all four codes on both sides are 255 and the style is ipatAuto, so this check
    /// and HasLeadingAutoBorder can never both hold.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasTrailingAutoBorder() {
        if (GetLeft().FormatCode != 255) {
            return false;
        }
        if (GetLeft().LevelCode != 255) {
            return false;
        }
        if (GetLeft().FlagCode != 255) {
            return false;
        }
        if (GetRight().FormatCode != 255) {
            return false;
        }
        if (GetRight().LevelCode != 255) {
            return false;
        }
        if (GetRight().FlagCode != 255) {
            return false;
        }
        if (GetLeft().KindCode != 255) {
            return false;
        }
        if (GetRight().KindCode != 255) {
            return false;
        }
        return GetStyle() == LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatAuto;
    }

    /// <summary>
    /// Left then right are read into the existing objects, then the style as an unsigned 16-bit
    /// value; WriteFields uses the same order and width.
    /// </summary>
    protected override void ReadFields(System.IO.BinaryReader reader) {
        GetLeft().__n5feceb66ffc86f38d952786c(reader);
        GetRight().__n5feceb66ffc86f38d952786c(reader);
        SetStyle((LanvoDex.General.Paper.Word.Doc.Structures.Ipat)reader.ReadUInt16());
    }

    protected override void WriteFields(System.IO.BinaryWriter writer) {
        GetLeft().__n06de973bb45531d52cdbd483(writer);
        GetRight().__n06de973bb45531d52cdbd483(writer);
        writer.Write((ushort)GetStyle());
    }

    /// <summary>
    /// The side records exist from construction, so a new instance can be read into directly.
    /// </summary>
    public ParagraphBorders() {
        left = new ByteFlagsRecord();
        right = new ByteFlagsRecord();
    }
}
