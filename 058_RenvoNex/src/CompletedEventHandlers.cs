using System.CodeDom.Compiler;
using System.ComponentModel;

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ConnectCompletedHandler(object sender, ConnectCompletedArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void FetchCompletedHandler(object sender, FetchCompletedArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ReadCompletedHandler(object sender, ReadCompletedArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void WriteCompletedHandler(object sender, ResultCompletedEventArgs3 e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void DownloadCompletedHandler(object sender, OperationCompletedEventArgs4 e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ParseCompletedHandler(object sender, GetFolderCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.42")]
internal delegate void ListCompletedHandler(object sender, ListCompletedArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void SearchCompletedHandler(object sender, ResponseCompletedEventArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void StoreCompletedHandler(object sender, StoreCompletedArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void DeleteCompletedHandler(object sender, InvokeCompletedEventArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void CopyCompletedHandler(object sender, OperationCompletedEventArgs2 e);

[GeneratedCode("wsdl", "2.0.50727.42")]
internal delegate void MoveCompletedHandler(object sender, MoveCompletedArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void SaveCompletedHandler(object sender, FindItemCompletedEventArgs e);

internal delegate void OpenCompletedHandler(object sender, OpenCompletedArgs e);

internal delegate ConnectionHandle ConnectCallback(CachedEntry entry);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void UploadCompletedHandler(object sender, UploadCompletedArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void LoginCompletedHandler(object sender, LoginCompletedArgs e);

internal delegate void SyncCompletedHandler(object sender, LogoutCompletedArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void LogoutCompletedHandler(object sender, ValidateCompletedArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ValidateCompletedHandler(object sender, ResultCompletedEventArgs e);

internal delegate void AsyncOperationHandler(object sender, AsyncCompletedEventArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void RefreshCompletedHandler(object sender, ItemCompletedEventArgs2 e);

internal delegate object TemplateValue(object[] args);

internal delegate void CancelCompletedHandler(object sender, CancelCompletedArgs e);

[GeneratedCode("wsdl", "2.0.50727.42")]
internal delegate void ExportCompletedHandler(object sender, ExportCompletedArgs e);
