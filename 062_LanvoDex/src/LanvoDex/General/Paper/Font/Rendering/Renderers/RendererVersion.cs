/*
 * Choice of font renderer. OutlineRenderer is 0, the default.
 */
namespace LanvoDex.General.Paper.Font.Rendering.Renderers
{
    internal enum RendererVersion
    {
        OutlineRenderer,
        Resterizer_V1
    }
}
