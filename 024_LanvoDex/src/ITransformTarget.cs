/// <summary>
/// Single-method contract for applying a TransformMatrix to the implementing object.
/// </summary>
internal interface ITransformTarget {
    void Transform(TransformMatrix matrix);
}
