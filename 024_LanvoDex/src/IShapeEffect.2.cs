/*
 * Shape effect with an enabled flag and its DML effect type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;

internal interface IShapeEffect
{
    bool Enabled();

    DmlShapeEffectType Effect();
}
