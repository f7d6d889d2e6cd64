/// <summary>
/// Its CreateSpan override returns a new DefaultSpan instance on every call.
/// </summary>
internal class DefaultSpan : ColorTransformInvertible
{
    public override ColorTransform CreateSpan()
    {
        return new DefaultSpan();
    }
}
