/// <summary>
/// Handler signature that receives the raising object and a PagePointEventArgs instance.
/// </summary>
internal delegate void SelectionHandler(object sender, PagePointEventArgs e);
