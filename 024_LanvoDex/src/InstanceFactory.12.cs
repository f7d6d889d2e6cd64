/// <summary>
/// Acts as its own factory: each CreateInstance call returns a new InstanceFactory.
/// </summary>
internal class InstanceFactory : CreatableBase
{
    public override CreatableObject CreateInstance()
    {
        return new InstanceFactory();
    }
}
