/// <summary>
/// Event handler type that takes a sender and ClosedEventArgs.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
internal delegate void ClosedEventHandler(object sender, ClosedEventArgs e);
