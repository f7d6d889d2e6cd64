/*
 * Selects between the two output layer kinds, GDIPlus and PS, numbered 0 and 1.
 */
namespace LanvoDex.General.Render.ViewLayer
{
    internal enum LayerType
    {
        GDIPlus,
        PS
    }
}
