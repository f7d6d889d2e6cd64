internal class CellLink
{
    internal string Reference;
    internal Hyperlink Target;
    internal int Index;
}
