/*
 * Two user kinds that XmlSerializer writes by member name; Default is zero, so an unset value
 * reads as Default.
 */
namespace RenvoNex.Outlook
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum DistinguishedUserType
    {
        Default,
        /// <summary>
        /// Value 1, the only alternative to Default.
        /// </summary>
        Anonymous,
    }
}
