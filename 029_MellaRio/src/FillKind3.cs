/// <summary>
/// Three rule kinds with int values 0, 1 and 2.
/// </summary>
internal enum FillKind3 : int
{
    Rule0 = 0,

    Rule1 = 1,

    Rule2 = 2
}
