/// <summary>
/// Apply multiplies the pen's matrix by this shape's transform; Clone builds a fresh CopyableShape
/// and fills it through CopyTo.
/// </summary>
internal class CopyableShape : CopyableBase
{
    public override void Apply(Pen2 pen) {
        pen.GetMatrix().Multiply(GetTransform());
    }

    public override CopyableBase Clone() {
        CopyableShape shape = new CopyableShape();
        CopyTo((CopyableBase) shape);
        return shape;
    }

    public CopyableShape() {
    }
}
