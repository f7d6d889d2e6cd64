/// <summary>
/// Five weights ascending from Thin 0 through Normal 2 to Heavy 4.
/// </summary>
internal enum Weight : int {
    Thin = 0,
    Light = 1,
    Normal = 2,
    Bold = 3,
    Heavy = 4,
}
