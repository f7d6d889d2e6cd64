/// <summary>
/// Signature for handlers that take a sender and an sprdj argument.
/// </summary>
delegate void DataEventHandler(object sender, sprdj e);
