/// <summary>
/// Three value kinds 0, 1 and 2; declaration order differs from value order.
/// </summary>
internal enum ChangeKind : int
{
    ValueKind0 = 0,

    ValueKind2 = 2,

    ValueKind1 = 1
}
