// Written from its caller: 024 FontCache.2 EmitFontResources reads back, as the loaded flag of the font it rebuilds, the embedded flag that
// 024 TextOperandParser.RenderFonts sets (ᜀ(true), OpenTypeFace.CallerNames.cs) on the face it registers as the font tag (024 FontCatalog.3: SetReady/GetReady).
internal partial class OpenTypeFace
{
    internal bool GetReady() { return embedded; }
}
