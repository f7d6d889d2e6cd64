/// <summary>
/// Three return modes, Mode0 to Mode2, that XmlSerializer serializes by member name; Mode0 is the
/// default.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[global::System.SerializableAttribute()]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum ReturnMode
{
    Mode0,
    Mode1,
    Mode2,
}
