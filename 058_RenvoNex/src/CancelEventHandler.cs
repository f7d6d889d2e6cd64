/// <summary>
/// Event handler type that takes a sender and ServiceCallCompletedEventArgs.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
internal delegate void CancelEventHandler(object sender, ServiceCallCompletedEventArgs e);
