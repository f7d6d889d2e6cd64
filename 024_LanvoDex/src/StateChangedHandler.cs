/// <summary>
/// Callback receiving the old and new state as integers plus an untyped tag.
/// </summary>
internal delegate void StateChangedHandler(int oldState, int newState, object tag);
