/// <summary>
/// Event handler type that takes a sender and ResultEventArgs3.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
internal delegate void ResultEventHandler3(object sender, ResultEventArgs3 e);
