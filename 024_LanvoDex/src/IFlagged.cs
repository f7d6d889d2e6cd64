/// <summary>
/// Visual with a byte of flags that can be read, set and duplicated.
/// </summary>
internal interface IFlagged : IVisualBase
{
    [System.Runtime.CompilerServices.SpecialName]
    byte get_Flags();
    [System.Runtime.CompilerServices.SpecialName]
    void set_Flags(byte value);
    IFlagged Duplicate();
}
