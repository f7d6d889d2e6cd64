/// <summary>
/// Three priority levels stored as int values 0, 1 and 2.
/// </summary>
internal enum PriorityKind : int
{
    Priority0 = 0,

    Priority1 = 1,

    Priority2 = 2
}
