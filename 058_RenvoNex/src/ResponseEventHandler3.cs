/// <summary>
/// Event handler type that takes a sender and ResponseEventArgs3.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
internal delegate void ResponseEventHandler3(object sender, ResponseEventArgs3 e);
