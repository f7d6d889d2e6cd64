namespace RenvoNex.Outlook
{
    /// <summary>
    /// Contract for one recipient. Only DisplayName and EmailAddress are settable; the type, class
    /// and code page come from the stored data.
    /// </summary>
    public interface IOutlookRecipient
    {
        /// <summary>
        /// Name displayed on outlook display names.
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Address type of the recipient.
        /// </summary>
        string AddressType { get; }

        /// <summary>
        /// The email address of the recipient.
        /// </summary>
        string EmailAddress { get; set; }

        /// <summary>
        /// The organization email address of the recipient.
        /// </summary>
        string OrganizationEmailAddress { get; }

        /// <summary>
        /// Type of the recipient.
        /// </summary>
        OutlookRecipientType RecipientType { get; }

        /// <summary>
        /// Class of the current recipient represents.
        /// </summary>
        OutlookObjectType RecipientClass { get; }

        /// <summary>
        /// Internal code page.
        /// </summary>
        int CodePage { get; }
    }
}
