/// <summary>
/// Scopes widening from Local 0 through Document 1 to Global 2.
/// </summary>
internal enum Scope : int {
    Local = 0,
    Document = 1,
    Global = 2,
}
