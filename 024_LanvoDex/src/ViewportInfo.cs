/// <summary>
/// Edge rectangle of four ints, plus a depth and flags.
/// </summary>
internal struct ViewportInfo
{
    public int left; 
    public int top; 
    public int right; 
    public int bottom; 
    public int depth; 
    public uint flags;  
   
}
