namespace RenvoNex.Outlook
{
    /// <summary>
    /// Specifies the type of report details to return for messages that match the specified search criteria.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
    #region public enum MessageTrackingReportTemplateType
    public enum MessageTrackingReportTemplateType
    {
        /// <summary>
        /// Serialized by name as the schema value; the order makes Summary 0 and RecipientPath 1.
        /// </summary>
        Summary,
        RecipientPath,
    }
    #endregion
}
