/// <summary>
/// Handler signature taking the raising object and a SheetChangedArgs.
/// </summary>
internal delegate void WorkbookChangedHandler(object sender, SheetChangedArgs e);
