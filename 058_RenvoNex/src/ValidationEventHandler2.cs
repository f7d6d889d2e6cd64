/// <summary>
/// Event handler type that takes a sender and MailEventArgs.
/// </summary>
internal delegate void ValidationEventHandler2(object sender, MailEventArgs e);
