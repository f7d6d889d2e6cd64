/// <summary>
/// An Off/On switch serialized by member name; Off is zero and therefore the default value.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[global::System.SerializableAttribute()]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum ToggleState4
{
    Off,
    On,
}
