/// <summary>
/// Event callback that receives the sending object and an ElementEventArgs, and returns nothing.
/// </summary>
internal delegate void ElementEventHandler(object sender, ElementEventArgs e);
