/// <summary>
/// Eight states, State0 to State7, numbered 0 to 7; XmlSerializer writes them as their member names
/// in the attribute's XML namespace.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[global::System.SerializableAttribute()]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum DeliveryState
{
    State0,
    State1,
    State2,
    State3,
    State4,
    State5,
    State6,
    State7,
}
