/*
 * A tracked message's outcome, serialized by member name; because Unsuccessful is zero, an unset
 * value reads as Unsuccessful rather than Pending.
 */
namespace RenvoNex.Outlook
{
    /// <summary>
    /// Specifies the delivery status of a message.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
    #region public enum MessageTrackingDeliveryStatusType
    public enum MessageTrackingDeliveryStatusType
    {
        Unsuccessful,

        Pending,

        Delivered,

        Transferred,

        /// <summary>
        /// Read comes last, with value 4; declaration order sets only the numbers, while the XML
        /// text uses the names.
        /// </summary>
        Read,
    }
    #endregion
}
