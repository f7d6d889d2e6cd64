/// <summary>
/// Event-style delegate that takes a sender and a ProgressEventArgs and returns nothing.
/// </summary>
internal delegate void ResultCallback(object sender, ProgressEventArgs e);
