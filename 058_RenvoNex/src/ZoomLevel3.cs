/// <summary>
/// Five zoom levels, Level0 to Level4, numbered 0 to 4; XmlSerializer writes them as their member
/// names.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[global::System.SerializableAttribute()]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum ZoomLevel3
{
    Level0,
    Level1,
    Level2,
    Level3,
    Level4,
}
