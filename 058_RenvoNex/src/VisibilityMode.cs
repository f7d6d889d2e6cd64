using Spire.License;

[System.Serializable()]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum VisibilityMode
{
    ihn = 0,
    iho = 1,
}
