// The sheet's name under the name the formula evaluators' messages use (Allocator.Worksheet().Name()).
internal partial class Worksheet2
{
    internal string Name()
    {
        return name;
    }
}
