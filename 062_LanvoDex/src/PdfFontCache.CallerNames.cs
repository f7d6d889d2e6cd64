// The per-document font cache (024 FontCache.2.cs, PdfFontCache) under the names its callers give it
// (024 TextOperandParser.RenderFonts/.ResolveFont, PdfToImageConverter), lined up by argument and return types and the order of use:
// ᜇ() the name map, ᜀ(name, style, fallback) ResolveFont, ᜀ(alias, name, tag) RegisterFontAlias, ᜃ(name) the tag
// (the font reader the alias was registered with), ᜀ(name, data, overwrite) RegisterFontData, ᜃ() EmitFontResources
// (after the subsets are stored), ᜅ() ResetFonts (before the pages fill the cache; = FontFactory2.UseDefaultSources, which
// its ctor calls where PdfFontCache's calls ResetFonts).
// 024 FontFactory2 (a copy of this class, out, alias) is a singleton: the shared instance, GetInstance()/ᜂ() and its GetFontNames ᜊ().
using System.Collections.Generic;
using System.Drawing;

internal partial class PdfFontCache
{
    private static readonly PdfFontCache instance = new PdfFontCache();

    internal static PdfFontCache GetInstance()
    {
        return instance;
    }

    internal static PdfFontCache ᜂ()
    {
        return instance;
    }

    internal Dictionary<string, string> ᜊ()
    {
        return GetNameMap();
    }

    internal Dictionary<string, string> ᜇ()
    {
        return GetNameMap();
    }

    // The face lookup of the base (062 FontFactory.CreateFace; 024's base names it CreateBaseFont), which ResolveFont implements.
    public override FontInfo CreateFace(string name, FontStyle style, string path)
    {
        return ResolveFont(name, style, path);
    }

    internal FontInfo ᜀ(string name, FontStyle style, string fallbackName)
    {
        return ResolveFont(name, style, fallbackName);
    }

    internal void ᜀ(string alias, string name, object tag)
    {
        RegisterFontAlias(alias, name, tag);
    }

    internal void ᜀ(string name, byte[] data, bool overwrite)
    {
        RegisterFontData(name, data, overwrite);
    }

    internal object ᜃ(string name)
    {
        return GetFontTag(name);
    }

    internal void ᜃ()
    {
        EmitFontResources();
    }

    internal void ᜅ()
    {
        ResetFonts();
    }
}
