using Spire.License;

[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[System.Serializable()]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum RecurrenceKind
{
    xgz = 0,
    xha = 1,
    xhb = 2,
    xhc = 3,
    xhd = 4,
}
