/// <summary>
/// Three layout modes, Auto 0, Fixed 1 and Flow 2, so an unset value means Auto.
/// </summary>
internal enum Layout2 : int {
    Auto = 0,
    Fixed = 1,
    Flow = 2,
}
