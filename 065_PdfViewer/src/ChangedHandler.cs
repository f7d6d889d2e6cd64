/// <summary>
/// Delegate shape for a handler that receives the sender and event arguments and returns nothing.
/// </summary>
internal delegate void ChangedHandler(object sender, global::System.EventArgs e);
