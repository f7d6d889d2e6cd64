// 024 TextOperandParser.RenderFonts's names on the font service registry (its XpselneTraHost = 062 ServiceRegistry, RenamedTypes.Front.cs):
// ᜀ() the registry instance, ᜃ() its font-face factory, and on the factory ᜀ(FontSource) the face made from a font source (Create).
internal partial class ServiceRegistry
{
    public static ServiceRegistry ᜀ() { return Instance(); }

    public sprᴫ ᜃ() { return Factory(); }
}

internal static class FontFaceFactoryNames
{
    internal static IFontFace ᜀ(this sprᴫ factory, FontSource data)
    {
        return factory.Create(data);
    }

    // ᜀ(source, reader): the face of a font source read through an open reader (CreateWithOptions; TextOperandParser.RenderFonts reads the
    // tag first); ᜀ(kind, source): the face of a font program of the given kind (CreateFromFile).
    internal static IFontFace ᜀ(this sprᴫ factory, FontSource data, BigEndianReader reader)
    {
        return factory.CreateWithOptions(data, reader);
    }

    internal static IFontFace ᜀ(this sprᴫ factory, FontLocator kind, StreamSource source)
    {
        return factory.CreateFromFile(kind, source);
    }
}
