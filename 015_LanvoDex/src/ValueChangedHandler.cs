/// <summary>
/// Event handler signature that carries a sender and a ProgressEventArgs.
/// </summary>
internal delegate void ValueChangedHandler(object sender, ProgressEventArgs e);
