/// <summary>
/// Three layout kinds with int values 0, 1 and 2.
/// </summary>
internal enum LayoutKind : int
{
    Layout0 = 0,

    Layout1 = 1,

    Layout2 = 2
}
