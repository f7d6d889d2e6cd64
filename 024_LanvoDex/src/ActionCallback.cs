/// <summary>
/// Parameterless callback delegate with no return value, invoked as an action.
/// </summary>
internal delegate void ActionCallback();
