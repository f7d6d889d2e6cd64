/// <summary>
/// Event signature for handlers that receive FormulaInfoEventArgs from a sender.
/// </summary>
internal delegate void RecordChangedHandler(object sender, FormulaInfoEventArgs args);
