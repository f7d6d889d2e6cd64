/*
 * Transform styles: Flat is 0 and the default, Preserve3D is 1.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum TransformStyle : int
    {
        Flat,
        Preserve3D
    }
}
