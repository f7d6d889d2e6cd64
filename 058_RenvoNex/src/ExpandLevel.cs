using Spire.License;

[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[System.Serializable()]
internal enum ExpandLevel
{
    grk = 0,
    grl = 1,
    grm = 2,
    grn = 3,
    gro = 4,
    grp = 5,
}
