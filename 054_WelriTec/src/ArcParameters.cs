internal class ArcParameters
{
    internal int Left;
    internal int Top;
    internal int Width;
}
