/// <summary>
/// Trigger source: None 0, Manual 1, Automatic 2, so an unset value means None.
/// </summary>
internal enum Trigger : int {
    None = 0,
    Manual = 1,
    Automatic = 2,
}
