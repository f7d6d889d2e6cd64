internal partial class InstanceProvider
{
    private static InstanceProvider instance;

    protected InstanceProvider()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static InstanceProvider GetInstance()
    {
        // The instance is created on the first call and then reused; the protected constructor
        // leaves subclasses as the only other way to build one.
        if (instance == null)
        {
            instance = new InstanceProvider();
        }

        return instance;
    }
}
