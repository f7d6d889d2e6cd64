/// <summary>
/// Builds a new shape whose Y is multiplied by the transform matrix's Y scale and then normalized,
/// while kind, X and attributes carry over unchanged.
/// </summary>
internal class NETRuntimeYProcessor : CoordinateProcessor
{
    public override NormalizedShape TransformShape(NormalizedShape shape)
    {
        return new NormalizedShape(shape.GetKind(), CoordinateMath.Normalize(shape.GetY() * TransformMatrix().GetScaleY()), shape.GetX(), shape.GetAttributes());
    }

    protected override CoordinateProcessor CreateInstance()
    {
        return new NETRuntimeYProcessor();
    }

    public NETRuntimeYProcessor()
    {
    }
}
