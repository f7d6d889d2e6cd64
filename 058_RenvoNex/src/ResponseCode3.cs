/// <summary>
/// Nine codes, Code0 to Code8, numbered 0 to 8, which XmlSerializer reads and writes under their
/// member names.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[global::System.SerializableAttribute()]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum ResponseCode3
{
    Code0,
    Code1,
    Code2,
    Code3,
    Code4,
    Code5,
    Code6,
    Code7,
    Code8,
}
