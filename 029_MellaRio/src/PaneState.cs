/// <summary>
/// Two codes, 0 and 1, named only by placeholders.
/// </summary>
internal enum PaneState : int
{
    State0 = 0,
    State1 = 1
}
