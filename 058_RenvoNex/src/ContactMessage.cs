/*
 * Holds one contact as seven section objects (name, personal details, organization, phones, e-mail
 * and fax, postal addresses, dates) plus a subject, a note and a message class, and converts it
 * between several formats. Each constructor fills the sections from a different source: an
 * OutlookMessage, a set of DAV extended properties, a ContactRecord, a parsed vCard header list or
 * a ContactRecord2. Load reads a vCard and passes it to the vCard constructor. Save writes either
 * a vCard, through FromMailingAddressProperties and a ContactFilter, or the DAV propertyupdate XML
 * built by ToXml. ToMapiMessage and the implicit conversion build a ContactRecord, and
 * ToMessageStore rebuilds an OutlookMessage from the raw property table that only the
 * OutlookMessage constructor fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

/// <summary>
/// The constructors write the section fields directly, so a section can be null (see the
/// ContactRecord2 constructor), while the public setters never store null; every output method
/// therefore checks each section for null before reading it.
/// </summary>
internal sealed class ContactMessage : IAttachmentHost
{
    #region Fields

    /// <summary>
    /// These three values are set only in constructors; any constructor path that does not assign
    /// one leaves it null, and nothing can change them later.
    /// </summary>
    private readonly string messageClass;
    private readonly string note;
    private readonly string subject;
    private ContactName contactName;
    private ContactPhones phones;
    private VCardContact2 organization;
    private VCardContact emails;
    private PostalAddresses addresses;
    private ContactDates dates;
    private PersonalInfo personal;
    /// <summary>
    /// Raw property records keyed by their raw id. Only the OutlookMessage constructor fills this
    /// table; ToMessageStore passes it on as it stands, and FromMailingAddressProperties reads
    /// certificates from it.
    /// </summary>
    private PropertyTable properties;

    #endregion

    #region Constructors

    /// <summary>
    /// Creates empty sections through the setters; Subject, Note, MessageClass and the property
    /// table all stay null.
    /// </summary>
    public ContactMessage()
    {
        this.Name = new ContactName();
        this.Addresses = new PostalAddresses();
        this.Personal = new PersonalInfo();
        this.Organization = new VCardContact2();
        this.Dates = new ContactDates();
        this.Phones = new ContactPhones();
        this.Emails = new VCardContact();
    }

    internal ContactMessage(OutlookMessage messageImpl)
    {
        // The check is case-sensitive and accepts any class that begins with the prefix, including
        // longer class names; any other class throws before a section is built.
        if (!messageImpl.GetMessageClass().StartsWith("IPM.Contact"))
        {
            throw new InvalidOperationException("messageImpl сlass does not meet IPM.Contact");
        }

        // Every section reads its values from the same message object.
        this.contactName = new ContactName(messageImpl);
        this.personal = new PersonalInfo(messageImpl);
        this.organization = new VCardContact2(messageImpl);
        this.phones = new ContactPhones(messageImpl);
        this.emails = new VCardContact(messageImpl);
        this.addresses = new PostalAddresses(messageImpl);
        this.dates = new ContactDates(messageImpl);

        this.subject = messageImpl.GetSubject();

        this.messageClass = messageImpl.GetMessageClass();

        this.note = messageImpl.GetBodyText();

        this.properties = new PropertyTable();

        // Each record is stored under its raw id, so later lookups such as the certificate export
        // in FromMailingAddressProperties can find it by tag.
        foreach (PropertyItem pair in messageImpl.GetRecords().GetValues())
        {
            this.properties.Add(pair.RawId(), pair);
        }
    }

    internal ContactMessage(DavProperty[] extendedProperties)
    {
        // The table is a local variable, so the properties field stays null for contacts built
        // this way and ToMessageStore receives null.
        PropertyTable temp = new PropertyTable();

        // This must run before the section constructors, because each one reads from the table it
        // fills.
        ParseExtendedProperties(extendedProperties, temp);

        this.contactName = new ContactName(temp);
        this.personal = new PersonalInfo(temp);
        this.organization = new VCardContact2(temp);
        this.phones = new ContactPhones(temp);
        this.emails = new VCardContact(temp);
        this.addresses = new PostalAddresses(temp);
        this.dates = new ContactDates(temp);

        // The class is fixed; when a contentclass entry is present, ParseExtendedProperties has
        // already thrown for any non-person value.
        this.messageClass = "IPM.Contact";

        // The subject and note are copied only when their entries exist in the table; otherwise
        // they stay null.
        if (temp.EntryByKey(0x0037001E) != null)
        {
            this.subject = temp.EntryByKey(0x0037001E).ReadString();
        }

        if (temp.EntryByKey(0x1000001E) != null)
        {
            this.note = temp.EntryByKey(0x1000001E).ReadString();
        }
    }

    internal ContactMessage(ContactRecord sourceTask)
    {
        // ToLower makes the comparison case-insensitive but exact, so unlike the OutlookMessage
        // constructor a longer class name starting with IPM.Contact is rejected; a null
        // MessageClass throws NullReferenceException here.
        if (sourceTask.MessageClass.ToLower() != "ipm.contact")
        {
            throw new InvalidOperationException("messageImpl сlass does not meet IPM.Contact");
        }

        this.contactName = new ContactName(sourceTask);
        this.personal = new PersonalInfo(sourceTask);
        this.organization = new VCardContact2(sourceTask);
        this.phones = new ContactPhones(sourceTask);
        this.emails = new VCardContact(sourceTask);
        this.addresses = new PostalAddresses(sourceTask);
        this.dates = new ContactDates(sourceTask);

        this.subject = sourceTask.Subject;
        this.messageClass = sourceTask.MessageClass;
        // Without a body the note stays null.
        if (sourceTask.Body != null)
        {
            this.note = sourceTask.Body.Value;
        }
    }

    /// <summary>
    /// Builds the contact from parsed vCard lines; every Load overload ends up here.
    /// </summary>
    internal ContactMessage(VCardHeaderList properties)
    {
        if (properties == null)
        {
            throw new ArgumentNullException("properties");
        }

        this.contactName = new ContactName(properties);
        this.personal = new PersonalInfo(properties);
        this.organization = new VCardContact2(properties);
        this.phones = new ContactPhones(properties);
        this.emails = new VCardContact(properties);
        this.addresses = new PostalAddresses(properties);
        this.dates = new ContactDates(properties);

        // When the AGENT line has ReferenceKind 0, its content is parsed as a nested vCard whose
        // FN and TEL fill the assistant name and the assistant phone; AGENT lines of any other
        // kind are ignored.
        if (properties.Contains("AGENT"))
        {
            if (properties.GetHeader("AGENT").ReferenceKind == 0)
            {
                string agent = properties.GetHeader("AGENT").Content;
                // Line feeds in the embedded vCard become CRLF and escaped semicolons are
                // unescaped, so it can be parsed again as a separate UTF-8 vCard.
                agent = agent.Replace("\n", "\r\n").Replace("\\;", ";");
                // The nested text is parsed with the same VCardFile reader that Load uses, from an
                // in-memory UTF-8 copy.
                VCardHeaderList agentProperties;
                using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(agent)))
                {
                    agentProperties = VCardFile.ReadStream(stream, Encoding.UTF8);
                }

                if (agentProperties.Contains("FN"))
                {
                    this.organization.SetAssistant(agentProperties.GetHeader("FN").Content);
                }

                if (agentProperties.Contains("TEL"))
                {
                    this.phones.SetAssistantPhone(agentProperties.GetHeader("TEL").Content);
                }
            }
        }

        // The subject comes from the full name just read and the note from the personal section,
        // so both match the vCard content; the message class is fixed.
        this.subject = this.Name.FullName;

        this.messageClass = "IPM.Contact";

        this.note = this.personal.Notes;
    }

    /// <summary>
    /// Maps only a few flat fields. Personal details, addresses and dates stay null, organization,
    /// phones and e-mails stay null unless their source fields are non-empty, and the subject, note
    /// and message class also stay null.
    /// </summary>
    internal ContactMessage(ContactRecord2 contact)
    {
        if (contact != null)
        {
            // The middle name is passed as empty; the display name and nickname are set afterwards
            // and can be null.
            this.contactName = new ContactName(contact.FirstName, string.Empty, contact.LastName);
            this.contactName.FullName = contact.DisplayName;
            this.contactName.Nickname = contact.Nickname;

            // The organization is created when at least one of the four values is non-empty.
            // Example: only JobTitle set still creates it, with the other three passed as they
            // are, null or empty.
            if (!string.IsNullOrEmpty(contact.OrganizationName) || !string.IsNullOrEmpty(contact.JobTitle) || !string.IsNullOrEmpty(contact.Department) || !string.IsNullOrEmpty(contact.Office))
            {
                this.organization = new VCardContact2(contact.OrganizationName, contact.JobTitle, contact.Department, contact.Office);
            }

            if (!string.IsNullOrEmpty(contact.BusinessPhone))
            {
                // Only the work phone is filled from the business phone; no other phone type is
                // set.
                this.phones = new ContactPhones();
                this.phones.SetWorkPhone(contact.BusinessPhone);
            }

            if (!string.IsNullOrEmpty(contact.EmailAddress))
            {
                this.emails = new VCardContact(contact.EmailAddress);
            }
        }
        else
        {
            // Null input throws instead of producing an empty contact.
            throw new ArgumentNullException("contact");
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the information about contact.
    /// </summary>
    /// <value>
    /// The information about contact.
    /// </value>
    public ContactName Name
    {
        get
        {
            return this.contactName;
        }
        set
        {
            // Assigning null stores a new empty ContactName instead, so after any set the getter
            // cannot return null; every section setter below follows the same rule.
            this.contactName = (value != null) ? value : new ContactName();
        }
    }

    /// <summary>
    /// Gets or sets the additional information about the contact.
    /// </summary>
    /// <value>
    /// The additional information about the contact.
    /// </value>
    public PersonalInfo Personal
    {
        get
        {
            return this.personal;
        }
        set
        {
            this.personal = (value != null) ? value : new PersonalInfo();
        }
    }

    /// <summary>
    /// Gets or sets the information about the contact's business.
    /// </summary>
    /// <value>
    /// The information about the contact's business.
    /// </value>
    public VCardContact2 Organization
    {
        get
        {
            return this.organization;
        }
        set
        {
            this.organization = (value != null) ? value : new VCardContact2();
        }
    }

    /// <summary>
    /// Gets or sets the information about the contact's phone number.
    /// </summary>
    /// <value>
    /// The information about the contact's phone number.
    /// </value>
    public ContactPhones Phones
    {
        get
        {
            return this.phones;
        }
        set
        {
            this.phones = (value != null) ? value : new ContactPhones();
        }
    }

    /// <summary>
    /// Gets or sets the information about the contact's fax numbers and e-mail addresses.
    /// </summary>
    /// <value>
    /// The information about the contact's fax numbers and e-mail addresses.
    /// </value>
    public VCardContact Emails
    {
        get
        {
            return this.emails;
        }
        set
        {
            this.emails = (value != null) ? value : new VCardContact();
        }
    }

    /// <summary>
    /// Gets or sets the information about the contact's mailing address.
    /// </summary>
    /// <value>
    /// The information about the contact's mailing address.
    /// </value>
    public PostalAddresses Addresses
    {
        get
        {
            return this.addresses;
        }
        set
        {
            this.addresses = (value != null) ? value : new PostalAddresses();
        }
    }

    /// <summary>
    /// Gets or sets the contact's dates.
    /// </summary>
    /// <value>
    /// The contact's dates.
    /// </value>
    public ContactDates Dates
    {
        get
        {
            return this.dates;
        }
        set
        {
            this.dates = (value != null) ? value : new ContactDates();
        }
    }

    /// <summary>
    /// Read-only; null for contacts made with the parameterless or ContactRecord2 constructor.
    /// </summary>
    public string MessageClass
    {
        get
        {
            return this.messageClass;
        }
    }

    /// <summary>
    /// In ToMapiMessage the note becomes a plain-text body only when Personal is non-null; in the
    /// vCard it becomes a NOTE line.
    /// </summary>
    public string Note
    {
        get
        {
            return this.note;
        }
    }

    /// <summary>
    /// The vCard writer emits it as an FN line and ToXml as the httpmail subject.
    /// </summary>
    public string Subject
    {
        get
        {
            return this.subject;
        }
    }

    #endregion

    #region Methods

    public static ContactMessage Load(string filePath)
    {
        // A null or empty path throws ArgumentException before any file is opened.
        if (string.IsNullOrEmpty(filePath))
        {
            throw new ArgumentException("filePath is null or empty string", "filePath");
        }
        return new ContactMessage(VCardFile.ReadFile(filePath));
    }

    /// <summary>
    /// Uses ReadStream without an encoding argument; use the next overload to choose one.
    /// </summary>
    public static ContactMessage Load(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // A stream that cannot be read throws NotSupportedException before parsing.
        if (!stream.CanRead)
        {
            throw new NotSupportedException("stream does not support reading");
        }
        return new ContactMessage(VCardFile.ReadStream(stream));
    }

    public static ContactMessage Load(Stream stream, Encoding encoding)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        if (!stream.CanRead)
        {
            throw new NotSupportedException("stream does not support reading");
        }
        return new ContactMessage(VCardFile.ReadStream(stream, encoding));
    }

    /// <summary>
    /// Passes the raw table straight to OutlookMessage.FromProperties; for contacts not built from
    /// an OutlookMessage the table is null.
    /// </summary>
    public OutlookMessage ToMessageStore()
    {
        return OutlookMessage.FromProperties(this.properties);
    }

    public void Save(string filePath)
    {
        // Writes a vCard using the default filter.
        ContactFilter outParameters = ContactFilter.Default();
        this.Save(filePath, outParameters);
    }

    public void Save(string filePath, BinaryState format)
    {
        // Only VCard is accepted here; XML output is available only through the Stream overloads.
        if (format != BinaryState.VCard)
        {
            throw new NotSupportedException("the format is not supported");
        }
        ContactFilter outParameters = ContactFilter.Default();
        this.Save(filePath, outParameters);
    }

    public void Save(string filePath, KindedItem outParameters)
    {
        // Both arguments are checked before FileMode.Create creates or truncates the file, so bad
        // arguments leave an existing file untouched.
        if (string.IsNullOrEmpty(filePath))
        {
            throw new ArgumentException("filePath is null or empty string", "filePath");
        }
        if (outParameters == null)
        {
            throw new ArgumentNullException("outParameters");
        }
        // The using block closes the file even when the write throws.
        using (FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
        {
            this.Save(stream, outParameters);
        }
    }

    public void Save(Stream stream)
    {
        ContactFilter outParameters = ContactFilter.Default();
        this.Save(stream, outParameters);
    }

    public void Save(Stream stream, BinaryState format)
    {
        // VCard uses the default filter; Xml uses options from SaveOptionsFactory, and their Kind
        // decides which branch Save(Stream, KindedItem) takes.
        switch (format)
        {
            case BinaryState.VCard:
                ContactFilter outParameters = ContactFilter.Default();
                this.Save(stream, outParameters);
                return;

            case BinaryState.Xml:
                this.Save(stream, SaveOptionsFactory.Create());
                return;

            default:
                throw new NotSupportedException("the format is not supported");
        }
    }

    /// <summary>
    /// Every save ends here; the Kind of outParameters selects the format, and the stream is
    /// checked for null and writability first.
    /// </summary>
    public void Save(Stream stream, KindedItem outParameters)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        if (outParameters == null)
        {
            throw new ArgumentNullException("outParameters");
        }
        if (!stream.CanWrite)
        {
            throw new NotSupportedException("stream does not support writing");
        }

        switch (outParameters.Kind)
        {
            case BinaryState.VCard:
                // The VCard kind also requires the object to be a ContactFilter, because the
                // writer takes a filter; any other type reporting that Kind throws
                // ArgumentException.
                ContactFilter filter = outParameters as ContactFilter;
                if (filter == null)
                {
                    throw new ArgumentException("The specified outParameters has incorrect save format");
                }
                VCardFile.WriteStream(stream, this.FromMailingAddressProperties(), filter);
                return;

            case BinaryState.Xml:
                // XML output ignores every option except Kind; the whole document is built in
                // memory and then written in a single call.
                byte[] buffer = this.ToXml().ToArray();
                stream.Write(buffer, 0, buffer.Length);
                return;

            default:
                throw new NotSupportedException("the specified save format is not supported");
        }
    }

    public static implicit operator ContactRecord(ContactMessage contact)
    {
        // A null contact converts to null instead of throwing.
        return (contact != null) ? contact.ToMapiMessage() : null;
    }

    /// <summary>
    /// Copies each non-null section into a new ContactRecord; a null section leaves its record
    /// fields unset.
    /// </summary>
    public ContactRecord ToMapiMessage()
    {
        ContactRecord record = new ContactRecord();
        record.Subject = this.Subject;

        if (this.Name != null)
        {
            record.DisplayName = this.Name.FullName;
            record.Generation = this.Name.Suffix;
            record.GivenName = this.Name.GivenName;
            // Some pairs differ from their names: Initials takes Title, Generation takes Suffix
            // and MiddleName takes AdditionalNames; ToXml uses the same Title-to-initials pairing.
            record.Initials = this.Name.Title;
            record.MiddleName = this.Name.AdditionalNames;
            record.Nickname = this.Name.Nickname;
            record.Surname = this.Name.FamilyName;
            record.FileAs = this.Name.FileAs;
        }

        if (this.Personal != null)
        {
            record.BusinessHomePage = this.Personal.BusinessHomePage;
            // At most one IM address is written, always under the ImAddress1 key.
            if (!string.IsNullOrEmpty(this.Personal.ImAddress))
            {
                record.ImAddresses = new KeyValueEntry[1];
                KeyValueEntry imAddress = new KeyValueEntry();
                imAddress.Key = DictionaryKey.ImAddress1;
                imAddress.Value = this.Personal.ImAddress;
                record.ImAddresses[0] = imAddress;
            }
            // The note is copied only inside the Personal check, so with Personal null the record
            // gets no body even when Note is set.
            if (!string.IsNullOrEmpty(this.Note))
            {
                record.Body = new BodyPart();
                record.Body.BodyType1 = BodyFormat.Text;
                record.Body.Value = this.Note;
            }
            record.SpouseName = this.Personal.SpouseName;
        }

        if (this.Organization != null)
        {
            record.AssistantName = this.Organization.GetAssistant();
            record.CompanyName = this.Organization.GetOrganization();
            record.Department = this.Organization.GetDepartment();
            record.Manager = this.Organization.GetManager();
            record.OfficeLocation = this.Organization.GetOffice();
            record.Profession = this.Organization.GetRole();
            record.JobTitle = this.Organization.GetTitle();
        }

        if (this.Dates != null)
        {
            record.Birthday = this.Dates.GetBirthday();
            record.WeddingAnniversary = this.Dates.GetAnniversary();
        }

        if (this.Addresses != null)
        {
            // Addresses are collected in the order home, work, other, skipping null ones, then
            // copied into an array of exact size; with none set the array is empty, not null.
            // Example: only work and other set gives two entries, Business then Other.
            ArrayList addressList = new ArrayList();
            if (this.Addresses.HomeAddress != null)
            {
                PhysicalAddress home = new PhysicalAddress();
                home.Key = AddressType2.Home;
                home.Address = this.Addresses.HomeAddress.Street;
                home.City = this.Addresses.HomeAddress.City;
                home.Country = this.Addresses.HomeAddress.Country;
                home.PostalCode = this.Addresses.HomeAddress.PostalCode;
                home.State = this.Addresses.HomeAddress.StateOrProvince;
                addressList.Add(home);
            }
            if (this.Addresses.WorkAddress != null)
            {
                PhysicalAddress work = new PhysicalAddress();
                work.Key = AddressType2.Business;
                work.Address = this.Addresses.WorkAddress.Street;
                work.City = this.Addresses.WorkAddress.City;
                work.Country = this.Addresses.WorkAddress.Country;
                work.PostalCode = this.Addresses.WorkAddress.PostalCode;
                work.State = this.Addresses.WorkAddress.StateOrProvince;
                addressList.Add(work);
            }
            if (this.Addresses.OtherAddress != null)
            {
                PhysicalAddress other = new PhysicalAddress();
                other.Key = AddressType2.Other;
                other.Address = this.Addresses.OtherAddress.Street;
                other.City = this.Addresses.OtherAddress.City;
                other.Country = this.Addresses.OtherAddress.Country;
                other.PostalCode = this.Addresses.OtherAddress.PostalCode;
                other.State = this.Addresses.OtherAddress.StateOrProvince;
                addressList.Add(other);
            }
            record.PhysicalAddresses = new PhysicalAddress[addressList.Count];
            for (int i = 0; i < addressList.Count; i++)
            {
                record.PhysicalAddresses[i] = (PhysicalAddress)addressList[i];
            }
        }

        if (this.Emails != null)
        {
            ArrayList emailAddressList = new ArrayList();
            // An entry is added only when both the slot and its address are non-null; the key
            // follows the slot, not the position, so a missing primary still leaves the secondary
            // under EmailAddress2 at index 0.
            if (this.Emails.PrimaryAddress != null && this.Emails.PrimaryAddress.EmailAddress != null)
            {
                EmailAddress2 first = new EmailAddress2();
                first.Key = EmailKind.EmailAddress1;
                first.Value = this.Emails.PrimaryAddress.EmailAddress;
                emailAddressList.Add(first);
            }
            if (this.Emails.SecondaryEmail != null && this.Emails.SecondaryEmail.EmailAddress != null)
            {
                EmailAddress2 second = new EmailAddress2();
                second.Key = EmailKind.EmailAddress2;
                second.Value = this.Emails.SecondaryEmail.EmailAddress;
                emailAddressList.Add(second);
            }
            if (this.Emails.AlternateEmail != null && this.Emails.AlternateEmail.EmailAddress != null)
            {
                EmailAddress2 third = new EmailAddress2();
                third.Key = EmailKind.EmailAddress3;
                third.Value = this.Emails.AlternateEmail.EmailAddress;
                emailAddressList.Add(third);
            }
            record.EmailAddresses = new EmailAddress2[emailAddressList.Count];
            for (int i = 0; i < emailAddressList.Count; i++)
            {
                record.EmailAddresses[i] = (EmailAddress2)emailAddressList[i];
            }
        }

        // Fax numbers are kept in the e-mail section but written as phone entries, faxes first.
        // The list is built when either section exists, so PhoneNumbers stays null only when both
        // are null.
        if (this.Phones != null || this.Emails != null)
        {
            ArrayList phoneList = new ArrayList();
            if (this.Emails != null)
            {
                if (this.Emails.WorkFax != null)
                {
                    AddPhone(phoneList, PhoneKind.BusinessFax, this.Emails.WorkFax.FaxNumber);
                }
                if (this.Emails.HomeFax != null)
                {
                    AddPhone(phoneList, PhoneKind.HomeFax, this.Emails.HomeFax.FaxNumber);
                }
                if (this.Emails.PreferredFax != null)
                {
                    AddPhone(phoneList, PhoneKind.OtherFax, this.Emails.PreferredFax.FaxNumber);
                }
            }
            if (this.Phones != null)
            {
                // Each getter result goes through AddPhone, which drops empty values. Example: if
                // only GetCellPhone returns a number and there are no faxes, PhoneNumbers holds
                // one MobilePhone entry.
                AddPhone(phoneList, PhoneKind.AssistantPhone, this.Phones.GetAssistantPhone());
                AddPhone(phoneList, PhoneKind.BusinessPhone2, this.Phones.GetMainPhone());
                AddPhone(phoneList, PhoneKind.BusinessPhone, this.Phones.GetWorkPhone());
                AddPhone(phoneList, PhoneKind.Callback, this.Phones.GetCallbackPhone());
                AddPhone(phoneList, PhoneKind.CarPhone, this.Phones.GetCarPhone());
                AddPhone(phoneList, PhoneKind.CompanyMainPhone, this.Phones.GetCompanyPhone());
                // HomePhone2 takes GetHomePhone and HomePhone takes GetResolvedPhone; ToXml pairs
                // homephone2 and homePhone in the same way.
                AddPhone(phoneList, PhoneKind.HomePhone2, this.Phones.GetHomePhone());
                AddPhone(phoneList, PhoneKind.HomePhone, this.Phones.GetResolvedPhone());
                AddPhone(phoneList, PhoneKind.Isdn, this.Phones.GetIsdnPhone());
                AddPhone(phoneList, PhoneKind.MobilePhone, this.Phones.GetCellPhone());
                AddPhone(phoneList, PhoneKind.OtherTelephone, this.Phones.GetVoicePhone());
                AddPhone(phoneList, PhoneKind.Pager, this.Phones.GetPagerPhone());
                AddPhone(phoneList, PhoneKind.PrimaryPhone, this.Phones.GetPreferredPhone());
                AddPhone(phoneList, PhoneKind.RadioPhone, this.Phones.GetRadioPhone());
                AddPhone(phoneList, PhoneKind.Telex, this.Phones.GetTelexPhone());
            }
            record.PhoneNumbers = new PhoneEntry[phoneList.Count];
            for (int i = 0; i < phoneList.Count; i++)
            {
                record.PhoneNumbers[i] = (PhoneEntry)phoneList[i];
            }
        }

        return record;
    }

    /// <summary>
    /// Writes one DAV propertyupdate document with a single set/prop block into a new MemoryStream
    /// as UTF-8; Save reads the result through ToArray.
    /// </summary>
    public MemoryStream ToXml()
    {
        MemoryStream memoryStream = new MemoryStream();
        using (XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8))
        {
            xmlTextWriter.Formatting = Formatting.Indented;
            xmlTextWriter.WriteStartDocument();
            // The root element uses prefix g for DAV:, and the attributes after it declare every
            // prefix the elements below rely on.
            xmlTextWriter.WriteStartElement("g", "propertyupdate", "DAV:");
            xmlTextWriter.WriteAttributeString("xmlns", "g", null, "DAV:");
            xmlTextWriter.WriteAttributeString("xmlns", "c", null, "urn:schemas:contacts:");
            xmlTextWriter.WriteAttributeString("xmlns", "e", null, "http://schemas.microsoft.com/exchange/");
            xmlTextWriter.WriteAttributeString("xmlns", "mapi", null, "http://schemas.microsoft.com/mapi/");
            xmlTextWriter.WriteAttributeString("xmlns", "x", null, "xml:");
            xmlTextWriter.WriteAttributeString("xmlns", "cal", null, "urn:schemas:calendar:");
            xmlTextWriter.WriteAttributeString("xmlns", "mail", null, "urn:schemas:httpmail:");
            xmlTextWriter.WriteStartElement("set", "DAV:");
            xmlTextWriter.WriteStartElement("prop", "DAV:");
            // Content class and message class are written as fixed values; the messageClass field
            // is not used here.
            xmlTextWriter.WriteElementString("contentclass", "DAV:", "urn:content-classes:person");
            xmlTextWriter.WriteElementString("outlookmessageclass", "http://schemas.microsoft.com/exchange/", "IPM.Contact");
            // A null value gives an empty element, so missing fields are sent as empty properties
            // rather than left out; the same holds for every element below.
            xmlTextWriter.WriteElementString("subject", "urn:schemas:httpmail:", this.subject);

            if (this.Name != null)
            {
                xmlTextWriter.WriteElementString("givenName", "urn:schemas:contacts:", this.Name.GivenName);
                xmlTextWriter.WriteElementString("middlename", "urn:schemas:contacts:", this.Name.AdditionalNames);
                xmlTextWriter.WriteElementString("sn", "urn:schemas:contacts:", this.Name.FamilyName);
                xmlTextWriter.WriteElementString("cn", "urn:schemas:contacts:", this.Name.FullName);
                xmlTextWriter.WriteElementString("fileas", "urn:schemas:contacts:", this.Name.FileAs);
                xmlTextWriter.WriteElementString("initials", "urn:schemas:contacts:", this.Name.Title);
                xmlTextWriter.WriteElementString("nickname", "urn:schemas:contacts:", this.Name.Nickname);
                xmlTextWriter.WriteElementString("namesuffix", "urn:schemas:contacts:", this.Name.Suffix);
            }

            if (this.Addresses != null)
            {
                // mailingaddressid is 0 when no address is flagged, otherwise 1, 2 or 3 for home,
                // work or other, and the first flagged address in that order wins. Example: work
                // and other both flagged gives 2.
                int mailingAddressId = 0;
                if (this.Addresses.HomeAddress != null)
                {
                    xmlTextWriter.WriteElementString("homeStreet", "urn:schemas:contacts:", this.Addresses.HomeAddress.Street);
                    xmlTextWriter.WriteElementString("homepostofficebox", "urn:schemas:contacts:", this.Addresses.HomeAddress.PostOfficeBox);
                    xmlTextWriter.WriteElementString("homeCity", "urn:schemas:contacts:", this.Addresses.HomeAddress.City);
                    xmlTextWriter.WriteElementString("homeState", "urn:schemas:contacts:", this.Addresses.HomeAddress.StateOrProvince);
                    xmlTextWriter.WriteElementString("homePostalCode", "urn:schemas:contacts:", this.Addresses.HomeAddress.PostalCode);
                    xmlTextWriter.WriteElementString("homeCountry", "urn:schemas:contacts:", this.Addresses.HomeAddress.Country);
                    if (mailingAddressId == 0 && this.Addresses.HomeAddress.IsMailingAddress)
                    {
                        mailingAddressId = 1;
                    }
                }
                if (this.Addresses.WorkAddress != null)
                {
                    xmlTextWriter.WriteElementString("street", "urn:schemas:contacts:", this.Addresses.WorkAddress.Street);
                    xmlTextWriter.WriteElementString("postofficebox", "urn:schemas:contacts:", this.Addresses.WorkAddress.PostOfficeBox);
                    xmlTextWriter.WriteElementString("l", "urn:schemas:contacts:", this.Addresses.WorkAddress.City);
                    xmlTextWriter.WriteElementString("st", "urn:schemas:contacts:", this.Addresses.WorkAddress.StateOrProvince);
                    xmlTextWriter.WriteElementString("postalcode", "urn:schemas:contacts:", this.Addresses.WorkAddress.PostalCode);
                    xmlTextWriter.WriteElementString("co", "urn:schemas:contacts:", this.Addresses.WorkAddress.Country);
                    if (mailingAddressId == 0 && this.Addresses.WorkAddress.IsMailingAddress)
                    {
                        mailingAddressId = 2;
                    }
                }
                if (this.Addresses.OtherAddress != null)
                {
                    xmlTextWriter.WriteElementString("otherstreet", "urn:schemas:contacts:", this.Addresses.OtherAddress.Street);
                    xmlTextWriter.WriteElementString("otherpostofficebox", "urn:schemas:contacts:", this.Addresses.OtherAddress.PostOfficeBox);
                    xmlTextWriter.WriteElementString("othercity", "urn:schemas:contacts:", this.Addresses.OtherAddress.City);
                    xmlTextWriter.WriteElementString("otherstate", "urn:schemas:contacts:", this.Addresses.OtherAddress.StateOrProvince);
                    xmlTextWriter.WriteElementString("otherpostalcode", "urn:schemas:contacts:", this.Addresses.OtherAddress.PostalCode);
                    xmlTextWriter.WriteElementString("othercountry", "urn:schemas:contacts:", this.Addresses.OtherAddress.Country);
                    if (mailingAddressId == 0 && this.Addresses.OtherAddress.IsMailingAddress)
                    {
                        mailingAddressId = 3;
                    }
                }
                // Written whenever the Addresses section exists, even when its value is 0.
                xmlTextWriter.WriteElementString("mailingaddressid", "urn:schemas:contacts:", mailingAddressId.ToString());
            }

            // The phone set here differs from ToMapiMessage: the TTY phone is written only here,
            // while company main and radio phones appear only in the record.
            if (this.Phones != null)
            {
                xmlTextWriter.WriteElementString("secretaryphone", "urn:schemas:contacts:", this.Phones.GetAssistantPhone());
                xmlTextWriter.WriteElementString("telephoneNumber", "urn:schemas:contacts:", this.Phones.GetWorkPhone());
                xmlTextWriter.WriteElementString("telephonenumber2", "urn:schemas:contacts:", this.Phones.GetMainPhone());
                xmlTextWriter.WriteElementString("homePhone", "urn:schemas:contacts:", this.Phones.GetResolvedPhone());
                xmlTextWriter.WriteElementString("homephone2", "urn:schemas:contacts:", this.Phones.GetHomePhone());
                xmlTextWriter.WriteElementString("otherTelephone", "urn:schemas:contacts:", this.Phones.GetVoicePhone());
                xmlTextWriter.WriteElementString("pager", "urn:schemas:contacts:", this.Phones.GetPagerPhone());
                xmlTextWriter.WriteElementString("mobile", "urn:schemas:contacts:", this.Phones.GetCellPhone());
                xmlTextWriter.WriteElementString("othermobile", "urn:schemas:contacts:", this.Phones.GetCarPhone());
                xmlTextWriter.WriteElementString("internationalisdnnumber", "urn:schemas:contacts:", this.Phones.GetIsdnPhone());
                xmlTextWriter.WriteElementString("telexnumber", "urn:schemas:contacts:", this.Phones.GetTelexPhone());
                xmlTextWriter.WriteElementString("ttytddphone", "urn:schemas:contacts:", this.Phones.GetTtyPhone());
                xmlTextWriter.WriteElementString("callbackphone", "urn:schemas:contacts:", this.Phones.GetCallbackPhone());
            }

            if (this.Emails != null)
            {
                if (this.Emails.WorkFax != null)
                {
                    xmlTextWriter.WriteElementString("facsimiletelephonenumber", "urn:schemas:contacts:", this.Emails.WorkFax.FaxNumber);
                }
                if (this.Emails.HomeFax != null)
                {
                    xmlTextWriter.WriteElementString("homefax", "urn:schemas:contacts:", this.Emails.HomeFax.FaxNumber);
                }
                if (this.Emails.PreferredFax != null)
                {
                    xmlTextWriter.WriteElementString("otherfax", "urn:schemas:contacts:", this.Emails.PreferredFax.FaxNumber);
                }
                // The list type is always written as 1 when the e-mail section exists, whichever
                // addresses are present.
                xmlTextWriter.WriteElementString("emaillisttype", "http://schemas.microsoft.com/mapi/", "1");
                if (this.Emails.PrimaryAddress != null)
                {
                    xmlTextWriter.WriteElementString("email1emailaddress", "http://schemas.microsoft.com/mapi/", this.Emails.PrimaryAddress.EmailAddress);
                    xmlTextWriter.WriteElementString("email1originaldisplayname", "http://schemas.microsoft.com/mapi/", this.Emails.PrimaryAddress.DisplayAs);
                }
                if (this.Emails.SecondaryEmail != null)
                {
                    xmlTextWriter.WriteElementString("email2emailaddress", "http://schemas.microsoft.com/mapi/", this.Emails.SecondaryEmail.EmailAddress);
                    xmlTextWriter.WriteElementString("email2originaldisplayname", "http://schemas.microsoft.com/mapi/", this.Emails.SecondaryEmail.DisplayAs);
                }
                if (this.Emails.AlternateEmail != null)
                {
                    xmlTextWriter.WriteElementString("email3emailaddress", "http://schemas.microsoft.com/mapi/", this.Emails.AlternateEmail.EmailAddress);
                    xmlTextWriter.WriteElementString("email3originaldisplayname", "http://schemas.microsoft.com/mapi/", this.Emails.AlternateEmail.DisplayAs);
                }
            }

            if (this.Organization != null)
            {
                xmlTextWriter.WriteElementString("o", "urn:schemas:contacts:", this.Organization.GetOrganization());
                xmlTextWriter.WriteElementString("department", "urn:schemas:contacts:", this.Organization.GetDepartment());
                xmlTextWriter.WriteElementString("title", "urn:schemas:contacts:", this.Organization.GetTitle());
                xmlTextWriter.WriteElementString("manager", "urn:schemas:contacts:", this.Organization.GetManager());
                xmlTextWriter.WriteElementString("secretarycn", "urn:schemas:contacts:", this.Organization.GetAssistant());
                xmlTextWriter.WriteElementString("profession", "urn:schemas:contacts:", this.Organization.GetRole());
            }

            if (this.Dates != null)
            {
                // The quoted separators keep '-' and ':' fixed whatever the culture; the trailing
                // Z is literal text, so the value is written without any time-zone conversion.
                xmlTextWriter.WriteElementString("bday", "urn:schemas:contacts:", this.Dates.GetBirthday().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'"));
                xmlTextWriter.WriteElementString("weddinganniversary", "urn:schemas:contacts:", this.Dates.GetAnniversary().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'"));
            }

            if (this.Personal != null)
            {
                xmlTextWriter.WriteElementString("spousecn", "urn:schemas:contacts:", this.Personal.SpouseName);
                xmlTextWriter.WriteElementString("personalHomePage", "urn:schemas:contacts:", this.Personal.PersonalHomePage);
                xmlTextWriter.WriteElementString("businesshomepage", "urn:schemas:contacts:", this.Personal.BusinessHomePage);
                xmlTextWriter.WriteElementString("hobbies", "urn:schemas:contacts:", this.Personal.Hobbies);
                // Gender is written as the text of its ToString call.
                xmlTextWriter.WriteElementString("gender", "urn:schemas:contacts:", this.Personal.Gender.ToString());
                xmlTextWriter.WriteElementString("customerid", "urn:schemas:contacts:", this.Personal.CustomerId);
                xmlTextWriter.WriteElementString("account", "urn:schemas:contacts:", this.Personal.Account);
                xmlTextWriter.WriteElementString("ftpsite", "urn:schemas:contacts:", this.Personal.FtpSite);
                xmlTextWriter.WriteElementString("language", "urn:schemas:contacts:", this.Personal.Language);
                xmlTextWriter.WriteElementString("location", "urn:schemas:contacts:", this.Personal.Location);
                xmlTextWriter.WriteElementString("governmentid", "urn:schemas:contacts:", this.Personal.GovernmentId);
            }

            // These close prop, set and the root element, in that order; disposing the writer then
            // finishes the document.
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
        }
        return memoryStream;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Turns DAV properties into tagged property items in the given table: entries TryAddTo handles
    /// itself are done, contentclass is checked, and a short list of names in the contacts
    /// namespace is converted; everything else is skipped.
    /// </summary>
    private void ParseExtendedProperties(DavProperty[] extendedProperties, PropertyTable dictionary)
    {
        foreach (DavProperty pair in extendedProperties)
        {
            if (pair.TryAddTo(dictionary))
            {
                continue;
            }

            string name = pair.GetPropertyName();
            string url = pair.GetPropertyUrl();

            if (name == "contentclass" && url == "DAV:")
            {
                // Compared after ToLower, so case does not matter; both the singular and plural
                // person content classes pass, and any other value throws and aborts the
                // constructor.
                string contentClass = pair.GetValueString().ToLower();
                if (contentClass != "urn:content-class:person" && contentClass != "urn:content-classes:person")
                {
                    throw new InvalidOperationException("Content class should be \"urn:content-class:person\"");
                }
                continue;
            }

            // Every remaining entry outside the contacts namespace is ignored.
            if (url != "urn:schemas:contacts:")
            {
                continue;
            }

            // The value passes through GetContentFromUrl before it is mapped.
            string value = UriHelper.GetContentFromUrl(pair.GetValueString());

            // The name is checked only after the namespace test; a null name in the contacts
            // namespace is skipped.
            if (name == null)
            {
                continue;
            }

            // The name table is static and built on first use, then shared by every later call.
            if (KeywordTables.PropertyNamesMapping == null)
            {
                Dictionary<string, int> d = new Dictionary<string, int>(7);
                d.Add("c", 0);
                d.Add("email1", 1);
                d.Add("email2", 2);
                d.Add("email3", 3);
                d.Add("fileas", 4);
                d.Add("fileasid", 5);
                d.Add("othercountrycode", 6);
                KeywordTables.PropertyNamesMapping = d;
            }

            int index;
            // Names missing from the table are ignored.
            if (!KeywordTables.PropertyNamesMapping.TryGetValue(name, out index))
            {
                continue;
            }

            long propertyTag;
            PropertyItem prop;

            switch (index)
            {
                case 0:
                    propertyTag = 0x80DB001E;
                    prop = new PropertyItem(propertyTag, Encoding.ASCII.GetBytes(value));
                    break;
                case 1:
                case 2:
                case 3:
                    {
                        // Takes the first double-quoted run with no whitespace inside and strips
                        // the quotes; for example a value containing "abc" yields abc. Values
                        // without such a run are skipped.
                        Match match = Regex.Match(value, "\"\\S+\"");
                        if (!match.Success)
                        {
                            continue;
                        }

                        // Index 5 is the digit after "email", which chooses one of three tags;
                        // anything other than 1 or 2 falls to the third.
                        switch (name[5])
                        {
                            case '1':
                                propertyTag = 0x8083001E;
                                break;
                            case '2':
                                propertyTag = 0x8093001E;
                                break;
                            default:
                                propertyTag = 0x80A3001E;
                                break;
                        }
                        prop = new PropertyItem(propertyTag, Encoding.ASCII.GetBytes(match.Value.Substring(1, match.Value.Length - 2)));
                        break;
                    }
                case 4:
                    propertyTag = 0x8005001E;
                    prop = new PropertyItem(propertyTag, Encoding.ASCII.GetBytes(value));
                    break;
                case 5:
                    {
                        uint fileAsMapping;
                        // Text that does not parse as an unsigned integer, including negative
                        // numbers, is skipped.
                        if (!uint.TryParse(value, out fileAsMapping))
                        {
                            continue;
                        }

                        // Listed ids are translated through this table and 0 stays 0; any other
                        // number, such as 2 or 9, becomes 0xFFFFFFFD.
                        switch (fileAsMapping)
                        {
                            case 0:
                                break;
                            case 1:
                                fileAsMapping = 0x8017;
                                break;
                            case 3:
                                fileAsMapping = 0x3A16;
                                break;
                            case 4:
                                fileAsMapping = 0x8019;
                                break;
                            case 5:
                                fileAsMapping = 0x8018;
                                break;
                            case 6:
                                fileAsMapping = 0x8030;
                                break;
                            case 7:
                                fileAsMapping = 0x8034;
                                break;
                            case 8:
                                fileAsMapping = 0x8032;
                                break;
                            case 10:
                                fileAsMapping = 0x8035;
                                break;
                            case 11:
                                fileAsMapping = 0x8033;
                                break;
                            case 12:
                                fileAsMapping = 0x8031;
                                break;
                            default:
                                fileAsMapping = 0xFFFFFFFD;
                                break;
                        }

                        // The 32-bit result fills the first 4 bytes of an 8-byte buffer in the
                        // machine's byte order, and the other 4 stay zero. Example: an id of 3
                        // stores 0x3A16.
                        byte[] valueArray = new byte[8];
                        BitConverter.GetBytes(fileAsMapping).CopyTo(valueArray, 0);
                        propertyTag = 0x80060003;
                        prop = new PropertyItem(propertyTag, valueArray);
                        break;
                    }
                case 6:
                    propertyTag = 0x80DC001E;
                    prop = new PropertyItem(propertyTag, Encoding.ASCII.GetBytes(value));
                    break;
                default:
                    continue;
            }

            // Reached only by cases that set both the tag and the item; all other paths continue
            // the loop before this line.
            dictionary.Add(propertyTag, prop);
        }
    }

    /// <summary>
    /// Despite its name it builds the whole vCard header list: each non-null section adds its
    /// lines, then NOTE, FN from Subject and at most one X509 KEY line follow.
    /// </summary>
    private VCardHeaderList FromMailingAddressProperties()
    {
        VCardHeaderList headers = new VCardHeaderList();

        if (this.contactName != null)
        {
            this.contactName.SaveNameProperties(headers);
        }
        if (this.personal != null)
        {
            this.personal.AddProperties(headers);
        }
        if (this.organization != null)
        {
            this.organization.ToProperties(headers);
        }
        if (this.phones != null)
        {
            this.phones.WritePhones(headers);
        }
        if (this.emails != null)
        {
            this.emails.AppendVCardLines(headers);
        }
        if (this.addresses != null)
        {
            this.addresses.WriteAddresses(headers);
        }
        if (this.dates != null)
        {
            this.dates.AddDates(headers);
        }

        if (!string.IsNullOrEmpty(this.Note))
        {
            ContentLine noteLine = new ContentLine();
            noteLine.Name = "NOTE";
            noteLine.Content = this.Note;
            headers.Add("NOTE", noteLine);
        }

        if (!string.IsNullOrEmpty(this.Subject))
        {
            ContentLine nameLine = new ContentLine();
            nameLine.Name = "FN";
            nameLine.Content = this.Subject;
            headers.Add("FN", nameLine);
        }

        // Certificates come only from the raw property table, so only contacts built from an
        // OutlookMessage can emit a KEY line.
        if (this.properties != null && this.properties.ContainsKey(Constants.UserCertificateTag))
        {
            PropertyItem certificates = this.properties.EntryByKey(Constants.UserCertificateTag);
            if (certificates.ChildList().Count > 0)
            {
                foreach (byte[] blob in certificates.ChildList())
                {
                    // Each blob is read as records of a 2-byte tag and a 2-byte length that
                    // includes the 4-byte header, and the payload of the first tag-3 record is the
                    // certificate. Example: a tag-1 record of length 6 moves offset to 6, where a
                    // tag-3 record of length 10 yields a 6-byte certificate.
                    int offset = 0;
                    byte[] certificate = null;
                    while (offset < blob.Length - 4)
                    {
                        ushort tag = BitConverter.ToUInt16(blob, offset);
                        ushort length = BitConverter.ToUInt16(blob, offset + 2);
                        // A length under 4 or past the end of the blob stops reading this blob;
                        // without this, a length of 0 would never advance offset and an oversized
                        // length would copy out of range.
                        if (length < 4 || length > blob.Length - offset)
                        {
                            break;
                        }
                        if (tag == 3)
                        {
                            certificate = new byte[length - 4];
                            Buffer.BlockCopy(blob, offset + 4, certificate, 0, length - 4);
                            break;
                        }
                        offset += length;
                    }

                    if (certificate != null)
                    {
                        ContentLine keyLine = new ContentLine();
                        keyLine.Name = "KEY";
                        keyLine.Parameters = new string[1]
                        {
                            "X509"
                        };
                        // The certificate is written as Base64 with line breaks every 76
                        // characters and wrapped in CRLFs, using ASCII.
                        keyLine.EncodingKind = ValueEncoding.Base64;
                        keyLine.CharacterEncoding = Encoding.ASCII;
                        keyLine.Value = "\r\n" + Convert.ToBase64String(certificate, Base64FormattingOptions.InsertLineBreaks) + "\r\n";
                        headers.Add("KEY", keyLine);
                        // Only the first certificate found in any blob is exported.
                        break;
                    }
                }
            }
        }

        return headers;
    }

    /// <summary>
    /// Skips null or empty numbers, so the record only holds phone types that have a value.
    /// </summary>
    private static void AddPhone(ArrayList phoneList, PhoneKind kind, string number)
    {
        if (!string.IsNullOrEmpty(number))
        {
            PhoneEntry entry = new PhoneEntry();
            entry.Key = kind;
            entry.Value = number;
            phoneList.Add(entry);
        }
    }

    #endregion
}
