// The scrambled getters 015's fonts call on SharedServices: its three registries in declaration order, muh() = ActionKeys (the
// four-extension font kind DocumentFont and PageParser's NamePair2 name), mui() = FontActions (the TrueType kind: 015
// ObjectConverter makes a TrueTypeFont2 for it, TrueTypeParser compares its extensions), muj() = Entry (the "None" kind PdfFont2
// reports).
internal partial class SharedServices
{
    public static NamedActionKeys muh() { return ActionKeys; }

    public static NamedEntry muj() { return Entry; }

    // 062's names of the same registry (062 SharedRegistry, aliased here: ObjectFactory2, TTFFont, TextOperandParser.RenderFonts): Options() the
    // four-key kind, Context() the TrueType kind, Config() the kind of a bare font program (FontFile3).
    public static NamedActionKeys Options() { return ActionKeys; }

    public static TrueTypeActions Context() { return FontActions; }

    public static NamedEntry Config() { return Entry; }
}
