/// <summary>
/// Mutable parse cursor: three characters, a position, and a line counter starting at 1.
/// </summary>
internal class ParseState
{
    internal char firstChar;
    internal char secondChar;
    internal char thirdChar;
    internal int position;
    internal int line = 1;
}
