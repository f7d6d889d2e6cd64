/// <summary>
/// Event handler signature that carries a sender and an ItemEventArgs2.
/// </summary>
internal delegate void ObjectEventHandler(object sender, ItemEventArgs2 e);
