/// <summary>
/// Six values, Scheme0 to Scheme5, numbered 0 to 5, which XmlSerializer maps to and from their
/// member names.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[global::System.SerializableAttribute()]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum ColorScheme
{
    Scheme0,
    Scheme1,
    Scheme2,
    Scheme3,
    Scheme4,
    Scheme5,
}
