/// <summary>
/// Holds a vCard contact as typed parts and converts between them and a VCardDocument of content
/// lines. The loading constructor pulls each known property out of the document, hands it to the
/// sub-object that parses it, and keeps every line left over as text in RawLines. The Load methods
/// read a document from a file or stream and pass it to that constructor. The Save methods check
/// their options, rebuild a document from the fields in BuildDocument and give it to
/// VCardSerializer.Write.
/// </summary>
internal sealed class VCard3 {
    private VCardContact name;
    private string mailer, timeZoneId;
    private GeoLocation geo;
    private VCardAnnotations annotations;
    private VCard2 classification;
    private MimeKeyInfo revision;
    private ItemCollection2 addresses = new ItemCollection2();
    private ElementCollection phones = new ElementCollection();
    private VCardEmailList emails = new VCardEmailList();
    private System.Collections.Specialized.StringCollection rawLines = new System.Collections.Specialized.StringCollection();

    /// <summary>
    /// Name, annotations, classification and revision start as empty objects, while mailer, time
    /// zone and geo stay null and are skipped when saving.
    /// </summary>
    public VCard3() {
        classification = new VCard2();
        name = new VCardContact();
        annotations = new VCardAnnotations();
        revision = new MimeKeyInfo();
    }

    /// <summary>
    /// The document passed in is changed, because handled names are passed to ibn or Remove.
    /// VCardContact, VCardAnnotations, VCard2 and MimeKeyInfo each receive the same document. The
    /// final loop copies whatever lines it still holds into RawLines.
    /// </summary>
    internal VCard3(VCardDocument properties) {
        addresses = new ItemCollection2();
        phones = new ElementCollection();
        emails = new VCardEmailList();
        rawLines = new System.Collections.Specialized.StringCollection();
        if (properties == null) {
            throw new System.ArgumentNullException("properties");
        }
        properties.ibn("BEGIN");
        properties.ibn("END");
        name = new VCardContact(properties);
        ContentLine[] addressLines = properties.__n5feceb66ffc86f38d952786c("ADR");
        // Each ADR line becomes one VCardAddress; LABEL lines are passed to ibn below without
        // being read.
        for (int i = 0; i < addressLines.Length; i++) {
            addresses.Add(new VCardAddress(addressLines[i]));
        }
        properties.ibn("ADR");
        properties.ibn("LABEL");
        ContentLine[] phoneLines = properties.__n5feceb66ffc86f38d952786c("TEL");
        for (int i = 0; i < phoneLines.Length; i++) {
            phones.Add(new VCardPhone(phoneLines[i]));
        }
        properties.ibn("TEL");
        ContentLine[] emailLines = properties.__n5feceb66ffc86f38d952786c("EMAIL");
        for (int i = 0; i < emailLines.Length; i++) {
            emails.Add(new VCardEmail(emailLines[i]));
        }
        properties.ibn("EMAIL");
        // MAILER, TZ and GEO are read through the single-line lookup and then passed to Remove; a
        // missing name leaves the field null.
        if (properties.Contains("MAILER")) {
            mailer = properties.__n6b86b273ff34fce19d6b804e("MAILER").Value;
            properties.Remove("MAILER");
        }
        if (properties.Contains("TZ")) {
            timeZoneId = properties.__n6b86b273ff34fce19d6b804e("TZ").Value;
            properties.Remove("TZ");
        }
        if (properties.Contains("GEO")) {
            geo = new GeoLocation(properties.__n6b86b273ff34fce19d6b804e("GEO"));
            properties.Remove("GEO");
        }
        annotations = new VCardAnnotations(properties);
        classification = new VCard2(properties);
        revision = new MimeKeyInfo(properties);
        // Whatever the document still holds here, including unrecognized properties, is kept as
        // its ToString text.
        for (int i = 0; i < properties.Count; i++) {
            rawLines.Add(properties.__n6b86b273ff34fce19d6b804e(i).ToString());
        }
    }

    public VCardContact Name {
        get { return name; }
        set { name = value; }
    }

    public ItemCollection2 Addresses {
        get { return addresses; }
        set { addresses = value; }
    }

    public ElementCollection Phones {
        get { return phones; }
        set { phones = value; }
    }

    public VCardEmailList Emails {
        get { return emails; }
        set { emails = value; }
    }

    public string Mailer {
        get { return mailer; }
        set { mailer = value; }
    }

    public string TimeZoneId {
        get { return timeZoneId; }
        set { timeZoneId = value; }
    }

    public GeoLocation Geo {
        get { return geo; }
        set { geo = value; }
    }

    public VCardAnnotations Annotations {
        get { return annotations; }
        set { annotations = value; }
    }

    public VCard2 Classification {
        get { return classification; }
        set { classification = value; }
    }

    public MimeKeyInfo Revision {
        get { return revision; }
        set { revision = value; }
    }

    public System.Collections.Specialized.StringCollection RawLines {
        get { return rawLines; }
        set { rawLines = value; }
    }

    /// <summary>
    /// Both file loaders reject a null or empty path before reading; this overload leaves the
    /// encoding choice to VCardSerializer.ReadFile.
    /// </summary>
    public static VCard3 LoadFromFile(string filePath) {
        if (string.IsNullOrEmpty(filePath)) {
            throw new System.ArgumentException("filePath is null or empty string", "filePath");
        }
        return new VCard3(VCardSerializer.ReadFile(filePath));
    }

    public static VCard3 LoadFromFile(string filePath, System.Text.Encoding encoding) {
        if (string.IsNullOrEmpty(filePath)) {
            throw new System.ArgumentException("filePath is null or empty string", "filePath");
        }
        return new VCard3(VCardSerializer.ReadFile(filePath, encoding));
    }

    /// <summary>
    /// Stream loaders require a readable stream and throw NotSupportedException otherwise; the
    /// stream is not closed here.
    /// </summary>
    public static VCard3 LoadFromStream(System.IO.Stream stream) {
        if (stream == null) {
            throw new System.ArgumentNullException("stream");
        }
        if (!stream.CanRead) {
            throw new System.NotSupportedException("stream does not support reading");
        }
        return new VCard3(VCardSerializer.Read(stream));
    }

    public static VCard3 LoadFromStream(System.IO.Stream stream, System.Text.Encoding encoding) {
        if (stream == null) {
            throw new System.ArgumentNullException("stream");
        }
        if (!stream.CanRead) {
            throw new System.NotSupportedException("stream does not support reading");
        }
        return new VCard3(VCardSerializer.Read(stream, encoding));
    }

    /// <summary>
    /// The default options from VCardSaveOptions.gwt() go to the ContactEntry overload, so its
    /// checks still apply.
    /// </summary>
    public void SaveToFile(string filePath) {
        VCardSaveOptions options = VCardSaveOptions.gwt();
        this.SaveToFile(filePath, options);
    }

    /// <summary>
    /// Only ContactOutFormat.VCard is accepted and mapped to the default options; any other value
    /// throws NotSupportedException.
    /// </summary>
    public void SaveToFile(string filePath, RenvoNex.Implementation.Parsing.Outlook.Mapi.ContactOutFormat format) {
        if (format == RenvoNex.Implementation.Parsing.Outlook.Mapi.ContactOutFormat.VCard) {
            VCardSaveOptions options = VCardSaveOptions.gwt();
            this.SaveToFile(filePath, options);
            return;
        }
        throw new System.NotSupportedException("the specified save format is not supported");
    }

    public void SaveToFile(string filePath, ContactEntry outParameters) {
        if (string.IsNullOrEmpty(filePath)) {
            throw new System.ArgumentException("filePath is null or empty string", "filePath");
        }
        if (outParameters == null) {
            throw new System.ArgumentNullException("outParameters");
        }
        // FileMode.Create replaces an existing file, and the using block closes it even when
        // writing throws.
        using (System.IO.FileStream stream = new System.IO.FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write)) {
            this.SaveToStream(stream, outParameters);
        }
    }

    public void SaveToStream(System.IO.Stream stream) {
        VCardSaveOptions options = VCardSaveOptions.gwt();
        this.SaveToStream(stream, options);
    }

    public void SaveToStream(System.IO.Stream stream, RenvoNex.Implementation.Parsing.Outlook.Mapi.ContactOutFormat format) {
        if (format == RenvoNex.Implementation.Parsing.Outlook.Mapi.ContactOutFormat.VCard) {
            VCardSaveOptions options = VCardSaveOptions.gwt();
            this.SaveToStream(stream, options);
            return;
        }
        throw new System.NotSupportedException("the specified save format is not supported");
    }

    /// <summary>
    /// Checks run in order: null stream, null options, writable stream, VCard format, then the
    /// options must be VCardSaveOptions. A ContactEntry of another type that reports VCard format
    /// still fails with ArgumentException.
    /// </summary>
    public void SaveToStream(System.IO.Stream stream, ContactEntry outParameters) {
        if (stream == null) {
            throw new System.ArgumentNullException("stream");
        }
        if (outParameters == null) {
            throw new System.ArgumentNullException("outParameters");
        }
        if (!stream.CanWrite) {
            throw new System.NotSupportedException("stream does not support writing");
        }
        if (outParameters.ContactOutFormat() != RenvoNex.Implementation.Parsing.Outlook.Mapi.ContactOutFormat.VCard) {
            throw new System.NotSupportedException("the format is not supported");
        }
        VCardSaveOptions options = outParameters as VCardSaveOptions;
        if (options == null) {
            throw new System.ArgumentException("Incorrect save parameters");
        }
        VCardSerializer.Write(stream, this.BuildDocument(), options);
    }

    /// <summary>
    /// Null fields are skipped, as are an empty mailer or time zone, and RawLines is not included.
    /// Lines are added in a fixed order: name, addresses, emails, classification, geo, mailer,
    /// annotations, revision, phones, time zone.
    /// </summary>
    private VCardDocument BuildDocument() {
        VCardDocument document = new VCardDocument();
        if (name != null) {
            name.WriteProperties(document);
        }
        if (addresses != null) {
            foreach (VCardAddress address in addresses) {
                // Each address adds two lines, one for each value of the ToMimeParameter flag.
                document.Add(address.ToMimeParameter(false));
                document.Add(address.ToMimeParameter(true));
            }
        }
        if (emails != null) {
            foreach (VCardEmail email in emails) {
                document.Add(email.ToContentLine());
            }
        }
        if (classification != null) {
            classification.WriteTo(document);
        }
        if (geo != null) {
            document.__n5feceb66ffc86f38d952786c("GEO", geo.ToProperty());
        }
        if (!string.IsNullOrEmpty(mailer)) {
            ContentLine mailerLine = new ContentLine();
            mailerLine.Name = "MAILER";
            mailerLine.Value = mailer;
            document.__n5feceb66ffc86f38d952786c("MAILER", mailerLine);
        }
        if (annotations != null) {
            annotations.agz(document);
        }
        if (revision != null) {
            revision.SaveTo(document);
        }
        if (phones != null) {
            foreach (VCardPhone phone in phones) {
                document.Add(phone.ToContentLine());
            }
        }
        if (!string.IsNullOrEmpty(timeZoneId)) {
            ContentLine timeZoneLine = new ContentLine();
            timeZoneLine.Name = "TZ";
            timeZoneLine.Value = timeZoneId;
            document.__n5feceb66ffc86f38d952786c("TZ", timeZoneLine);
        }
        return document;
    }
}
