/// <summary>
/// Handler receiving the StateOwner that changed and the change arguments.
/// </summary>
internal delegate void StateChangedHandler(StateOwner sender, StateChangedArgs args);
