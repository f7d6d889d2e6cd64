/// <summary>
/// CreateInstance makes a new InstanceFactory, so each call returns its own fresh object.
/// </summary>
internal class InstanceFactory : FilterBase
{
    public override ColorModifier CreateInstance()
    {
        return new InstanceFactory();
    }
}
