using Spire.License;

[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[System.Serializable()]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum PermissionLevel
{
    ddm = 0,
    ddn = 1,
    ddo = 2,
    ddp = 3,
    ddq = 4,
    ddr = 5,
    dds = 6,
    ddt = 7,
}
