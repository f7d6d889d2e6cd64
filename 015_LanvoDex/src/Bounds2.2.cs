/// <summary>
/// Holds four public integer edges, left, top, right and bottom, with no ordering checks.
/// </summary>
class Bounds2
{
    public int Left;
    
    public int Top;
    
    public int Right;
    
    public int Bottom;
}
