using Spire.License;

[System.Serializable()]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum ConnectionState
{
    xyf = 0,
    xyg = 1,
    xyh = 2,
    xyi = 3,
}
