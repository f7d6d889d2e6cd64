internal partial class MemoryBuffer
{
    private static MemoryBuffer instance;

    protected MemoryBuffer()
    {
    }

    /// <summary>
    /// Creates the shared instance on the first call and returns that same object afterwards.
    /// </summary>
    public static MemoryBuffer GetInstance()
    {
        if (instance == null)
        {
            instance = new MemoryBuffer();
        }

        return instance;
    }
}
