/// <summary>
/// Callback that takes no arguments and returns nothing.
/// </summary>
internal delegate void RenderCallback();
