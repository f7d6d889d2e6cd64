/// <summary>
/// Holds one contact parsed from a vCard-style list of content lines and turns it back into such a
/// list for writing. The parsing constructor edits the list it is given. It reads the addresses,
/// phones, emails, mailer, time zone and geo position into fields and removes their lines. It then
/// passes the same list to the organization, classification and extension components in turn. Every
/// header still left is kept as a string in Tags, which BuildHeaders does not read. The Load and
/// FromStream methods read a list through VCardFile, and every Save overload ends in
/// SaveToStreamWithOptions, which writes the list that BuildHeaders rebuilds.
/// </summary>
internal sealed class BinaryContent {
    private ContactCard name;
    private string mailer;
    private string timeZone;
    private GeoPosition geo;
    private VCard2 organization;
    private VCard classification;
    private VCardKeyData extension;
    /// <summary>
    /// Each collection starts empty, so an instance built with the public constructor exports no
    /// addresses, phones or emails until items are added.
    /// </summary>
    private EntryCollection addresses = new EntryCollection();
    private TelephoneCollection telephones = new TelephoneCollection();
    private EmailCollection emails = new EmailCollection();
    private System.Collections.Specialized.StringCollection tags = new System.Collections.Specialized.StringCollection();
    /// <summary>
    /// Mailer, time zone and geo are left null here, and BuildHeaders skips them, so a new empty
    /// contact writes only what its component objects export.
    /// </summary>
    public BinaryContent() {
        classification = new VCard();
        name = new ContactCard();
        organization = new VCard2();
        extension = new VCardKeyData();
    }
    internal BinaryContent(VCardHeaderList properties) {
        addresses = new EntryCollection();
        telephones = new TelephoneCollection();
        emails = new EmailCollection();
        tags = new System.Collections.Specialized.StringCollection();
        // The caller's list is modified in place, so after construction it holds only the headers
        // that no step consumed.
        if (properties == null) {
            throw new System.ArgumentNullException("properties");
        }
        // BEGIN and END are removed first so they never reach the catch-all loop at the end and
        // show up in Tags.
        properties.RemoveMatch("BEGIN");
        properties.RemoveMatch("END");
        // ContactCard reads from the full list before any address, phone or email lines are
        // removed.
        name = new ContactCard(properties);
        ContentLine[] addressLines = properties.GetHeaders("ADR");
        for (int i = 0; i < addressLines.Length; i++) {
            addresses.Add(new VCardAddress(addressLines[i]));
        }
        // LABEL lines are removed without being parsed, so they are kept neither as fields nor in
        // Tags.
        properties.RemoveMatch("ADR");
        properties.RemoveMatch("LABEL");
        ContentLine[] telephoneLines = properties.GetHeaders("TEL");
        for (int i = 0; i < telephoneLines.Length; i++) {
            telephones.Add(new Telephone(telephoneLines[i]));
        }
        properties.RemoveMatch("TEL");
        ContentLine[] emailLines = properties.GetHeaders("EMAIL");
        for (int i = 0; i < emailLines.Length; i++) {
            emails.Add(new EmailProperty(emailLines[i]));
        }
        properties.RemoveMatch("EMAIL");
        // Mailer, time zone and geo are single-valued: only the header that GetHeader returns is
        // read, and then that name is removed.
        if (properties.Contains("MAILER")) {
            mailer = properties.GetHeader("MAILER").Content;
            properties.Remove("MAILER");
        }
        if (properties.Contains("TZ")) {
            timeZone = properties.GetHeader("TZ").Content;
            properties.Remove("TZ");
        }
        if (properties.Contains("GEO")) {
            geo = new GeoPosition(properties.GetHeader("GEO"));
            properties.Remove("GEO");
        }
        // These three constructors see the list only after BEGIN, END, ADR, LABEL, TEL, EMAIL,
        // MAILER, TZ and GEO are gone, so those names are never handed to them.
        organization = new VCard2(properties);
        classification = new VCard(properties);
        extension = new VCardKeyData(properties);
        // Whatever remains is stringified one header per index. For example, if one unrecognized
        // line is left, Tags gets exactly one entry.
        for (int i = 0; i < properties.Count; i++) {
            tags.Add(properties.GetHeader(i).ToString());
        }
    }
    public ContactCard Name {
        get { return name; }
    }
    /// <summary>
    /// The setters replace the reference as given, and null is accepted. BuildHeaders checks each
    /// field for null and leaves that part out.
    /// </summary>
    public void SetName(ContactCard value) {
        name = value;
    }
    /// <summary>
    /// The getter returns the live collection, so items added through it are included in the next
    /// save.
    /// </summary>
    public EntryCollection Addresses {
        get { return addresses; }
    }
    public void SetAddresses(EntryCollection value) {
        addresses = value;
    }
    public TelephoneCollection Telephones {
        get { return telephones; }
    }
    public void SetTelephones(TelephoneCollection value) {
        telephones = value;
    }
    public EmailCollection Emails {
        get { return emails; }
    }
    public void SetEmails(EmailCollection value) {
        emails = value;
    }
    public string Mailer {
        get { return mailer; }
    }
    public void SetMailer(string value) {
        mailer = value;
    }
    public string TimeZone {
        get { return timeZone; }
    }
    public void SetTimeZone(string value) {
        timeZone = value;
    }
    public GeoPosition Geo {
        get { return geo; }
    }
    public void SetGeo(GeoPosition value) {
        geo = value;
    }
    public VCard2 Organization {
        get { return organization; }
    }
    public void SetOrganization(VCard2 value) {
        organization = value;
    }
    public VCard Classification {
        get { return classification; }
    }
    public void SetClassification(VCard value) {
        classification = value;
    }
    public VCardKeyData Extension {
        get { return extension; }
    }
    public void SetExtension(VCardKeyData value) {
        extension = value;
    }
    public System.Collections.Specialized.StringCollection Tags {
        get { return tags; }
    }
    public void SetTags(System.Collections.Specialized.StringCollection value) {
        tags = value;
    }
    /// <summary>
    /// An empty or null path is rejected before any file access. Parsing errors come from VCardFile
    /// or from the constructor.
    /// </summary>
    public static BinaryContent Load(string filePath) {
        if (string.IsNullOrEmpty(filePath)) {
            throw new System.ArgumentException("filePath is null or empty string", "filePath");
        }
        return new BinaryContent(VCardFile.ReadFile(filePath));
    }
    public static BinaryContent LoadWithEncoding(string filePath, System.Text.Encoding encoding) {
        if (string.IsNullOrEmpty(filePath)) {
            throw new System.ArgumentException("filePath is null or empty string", "filePath");
        }
        return new BinaryContent(VCardFile.ReadFile(filePath, encoding));
    }
    /// <summary>
    /// A stream that cannot be read is rejected up front, before VCardFile is called.
    /// </summary>
    public static BinaryContent FromStream(System.IO.Stream stream) {
        if (stream == null) {
            throw new System.ArgumentNullException("stream");
        }
        if (!stream.CanRead) {
            throw new System.NotSupportedException("stream does not support reading");
        }
        return new BinaryContent(VCardFile.ReadStream(stream));
    }
    public static BinaryContent FromStreamWithEncoding(System.IO.Stream stream, System.Text.Encoding encoding) {
        if (stream == null) {
            throw new System.ArgumentNullException("stream");
        }
        if (!stream.CanRead) {
            throw new System.NotSupportedException("stream does not support reading");
        }
        return new BinaryContent(VCardFile.ReadStream(stream, encoding));
    }
    /// <summary>
    /// Plain Save always writes with the default ContactFilter.
    /// </summary>
    public void Save(string filePath) {
        ContactFilter filter = ContactFilter.Default();
        this.SaveWithOptions(filePath, filter);
    }
    /// <summary>
    /// Only BinaryState.VCard is accepted, and any other value throws before the file is opened.
    /// </summary>
    public void SaveWithFormat(string filePath, BinaryState format) {
        ContactFilter filter;
        switch (format) {
        case BinaryState.VCard:
            filter = ContactFilter.Default();
            this.SaveWithOptions(filePath, filter);
            return;
        default:
            throw new System.NotSupportedException("the specified save format is not supported");
        }
    }
    /// <summary>
    /// FileMode.Create truncates an existing file. The using block closes the stream even if
    /// writing throws, which can leave a partial file.
    /// </summary>
    public void SaveWithOptions(string filePath, KindedItem outParameters) {
        if (string.IsNullOrEmpty(filePath)) {
            throw new System.ArgumentException("filePath is null or empty string", "filePath");
        }
        if (outParameters == null) {
            throw new System.ArgumentNullException("outParameters");
        }
        using (System.IO.FileStream stream = new System.IO.FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write)) {
            this.SaveToStreamWithOptions(stream, outParameters);
        }
    }
    public void SaveToStream(System.IO.Stream stream) {
        ContactFilter filter = ContactFilter.Default();
        this.SaveToStreamWithOptions(stream, filter);
    }
    public void SaveToStreamWithFormat(System.IO.Stream stream, BinaryState format) {
        ContactFilter filter;
        switch (format) {
        case BinaryState.VCard:
            filter = ContactFilter.Default();
            this.SaveToStreamWithOptions(stream, filter);
            return;
        default:
            throw new System.NotSupportedException("the specified save format is not supported");
        }
    }
    /// <summary>
    /// The checks run in a fixed order: null stream, null options, writability, and then format. A
    /// non-writable stream fails even if the options are also invalid.
    /// </summary>
    public void SaveToStreamWithOptions(System.IO.Stream stream, KindedItem outParameters) {
        ContactFilter filter;
        if (stream == null) {
            throw new System.ArgumentNullException("stream");
        }
        if (outParameters == null) {
            throw new System.ArgumentNullException("outParameters");
        }
        if (!stream.CanWrite) {
            throw new System.NotSupportedException("stream does not support writing");
        }
        // Two conditions must both hold: Kind must report VCard, and the object must really be a
        // ContactFilter. A KindedItem of another type that reports VCard passes this check but
        // throws ArgumentException below.
        if (outParameters.Kind() != BinaryState.VCard) {
            throw new System.NotSupportedException("the format is not supported");
        }
        filter = outParameters as ContactFilter;
        if (filter != null) {
            VCardFile.WriteStream(stream, this.BuildHeaders(), filter);
            return;
        }
        throw new System.ArgumentException("Incorrect save parameters");
    }
    /// <summary>
    /// The header list is rebuilt from scratch on each save, in this order: name, addresses,
    /// emails, classification, geo, mailer, organization, extension, telephones and time zone.
    /// </summary>
    private VCardHeaderList BuildHeaders() {
        VCardHeaderList headers;
        ContentLine line;
        headers = new VCardHeaderList();
        if (name != null) {
            name.ExportProperties(headers);
        }
        if (addresses != null) {
            foreach (VCardAddress address in addresses) {
                // Each address adds two lines, ToHeader(false) followed by ToHeader(true). Two
                // addresses therefore yield four lines.
                headers.Add((object) address.ToHeader(false));
                headers.Add((object) address.ToHeader(true));
            }
        }
        if (emails != null) {
            foreach (EmailProperty email in emails) {
                headers.Add((object) email.ToPropertyBag());
            }
        }
        if (classification != null) {
            classification.WriteTo(headers);
        }
        if (geo != null) {
            // Single-valued properties go through SetHeader by name, while repeatable ones such as
            // addresses, emails and phones are appended with Add.
            headers.SetHeader("GEO", geo.ToGeoProperty());
        }
        if (!string.IsNullOrEmpty(mailer)) {
            line = new ContentLine();
            line.Name = "MAILER";
            line.Content = mailer;
            headers.SetHeader("MAILER", line);
        }
        if (organization != null) {
            organization.WriteProperties(headers);
        }
        if (extension != null) {
            extension.WriteTo(headers);
        }
        if (telephones != null) {
            foreach (Telephone telephone in telephones) {
                headers.Add((object) telephone.ToContentLine());
            }
        }
        // An empty time zone string is treated like null and writes no TZ line, just as an empty
        // mailer does.
        if (!string.IsNullOrEmpty(timeZone)) {
            line = new ContentLine();
            line.Name = "TZ";
            line.Content = timeZone;
            headers.SetHeader("TZ", line);
        }
        return headers;
    }
}
