/*
 * Copies the fields of a MessageInfo tracking result into a record of sender, recipients,
 * timestamp and identifiers, all read once in the constructor. The getters only return these
 * stored values, except GetRecipients, which hands back the result of wsz on the collection.
 */
using System;
using RenvoNex.Implementation.Webservice;
using RenvoNex.Implementation.Webservice.Reference;
using RenvoNex;

internal sealed class DeliveryTrackingInfo {
    
    private string messageId;
    
    private RenvoNex.MailAddressCollection recipients = new RenvoNex.MailAddressCollection();
    
    private MailAddress sender;
    
    private DateTime timestamp;
    
    private string trackingId;
    
    private string trackingTag;

    /// <summary>
    /// Rejects a null result. The conversation topic becomes the tracking id, the internet message
    /// id becomes the tracking tag, and the subject becomes the message id.
    /// </summary>
    internal DeliveryTrackingInfo(MessageInfo trackingResult) {
        if ((trackingResult == null)) {
            throw new System.ArgumentNullException("trackingResult");
        }
        this.trackingId = trackingResult.GetConversationTopic();
        this.trackingTag = trackingResult.GetInternetMessageId();
        // A null recipient array leaves the collection empty rather than null; each entry is
        // wrapped in a new MailAddress, in order.
        if ((trackingResult.Recipients != null)) {
            int index = 0;
            while ((index < trackingResult.Recipients.Length)) {
                this.recipients.Add(new RenvoNex.MailAddress(trackingResult.Recipients[index]));
                index = (index + 1);
            }
        }
        // Without a sender, the field stays null and GetSender returns null.
        if ((trackingResult.GetSender() != null)) {
            this.sender = new RenvoNex.MailAddress(trackingResult.GetSender());
        }
        this.messageId = trackingResult.GetSubject();
        this.timestamp = trackingResult.GetDateSent();
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public string GetMessageId() {
        return this.messageId;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public RenvoNex.MailAddress GetSender() {
        return this.sender;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public RenvoNex.MailAddressCollection GetRecipients() {
        if ((this.recipients == null)) {
            return null;
        }
        return this.recipients.wsz();
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public DateTime GetTimestamp() {
        return this.timestamp;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public string GetTrackingId() {
        return this.trackingId;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public string GetTrackingTag() {
        return this.trackingTag;
    }
}
