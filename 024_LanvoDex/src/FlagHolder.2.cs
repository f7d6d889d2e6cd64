/// <summary>
/// Holds one boolean flag, false unless set through the constructor or the setter, and read back
/// through the getter.
/// </summary>
internal class FlagHolder
{
    private bool enabled;

    public FlagHolder()
    {
    }

    public FlagHolder(bool A_0)
    {
        this.enabled = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool Enabled()
    {
        return this.enabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Enabled(bool A_0)
    {
        this.enabled = A_0;
    }
}
