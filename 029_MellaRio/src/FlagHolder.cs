internal partial class FlagHolder
{
    private uint flags;
    internal bool HasFlag(ChangeFlag flag)
    {
        // True when any bit of the given flag is set; SetFlag never clears bits.
        return(flags &(uint)flag) !=0u;
    }
    internal void SetFlag(ChangeFlag flag)
    {
        flags |=(uint)flag;
    }
}
