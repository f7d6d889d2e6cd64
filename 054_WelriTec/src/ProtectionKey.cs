/// <summary>
/// Stores an algorithm byte, a revision byte and a hash. The setters assign only when the new value
/// differs. Hash returns the stored array itself, so a caller that edits it changes the key's
/// state.
/// </summary>
internal class ProtectionKey
{
    private byte algorithm;

    private byte revision;

    /// <summary>
    /// Starts as a 256-byte zero array until it is replaced.
    /// </summary>
    private byte[] hash = new byte[256];

    internal byte[] Hash()
    {
        return hash;
    }

    internal void Hash(byte[] value)
    {
        if (hash != value)
        {
            hash = value;
        }
    }

    internal byte Algorithm()
    {
        return algorithm;
    }

    internal void Algorithm(byte value)
    {
        if (algorithm != value)
        {
            algorithm = value;
        }
    }

    internal byte Revision()
    {
        return revision;
    }

    internal void Revision(byte value)
    {
        if (revision != value)
        {
            revision = value;
        }
    }
}
