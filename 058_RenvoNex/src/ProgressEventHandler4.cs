/// <summary>
/// Event handler type that takes a sender and ResultCompletedEventArgs3.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
internal delegate void ProgressEventHandler4(object sender, ResultCompletedEventArgs3 e);
