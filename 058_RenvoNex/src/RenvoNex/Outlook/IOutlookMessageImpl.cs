namespace RenvoNex.Outlook
{
    /// <summary>
    /// Contract for an Outlook message. Most properties are read-only; only body RTF, reply-to,
    /// sender, representing, subject and times can be set. Dispose is declared here without
    /// IDisposable, so a using block needs the implementing type to declare IDisposable as well.
    /// </summary>
    public interface IOutlookMessageImpl
    {
        /// <summary>
        /// Importance of the message.
        /// </summary>
        OutlookImportance Importance { get; }

        /// <summary>
        /// Sensitivity of the message
        /// </summary>
        OutlookSensitivity Sensitivity { get; }

        /// <summary>
        /// Content of the message in RTF format.
        /// </summary>
        string BodyRtf { get; set; }

        /// <summary>
        /// Content of the message in HTML format.
        /// </summary>
        string BodyHtml { get; }

        /// <summary>
        /// Outlook internal format of the message.
        /// </summary>
        OutlookContentType OutlookType { get; }

        /// <summary>
        /// The e-mail addresses where replies are to be sent.
        /// </summary>
        string ReplyTo { get; set; }

        /// <summary>
        /// Content of the message in Plain Text format.
        /// </summary>
        string Body { get; }

        /// <summary>
        /// Normalized message subject without prefix.
        /// </summary>
        string NormalizedSubject { get; }

        /// <summary>
        /// Display representation of the list of To recipients for the message.
        /// </summary>
        string DisplayTo { get; }

        /// <summary>
        /// Prefix for the display name of the message.
        /// </summary>
        string DisplayNamePrefix { get; }

        /// <summary>
        /// Display name of the message.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Display representation of the Cc recipients for the message.
        /// </summary>
        string DisplayCc { get; }

        /// <summary>
        /// Display representation of the Bcc recipients for the message.
        /// </summary>
        string DisplayBcc { get; }

        /// <summary>
        /// E-mail aliase for the sender of the message
        /// </summary>
        string SenderEmailAddress { get; set; }

        /// <summary>
        /// E-Mail Address Type of the sender of the message
        /// </summary>
        string SenderAddressType { get; }

        /// <summary>
        /// Display name of the sender that is listed on the message.
        /// </summary>
        string SenderName { get; set; }

        /// <summary>
        /// TransportMessageHeaders of the message as it was received by the message store.
        /// </summary>
        string TransportMessageHeaders { get; }

        /// <summary>
        /// Internet message identifier for the message.
        /// </summary>
        string InternetMessageId { get; }

        /// <summary>
        /// Primary subject text for each of the items in a conversation.
        /// </summary>
        string ConversationTopic { get; }

        /// <summary>
        /// E-mail Address of a delegate user that a proxy user is sending the mail item.
        /// </summary>
        string SentRepresentingEmailAddress { get; set; }

        /// <summary>
        /// E-Mail Address Type of a delegate user that a proxy user is sending the mail item.
        /// </summary>
        string SentRepresentingAddressType { get; }

        /// <summary>
        /// Delegate user on whose behalf the mail item is sent.
        /// 
        /// </summary>
        string SentRepresentingName { get; set; }

        /// <summary>
        /// Subject Prefix of the message. 
        /// </summary>
        string SubjectPrefix { get; }

        /// <summary>
        /// Subject (or title) of the message.
        /// </summary>
        string Subject { get; set; }

        /// <summary>
        /// Class of the message object.
        /// </summary>
        string MessageClass { get; }

        /// <summary>
        /// Attachments of the message.
        /// </summary>
        OutlookAttachmentCollection Attachments { get; }

        /// <summary>
        /// Recipients of the message. 
        /// </summary>
        OutlookRecipientCollection Recipients { get; }

        /// <summary>
        /// Date and time when the mail item is posted to the Exchange Server.
        /// </summary>
        System.DateTime ClientSubmitTime { get; set; }

        /// <summary>
        /// Date and time when the message was delivered to its destination by the transport provider.
        /// </summary>
        System.DateTime DeliveryTime { get; set; }

        /// <summary>
        /// Header collection of the message, read-only at this level.
        /// </summary>
        OutlookHeaderCollection OutlookHeaders { get; }

        /// <summary>
        /// Boolean visible message flags.
        /// </summary>
        OutlookMessageFlags Flags { get; }

        /// <summary>
        /// Internal code page.
        /// </summary>
        int CodePage { get; }

        /// <summary>
        /// Sets the flags associated with the current message.
        /// </summary>
        /// <param name="flags">The message flags to use in the message.</param>
        void SetMessageFlags(OutlookMessageFlags flags);

        /// <summary>
        /// Save the message in the TNEF format.
        /// </summary>
        /// <param name="stream">The stream to save</param>
        void SaveAsTnef(System.IO.Stream stream);

        /// <summary>
        /// Save the message in the TNEF format.
        /// </summary>
        /// <param name="fileName">The name of the file</param>
        void SaveAsTnef(string fileName);

        /// <summary>
        /// Saves the current message to the specified file.
        /// </summary>
        /// <param name="fileName">The full path of the file to which to save in MSG format.</param>
        void SaveToStream(string fileName);

        /// <summary>
        /// Saves the current message to the specified stream.
        /// </summary>
        /// <param name="stream">The stream to which to save in MSG format.</param>
        void SaveToStream(System.IO.Stream stream);

        /// <summary>
        /// Sets the body to the input content in the specified string format.
        /// </summary>
        /// <param name="content">The string content.</param>
        /// <param name="contentType">The string format type of the content.</param>
        void SetBodyContent(string content, OutlookContentType contentType);

        /// <summary>
        /// Releases the current OutlookMessage instance and returns the resources associated with it to the system.
        /// </summary>
        void Dispose();
    }
}
