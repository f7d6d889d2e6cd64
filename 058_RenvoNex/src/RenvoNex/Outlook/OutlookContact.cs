using RenvoNex;
using RenvoNex.Outlook;
using System;
using System.Collections.ObjectModel;
using System.IO;

namespace RenvoNex.Outlook {
    // OutlookAppointment represents a calendar event.
    public class OutlookAppointment : OutlookItem {
        private AppointmentAdapter adapter;

        /// <summary>
        /// A standalone appointment whose adapter has no owning message.
        /// </summary>
        public OutlookAppointment() {
            adapter = new AppointmentAdapter();
        }

        /// <summary>
        /// The adapter reads and writes the fields of the given owning message.
        /// </summary>
        internal OutlookAppointment(OutlookMessage2 owner) {
            adapter = new AppointmentAdapter(owner);
        }

        // Get a globally unique identifier of the appointment.
        public string Id {
            get {
                return adapter.ExtractUid();
            }
        }

        // Gets the message class of the appointment.
        public string AppointmentMessageClass {
            get {
                return adapter.GetMessageClass();
            }
        }

        // Get or set the free/busy status of the appointment.
        public OutlookBusyStatus BusyStatus {
            get {
                return adapter.GetBusyStatus();
            }
            set {
                adapter.SetBusyStatus(value);
            }
        }

        // Get or set the end time of the appointment.
        public DateTime EndTime {
            get {
                return adapter.GetEndTime();
            }

            set {
                adapter.SetEndTime(value);
            }
        }

        // Get or set the start time of the appointment.
        public System.DateTime StartTime {
            get {
                return adapter.GetStartTime();
            }

            set {
                adapter.SetStartTime(value);
            }
        }

        // Get or set a Boolean that indicates whether the event is an all-day event.
        public bool IsAllDayEvent {
            get {
                return adapter.GetIsAllDay();
            }
            set {
                adapter.SetIsAllDay(value);
            }
        }

        // Get or set the client intent of the appointment.
        public OutlookClientIntent ClientIntent {
            get {
                return adapter.GetClientIntent();
            }

            set {
                adapter.SetClientIntent(value);
            }
        }

        // Get or set a Boolean that is True if a reminder was set for the appointment; otherwise, False.
        public bool IsReminderSet {
            get {
                return adapter.GetHasAlarm();
            }

            set {
                adapter.SetHasAlarm(value);
            }
        }

        // Get or set the location of the appointment.
        public string Location {
            get {
                return adapter.GetLocation();
            }
            set {
                adapter.SetLocation(value);
            }
        }

        // Get the meeting status of the appointment.
        public OutlookMeetingState MeetingStatus {
            get {
                return adapter.GetMeetingState();
            }
        }

        // Get the recurrence pattern for an appointment.
        public IOutlookRecurrencePattern RecurrencePattern {
            get {
                // Each read asks the adapter again, so a change to the pattern made through the
                // adapter shows up on the next read.
                return adapter.GetRecurrence().GetRule();
            }
        }

        // Get or set the time zone for the start time of an appointment.
        public OutlookTimeZone StartTimeZone {
            get {
                return adapter.GetStartTimeZone().ToOutlookTimeZone();
            }
            set {
                // Only the time zone record is stored, not the OutlookTimeZone object. A null
                // value throws NullReferenceException before the adapter is reached.
                adapter.SetStartTimeZone(value.GetTimeZoneRecord());
            }
        }

        // Get or set the time zone for the end time of an appointment.
        public OutlookTimeZone EndTimeZone {
            get {
                return adapter.GetEndTimeZone().ToOutlookTimeZone();
            }
            set {
                // Only the record is stored, as with StartTimeZone, and a null value throws
                // NullReferenceException in the same way.
                adapter.SetEndTimeZone(value.GetTimeZoneRecord());
            }
        }

        // Get or set whether the attendee has proposed a new date and/or time for the meeting.
        public bool AppointmentCounterProposal {
            get {
                return adapter.GetIsResponse();
            }
            set {
                adapter.SetIsResponse(value);
            }
        }

        // Get or set an attendee request for the meeting originator to send a response.
        public bool ResponseRequested {
            get {
                // This is read from the same object the setter writes to, so a set value is seen
                // by the next get.
                return adapter.GetAttendees().IsReadOnly;
            }
            set {
                adapter.GetAttendees().IsReadOnly = value;
            }
        }

        // Saves the appointment in iCalendar format to a file.
        public void SaveAsiCalender(string fileName) {
            // The file name goes straight to the adapter, so path checks and overwrite behaviour
            // are decided there.
            adapter.SaveToFile(fileName);
        }

        // Saves the appointment in iCalendar format to a stream.
        public void SaveAsiCalender(Stream stream) {
            // The stream is passed on as given. This method neither rewinds nor closes it.
            adapter.SaveToStream(stream);
        }
    }

    // OutlookMessage represents an email message.
    public class OutlookMessage : OutlookItem {
        public OutlookMessage() { }
        internal OutlookMessage(OutlookMessage2 owner) : base(owner) { }
    }

    // OutlookContact represents a contact in Microsoft Outlook.
    public class OutlookContact : OutlookItem {
        /// <summary>
        /// Every contact field below is read and written through this adapter.
        /// </summary>
        private ContactAdapter adapter;

        /// <summary>
        /// Initializes a new instance of the Contact.
        /// </summary>
        public OutlookContact() {
            adapter = new ContactAdapter();
        }

        /// <summary>
        /// The adapter reads and writes the fields of the given owning message.
        /// </summary>
        internal OutlookContact(OutlookMessage2 owner) {
            adapter = new ContactAdapter(owner);
        }

        // Get or set the name of the contact's assistant.
        public string AssistentName {
            get {
                return adapter.GetWork().Assistant;
            }
            set {
                adapter.GetWork().Assistant = value;
            }
        }

        // Get or set the contact's birthday.
        public DateTime Birthday {
            get {
                return adapter.GetDates().Birthday;
            }

            set {
                adapter.GetDates().Birthday = value;
            }
        }

        // Get or set the business address of the contact.
        public OutlookContactAddress BusinessAddress {
            get {
                return adapter.GetAddresses().GetWorkAddress();
            }

            set {
                adapter.GetAddresses().SetWorkAddress(value);
            }
        }

        // Get or set fax numbers for the contact's business.
        public string BusinessFax {
            get {
                // The getter and the setter use the same fax object, so a value set here comes
                // back from the getter. HomeFax and PrimaryFax keep the same pairing with their
                // own fax objects.
                return adapter.GetEmails().GetSecondFax().FaxNumber;
            }

            set {
                adapter.GetEmails().GetSecondFax().FaxNumber = value;
            }
        }

        // Get or set the page on the Web server containing the business page for the contact.
        public string BusinessHomePage {
            get {
                return adapter.GetPersonal().BusinessHomePage;
            }

            set {
                adapter.GetPersonal().BusinessHomePage = value;
            }
        }

        // Get or set the primary business phone number for the contact.
        public string BusinessPhone {
            get {
                return adapter.GetPhones().GetWorkPhone();
            }

            set {
                adapter.GetPhones().SetWorkPhone(value);
            }
        }

        // Get or set the secondary business phone number for the contact.
        public string BusinessPhone2 {
            get {
                return adapter.GetPhones().GetOfficePhone();
            }

            set {
                adapter.GetPhones().SetOfficePhone(value);
            }
        }

        // Get or set the callback telephone number for the contact.
        public string CallbackPhone {
            get {
                return adapter.GetPhones().GetCallbackPhone();
            }

            set {
                adapter.GetPhones().SetCallbackPhone(value);
            }
        }

        // Get or set the telephone number for the contact's car telephone.
        public string CarPhone {
            get {
                return adapter.GetPhones().GetCarPhone();
            }
            set {
                adapter.GetPhones().SetCarPhone(value);
            }
        }

        // Get or set the mobile telephone number for the contact.
        public string MobilePhone {
            get {
                return adapter.GetPhones().GetCellPhone();
            }

            set {
                adapter.GetPhones().SetCellPhone(value);
            }
        }

        // Get or set the telephone number of the main phone at the contact's company.
        public string CompanyMainPhone {
            get {
                return adapter.GetPhones().GetCompanyPhone();
            }

            set {
                adapter.GetPhones().SetCompanyPhone(value);
            }
        }

        // Get or set the company for the contact.
        public string CompanyName {
            get {
                return adapter.GetWork().Organization;
            }

            set {
                adapter.GetWork().Organization = value;
            }
        }

        // Gets or sets the name of the computer network location of the Web site or other resource for the contact.
        public string ComputerNetworkName {
            get {
                return adapter.GetPersonal().ComputerNetworkName;
            }

            set {
                adapter.GetPersonal().ComputerNetworkName = value;
            }
        }

        // Get or set a value indicating the account number, identifier, or code that the contact's company uses to identify the contact in its system.
        public string CustomerId {
            get {
                return adapter.GetPersonal().CustomerId;
            }

            set {
                adapter.GetPersonal().CustomerId = value;
            }
        }

        // Get or set the department for the contact.
        public string DepartmentName {
            get {
                return adapter.GetWork().Department;
            }

            set {
                adapter.GetWork().Department = value;
            }
        }

        // Get or set the display name for the contact.
        public string DisplayName {
            get {
                return adapter.GetName().FullName;
            }

            set {
                adapter.GetName().FullName = value;
            }
        }

        // Get or set the display name prefix (Dr., Mr., Mrs., etc.) for the contact.
        public string DisplayNamePrefix {
            get {
                return adapter.GetName().Prefix;
            }

            set {
                adapter.GetName().Prefix = value;
            }
        }

        // Get or set the e-mail address of the contact.
        public OutlookEmailAddress Email1Address {
            get {
                return adapter.GetEmails().GetPrimaryEmail();
            }

            set {
                adapter.GetEmails().SetPrimaryEmail(value);
            }
        }

        // Get or set a secondary e-mail address for the contact.
        public OutlookEmailAddress Email1Address2 {
            get {
                return adapter.GetEmails().GetSecondaryEmail();
            }
            set {
                adapter.GetEmails().SetSecondaryEmail(value);
            }
        }

        public OutlookEmailAddress Email1Address3 {
            get {
                return adapter.GetEmails().GetTertiaryEmail();
            }
            set {
                adapter.GetEmails().SetTertiaryEmail(value);
            }
        }

        // Get or set the name under which the contact is to be filed.
        public string FileAs {
            get {
                return adapter.GetName().FileAs;
            }

            set {
                adapter.GetName().FileAs = value;
            }
        }

        // Get or set the location of the contact's FTP site.
        public string FtpSite {
            get {
                return adapter.GetPersonal().FtpSite;
            }

            set {
                adapter.GetPersonal().FtpSite = value;
            }
        }

        // Get or set a value indicating whether the contact is male or female.
        public OutlookGender Gender {
            get {
                return adapter.GetPersonal().Gender;
            }

            set {
                adapter.GetPersonal().Gender = value;
            }
        }

        // Get or set the contact's generation (for example, Jr., Sr., or 3rd).
        public string Generation {
            get {
                return adapter.GetName().Suffix;
            }

            set {
                adapter.GetName().Suffix = value;
            }
        }

        // Get or set the contact's first name.
        public string GivenName {
            get {
                return adapter.GetName().GivenName;
            }
            set {
                adapter.GetName().GivenName = value;
            }
        }

        // Get or set the contact's government identification number.
        public string GovernmentId {
            get {
                return adapter.GetPersonal().GovernmentId;
            }

            set {
                adapter.GetPersonal().GovernmentId = value;
            }
        }

        // Get or set a short description of the hobbies of the contact.
        public string Hobbies {
            get {
                return adapter.GetPersonal().Interests;
            }
            set {
                adapter.GetPersonal().Interests = value;
            }
        }


        // Get or set the physical address for the contact's home.
        public OutlookContactAddress HomeAddress {
            get {
                return adapter.GetAddresses().GetHomeAddress();
            }

            set {
                adapter.GetAddresses().SetHomeAddress(value);
            }
        }

        // Get or set a fax number for the contact's home fax machine.
        public string HomeFax {
            get {
                // Reads the FaxNumber of the same fax object the setter writes to.
                return adapter.GetEmails().GetThirdFax().FaxNumber;
            }

            set {
                adapter.GetEmails().GetThirdFax().FaxNumber = value;
            }
        }

        // Get or set the primary home phone number for the contact.
        public string HomePhone {
            get {
                return adapter.GetPhones().GetHomePhone();
            }

            set {
                adapter.GetPhones().SetHomePhone(value);
            }
        }

        // Gets or sets a secondary home phone number for the contact.
        public string HomePhone2 {
            get {
                return adapter.GetPhones().GetMainPhone();
            }
            set {
                adapter.GetPhones().SetMainPhone(value);
            }
        }

        // Gets or sets the initials of the contact.
        public string Initials {
            get {
                return adapter.GetName().Initials;
            }
            set {
                adapter.GetName().Initials = value;
            }
        }

        // Gets or sets Instant Messaging (IM) address of the contact.
        public string InstantMessengerAddress {
            get {
                return adapter.GetPersonal().IMAddress;
            }
            set {
                adapter.GetPersonal().IMAddress = value;
            }
        }

        // Gets or sets the free/busy address for the contact, specified as an Internet address.
        public string InternetFreeBusyAddress {
            get {
                return adapter.GetPersonal().InternetFreeBusyAddress;
            }
            set {
                adapter.GetPersonal().InternetFreeBusyAddress = value;
            }
        }

        // Gets or sets the ISDN number for the contact.
        public string Isdn {
            get {
                return adapter.GetPhones().GetIsdnPhone();
            }
            set {
                adapter.GetPhones().SetIsdnPhone(value);
            }
        }

        // Gets or sets the name of the manager of the contact.
        public string ManagerName {
            get {
                return adapter.GetWork().Manager;
            }
            set {
                adapter.GetWork().Manager = value;
            }
        }

        // Gets or sets the middle name of the contact.
        public string MiddleName {
            get {
                return adapter.GetName().AdditionalNames;
            }
            set {
                adapter.GetName().AdditionalNames = value;
            }
        }

        // Gets or sets the nickname for the contact.
        public string Nickname {
            get {
                return adapter.GetName().Nickname;
            }

            set {
                adapter.GetName().Nickname = value;
            }
        }

        // Gets or sets the location of the contact's office.
        public string OfficeLocation {
            get {
                return adapter.GetWork().Office;
            }
            set {
                adapter.GetWork().Office = value;
            }
        }

        // Gets or sets the alternate physical address for the contact.
        public OutlookContactAddress OtherAddress {
            get {
                return adapter.GetAddresses().GetOtherAddress();
            }
            set {
                adapter.GetAddresses().SetOtherAddress(value);
            }
        }

        // Gets or sets the other phone number for the contact.
        public string OtherPhone {
            get {
                return adapter.GetPhones().GetVoicePhone();
            }
            set {
                adapter.GetPhones().SetVoicePhone(value);
            }
        }

        // Gets or sets the telephone number for the contact's pager.
        public string PagerPhone {
            get {
                return adapter.GetPhones().GetPagerPhone();
            }
            set {
                adapter.GetPhones().SetPagerPhone(value);
            }
        }

        // Gets or sets the page on the Web server containing the personal Web site for the contact.
        public string PersonalHomePage {
            get {
                return adapter.GetPersonal().HomePage;
            }
            set {
                adapter.GetPersonal().HomePage = value;
            }
        }

        // Gets or sets the primary fax number for the contact.
        public string PrimaryFax {
            get {
                // The getter and the setter use the same fax object.
                return adapter.GetEmails().GetFirstFax().FaxNumber;
            }
            set {
                adapter.GetEmails().GetFirstFax().FaxNumber = value;
            }
        }

        // Gets or sets the primary phone number for the contact.
        public string PrimaryPhone {
            get {
                return adapter.GetPhones().GetPreferredPhone();
            }

            set {
                adapter.GetPhones().SetPreferredPhone(value);
            }
        }

        // Gets or sets the occupation or professional title of the contact.
        public string Profession {
            get {
                return adapter.GetWork().Role;
            }

            set {
                adapter.GetWork().Role = value;
            }
        }

        // Gets or sets the telephone number for the contact's radio telephone.
        public string RadioPhone {
            get {
                return adapter.GetPhones().GetRadioPhone();
            }

            set {
                adapter.GetPhones().SetRadioPhone(value);
            }
        }

        // Gets or sets the name of the contact's spouse or other life partner.
        public string SpouseName {
            get {
                return adapter.GetPersonal().SpouseName;
            }

            set {
                adapter.GetPersonal().SpouseName = value;
            }
        }

        // Gets or sets the last name of the contact.
        public string Surname {
            get {
                return adapter.GetName().FamilyName;
            }
            set {
                adapter.GetName().FamilyName = value;
            }
        }

        // Gets or sets the Telex number for the contact.
        public string Telex {
            get {
                return adapter.GetPhones().GetTelexPhone();
            }
            set {
                adapter.GetPhones().SetTelexPhone(value);
            }
        }

        // Gets or sets the contact's job title.
        public string Title {
            get {
                return adapter.GetWork().Title;
            }
            set {
                adapter.GetWork().Title = value;
            }
        }

        // Gets or sets the telephone number for the contact's TTY/TDD phone used by people with hearing impairments.
        public string TtyTddPhone {
            get {
                return adapter.GetPhones().GetTtyPhone();
            }
            set {
                adapter.GetPhones().SetTtyPhone(value);
            }
        }

        // Gets or sets the date on which the contact was married.
        public System.DateTime WeddingAnniversary {
            get {
                return adapter.GetDates().Anniversary;
            }

            set {
                adapter.GetDates().Anniversary = value;
            }
        }

        // Saves the contact in vCard format to a file.
        public void SaveAsContact(string fileName) {
            // The file name goes straight to the adapter, so path handling and overwriting are
            // decided there.
            adapter.SaveToFile(fileName);
        }

        // Saves the contact in vCard format to a stream.
        public void SaveAsContact(Stream stream) {
            // The stream is passed on as given. This method neither rewinds nor closes it.
            adapter.SaveToStream(stream);
        }
    }

    // OutlookAttachmentCollection saves and handles the OutlookAttachment items.
    public partial class OutlookAttachmentCollection : Collection<IOutlookAttachment> {
        // Initializes a new instance of the OutlookAttachmentCollection.
        public OutlookAttachmentCollection() { }

        /// <summary>
        /// The attachments added through this collection are bound to the owner taken from the
        /// given message. A null message throws NullReferenceException.
        /// </summary>
        public OutlookAttachmentCollection(OutlookMessage message) {
            ownerMessage = message.message;
        }

        /// <summary>
        /// With an owner set, Add and Insert bind each item to it and Add keeps its attachment flag
        /// up to date. The parameterless constructor leaves the owner null, so none of that
        /// happens.
        /// </summary>
        internal OutlookAttachmentCollection(OutlookMessage2 owner) {
            ownerMessage = owner;
        }

        // Adds a message attachment.
        public void Add(string attachmentName, byte[] data) {
            // An empty name is rejected just like a null one, and both throw ArgumentNullException
            // rather than ArgumentException.
            if (string.IsNullOrEmpty(attachmentName)) {
                throw new ArgumentNullException("attachmentName", "The attachmentName of attachment can't be null or empty.");
            }

            // A zero-length array passes this check. Only null is refused.
            if (data == null) {
                throw new ArgumentNullException("data", "The data of attachment can't be null.");
            }

            ResultOrder disposition = ResultOrder.Attachment;

            if (ownerMessage != null) {
                // Attachments added to an owned message get the Attachment disposition only when
                // the owner has its Unicode flag; otherwise they get 0. Without an owner the
                // disposition stays Attachment.
                disposition = ownerMessage.HasUnicodeFlag() ? ResultOrder.Attachment : 0;
            }

            // Count is read before the item is added, so each new attachment gets its position in
            // the collection. For example, the third attachment added to a collection of two gets
            // 2.
            IOutlookAttachment attachment = new OutlookAttachment(attachmentName, data, Count, disposition, false, ownerMessage != null ? ownerMessage.CodePageValue : default);
            Add(attachment);

            if (ownerMessage != null) {
                // This runs after the attachment is added, so the owner's attachment flag is set
                // once the collection holds at least one item.
                ownerMessage.EnsureAttachmentFlag();
            }
        }

        // Adds a message attachment.
        public void Add(IOutlookAttachment item) {
            // While an owner is set, the item must be an OutlookAttachment. Otherwise the 'as'
            // cast gives null and this call throws a NullReferenceException. The item is bound to
            // the owner before it enters the list.
            if (ownerMessage != null) {
                (item as OutlookAttachment).SetDocument(ownerMessage);
            }

            base.Add(item);
        }

        // Inserts the message attachment into the collection at the specified index.
        public void Insert(int index, IOutlookAttachment item) {
            // Insert binds the item to the owner the same way Add does, so items stay bound
            // whichever way they enter. The same rule applies: while an owner is set, the item
            // must be an OutlookAttachment.
            if (ownerMessage != null) {
                (item as OutlookAttachment).SetDocument(ownerMessage);
            }

            // If the index is below zero or above Count, base.Insert throws
            // ArgumentOutOfRangeException. The item has already been bound to the owner by then.
            base.Insert(index, item);
        }

        // Adds a message attachment.
        private void AddItem(IOutlookAttachment item) {
            // This goes through the public Add, so an item added here is also bound to the owner.
            Add(item);
        }

        // Removes an message attachment.
        private void RemoveItem(IOutlookAttachment item) {
            // Removing an item does not unbind it from the owner or clear the owner's attachment
            // flag.
            Remove(item);
        }

        // Removes a message attachment at the specified index.
        private void RemoveItemAt(int index) {
            // Like RemoveItem, this leaves the owner's attachment flag as it is, even when the
            // collection becomes empty.
            RemoveAt(index);
        }
    }

    // OutlookJournal represents a journal entry.
    public class OutlookJournal : OutlookItem {
        /// <summary>
        /// Every journal field is read and written through this one activity item, set once in each
        /// constructor.
        /// </summary>
        private readonly ActivityItem activity;

        // Initializes a new instance of the OutlookJournal.
        public OutlookJournal() {
            activity = new ActivityItem();
        }

        /// <summary>
        /// The activity item reads and writes the fields of the given owning message.
        /// </summary>
        internal OutlookJournal(OutlookMessage2 owner) {
            activity = new ActivityItem(owner);
        }

        // Gets the duration of the journal entry.
        public System.TimeSpan Duration {
            get {
                // There is no setter. Duration can only change through the activity item, for
                // example by setting StartTime or EndTime.
                return activity.GetDuration();
            }
        }

        // Get or set the end time of the journal entry.
        public System.DateTime EndTime {
            get {
                return activity.GetEndTime();
            }
            set {
                activity.SetEndTime(value);
            }
        }

        // Gets or sets the start time of the journal entry.
        public System.DateTime StartTime {
            get {
                return activity.GetStartTime();
            }

            set {
                activity.SetStartTime(value);
            }
        }

        // Gets the status of the journal entry.
        public OutlookDocumentStatus Status {
            get {
                // Read-only here. The status can only be changed through the activity item.
                return activity.GetStatus();
            }
        }

        // Gets or sets whether the journal entry has attachments.
        public bool HasAttachment {
            get {
                // True only when the activity type is exactly Attachment. Any other type reads as
                // false.
                return activity.GetActivityType() == ViewOptions.Attachment;
            }
            set {
                // Setting false writes type 0, not the earlier type. A later true always writes
                // Attachment.
                activity.SetActivityType(value ? ViewOptions.Attachment : 0);
            }
        }
    }
}
