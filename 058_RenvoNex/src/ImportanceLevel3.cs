using Spire.License;

[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[System.Serializable()]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum ImportanceLevel3
{
    vuz = 0,
    vva = 1,
    vvb = 2,
    vvc = 3,
    vvd = 4,
}
