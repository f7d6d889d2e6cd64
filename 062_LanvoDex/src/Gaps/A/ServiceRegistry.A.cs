// 024 TextOperandParser.3's names on the font service registry (its XpselneTraHost = 062 ServiceRegistry, RenamedTypes.A.cs):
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
}
