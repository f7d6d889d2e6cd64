// The fields 015 FontLoader2.12.cs (and .2/.6/.10) read and write (the field half of the partial class is held by
// none of its parts). Typed from their uses: the loaded font program is tested as TTFFont/Type0Font/Type3Font
// (PDFFontViewer, as FontLoader2.6 names it), CodeNames/FontAliases/DefaultEntry give the property types, the
// static ctor sets DefaultFontName/FontNameMap/SyncRoot/KnownFonts, FontNameMap maps a name to a name.
internal partial class FontLoader2
{
    internal static string DefaultFontName;
    internal static System.Collections.Generic.Dictionary<string, string> FontNameMap;
    internal static object SyncRoot;
    internal static System.Collections.Generic.List<string> KnownFonts;

    internal LanvoDex.General.Render.Font.PDFFontViewer FontViewer;
    private System.Collections.Generic.Dictionary<double, string> codeNames;
    private System.Collections.Generic.Dictionary<string, string> fontAliases;
    private string baseFontName;
    private string fontName;
    private bool isEmbedded;
    private bool hasViewer;
    private System.Collections.Generic.KeyValuePair<string, string> defaultEntry;
}
