using Spire.License;

[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[System.Serializable()]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum TimeZoneKind
{
    mlf = 0,
    mlg = 1,
    mlh = 2,
    mli = 3,
    mlj = 4,
}
