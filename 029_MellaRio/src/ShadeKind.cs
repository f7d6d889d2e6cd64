/// <summary>
/// Four shade kinds with consecutive int values 0 through 3.
/// </summary>
internal enum ShadeKind : int
{
    Shade0 = 0,

    Shade1 = 1,

    Shade2 = 2,

    Shade3 = 3
}
