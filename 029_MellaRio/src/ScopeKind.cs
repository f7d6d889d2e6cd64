/// <summary>
/// Six scope kinds with consecutive int values 0 through 5.
/// </summary>
internal enum ScopeKind : int
{
    Scope0 = 0,

    Scope1 = 1,

    Scope2 = 2,

    Scope3 = 3,

    Scope4 = 4,

    Scope5 = 5
}
