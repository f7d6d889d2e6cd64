/// <summary>
/// Abstract node base that keeps an integer index, first set from idImage and then read or replaced
/// through GetIndex and SetIndex. Subclasses supply binary Read and Write, and every instance
/// reports IsHidden as true and Level as 0.
/// </summary>
internal abstract class SizedNode : sprẰ
{
    internal abstract void Read(System.IO.BinaryReader reader);
    internal abstract void Write(System.IO.BinaryWriter writer);
    private int index;
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetIndex()
    {
        return index;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIndex(int value)
    {
        index = value;
    }
    protected SizedNode(int kind, int idImage) : base(kind)
    {
        this.index = idImage;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsHidden()
    {
        return true;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override int Level()
    {
        return 0;
    }
}
