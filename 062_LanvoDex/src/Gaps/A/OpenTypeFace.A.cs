// The TrueType face's character map under the name 024 TextOperandParser.5 gives it (the face registered as a font tag, its GetCharMap()).
internal partial class OpenTypeFace
{
    internal CharMapper GetCharMap() { return charMapper; }
}
