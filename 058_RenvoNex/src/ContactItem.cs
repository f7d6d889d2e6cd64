/*
 * Models a contact as seven section objects (name, personal, work, phones, e-mail and fax
 * addresses, postal addresses, dates) plus a message class, display name and body, and converts it
 * between several representations. The constructors fill the sections from a MAPI message, a list
 * of WebDAV property elements, a web service Contact, a parsed vCard or a Contact2, most of them
 * by handing the source to each section's constructor. Output goes the other way: BuildVCard feeds
 * the vCard serializer, ToXmlStream emits a WebDAV propertyupdate document, BuildItem fills a web
 * service Contact, and ToMapiMessage rebuilds a message from the property set kept only from MAPI
 * input. The Save and Write overloads all funnel into WriteToStream, which picks the vCard or
 * WebDAV output.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using RenvoNex.Implementation.Parsing.Mime;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;
using RenvoNex.Implementation.Webservice.Reference;

/// <summary>
/// A contact whose data lives in seven section objects and three constructor-set strings; every
/// output method checks each section for null before using it, because the Contact2 constructor can
/// leave sections unset.
/// </summary>
internal sealed class ContactItem : IMailAddressInfo
{
    /// <summary>
    /// Fixed to IPM.Contact for WebDAV and vCard input and copied from the source for MAPI and web
    /// service input; the default and Contact2 constructors leave it null.
    /// </summary>
    private readonly string messageClass;

    /// <summary>
    /// Taken from the source's body, or from the personal section's note for vCard input;
    /// BuildVCard writes it as NOTE and BuildItem as a text body only when it is non-empty.
    /// </summary>
    private readonly string body;

    /// <summary>
    /// Becomes the subject in BuildItem and ToXmlStream and the FN line in BuildVCard; for vCard
    /// input it is derived from the name section's full name.
    /// </summary>
    private readonly string displayName;

    /// <summary>
    /// Section fields change only through the setters, which swap null for an empty section, or
    /// through constructors, which may leave them null.
    /// </summary>
    private NameSection name;

    private PersonalSection personal;

    private VCardContact work;

    private VCardPhones phones;

    private OutlookContactAddresses emails;

    private ContactAddresses addresses;

    private DateSection dates;

    /// <summary>
    /// Filled only by the OutlookMessage2 constructor, with every tag of the message's property
    /// set; ToMapiMessage rebuilds a message from it and BuildVCard looks in it for a certificate.
    /// All other constructors leave it null.
    /// </summary>
    private PropertyBag2 properties;

    /// <summary>
    /// Each section is created empty through its setter, so all seven are non-null; the three
    /// strings and the property bag stay null.
    /// </summary>
    public ContactItem()
    {
        this.SetName(new NameSection());
        this.SetAddresses(new ContactAddresses());
        this.SetPersonal(new PersonalSection());
        this.SetWork(new VCardContact());
        this.SetDates(new DateSection());
        this.SetPhones(new VCardPhones());
        this.SetEmails(new OutlookContactAddresses());
    }

    internal ContactItem(OutlookMessage2 message)
    {
        // StartsWith is case-sensitive and accepts derived classes: IPM.Contact.Custom passes,
        // while ipm.contact is rejected before any section is read.
        if (message.GetMessageClass().StartsWith("IPM.Contact"))
        {
            name = new NameSection(message);
            personal = new PersonalSection(message);
            work = new VCardContact(message);
            phones = new VCardPhones(message);
            emails = new OutlookContactAddresses(message);
            addresses = new ContactAddresses(message);
            dates = new DateSection(message);
            displayName = message.GetSubject();
            messageClass = message.GetMessageClass();
            body = message.GetBody();
            // The tags are copied one by one into a new bag owned by this item rather than keeping
            // the message's store.
            properties = new PropertyBag2();
            LongKeyDictionary store = message.GetPropertySet();
            foreach (long tag in store.Keys())
            {
                properties.Set(tag, store.GetEntry(tag));
            }
        }
        else
        {
            throw new InvalidOperationException("messageImpl сlass does not meet IPM.Contact");
        }
    }

    internal ContactItem(ExchangePropertyName[] propertyNames)
    {
        // The WebDAV elements are first converted into a property bag so that each section
        // constructor receives a bag rather than the raw elements.
        PropertyBag2 bag = new PropertyBag2();
        this.ImportProperties(propertyNames, bag);
        name = new NameSection(bag);
        personal = new PersonalSection(bag);
        work = new VCardContact(bag);
        phones = new VCardPhones(bag);
        emails = new OutlookContactAddresses(bag);
        addresses = new ContactAddresses(bag);
        dates = new DateSection(bag);
        messageClass = "IPM.Contact";
        // Display name and body stay null when their tag is missing from the bag.
        if (bag.Get(3604510L) != null)
        {
            displayName = bag.Get(3604510L).ToString();
        }
        if (bag.Get(268435486L) != null)
        {
            body = bag.Get(268435486L).ToString();
        }
    }

    internal ContactItem(Contact contact)
    {
        // Unlike the MAPI constructor this check ignores case but requires an exact match:
        // ipm.contact passes, IPM.Contact.Custom throws; a null ItemClass throws
        // NullReferenceException from ToLower.
        if (contact.ItemClass.ToLower() != "ipm.contact")
        {
            throw new InvalidOperationException("messageImpl сlass does not meet IPM.Contact");
        }
        name = new NameSection(contact);
        personal = new PersonalSection(contact);
        work = new VCardContact(contact);
        phones = new VCardPhones(contact);
        emails = new OutlookContactAddresses(contact);
        addresses = new ContactAddresses(contact);
        dates = new DateSection(contact);
        displayName = contact.Subject;
        messageClass = contact.ItemClass;
        // Body is a nested object, so when it is absent body simply stays null.
        if (contact.Body != null)
        {
            body = contact.Body.Value;
        }
    }

    internal ContactItem(VCardDocument document)
    {
        if (document == null)
        {
            throw new ArgumentNullException("properties");
        }
        name = new NameSection(document);
        personal = new PersonalSection(document);
        work = new VCardContact(document);
        phones = new VCardPhones(document);
        emails = new OutlookContactAddresses(document);
        addresses = new ContactAddresses(document);
        dates = new DateSection(document);
        // An AGENT line whose reference kind is ReadState3.Value0 holds an embedded card as text;
        // other kinds, and cards with no AGENT line, keep the section values as read.
        if (document.Contains("AGENT") && document.GetHeader("AGENT").GetReferenceKind() == ReadState3.Value0)
        {
            string text = document.GetHeader("AGENT").GetEncodedValue();
            // Bare line feeds become CRLF and escaped semicolons are unescaped so the text can be
            // parsed as a card of its own; a line FN:Ann\;Lee comes out as FN:Ann;Lee on its own
            // CRLF-ended line.
            text = text.Replace("\n", "\r\n").Replace("\\;", ";");
            MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(text));
            try
            {
                // The nested card is read as UTF-8, so non-ASCII characters in it survive.
                // Only its FN and its first TEL are kept, as the assistant name and the assistant
                // phone.
                VCardDocument agent = VCardSerializer.Read(memoryStream, Encoding.UTF8);
                if (agent.Contains("FN"))
                {
                    // Setting these replaces whatever assistant name and assistant phone the work
                    // and phone sections took from the outer card.
                    work.Assistant = agent.GetHeader("FN").GetEncodedValue();
                }
                if (agent.Contains("TEL"))
                {
                    phones.SetAssistantPhone(agent.GetHeader("TEL").GetEncodedValue());
                }
            }
            finally
            {
                if (memoryStream != null)
                {
                    ((IDisposable)memoryStream).Dispose();
                }
            }
        }
        // Must run after the sections are built: the display name reads the name section's full
        // name and the body reads the personal section's note.
        displayName = GetName().FullName;
        messageClass = "IPM.Contact";
        body = personal.Note;
    }

    /// <summary>
    /// Only the name section is always set; work, phones and emails are set only when their source
    /// values are non-empty, and personal, addresses, dates, the three strings and properties stay
    /// null.
    /// </summary>
    internal ContactItem(Contact2 contact)
    {
        if (contact == null)
        {
            throw new ArgumentNullException("contact");
        }
        name = new NameSection(contact.GetFirstName(), string.Empty, contact.GetLastName());
        name.Title = contact.GetTitle();
        name.AdditionalNames = contact.GetMiddleName();
        // A work section is created when any one of company, job title, department or office is
        // non-empty, so a department alone still produces one.
        if (!string.IsNullOrEmpty(contact.GetCompanyName()) || !string.IsNullOrEmpty(contact.GetJobTitle()) || !string.IsNullOrEmpty(contact.GetDepartment()) || !string.IsNullOrEmpty(contact.GetOfficeLocation()))
        {
            work = new VCardContact(contact.GetCompanyName(), contact.GetDepartment(), contact.GetOfficeLocation(), contact.GetJobTitle());
        }
        // Only the business phone is carried over, and it becomes the work phone.
        if (!string.IsNullOrEmpty(contact.GetBusinessPhone()))
        {
            phones = new VCardPhones();
            phones.SetWorkPhone(contact.GetBusinessPhone());
        }
        if (!string.IsNullOrEmpty(contact.GetEmailAddress()))
        {
            emails = new OutlookContactAddresses(contact.GetEmailAddress());
        }
    }

    /// <summary>
    /// Getters return the stored section itself, so changes made through it change this item; the
    /// result can be null for an item built from a Contact2.
    /// </summary>
    public NameSection GetName()
    {
        return name;
    }

    /// <summary>
    /// A null argument is replaced by an empty section, so after any setter call the section is
    /// never null.
    /// </summary>
    public void SetName(NameSection value)
    {
        name = value ?? new NameSection();
    }

    public PersonalSection GetPersonal()
    {
        return personal;
    }

    public void SetPersonal(PersonalSection value)
    {
        personal = value ?? new PersonalSection();
    }

    public VCardContact GetWork()
    {
        return work;
    }

    public void SetWork(VCardContact value)
    {
        work = value ?? new VCardContact();
    }

    public VCardPhones GetPhones()
    {
        return phones;
    }

    public void SetPhones(VCardPhones value)
    {
        phones = value ?? new VCardPhones();
    }

    public OutlookContactAddresses GetEmails()
    {
        return emails;
    }

    public void SetEmails(OutlookContactAddresses value)
    {
        emails = value ?? new OutlookContactAddresses();
    }

    public ContactAddresses GetAddresses()
    {
        return addresses;
    }

    public void SetAddresses(ContactAddresses value)
    {
        addresses = value ?? new ContactAddresses();
    }

    public DateSection GetDates()
    {
        return dates;
    }

    public void SetDates(DateSection value)
    {
        dates = value ?? new DateSection();
    }

    /// <summary>
    /// The file is parsed as a vCard and passed to the VCardDocument constructor, including its
    /// AGENT handling.
    /// </summary>
    public static ContactItem LoadFromFile(string filePath)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            throw new ArgumentException("filePath is null or empty string", "filePath");
        }
        return new ContactItem(VCardSerializer.ReadFile(filePath));
    }

    public static ContactItem LoadFromStream(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // Checked before reading, so an unreadable stream fails with NotSupportedException rather
        // than inside the serializer.
        if (!stream.CanRead)
        {
            throw new NotSupportedException("stream does not support reading");
        }
        return new ContactItem(VCardSerializer.Read(stream));
    }

    public static ContactItem LoadFromStreamWithEncoding(Stream stream, Encoding encoding)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        if (!stream.CanRead)
        {
            throw new NotSupportedException("stream does not support reading");
        }
        // Same as LoadFromStream, but the caller chooses the encoding the serializer decodes with.
        return new ContactItem(VCardSerializer.Read(stream, encoding));
    }

    public OutlookMessage2 ToMapiMessage()
    {
        // For items not built from an OutlookMessage2 the properties field is null and that is
        // what is passed on; changes made through the setters are not reflected, since only the
        // copied property set is used.
        return OutlookMessage2.FromPropertySet(properties);
    }

    public void SaveToFile(string filePath)
    {
        VCardSaveOptions options = VCardSaveOptions.Create();
        // Always writes a vCard with freshly created default options.
        this.WriteToFile(filePath, options);
    }

    public void SaveToFile(string filePath, ContactOutFormat format)
    {
        switch (format)
        {
            case ContactOutFormat.VCard:
                {
                    VCardSaveOptions options = VCardSaveOptions.Create();
                    this.WriteToFile(filePath, options);
                    break;
                }
            // Only vCard is accepted here; a WebDav value throws, although WriteToFile given
            // WebDAV options reaches the WebDAV branch of WriteToStream.
            default:
                throw new NotSupportedException("the format is not supported");
        }
    }

    public void WriteToFile(string filePath, ContactSaveOptions outParameters)
    {
        // Both arguments are checked before the file is opened, so these failures leave an
        // existing file untouched.
        if (string.IsNullOrEmpty(filePath))
        {
            throw new ArgumentException("filePath is null or empty string", "filePath");
        }
        if (outParameters == null)
        {
            throw new ArgumentNullException("outParameters");
        }
        // FileMode.Create truncates an existing file, so if WriteToStream then throws, for
        // instance over an options format with no matching branch, the file keeps only what was
        // written before the failure.
        using (FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
        {
            this.WriteToStream(fileStream, outParameters);
        }
    }

    public void SaveToStream(Stream stream)
    {
        // Same as the format-less SaveToFile but writes to a caller-supplied stream.
        VCardSaveOptions options = VCardSaveOptions.Create();
        this.WriteToStream(stream, options);
    }

    public void SaveToStream(Stream stream, ContactOutFormat format)
    {
        switch (format)
        {
            case ContactOutFormat.VCard:
                {
                    VCardSaveOptions options = VCardSaveOptions.Create();
                    this.WriteToStream(stream, options);
                    break;
                }
            case ContactOutFormat.WebDav:
                // Unlike SaveToFile, this overload also accepts WebDAV.
                this.WriteToStream(stream, WebDavContactFormat.Create());
                break;
            default:
                throw new NotSupportedException("the format is not supported");
        }
    }

    /// <summary>
    /// Checks run in the order null stream, null options, unwritable stream, so a null stream is
    /// reported even when the options are also null.
    /// </summary>
    public void WriteToStream(Stream stream, ContactSaveOptions outParameters)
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
        // Dispatch goes by the format the options report, not by their runtime type; the vCard
        // branch then also requires the type to match.
        switch (outParameters.ContactOutFormat)
        {
            case ContactOutFormat.VCard:
                {
                    VCardSaveOptions options = outParameters as VCardSaveOptions;
                    // Options that report VCard but are not VCardSaveOptions are rejected here,
                    // after the stream may already be open for writing.
                    if (options == null)
                    {
                        throw new ArgumentException("The specified outParameters has incorrect save format");
                    }
                    VCardSerializer.Write(stream, BuildVCard(), options);
                    break;
                }
            case ContactOutFormat.WebDav:
                {
                    // The whole XML document is built in memory first and then written in one call
                    // at the caller's current stream position.
                    byte[] buffer = ToXmlStream().ToArray();
                    stream.Write(buffer, 0, buffer.Length);
                    break;
                }
            default:
                throw new NotSupportedException("the specified save format is not supported");
        }
    }

    // The item view members OutlookMessage2.CreateMessageImpl's callers read (as AppointmentItem/TaskItem/OutlookNote):
    // message class, subject (the display name), body.
    string IMailAddressInfo.DisplayName()
    {
        return messageClass;
    }

    string IMailAddressInfo.Address()
    {
        return displayName;
    }

    string IMailAddressInfo.Label()
    {
        return body;
    }

    public string MessageClass()
    {
        return messageClass;
    }

    public string Body()
    {
        return body;
    }

    public string DisplayName()
    {
        return displayName;
    }

    /// <summary>
    /// Converts WebDAV elements into bag entries in input order: elements the ExchangePropertyName
    /// can export itself go first, then the content class is verified, other namespaces are
    /// filtered out, and the remaining contacts elements are mapped by local name.
    /// </summary>
    private void ImportProperties(ExchangePropertyName[] propertyNames, PropertyBag2 bag)
    {
        foreach (ExchangePropertyName property in propertyNames)
        {
            // ExportTo returning true means the element is already in the bag, so none of the
            // following checks apply to it.
            if (property.ExportTo(bag))
            {
                continue;
            }
            // The content class must name a person, in either of two spellings and in any letter
            // case; anything else aborts the whole import with an exception.
            if (property.LocalName() == "contentclass" && property.NamespaceUri() == "DAV:")
            {
                if (property.InnerXml().ToLower() != "urn:content-class:person" && property.InnerXml().ToLower() != "urn:content-classes:person")
                {
                    throw new InvalidOperationException("Content class should be \"urn:content-class:person\"");
                }
                continue;
            }
            // Elements from any other namespace that ExportTo did not take are dropped without
            // error.
            if (property.NamespaceUri() != "urn:schemas:contacts:")
            {
                continue;
            }
            // The inner XML is passed through HtmlEncoder.Decode before any value is taken from
            // it, and elements with no local name are skipped.
            string text = HtmlEncoder.Decode(property.InnerXml());
            string localName = property.LocalName();
            if (localName == null)
            {
                continue;
            }
            long tag;
            PropertyValue mapiProperty;
            switch (localName)
            {
                case "c":
                    tag = 2161836062L;
                    // Encoding.ASCII turns each non-ASCII character into a question mark, so this
                    // and the other string properties below keep only ASCII text.
                    mapiProperty = new PropertyValue(tag, Encoding.ASCII.GetBytes(text));
                    break;
                case "email1":
                case "email2":
                case "email3":
                    {
                        // Only the first double-quoted run without whitespace is used; for the
                        // text "abc" <def> the match is "abc" and the quotes are stripped to store
                        // abc, while text with no quoted part adds nothing.
                        Match match = Regex.Match(text, "\"\\S+\"");
                        if (!match.Success)
                        {
                            continue;
                        }
                        // The sixth character is the digit of email1, email2 or email3; 1 and 2
                        // pick their own tags and anything else takes the third.
                        switch (localName[5])
                        {
                            case '1':
                                tag = 2156068894L;
                                break;
                            case '2':
                                tag = 2157117470L;
                                break;
                            default:
                                tag = 2158166046L;
                                break;
                        }
                        mapiProperty = new PropertyValue(tag, Encoding.ASCII.GetBytes(match.Value.Substring(1, match.Value.Length - 2)));
                        break;
                    }
                case "fileas":
                    tag = 2147811358L;
                    mapiProperty = new PropertyValue(tag, Encoding.ASCII.GetBytes(text));
                    break;
                case "fileasid":
                    {
                        uint fileAsId;
                        // A value that does not parse as an unsigned integer, such as empty text
                        // or -1, skips the element.
                        if (!uint.TryParse(text, out fileAsId))
                        {
                            continue;
                        }
                        uint mapping;
                        // Ids 0 to 12 map to fixed values except 2 and 9, which, like every id
                        // above 12, take the default.
                        switch (fileAsId)
                        {
                            case 0u:
                                mapping = 0u;
                                break;
                            case 1u:
                                mapping = 32791u;
                                break;
                            case 3u:
                                mapping = 14870u;
                                break;
                            case 4u:
                                mapping = 32793u;
                                break;
                            case 5u:
                                mapping = 32792u;
                                break;
                            case 6u:
                                mapping = 32816u;
                                break;
                            case 7u:
                                mapping = 32820u;
                                break;
                            case 8u:
                                mapping = 32818u;
                                break;
                            case 10u:
                                mapping = 32821u;
                                break;
                            case 11u:
                                mapping = 32819u;
                                break;
                            case 12u:
                                mapping = 32817u;
                                break;
                            default:
                                mapping = 4294967293u;
                                break;
                        }
                        // The mapped value fills the first four bytes of an eight-byte buffer in
                        // the machine's byte order; the last four stay zero.
                        byte[] array = new byte[8];
                        BitConverter.GetBytes(mapping).CopyTo(array, 0);
                        tag = 2147876867L;
                        mapiProperty = new PropertyValue(tag, array);
                        break;
                    }
                case "othercountrycode":
                    tag = 2161901598L;
                    mapiProperty = new PropertyValue(tag, Encoding.ASCII.GetBytes(text));
                    break;
                default:
                    continue;
            }
            // Reached only by cases that assigned both tag and mapiProperty; every other path
            // leaves the loop body through continue.
            bag.Set(tag, mapiProperty);
        }
    }

    /// <summary>
    /// Builds the card in a fixed order: each non-null section writes its own lines, then NOTE from
    /// the body, FN from the display name, and at most one KEY line from the certificate property.
    /// </summary>
    private VCardDocument BuildVCard()
    {
        VCardDocument document = new VCardDocument();
        if (name != null)
        {
            name.SaveNameProperties(document);
        }
        if (personal != null)
        {
            personal.WriteProperties(document);
        }
        if (work != null)
        {
            work.WriteLines(document);
        }
        if (phones != null)
        {
            phones.WritePhoneProperties(document);
        }
        if (emails != null)
        {
            emails.WriteVCard(document);
        }
        if (addresses != null)
        {
            addresses.WriteVCard(document);
        }
        if (dates != null)
        {
            dates.ExportToVCard(document);
        }
        // A null or empty body or display name produces no line.
        if (!string.IsNullOrEmpty(Body()))
        {
            VCardProperty noteLine = new VCardProperty();
            noteLine.SetName("NOTE");
            noteLine.SetEncodedValue(Body());
            document.Add(noteLine);
        }
        if (!string.IsNullOrEmpty(DisplayName()))
        {
            VCardProperty nameLine = new VCardProperty();
            nameLine.SetName("FN");
            nameLine.SetEncodedValue(DisplayName());
            document.Add(nameLine);
        }
        // Only items built from an OutlookMessage2 can have this property, since only that
        // constructor fills properties.
        if (properties != null && properties.ContainsKey(ConstantTable.PR_USER_X509_CERTIFICATE))
        {
            PropertyValue certificates = properties.GetEntry(ConstantTable.PR_USER_X509_CERTIFICATE);
            if (certificates.Values().Count > 0)
            {
                // Each value is read as a run of records, each opening with a two-byte type and a
                // two-byte length in machine byte order, where the length counts those four header
                // bytes too.
                foreach (byte[] entry in certificates.Values())
                {
                    int offset = 0;
                    byte[] certificate = null;
                    // The walk stops when four or fewer bytes remain after offset; a length below
                    // 4 or past the end of the value also stops it, so a zero length cannot stall
                    // the loop and no read runs beyond the array.
                    while (offset < entry.Length - 4)
                    {
                        ushort type = BitConverter.ToUInt16(entry, offset);
                        ushort length = BitConverter.ToUInt16(entry, offset + 2);
                        if (length < 4 || length > entry.Length - offset)
                        {
                            break;
                        }
                        // For a type 3 record the body, length minus four bytes, is copied out;
                        // records (type 1, length 8) then (type 3, length 20) at offset 8 give 16
                        // bytes copied from offset 12.
                        if (type == 3)
                        {
                            certificate = new byte[length - 4];
                            Buffer.BlockCopy(entry, offset + 4, certificate, 0, length - 4);
                            break;
                        }
                        offset += length;
                    }
                    // The first value that yields a certificate ends the search, so at most one
                    // KEY line is written.
                    if (certificate != null)
                    {
                        VCardProperty keyLine = new VCardProperty();
                        keyLine.SetName("KEY");
                        keyLine.SetValues(new string[] { "X509" });
                        keyLine.SetTransferEncoding(RetryPolicy3.Base64);
                        keyLine.SetCharset(Encoding.ASCII);
                        // InsertLineBreaks wraps the Base64 text every 76 characters, and the
                        // leading and trailing CRLF put the encoded block on lines of its own.
                        keyLine.SetValue("\r\n" + Convert.ToBase64String(certificate, Base64FormattingOptions.InsertLineBreaks) + "\r\n");
                        document.Add(keyLine);
                        break;
                    }
                }
            }
        }
        return document;
    }

    /// <summary>
    /// A null item gives null rather than an exception.
    /// </summary>
    public static Contact ToExchangeItem(ContactItem item)
    {
        if (item != null)
        {
            return item.BuildItem();
        }
        return null;
    }

    /// <summary>
    /// Maps the sections onto a web service Contact field by field; a null section leaves its
    /// fields unset, a present addresses or emails section always yields an array, empty when none
    /// of its entries exist, and phone numbers get an array unless phones and emails are both null.
    /// </summary>
    public Contact BuildItem()
    {
        Contact contact = new Contact();
        contact.Subject = DisplayName();
        if (GetName() != null)
        {
            contact.DisplayName = GetName().FullName;
            // JobTitle is taken from the name title first and then replaced by the work title
            // whenever the work section exists.
            contact.JobTitle = GetName().Title;
            contact.GivenName = GetName().GivenName;
            contact.Initials = GetName().Initials;
            contact.MiddleName = GetName().AdditionalNames;
            contact.Nickname = GetName().Nickname;
            contact.Surname = GetName().FamilyName;
            contact.FileAs = GetName().FileAs;
        }
        if (GetPersonal() != null)
        {
            contact.BusinessHomePage = GetPersonal().BusinessHomePage;
            if (!string.IsNullOrEmpty(GetPersonal().IMAddress))
            {
                contact.ImAddresses = new ImAddressEntry[1];
                ImAddressEntry imAddress = new ImAddressEntry();
                imAddress.Key = ImAddressKeyType.ImAddress1;
                imAddress.Value = GetPersonal().IMAddress;
                contact.ImAddresses[0] = imAddress;
            }
            // The body is copied only inside this block, so it is not set when the personal
            // section is null.
            if (!string.IsNullOrEmpty(Body()))
            {
                contact.Body = new BodyContent();
                contact.Body.BodyType1 = BodyTypeType.Text;
                contact.Body.Value = Body();
            }
            contact.SpouseName = GetPersonal().SpouseName;
        }
        if (GetWork() != null)
        {
            contact.AssistantName = GetWork().Assistant;
            contact.CompanyName = GetWork().Organization;
            contact.Department = GetWork().Department;
            contact.Manager = GetWork().Manager;
            contact.OfficeLocation = GetWork().Office;
            contact.Profession = GetWork().Role;
            contact.JobTitle = GetWork().Title;
        }
        if (GetDates() != null)
        {
            contact.Birthday = GetDates().Birthday;
            contact.WeddingAnniversary = GetDates().Anniversary;
        }
        if (GetAddresses() != null)
        {
            // Entries keep the order home, business, other; with only a work address the array
            // holds one Business entry.
            ArrayList addressList = new ArrayList();
            if (GetAddresses().GetHomeAddress() != null)
            {
                PhysicalAddressEntry homeAddress = new PhysicalAddressEntry();
                homeAddress.Key = PhysicalAddressKeyType.Home;
                homeAddress.Street = GetAddresses().GetHomeAddress().Street;
                homeAddress.City = GetAddresses().GetHomeAddress().City;
                homeAddress.CountryOrRegion = GetAddresses().GetHomeAddress().Country;
                homeAddress.PostalCode = GetAddresses().GetHomeAddress().PostalCode;
                homeAddress.State = GetAddresses().GetHomeAddress().StateOrProvince;
                addressList.Add(homeAddress);
            }
            if (GetAddresses().GetWorkAddress() != null)
            {
                PhysicalAddressEntry businessAddress = new PhysicalAddressEntry();
                businessAddress.Key = PhysicalAddressKeyType.Business;
                businessAddress.Street = GetAddresses().GetWorkAddress().Street;
                businessAddress.City = GetAddresses().GetWorkAddress().City;
                businessAddress.CountryOrRegion = GetAddresses().GetWorkAddress().Country;
                businessAddress.PostalCode = GetAddresses().GetWorkAddress().PostalCode;
                businessAddress.State = GetAddresses().GetWorkAddress().StateOrProvince;
                addressList.Add(businessAddress);
            }
            if (GetAddresses().GetOtherAddress() != null)
            {
                PhysicalAddressEntry otherAddress = new PhysicalAddressEntry();
                otherAddress.Key = PhysicalAddressKeyType.Other;
                otherAddress.Street = GetAddresses().GetOtherAddress().Street;
                otherAddress.City = GetAddresses().GetOtherAddress().City;
                otherAddress.CountryOrRegion = GetAddresses().GetOtherAddress().Country;
                otherAddress.PostalCode = GetAddresses().GetOtherAddress().PostalCode;
                otherAddress.State = GetAddresses().GetOtherAddress().StateOrProvince;
                addressList.Add(otherAddress);
            }
            contact.PhysicalAddresses = new PhysicalAddressEntry[addressList.Count];
            for (int k = 0; k < addressList.Count; k++)
            {
                contact.PhysicalAddresses[k] = (PhysicalAddressEntry)addressList[k];
            }
        }
        if (GetEmails() != null)
        {
            ArrayList emailList = new ArrayList();
            // An address is added whenever its string is non-null, even if empty; the second and
            // third follow the same rule.
            if (GetEmails().GetPrimaryEmail() != null && GetEmails().GetPrimaryEmail().EmailAddress != null)
            {
                emailList.Add(new EmailAddressEntry
                {
                    Key = EmailAddressKeyType.EmailAddress1,
                    Value = GetEmails().GetPrimaryEmail().EmailAddress
                });
            }
            if (GetEmails().GetSecondaryEmail() != null && GetEmails().GetSecondaryEmail().EmailAddress != null)
            {
                emailList.Add(new EmailAddressEntry
                {
                    Key = EmailAddressKeyType.EmailAddress2,
                    Value = GetEmails().GetSecondaryEmail().EmailAddress
                });
            }
            if (GetEmails().GetTertiaryEmail() != null && GetEmails().GetTertiaryEmail().EmailAddress != null)
            {
                emailList.Add(new EmailAddressEntry
                {
                    Key = EmailAddressKeyType.EmailAddress3,
                    Value = GetEmails().GetTertiaryEmail().EmailAddress
                });
            }
            contact.EmailAddresses = new EmailAddressEntry[emailList.Count];
            for (int j = 0; j < emailList.Count; j++)
            {
                contact.EmailAddresses[j] = (EmailAddressEntry)emailList[j];
            }
        }
        // With neither phones nor emails the method returns before touching PhoneNumbers, which
        // stays unset; otherwise an array is built even when no number qualifies.
        if (GetPhones() == null && GetEmails() == null)
        {
            return contact;
        }
        ArrayList phoneList = new ArrayList();
        // Fax numbers live in the emails section; second, third and first fax become business,
        // home and other fax, in that order.
        if (GetEmails() != null)
        {
            if (GetEmails().GetSecondFax() != null && !string.IsNullOrEmpty(GetEmails().GetSecondFax().FaxNumber))
            {
                phoneList.Add(new PhoneNumberEntry
                {
                    Key = PhoneNumberKeyType.BusinessFax,
                    Value = GetEmails().GetSecondFax().FaxNumber
                });
            }
            if (GetEmails().GetThirdFax() != null && !string.IsNullOrEmpty(GetEmails().GetThirdFax().FaxNumber))
            {
                phoneList.Add(new PhoneNumberEntry
                {
                    Key = PhoneNumberKeyType.HomeFax,
                    Value = GetEmails().GetThirdFax().FaxNumber
                });
            }
            if (GetEmails().GetFirstFax() != null && !string.IsNullOrEmpty(GetEmails().GetFirstFax().FaxNumber))
            {
                phoneList.Add(new PhoneNumberEntry
                {
                    Key = PhoneNumberKeyType.OtherFax,
                    Value = GetEmails().GetFirstFax().FaxNumber
                });
            }
        }
        // Each number is added only when non-empty and in the order below, so array positions
        // depend on which numbers exist.
        if (GetPhones() != null)
        {
            if (!string.IsNullOrEmpty(GetPhones().GetAssistantPhone()))
            {
                phoneList.Add(new PhoneNumberEntry
                {
                    Key = PhoneNumberKeyType.AssistantPhone,
                    Value = GetPhones().GetAssistantPhone()
                });
            }
            if (!string.IsNullOrEmpty(GetPhones().GetOfficePhone()))
            {
                // Office phone becomes the second business number, and further down main phone
                // becomes the second home number.
                phoneList.Add(new PhoneNumberEntry
                {
                    Key = PhoneNumberKeyType.BusinessPhone2,
                    Value = GetPhones().GetOfficePhone()
                });
            }
            if (!string.IsNullOrEmpty(GetPhones().GetWorkPhone()))
            {
                phoneList.Add(new PhoneNumberEntry
                {
                    Key = PhoneNumberKeyType.BusinessPhone,
                    Value = GetPhones().GetWorkPhone()
                });
            }
            if (!string.IsNullOrEmpty(GetPhones().GetCallbackPhone()))
            {
                phoneList.Add(new PhoneNumberEntry
                {
                    Key = PhoneNumberKeyType.Callback,
                    Value = GetPhones().GetCallbackPhone()
                });
            }
            if (!string.IsNullOrEmpty(GetPhones().GetCarPhone()))
            {
                phoneList.Add(new PhoneNumberEntry
                {
                    Key = PhoneNumberKeyType.CarPhone,
                    Value = GetPhones().GetCarPhone()
                });
            }
            if (!string.IsNullOrEmpty(GetPhones().GetCompanyPhone()))
            {
                phoneList.Add(new PhoneNumberEntry
                {
                    Key = PhoneNumberKeyType.CompanyMainPhone,
                    Value = GetPhones().GetCompanyPhone()
                });
            }
            if (!string.IsNullOrEmpty(GetPhones().GetMainPhone()))
            {
                phoneList.Add(new PhoneNumberEntry
                {
                    Key = PhoneNumberKeyType.HomePhone2,
                    Value = GetPhones().GetMainPhone()
                });
            }
            if (!string.IsNullOrEmpty(GetPhones().GetHomePhone()))
            {
                phoneList.Add(new PhoneNumberEntry
                {
                    Key = PhoneNumberKeyType.HomePhone,
                    Value = GetPhones().GetHomePhone()
                });
            }
            if (!string.IsNullOrEmpty(GetPhones().GetIsdnPhone()))
            {
                phoneList.Add(new PhoneNumberEntry
                {
                    Key = PhoneNumberKeyType.Isdn,
                    Value = GetPhones().GetIsdnPhone()
                });
            }
            if (!string.IsNullOrEmpty(GetPhones().GetCellPhone()))
            {
                phoneList.Add(new PhoneNumberEntry
                {
                    Key = PhoneNumberKeyType.MobilePhone,
                    Value = GetPhones().GetCellPhone()
                });
            }
            if (!string.IsNullOrEmpty(GetPhones().GetVoicePhone()))
            {
                phoneList.Add(new PhoneNumberEntry
                {
                    Key = PhoneNumberKeyType.OtherTelephone,
                    Value = GetPhones().GetVoicePhone()
                });
            }
            if (!string.IsNullOrEmpty(GetPhones().GetPagerPhone()))
            {
                phoneList.Add(new PhoneNumberEntry
                {
                    Key = PhoneNumberKeyType.Pager,
                    Value = GetPhones().GetPagerPhone()
                });
            }
            if (!string.IsNullOrEmpty(GetPhones().GetPreferredPhone()))
            {
                phoneList.Add(new PhoneNumberEntry
                {
                    Key = PhoneNumberKeyType.PrimaryPhone,
                    Value = GetPhones().GetPreferredPhone()
                });
            }
            if (!string.IsNullOrEmpty(GetPhones().GetRadioPhone()))
            {
                phoneList.Add(new PhoneNumberEntry
                {
                    Key = PhoneNumberKeyType.RadioPhone,
                    Value = GetPhones().GetRadioPhone()
                });
            }
            if (!string.IsNullOrEmpty(GetPhones().GetTelexPhone()))
            {
                phoneList.Add(new PhoneNumberEntry
                {
                    Key = PhoneNumberKeyType.Telex,
                    Value = GetPhones().GetTelexPhone()
                });
            }
        }
        contact.PhoneNumbers = new PhoneNumberEntry[phoneList.Count];
        for (int i = 0; i < phoneList.Count; i++)
        {
            contact.PhoneNumbers[i] = (PhoneNumberEntry)phoneList[i];
        }
        return contact;
    }

    /// <summary>
    /// Writes one DAV propertyupdate with a single set/prop block holding the content class,
    /// message class, subject and, for each non-null section, its fields as elements in the
    /// contacts, mapi or httpmail namespace.
    /// </summary>
    public MemoryStream ToXmlStream()
    {
        MemoryStream memoryStream = new MemoryStream();
        // Disposing the XmlTextWriter also closes the MemoryStream, so callers can use ToArray on
        // the result, as WriteToStream does, but cannot read or seek it.
        using (XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8))
        {
            xmlTextWriter.Formatting = Formatting.Indented;
            xmlTextWriter.WriteStartDocument();
            // The prefixes are declared once on the root so that child elements in these
            // namespaces reuse them.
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
            xmlTextWriter.WriteElementString("contentclass", "DAV:", "urn:content-classes:person");
            xmlTextWriter.WriteElementString("outlookmessageclass", "http://schemas.microsoft.com/exchange/", "IPM.Contact");
            // WriteElementString writes the element even for a null value, so unset fields here
            // and below appear as empty elements.
            xmlTextWriter.WriteElementString("subject", "urn:schemas:httpmail:", displayName);
            if (GetName() != null)
            {
                xmlTextWriter.WriteElementString("givenName", "urn:schemas:contacts:", GetName().GivenName);
                xmlTextWriter.WriteElementString("middlename", "urn:schemas:contacts:", GetName().AdditionalNames);
                xmlTextWriter.WriteElementString("sn", "urn:schemas:contacts:", GetName().FamilyName);
                xmlTextWriter.WriteElementString("cn", "urn:schemas:contacts:", GetName().FullName);
                xmlTextWriter.WriteElementString("fileas", "urn:schemas:contacts:", GetName().FileAs);
                xmlTextWriter.WriteElementString("initials", "urn:schemas:contacts:", GetName().Initials);
                xmlTextWriter.WriteElementString("nickname", "urn:schemas:contacts:", GetName().Nickname);
                xmlTextWriter.WriteElementString("namesuffix", "urn:schemas:contacts:", GetName().Suffix);
            }
            if (GetAddresses() != null)
            {
                // num records which address is the mailing address, 1 home, 2 work, 3 other, 0
                // none, and the first flagged one in that order wins; with work and other both
                // flagged it is 2.
                int num = 0;
                if (GetAddresses().GetHomeAddress() != null)
                {
                    xmlTextWriter.WriteElementString("homeStreet", "urn:schemas:contacts:", GetAddresses().GetHomeAddress().Street);
                    xmlTextWriter.WriteElementString("homepostofficebox", "urn:schemas:contacts:", GetAddresses().GetHomeAddress().PostOfficeBox);
                    xmlTextWriter.WriteElementString("homeCity", "urn:schemas:contacts:", GetAddresses().GetHomeAddress().City);
                    xmlTextWriter.WriteElementString("homeState", "urn:schemas:contacts:", GetAddresses().GetHomeAddress().StateOrProvince);
                    xmlTextWriter.WriteElementString("homePostalCode", "urn:schemas:contacts:", GetAddresses().GetHomeAddress().PostalCode);
                    xmlTextWriter.WriteElementString("homeCountry", "urn:schemas:contacts:", GetAddresses().GetHomeAddress().Country);
                    if (num == 0 && GetAddresses().GetHomeAddress().IsMailingAddress)
                    {
                        num = 1;
                    }
                }
                if (GetAddresses().GetWorkAddress() != null)
                {
                    xmlTextWriter.WriteElementString("street", "urn:schemas:contacts:", GetAddresses().GetWorkAddress().Street);
                    xmlTextWriter.WriteElementString("postofficebox", "urn:schemas:contacts:", GetAddresses().GetWorkAddress().PostOfficeBox);
                    xmlTextWriter.WriteElementString("l", "urn:schemas:contacts:", GetAddresses().GetWorkAddress().City);
                    xmlTextWriter.WriteElementString("st", "urn:schemas:contacts:", GetAddresses().GetWorkAddress().StateOrProvince);
                    xmlTextWriter.WriteElementString("postalcode", "urn:schemas:contacts:", GetAddresses().GetWorkAddress().PostalCode);
                    xmlTextWriter.WriteElementString("co", "urn:schemas:contacts:", GetAddresses().GetWorkAddress().Country);
                    if (num == 0 && GetAddresses().GetWorkAddress().IsMailingAddress)
                    {
                        num = 2;
                    }
                }
                if (GetAddresses().GetOtherAddress() != null)
                {
                    xmlTextWriter.WriteElementString("otherstreet", "urn:schemas:contacts:", GetAddresses().GetOtherAddress().Street);
                    xmlTextWriter.WriteElementString("otherpostofficebox", "urn:schemas:contacts:", GetAddresses().GetOtherAddress().PostOfficeBox);
                    xmlTextWriter.WriteElementString("othercity", "urn:schemas:contacts:", GetAddresses().GetOtherAddress().City);
                    xmlTextWriter.WriteElementString("otherstate", "urn:schemas:contacts:", GetAddresses().GetOtherAddress().StateOrProvince);
                    xmlTextWriter.WriteElementString("otherpostalcode", "urn:schemas:contacts:", GetAddresses().GetOtherAddress().PostalCode);
                    xmlTextWriter.WriteElementString("othercountry", "urn:schemas:contacts:", GetAddresses().GetOtherAddress().Country);
                    if (num == 0 && GetAddresses().GetOtherAddress().IsMailingAddress)
                    {
                        num = 3;
                    }
                }
                xmlTextWriter.WriteElementString("mailingaddressid", "urn:schemas:contacts:", num.ToString());
            }
            if (GetPhones() != null)
            {
                xmlTextWriter.WriteElementString("secretaryphone", "urn:schemas:contacts:", GetPhones().GetAssistantPhone());
                xmlTextWriter.WriteElementString("telephoneNumber", "urn:schemas:contacts:", GetPhones().GetWorkPhone());
                xmlTextWriter.WriteElementString("telephonenumber2", "urn:schemas:contacts:", GetPhones().GetOfficePhone());
                xmlTextWriter.WriteElementString("homePhone", "urn:schemas:contacts:", GetPhones().GetHomePhone());
                xmlTextWriter.WriteElementString("homephone2", "urn:schemas:contacts:", GetPhones().GetMainPhone());
                xmlTextWriter.WriteElementString("otherTelephone", "urn:schemas:contacts:", GetPhones().GetVoicePhone());
                xmlTextWriter.WriteElementString("pager", "urn:schemas:contacts:", GetPhones().GetPagerPhone());
                xmlTextWriter.WriteElementString("mobile", "urn:schemas:contacts:", GetPhones().GetCellPhone());
                xmlTextWriter.WriteElementString("othermobile", "urn:schemas:contacts:", GetPhones().GetCarPhone());
                xmlTextWriter.WriteElementString("internationalisdnnumber", "urn:schemas:contacts:", GetPhones().GetIsdnPhone());
                xmlTextWriter.WriteElementString("telexnumber", "urn:schemas:contacts:", GetPhones().GetTelexPhone());
                xmlTextWriter.WriteElementString("ttytddphone", "urn:schemas:contacts:", GetPhones().GetTtyPhone());
                xmlTextWriter.WriteElementString("callbackphone", "urn:schemas:contacts:", GetPhones().GetCallbackPhone());
            }
            if (GetEmails() != null)
            {
                // Faxes again come from the emails section, each written only when its entry
                // exists.
                if (GetEmails().GetSecondFax() != null)
                {
                    xmlTextWriter.WriteElementString("facsimiletelephonenumber", "urn:schemas:contacts:", GetEmails().GetSecondFax().FaxNumber);
                }
                if (GetEmails().GetThirdFax() != null)
                {
                    xmlTextWriter.WriteElementString("homefax", "urn:schemas:contacts:", GetEmails().GetThirdFax().FaxNumber);
                }
                if (GetEmails().GetFirstFax() != null)
                {
                    xmlTextWriter.WriteElementString("otherfax", "urn:schemas:contacts:", GetEmails().GetFirstFax().FaxNumber);
                }
                // Written whenever the emails section exists, even with no address in it.
                xmlTextWriter.WriteElementString("emaillisttype", "http://schemas.microsoft.com/mapi/", "1");
                if (GetEmails().GetPrimaryEmail() != null)
                {
                    xmlTextWriter.WriteElementString("email1emailaddress", "http://schemas.microsoft.com/mapi/", GetEmails().GetPrimaryEmail().EmailAddress);
                    xmlTextWriter.WriteElementString("email1originaldisplayname", "http://schemas.microsoft.com/mapi/", GetEmails().GetPrimaryEmail().DisplayAs);
                }
                if (GetEmails().GetSecondaryEmail() != null)
                {
                    xmlTextWriter.WriteElementString("email2emailaddress", "http://schemas.microsoft.com/mapi/", GetEmails().GetSecondaryEmail().EmailAddress);
                    xmlTextWriter.WriteElementString("email2originaldisplayname", "http://schemas.microsoft.com/mapi/", GetEmails().GetSecondaryEmail().DisplayAs);
                }
                if (GetEmails().GetTertiaryEmail() != null)
                {
                    xmlTextWriter.WriteElementString("email3emailaddress", "http://schemas.microsoft.com/mapi/", GetEmails().GetTertiaryEmail().EmailAddress);
                    xmlTextWriter.WriteElementString("email3originaldisplayname", "http://schemas.microsoft.com/mapi/", GetEmails().GetTertiaryEmail().DisplayAs);
                }
            }
            if (GetWork() != null)
            {
                xmlTextWriter.WriteElementString("o", "urn:schemas:contacts:", GetWork().Organization);
                xmlTextWriter.WriteElementString("department", "urn:schemas:contacts:", GetWork().Department);
                xmlTextWriter.WriteElementString("title", "urn:schemas:contacts:", GetWork().Title);
                xmlTextWriter.WriteElementString("manager", "urn:schemas:contacts:", GetWork().Manager);
                xmlTextWriter.WriteElementString("secretarycn", "urn:schemas:contacts:", GetWork().Assistant);
                xmlTextWriter.WriteElementString("profession", "urn:schemas:contacts:", GetWork().Role);
            }
            if (GetDates() != null)
            {
                // The pattern formats the stored value as is and appends a literal Z; a birthday
                // of 17 May 1980 at midnight gives 1980-05-17T00:00:00Z.
                xmlTextWriter.WriteElementString("bday", "urn:schemas:contacts:", GetDates().Birthday.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'"));
                xmlTextWriter.WriteElementString("weddinganniversary", "urn:schemas:contacts:", GetDates().Anniversary.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'"));
            }
            if (GetPersonal() != null)
            {
                xmlTextWriter.WriteElementString("spousecn", "urn:schemas:contacts:", GetPersonal().SpouseName);
                xmlTextWriter.WriteElementString("personalHomePage", "urn:schemas:contacts:", GetPersonal().HomePage);
                xmlTextWriter.WriteElementString("businesshomepage", "urn:schemas:contacts:", GetPersonal().BusinessHomePage);
                xmlTextWriter.WriteElementString("hobbies", "urn:schemas:contacts:", GetPersonal().Interests);
                xmlTextWriter.WriteElementString("gender", "urn:schemas:contacts:", GetPersonal().Gender.ToString());
                xmlTextWriter.WriteElementString("customerid", "urn:schemas:contacts:", GetPersonal().CustomerId);
                xmlTextWriter.WriteElementString("account", "urn:schemas:contacts:", GetPersonal().Account);
                xmlTextWriter.WriteElementString("ftpsite", "urn:schemas:contacts:", GetPersonal().FtpSite);
                xmlTextWriter.WriteElementString("language", "urn:schemas:contacts:", GetPersonal().Language);
                xmlTextWriter.WriteElementString("location", "urn:schemas:contacts:", GetPersonal().Location);
                xmlTextWriter.WriteElementString("governmentid", "urn:schemas:contacts:", GetPersonal().GovernmentId);
            }
            // These close prop, set and the root element, in that order.
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
        }
        return memoryStream;
    }
}
