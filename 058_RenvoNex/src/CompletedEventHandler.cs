/// <summary>
/// Event handler type that takes a sender and ItemResultCompletedEventArgs.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
internal delegate void CompletedEventHandler(object sender, ItemResultCompletedEventArgs e);
