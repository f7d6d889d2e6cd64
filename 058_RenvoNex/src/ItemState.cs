using Spire.License;

[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[System.Serializable()]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum ItemState
{
    uwh = 0,
    uwi = 1,
    uwj = 2,
    uwk = 3,
    uwl = 4,
    uwm = 5,
    uwn = 6,
    uwo = 7,
    uwp = 8,
}
