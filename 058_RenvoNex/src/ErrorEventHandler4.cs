/// <summary>
/// Event handler type that takes a sender and ErrorEventArgs4.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
internal delegate void ErrorEventHandler4(object sender, ErrorEventArgs4 e);
