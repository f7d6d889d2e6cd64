/// <summary>
/// Creates one ProfileHolder per instance and exposes that same object through Result.
/// </summary>
internal abstract class ResourceContainerBase : IResultSource
{
    private ProfileHolder ufg;

    public ResourceContainerBase()
    {
        ufg = new ProfileHolder();
    }

    public ProfileHolder Result
    {
        get
        { return ufg; }
    }
}
