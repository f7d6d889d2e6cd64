/// <summary>
/// Delegate taking no arguments and returning nothing.
/// </summary>
internal delegate void VoidCallback();
