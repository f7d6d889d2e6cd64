// Written from its callers: the flip codes the preset renderers switch on (ShapeStyle5.Flip/FlipMode in
// FlippedShapeRenderer4 and FlippedShape6, Shape.level in ShapeCompositeElement and MirroredShape), with the values the built
// FlippedShapeRenderer/FlippedShapeRenderer2 switch on as numbers: 1 none, 2 mirrored top to bottom, 3 both ways,
// 4 mirrored left to right.
internal static class FlipType
{
    internal const int Vertical = 2;
    internal const int Both = 3;
    internal const int Horizontal = 4;
}
