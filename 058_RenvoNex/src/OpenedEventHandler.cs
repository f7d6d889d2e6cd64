/// <summary>
/// Event handler type that takes a sender and AttachmentEventArgs.
/// </summary>
internal delegate void OpenedEventHandler(object sender, AttachmentEventArgs e);
