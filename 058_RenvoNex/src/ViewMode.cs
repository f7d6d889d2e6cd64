/// <summary>
/// Five view values, View0 to View4, numbered 0 to 4, which XmlSerializer serializes by member
/// name.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[global::System.SerializableAttribute()]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum ViewMode
{
    View0,
    View1,
    View2,
    View3,
    View4,
}
