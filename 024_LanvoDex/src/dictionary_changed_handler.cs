/// <summary>
/// Event-style callback that takes a sender object and an ISignatureContext.
/// </summary>
internal delegate void DictionaryChangedHandler(object sender, ISignatureContext context);
