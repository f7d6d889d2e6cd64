/// <summary>
/// Overrides CreateInstance so that each call returns a new, separate InstanceFactory object.
/// </summary>
internal class InstanceFactory : ColorTransform
{
    public override TransformBase CreateInstance()
    {
		return new InstanceFactory();
    }
}
