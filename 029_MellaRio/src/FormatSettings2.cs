/// <summary>
/// Holds a name and a description, with an enabled flag that starts as true.
/// </summary>
class FormatSettings2
{
    internal string Name;
    internal string Description;
    internal bool IsEnabled = true;
}
