/// <summary>
/// Callback that takes a StateNode and returns an int result for it.
/// </summary>
internal delegate int FilterHandler(StateNode node);
