using Spire.License;

[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
internal delegate void ContactEventHandler(object sender, ResultCompletedEventArgs e);
