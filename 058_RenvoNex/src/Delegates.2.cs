[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
internal delegate void ResultEventHandler(object sender, ResultEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ChangeEventHandler(object sender, GetItemCompletedEventArgs e);

internal delegate void ProgressEventHandler2(object sender, ProgressEventArgs e);

internal delegate void ItemEventHandler2(object sender, ChangeEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void StatusEventHandler(object sender, StatusEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ErrorEventHandler2(object sender, ErrorEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ValidationEventHandler(object sender, ValidationEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void SelectionEventHandler(object sender, SelectionEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ListEventHandler(object sender, ListEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void SessionEventHandler(object sender, SessionEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void UpdateEventHandler(object sender, UpdateEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
internal delegate void RefreshEventHandler(object sender, RefreshEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
internal delegate void SaveEventHandler(object sender, SaveEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void DeleteEventHandler(object sender, DeleteEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void MoveEventHandler(object sender, MoveEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void CopyEventHandler(object sender, CopyEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ExpireEventHandler(object sender, ResultCompletedEventArgs e);
