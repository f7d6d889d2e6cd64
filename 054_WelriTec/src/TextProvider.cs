/// <summary>
/// Callback that takes no arguments and produces a string on demand.
/// </summary>
internal delegate string TextProvider();
