/// <summary>
/// Level0 to Level7 are eight contiguous codes, 0 to 7; the callers' names after them take fresh
/// values from 8 up.
/// </summary>
internal enum ProtectionLevel : int
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5,
    Level6 = 6,
    Level7 = 7,
    // StyledText's reset kind: a new StyledText (no constructor) holds 0, and Reset restores every other field to its
    // initial value; its twin StyledText.2.cs sets ValueKind4.None (0) at the same statement
    Default = 0,
    // StyledText.SetEmpty's kind (twin StyledText.2.cs ResetToDefault): named nowhere else; a fresh value
    Empty = 29,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Conditional = 8,
    Content = 9,
    DateTime = 10,
    Elapsed = 12,
    Formatted = 13,
    Fraction = 14,
    General = 15,
    None = 17,
    Number = 18,
    Percent = 21,
    Resolved = 23,
    Scaled = 24,
    Scientific = 25,
    Text = 26,
    Time = 27,
    // the kind a number-format section writer tests right after its base's Format/FormatDateTime to carry on only with a
    // result the base left as Reset set it (the base sets no other kind but error text's): each name is used at that test
    // only (AffixedFormulaPart.cs:17, DateTimeFormatter.cs:38/56, DateTimeFormatter2.cs:82/91, ScaledNumberWriter in
    // WPF_TO_SPIREINTERNALWPF.cs:82, WikiTextParser.cs:34/52, GeneralNumberFormat.cs:77); the other renderings test the same way
    // (NumberFormatter4.cs:142 after CellValueWriter's Reset, PrefixSuffixFormatter.cs:21 after FormatParserBase's Reset)
    Deferred = Default,
    Invalid = Default,
    Numeric = Default,
    Pending = Default,
    Raw = Default,
    Unresolved = Default
}
