/*
 * Transform-based page box that exposes a clip region and a bounds array.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;

internal interface IPageBox : ITransformBase
{
    ClipRegion2 Clip();

    double[] Bounds();
}
