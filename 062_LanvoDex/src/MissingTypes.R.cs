// Declared from its callers, not implemented: the chart style resolver of ChartContext2 (its StyleResolver()), which hands the 015
// chart render stack the text, line and shape styles of each chart element. No folder holds it, its style classes (015 ChartStyleProvider,
// MarkerChartStyle, 062 MarkerCycle, ...) are out of the build, and nothing built constructs ChartContext2 (its creator, the chart-space
// node, is in no built folder), so no instance is ever made. Only the members the stack calls are declared.
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal abstract class sprᬽ
{
    internal abstract float fcg { get; }
    internal abstract float nhr { get; }
    internal abstract TextStyles nip();
    internal abstract StyleLayouts niq();
    internal abstract MarkerStyles ᜏ();
    internal abstract TextStyle GetTextStyle();
    internal abstract TextStyle TextProperties();
    internal abstract ShapeStyleBase GetShapeStyle();
    internal abstract ShapeStyleBase ShapeProperties();
    internal abstract ShapeStyleBase PrimaryLineStyle();
    internal abstract ShapeStyleBase SecondaryLineStyle();
    internal abstract ShapeStyleBase DefaultLineStyle();
    internal abstract ShapeStyleBase nix();
    internal abstract ShapeStyleBase njb();
    internal abstract ShapeStyleBase nja();
    internal abstract ShapeStyleBase njf();
    internal abstract ShapeStyleBase niu();

    internal abstract class TextStyles
    {
        internal abstract RunProperties nho();
        internal abstract RunProperties nhp();
    }

    internal abstract class TextStyle
    {
        internal abstract RunProperties GetRunProperties();
        internal abstract RunProperties Font();
    }

    internal abstract class StyleLayouts
    {
        internal abstract ChartElementLayout ibz();
    }

    internal abstract class MarkerStyles : ShapeStyleBase
    {
        protected MarkerStyles(ChartContext2 context) : base(context) { }
        internal abstract MarkerStyle ᜂ(int index);
    }
}

// The style applier 062 MarkerRenderer calls (the 062 rendering of 015 TextLayoutHelper.GetOrCreateSeries/GetOrCreateItem, over 062's
// SeriesStyle instead of 015's ElementConfig): held by no folder; its only caller needs a ChartContext2, of which none is ever made.
internal static class sprᾫ
{
    internal static PsBrush CreateElement(SeriesStyle style, ShapeStyleBase theme, int index, PathElement2 shape) => throw new System.NotSupportedException();
    internal static PenSettings GetOrCreateElement(SeriesStyle style, ShapeStyleBase theme, int index) => throw new System.NotSupportedException();
}

// 062 ServiceRegistry.Resolver()'s font-kind resolver (its sprᜲ = FontPathResolver slot), held under this name by no folder: 015's copy is
// ProviderFactory (Type1 kind -> Type1FontLoader, TrueType kind -> TrueTypeParser, rendered kind -> TextRenderer), but none of those loaders
// is built yet, so every kind is refused the way ProviderFactory refuses a kind it does not know.
internal class sprᠸ : FontPathResolver
{
    public IFontLoader ᜀ(FontLocator kind) => throw new System.NotSupportedException();
}

// The glyph-spacing reader 024 PdfPageRenderer builds over a text node's Spacing() (015 ContentPainter names it FormatterBase): held by no
// folder, and nothing sets PageTextNode's spacing (it stays null), so the renderer never constructs it. Declared from its callers only.
internal class StyleBase
{
    internal StyleBase(object spacing) => throw new System.NotSupportedException();
    internal int Count() => throw new System.NotSupportedException();
    internal float Advance(int index) => throw new System.NotSupportedException();
    internal float Offset(int index) => throw new System.NotSupportedException();
}
