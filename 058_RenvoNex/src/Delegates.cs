using System.CodeDom.Compiler;

// Completed-event handlers of the web-service proxy's async calls under #if RENVONEX_EWS_EVENTS: their event-argument
// types are declared in no copy and nothing compiled names these delegates.
#if RENVONEX_EWS_EVENTS
[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ResolveCompletedHandler(object sender, ResolveCompletedEventArgs e);
#endif

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void FindCompletedHandler(object sender, FindCompletedEventArgs e);

#if RENVONEX_EWS_EVENTS
[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void GetCompletedHandler(object sender, CreateCompletedEventArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void UpdateCompletedHandler(object sender, UpdateCompletedEventArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void SendCompletedHandler(object sender, SendCompletedEventArgs e);
#endif

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void GetCompletedHandler2(object sender, ResultSetCompletedEventArgs e);

internal delegate void StateChangedHandler2(object sender, object state);

internal delegate Operand ResultSelector(CharSegment segment, BaseCodec codec);

#if RENVONEX_EWS_EVENTS
[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ExpandCompletedHandler(object sender, ExpandCompletedEventArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ArchiveCompletedHandler(object sender, ArchiveCompletedEventArgs e);

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal delegate void ReplyCompletedHandler(object sender, ReplyCompletedEventArgs e);
#endif

internal delegate Operand ResultMapper(CharSegment segment, BaseCodec codec);
