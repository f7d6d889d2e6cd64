/// <summary>
/// Creates one ResourceCollection at construction and exposes it through a getter with no setter.
/// </summary>
internal class ProfileHolder {
    private ResourceCollection profile;

    public ProfileHolder() {
        profile = new ResourceCollection();
    }

    public ResourceCollection Profile {
        get {
            return profile;
        }
    }
}
