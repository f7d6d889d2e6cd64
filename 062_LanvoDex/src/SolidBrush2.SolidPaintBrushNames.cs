// SolidBrush2's colour under the names its callers under the 015 name SolidPaintBrush use (015 HtmlFragmentBuilder, PostScriptLayer, effect renderers: Pattern()), and PsBrush's "colour is empty" test under the 015 name IsTransparent (015 OutlineStyle2).
internal partial class SolidBrush2
{
    public ArgbColor Pattern() { return CreateDefault; }

    public void Pattern(ArgbColor pattern) { Color = pattern; }
}

internal abstract partial class PsBrush
{
    public bool IsTransparent() { return IsComplex(); }
}
