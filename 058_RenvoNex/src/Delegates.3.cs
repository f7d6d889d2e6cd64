using System.CodeDom.Compiler;

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void OperationCompletedHandler(object sender, ResponseCompletedEventArgs2 e);

// Completed-event handlers of the web-service proxy's async calls under #if RENVONEX_EWS_EVENTS: their event-argument
// types are declared in no copy and nothing compiled names these delegates.
#if RENVONEX_EWS_EVENTS
[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ProgressChangedHandler(object sender, ItemEventArgs e);
#endif

internal delegate void NotifyHandler(object sender, object e);

internal delegate OperandValue ResolveHandler(CharSpan span, CodeEmitter emitter);

#if RENVONEX_EWS_EVENTS
[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ItemHandler(object sender, ReportEventArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void FolderHandler(object sender, FolderEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.42")]
internal delegate void ArgumentHandler(object sender, ArgumentDetails e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void StatusHandler(object sender, StatusDetails e);
#endif

internal delegate void EventCallback(object sender, ChangeEventArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ChangeHandler(object sender, GetResultCompletedEventArgs e);

#if RENVONEX_EWS_EVENTS
[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void RequestHandler(object sender, RequestEventArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ReplyHandler2(object sender, ReplyEventArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void UpdateHandler(object sender, UpdateEventArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void CallbackHandler(object sender, CallbackEventArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void AnswerHandler(object sender, AnswerEventArgs e);
#endif

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void BatchHandler(object sender, ResponseCompletedEventArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ContextHandler(object sender, ResponseCompletedEventArgs3 e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void FinishHandler(object sender, ItemCompletedEventArgs e);
