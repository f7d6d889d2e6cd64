/// <summary>
/// Signature for handlers of document events raised in chart rendering.
/// </summary>
internal delegate void DocumentEventHandler(object sender, DocumentEventArgs e);
