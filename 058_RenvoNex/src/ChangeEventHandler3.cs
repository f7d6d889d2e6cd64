/// <summary>
/// Event handler type that takes a sender and ChangeEventArgs3.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
internal delegate void ChangeEventHandler3(object sender, ChangeEventArgs3 e);
