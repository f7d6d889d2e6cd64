/// <summary>
/// Signature for change handlers, receiving the sender and ChangedEventArgs.
/// </summary>
internal delegate void ChangedEventHandler(object sender, ChangedEventArgs args);
