using System.Xml.Serialization;

// Exchange web-service proxy data class (UserConfigurationDictionaryEntryType: one entry of a user configuration's
// dictionary), missing from the library's generated proxy; Type.cs's PropertyBag (UserConfigurationType) lists them as
// "DictionaryEntry". No member is read by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class PropertyEntry
{
}
