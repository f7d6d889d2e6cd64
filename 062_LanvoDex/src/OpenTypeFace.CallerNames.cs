// The TrueType face's character map under the name 024 TextOperandParser.ApplyText gives it (the face registered as a font tag, its GetCharMap()).
// 024 TextOperandParser.RenderFonts's names from 024's copy of the face (024 spr_.6.cs sprᜳ, out): ᜁ() the font name (the key of its font
// cache; sprᜳ's familyName, which its ᜄ(string) sets with the full and PostScript names = Name()/SetFamilyName here), and ᜀ(bool)
// the embedded flag it sets on the face it rebuilds from an embedded font program.
internal partial class OpenTypeFace
{
    private bool embedded;

    internal CharMapper GetCharMap() { return charMapper; }

    public string ᜁ() { return Name(); }

    public void ᜄ(string value) { SetFamilyName(value); }

    internal void ᜀ(bool value) { embedded = value; }

    // ᜀ(node): the source node a face derived from another takes (062 spr_.3.cs ᜀ(sprᧃ) = ᜍ().ᜊ().ᜥ().ᜀ(value), 062 PdfFontHelper
    // SetSource; 062 ObjectFactory2.CreateDerived, 024 TextOperandParser.RenderFonts): SetReadTable here.
    internal void ᜀ(LinkedNode value) { SetReadTable(value); }
}
