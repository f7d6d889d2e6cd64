/// <summary>
/// Callback that supplies a string on demand and takes no arguments.
/// </summary>
internal delegate string StringProvider();
