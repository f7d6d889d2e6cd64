/// <summary>
/// Handler signature taking the raising object and a NameEventArgs.
/// </summary>
internal delegate void StringFormattingHandler(object sender, NameEventArgs e);
