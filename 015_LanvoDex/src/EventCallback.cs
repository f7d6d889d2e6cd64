/// <summary>
/// Delegate with the sender and SizeChangedEventArgs shape of an event handler.
/// </summary>
internal delegate void EventCallback(object sender, SizeChangedEventArgs e);
