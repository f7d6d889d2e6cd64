using System.CodeDom.Compiler;
using System.ComponentModel;

// Completed-event handlers of the web-service proxy's async calls under #if RENVONEX_EWS_EVENTS: their event-argument
// types are declared in no copy and nothing compiled names these delegates.
#if RENVONEX_EWS_EVENTS
[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ConnectCompletedHandler(object sender, ConnectCompletedArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void FetchCompletedHandler(object sender, FetchCompletedArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ReadCompletedHandler(object sender, ReadCompletedArgs e);
#endif

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void WriteCompletedHandler(object sender, ResultCompletedEventArgs3 e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void DownloadCompletedHandler(object sender, OperationCompletedEventArgs4 e);

#if RENVONEX_EWS_EVENTS
[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ParseCompletedHandler(object sender, GetFolderCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.42")]
internal delegate void ListCompletedHandler(object sender, ListCompletedArgs e);
#endif

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void SearchCompletedHandler(object sender, ResponseCompletedEventArgs e);

#if RENVONEX_EWS_EVENTS
[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void StoreCompletedHandler(object sender, StoreCompletedArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void DeleteCompletedHandler(object sender, InvokeCompletedEventArgs e);
#endif

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void CopyCompletedHandler(object sender, OperationCompletedEventArgs2 e);

#if RENVONEX_EWS_EVENTS
[GeneratedCode("wsdl", "2.0.50727.42")]
internal delegate void MoveCompletedHandler(object sender, MoveCompletedArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void SaveCompletedHandler(object sender, FindItemCompletedEventArgs e);

internal delegate void OpenCompletedHandler(object sender, OpenCompletedArgs e);
#endif

internal delegate ConnectionHandle ConnectCallback(CachedEntry entry);

#if RENVONEX_EWS_EVENTS
[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void UploadCompletedHandler(object sender, UploadCompletedArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void LoginCompletedHandler(object sender, LoginCompletedArgs e);

internal delegate void SyncCompletedHandler(object sender, LogoutCompletedArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void LogoutCompletedHandler(object sender, ValidateCompletedArgs e);
#endif

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ValidateCompletedHandler(object sender, ResultCompletedEventArgs e);

internal delegate void AsyncOperationHandler(object sender, AsyncCompletedEventArgs e);

#if RENVONEX_EWS_EVENTS
[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void RefreshCompletedHandler(object sender, ItemCompletedEventArgs2 e);
#endif

internal delegate object TemplateValue(object[] args);

#if RENVONEX_EWS_EVENTS
internal delegate void CancelCompletedHandler(object sender, CancelCompletedArgs e);

[GeneratedCode("wsdl", "2.0.50727.42")]
internal delegate void ExportCompletedHandler(object sender, ExportCompletedArgs e);
#endif
