namespace RenvoNex.Outlook
{
    #region using statements

    using System;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Net.Sockets;
    using System.IO;
    using Spire;
    using RenvoNex;

    #endregion

    ///<summary>
    /// An item of outlook file data.
    ///</summary>
    public partial class OutlookItem: IOutlookMessageImpl
    {
        #region OutlookItem()

        ///<summary>
        /// Initializes a new instance of the OutlookItem class.
        ///</summary>
        public OutlookItem()
        {
            this.message = new OutlookMessage2();
        }

        ///<summary>
        /// Initializes a new instance of the OutlookItem class.
        ///</summary>
        ///<param name="from">Indicates the e-mail sender.</param>
        ///<param name="to">Indicates the e-mail addressee.</param>
        ///<param name="subject">Indicates the e-mail subject.</param>
        ///<param name="body">Indicates the e-mail body.</param>
        public OutlookItem(string from, string to, string subject, string body)
        {
            this.message = new OutlookMessage2(from, to, subject, body);
        }
        public OutlookItem(string from, string to, string subject, string body, bool isUnicode)
        {
            this.message = new OutlookMessage2(from, to, subject, body, isUnicode?ResultOrder.Unicode:ResultOrder.Ansi);
        }
        #endregion

        internal OutlookItem(OutlookMessage2 source)
        {
            this.message = source;
        }

        ///<summary>
        /// The importance of the message.
        ///</summary>
        public OutlookImportance Importance
        {
            get
            {
                return this.message.GetImportance();
            }
        }

        ///<summary>
        /// The sensitivity of the message.
        ///</summary>
        public OutlookSensitivity Sensitivity
        {
            get
            {
                return this.message.GetSensitivity();
            }
        }

        ///<summary>
        /// The message body in RTF format.
        ///</summary>
        public string BodyRtf
        {
            get
            {
                return this.message.GetBodyRtf();
            }
            set
            {
                this.message.SetBodyRtf(value);
            }
        }

        ///<summary>
        /// The message body in Html format.
        ///</summary>
        public string BodyHtml
        {
            get
            {
                return this.message.GetBodyHtml();
            }
        }

        ///<summary>
        /// Gets the content type of the message body. 
        ///</summary>
        public OutlookContentType OutlookType
        {
            get
            {
                return this.message.GetContentType();
            }
        }

        ///<summary>
        /// The contact email address (if any) to which replies should be sent. 
        ///</summary>
        public string ReplyTo
        {
            get
            {
                return this.message.GetReplyTo();
            }
            set
            {
                this.message.SetReplyTo(value);
            }
        }

        ///<summary>
        /// The message body.
        ///</summary>
        public string Body
        {
            get{
                return this.message.GetBody();
            }
        }

        ///<summary>
        /// Gets the normalized subject for message. 
        ///</summary>
        public string NormalizedSubject
        {
            get
            {
                return this.message.GetNormalizedSubject();
            }
        }

        ///<summary>
        /// Gets the display-to for message.
        ///</summary>
        public string DisplayTo
        {
            get{
                return this.message.GetDisplayTo();
            }
        }

        ///<summary>
        /// Gets the display-name-prefix for message.
        ///</summary>
        public string DisplayNamePrefix
        {
            get
            {
                return this.message.GetDisplayNamePrefix();
            }
        }

        ///<summary>
        /// Gets the display-name for message.
        ///</summary>
        public string DisplayName
        {
            get
            {
                return this.message.GetDisplayName();
            }
        }

        ///<summary>
        /// Gets the display-cc for message.
        ///</summary>
        public string DisplayCc
        {
            get
            {
                return this.message.GetDisplayCc();
            }
        }

        ///<summary>
        /// Gets the display-bcc for message.
        ///</summary>
        public string DisplayBcc
        {
            get
            {
                return this.message.GetDisplayBcc();
            }
        }

        ///<summary>
        /// Gets or sets the sender email.
        ///</summary>
        public string SenderEmailAddress
        {
            get
            {
                return this.message.GetSenderEmailAddress();
            }
            set
            {
                this.message.SetSenderEmailAddress(value);
            }
        }

        ///<summary>
        /// Gets address type of sender.
        ///</summary>
        public string SenderAddressType
        {
            get
            {
                return this.message.GetSenderAddressType();
            }
        }

        ///<summary>
        /// Gets or sets the sender name
        ///</summary>
        public string SenderName
        {
            get
            {
                return this.message.GetSenderName();
            }
            set
            {
                this.message.SetSenderName(value);
            }
        }

        ///<summary>
        /// Gets transport message headers.
        ///</summary>
        public string TransportMessageHeaders
        {
            get
            {
                return this.message.GetTransportMessageHeaders();
            }
        }

        ///<summary>
        /// Gets internet message id.
        ///</summary>
        public string InternetMessageId
        {
            get
            {
                return this.message.GetInternetMessageId();
            }
        }

        ///<summary>
        /// Gets conversation topic.
        ///</summary>
        public string ConversationTopic
        {
            get
            {
                return this.message.GetConversationTopic();
            }
        }

        ///<summary>
        /// Gets or sets sent representing email address.
        ///</summary>
        public string SentRepresentingEmailAddress
        {
            get
            {
                return this.message.GetSentRepresentingEmailAddress();
            }
            set
            {
                ((IOutlookMessageImpl)this.message).SentRepresentingEmailAddress = value;
            }
        }

        ///<summary>
        /// Gets sent representing address type.
        ///</summary>
        public string SentRepresentingAddressType
        {
            get
            {
                return this.message.GetSentRepresentingAddressType();
            }
        }

        ///<summary>
        /// Gets or sets sent representing name.
        ///</summary>
        public string SentRepresentingName
        {
            get
            {
                return this.message.GetSentRepresentingName();
            }
            set
            {
                this.message.SetSentRepresentingName(value);
            }
        }

        ///<summary>
        /// The prefix of the subject.
        ///</summary>
        public string SubjectPrefix
        {
            get
            {
                return this.message.GetSubjectPrefix();
            }
        }

        ///<summary>
        /// The subject of the message.
        ///</summary>
        public string Subject
        {
            get
            {
                return this.message.GetSubject();
            }
            set
            {
                this.message.SetSubject(value);
            }
        }

        ///<summary>
        /// The type of outlook message.
        ///</summary>
        public string MessageClass
        {
            get
            {
                return this.message.GetMessageClass();
            }
        }

        ///<summary>
        /// Gets outlook attachment collection.
        ///</summary>
        public OutlookAttachmentCollection Attachments
        {
            get {
                return this.message.GetAttachments();
            }
        }

        ///<summary>
        /// Gets outlook recipient collection.
        ///</summary>
        public OutlookRecipientCollection Recipients
        {
            get {
                return this.message.GetRecipients();
            }
        }

        ///<summary>
        /// Gets or sets the date the message was sent.
        ///</summary>
        public DateTime ClientSubmitTime
        {
            get{
                return this.message.GetClientSubmitTime();
            }
            set{
                this.message.SetClientSubmitTime(value);
            }
        }

        ///<summary>
        /// Gets or sets the date the message was delivered.
        ///</summary>
        public DateTime DeliveryTime
        {
            get{
                return this.message.GetDeliveryTime();
            }
            set{
                this.message.SetDeliveryTime(value);
            }
        }

        ///<summary>
        /// Gets extension items for Outlook.
        ///</summary>
        public OutlookHeaderCollection OutlookHeaders
        {
            get{
                return this.message.GetOutlookHeaders();
            }
        }

        ///<summary>
        /// Gets message flags.
        ///</summary>
        public OutlookMessageFlags Flags
        {
            get{
                return this.message.GetFlags();
            }
        }

        ///<summary>
        /// Gets message body charset codepage of Outlook message.
        ///</summary>
        public int CodePage
        {
            get{
                return this.message.CodePage;
            }
        }

        ///<summary>
        /// Set message flags.
        ///</summary>
        ///<param name="flags">Indicates the message flags.</param>
        public void SetMessageFlags(OutlookMessageFlags flags)
        {
            this.message.SetMessageFlags(flags);
        }

        public void LoadMailMessage(MailMessage mailMessage)
        {
            this.message = OutlookMessage2.FromMessageData(mailMessage.GetCore());
        }
        public void LoadMailMessage(MailMessage mailMessage, bool isUnicode)
        {
            this.message = OutlookMessage2.ParseMessageWithOptions(mailMessage.GetCore(),isUnicode?ResultOrder.Unicode:ResultOrder.Ansi);
        }
        public void LoadFromFile(string fileName)
        {
            this.message = OutlookMessage2.OpenMessage(fileName);
        }
        public void LoadFromStream(Stream stream)
        {
            this.message = OutlookMessage2.FromStream(stream);
        }
        public void LoadFromTnefFile(string fileName)
        {
            this.message = OutlookMessage2.LoadFromFile(fileName);
        }
        public void LoadFromTnefStream(Stream stream)
        {
            this.message = OutlookMessage2.ReadFromStream(stream);
        }
        public void SaveAsTnef(Stream stream)
        {
            this.message.SaveAsTnef(stream);
        }
        public void SaveAsTnef(string fileName)
        {
            this.message.SaveAsTnefFile(fileName);
        }
        public void SaveToStream(string fileName)
        {
            this.message.SaveToStream(fileName);
        }
        public void SaveToStream(Stream stream)
        {
            this.message.WriteTo(stream);
        }

        public void SetBodyContent(string content, OutlookContentType contentType)
        {
            this.message.SetBodyContent(content, contentType);
        }

        ///<summary>
        ///Releases all resources used by this OutlookItem.
        ///</summary>
        public void Dispose()
        {
            this.message.ReleaseResources();
        }

        internal OutlookMessage2 GetMessage() {
            return this.message;
        }
    }
}
