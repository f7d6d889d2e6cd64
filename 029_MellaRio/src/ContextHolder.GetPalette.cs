// Rest of ContextHolder (src/ContextHolder.cs): its palette (Context) under the names the chart and cell renderers give it.
internal partial class ContextHolder
{
    internal ColorPalette5 qcd()
    {
        return context;
    }

    internal ColorPalette5 GetPalette()
    {
        return context;
    }

    internal ColorPalette5 Theme
    {
        get { return context; }
    }

    internal ColorPalette5 Palette
    {
        get { return context; }
    }
}
