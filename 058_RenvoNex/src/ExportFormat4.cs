/// <summary>
/// Five formats, Format0 to Format4, numbered 0 to 4; XmlSerializer reads and writes them by member
/// name.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[global::System.SerializableAttribute()]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum ExportFormat4
{
    Format0,
    Format1,
    Format2,
    Format3,
    Format4,
}
