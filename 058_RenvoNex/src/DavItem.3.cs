/*
 * DavItem keeps one Exchange WebDAV item as a set of ExchangePropertyName fields, each built from
 * a property name and a namespace string, whose text sits in InnerXml and, for a few, a full
 * element in RawXml. Typed getters and setters read and write that text, turning it into bool,
 * long, DateTime or byte[] on the way out. getDefaultProperties gathers the property fields into
 * one array; the virtual GetAllProperties hands it out, and MergeProperties uses it to copy
 * incoming values onto the entries whose name and namespace match. Separately, the content list
 * collects body parts and attachments as two-slot object arrays.
 */
using System;
using System.IO;
using System.Collections;

/// <summary>
/// A mail item accessed via Web Dav.
/// </summary>
internal class DavItem {

    /// <summary>
    /// Returned by the virtual GetItemClass; it is not in the property array, so MergeProperties
    /// never changes it.
    /// </summary>
    private String itemClass = "CDO.Item";
    /// <summary>
    /// Last entry of getDefaultProperties and the only entry of GetSchemaProperties, so it is
    /// matched both by a full merge and by a schema-only request.
    /// </summary>
    private ExchangePropertyName schemaCollectionRef = new ExchangePropertyName("schema-collection-ref","urn:schemas-microsoft-com:exch-data:");
    private ExchangePropertyName outlookMessageClass = new ExchangePropertyName("outlookmessageclass","http://schemas.microsoft.com/exchange/");
    private ExchangePropertyName subject = new ExchangePropertyName("subject","http://schemas.microsoft.com/mapi/");
    /// <summary>
    /// body backs GetBody/SetBody, and messageSize backs GetMessageSize, which parses its text as a
    /// 64-bit integer.
    /// </summary>
    private ExchangePropertyName body = new ExchangePropertyName("x1000001e","http://schemas.microsoft.com/mapi/proptag/");
    private ExchangePropertyName messageSize = new ExchangePropertyName("x0e080003","http://schemas.microsoft.com/mapi/proptag/");

    /// <summary>
    /// Despite the dAV prefix, several of these fields use the exchange, repl or httpmail
    /// namespaces, and MergeProperties matches on the namespace exactly as written here.
    /// </summary>
    private ExchangePropertyName dAVAbstract = new ExchangePropertyName("abstract","DAV:");
    private ExchangePropertyName dAVChildcount = new ExchangePropertyName("childcount","DAV:");
    private ExchangePropertyName dAVComment = new ExchangePropertyName("comment","DAV:");
    private ExchangePropertyName dAVContentclass = new ExchangePropertyName("contentclass","DAV:");
    private ExchangePropertyName dAVContentstate = new ExchangePropertyName("contentstate","http://schemas.microsoft.com/exchange/");
    private ExchangePropertyName dAVContenttag = new ExchangePropertyName("contenttag","http://schemas.microsoft.com/repl/");
    private ExchangePropertyName dAVCreationdate = new ExchangePropertyName("creationdate","DAV:");
    private ExchangePropertyName dAVDefaultdocument = new ExchangePropertyName("defaultdocument","DAV:");
    private ExchangePropertyName dAVDisplayname = new ExchangePropertyName("displayname","DAV:");
    private ExchangePropertyName dAVExpirydate = new ExchangePropertyName("expiry-date","urn:schemas:httpmail:");
    private ExchangePropertyName dAVGetcontentlanguage = new ExchangePropertyName("getcontentlanguage","DAV:");
    private ExchangePropertyName dAVGetcontentlength = new ExchangePropertyName("getcontentlength","DAV:");
    private ExchangePropertyName dAVGetcontenttype = new ExchangePropertyName("getcontenttype","DAV:");
    private ExchangePropertyName dAVGetetag = new ExchangePropertyName("getetag","DAV:");
    private ExchangePropertyName dAVGetlastmodified = new ExchangePropertyName("getlastmodified","DAV:");
    private ExchangePropertyName dAVHaschildren = new ExchangePropertyName("haschildren","DAV:");
    private ExchangePropertyName dAVHassubs = new ExchangePropertyName("hassubs","DAV:");
    private ExchangePropertyName dAVHref = new ExchangePropertyName("href","DAV:");
    private ExchangePropertyName dAVId = new ExchangePropertyName("id","DAV:");
    private ExchangePropertyName dAVIscollection = new ExchangePropertyName("iscollection","DAV:");
    private ExchangePropertyName dAVIsfolder = new ExchangePropertyName("isfolder","DAV:");
    private ExchangePropertyName dAVIshidden = new ExchangePropertyName("ishidden","DAV:");
    private ExchangePropertyName dAVIsreadonly = new ExchangePropertyName("isreadonly","DAV:");
    private ExchangePropertyName dAVIsroot = new ExchangePropertyName("isroot","DAV:");
    private ExchangePropertyName dAVIsstructureddocument = new ExchangePropertyName("isstructureddocument","DAV:");
    private ExchangePropertyName dAVIsversioned = new ExchangePropertyName("isversioned","DAV:");
    private ExchangePropertyName dAVLastaccessed = new ExchangePropertyName("lastaccessed","DAV:");
    private ExchangePropertyName dAVLockdiscovery = new ExchangePropertyName("lockdiscovery","DAV:");
    private ExchangePropertyName dAVMergedfrom = new ExchangePropertyName("mergedfrom","DAV:");
    private ExchangePropertyName dAVNoaging = new ExchangePropertyName("noaging","http://schemas.microsoft.com/exchange/");
    private ExchangePropertyName dAVNosubs = new ExchangePropertyName("nosubs","DAV:");
    private ExchangePropertyName dAVNtsecuritydescriptor = new ExchangePropertyName("ntsecuritydescriptor","http://schemas.microsoft.com/exchange/");
    private ExchangePropertyName dAVObjectcount = new ExchangePropertyName("objectcount","DAV:");
    private ExchangePropertyName dAVParentname = new ExchangePropertyName("parentname","DAV:");
    private ExchangePropertyName dAVPermanenturl = new ExchangePropertyName("permanenturl","http://schemas.microsoft.com/exchange/");
    private ExchangePropertyName dAVRead = new ExchangePropertyName("read","urn:schemas:httpmail:");
    private ExchangePropertyName dAVResourcetag = new ExchangePropertyName("resourcetag","http://schemas.microsoft.com/repl/");
    private ExchangePropertyName dAVResourcetype = new ExchangePropertyName("resourcetype","DAV:");
    private ExchangePropertyName dAVSupportedlock = new ExchangePropertyName("supportedlock","DAV:");
    private ExchangePropertyName dAVUid = new ExchangePropertyName("uid","DAV:");
    private ExchangePropertyName dAVReplUid = new ExchangePropertyName("repl-uid","http://schemas.microsoft.com/repl/");
    private ExchangePropertyName dAVVisiblecount = new ExchangePropertyName("visiblecount","DAV:");

    /// <summary>
    /// sensitivity has no getter or setter in this class; it is only reached through the property
    /// array and MergeProperties.
    /// </summary>
    private ExchangePropertyName sensitivity = new ExchangePropertyName("sensitivity","http://schemas.microsoft.com/exchange/"); 
    private ExchangePropertyName contacts = new ExchangePropertyName("contacts","http://schemas.microsoft.com/mapi/"); 
    private ExchangePropertyName keywords = new ExchangePropertyName("Keywords","urn:schemas-microsoft-com:office:office"); 
    private ExchangePropertyName mileage = new ExchangePropertyName("mileage","http://schemas.microsoft.com/exchange/");

    private ExchangePropertyName billingInformation = new ExchangePropertyName("billinginformation","urn:schemas:contacts:");
    private ExchangePropertyName htmlDescription = new ExchangePropertyName("htmldescription","urn:schemas:httpmail:");
    /// <summary>
    /// x0FFF0102 is read through GetEntryId and x8506 through GetFlag/SetFlag.
    /// </summary>
    private ExchangePropertyName x0FFF0102 = new ExchangePropertyName("x0fff0102","http://schemas.microsoft.com/mapi/proptag/");
    private ExchangePropertyName x8506 = new ExchangePropertyName("0x8506","http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/");

    /// <summary>
    /// Not in the property array, so it is set only by the three-argument constructor or
    /// SetLocation, never by a merge.
    /// </summary>
    private String location;
    /// <summary>
    /// Each entry is an object[2]: slot 0 holds the string or Stream, slot 1 the file name or null.
    /// </summary>
    private ArrayList content=new ArrayList(); // contains string or stream objects;

    #region Public Constructors
    /// <summary>
    /// Every constructor chains here, so the message class starts as "IPM.Document" until
    /// SetMessageClass or a merge replaces it.
    /// </summary>
    internal DavItem() {
        SetMessageClass("IPM.Document");
    }
    internal DavItem(string subject) : this() {
        // Runs after this() has set the message class, so both values are in place.
        this.subject.InnerXml = subject;
    }
    internal DavItem(string subject, string location) : this (subject) {
        this.location = location;
    }
    #endregion

    #region Non Public Methods

    /// <summary>
    /// For each incoming attribute it scans every known property and, when local name and namespace
    /// URI both match, copies RawXml and InnerXml onto that entry. Unmatched attributes are
    /// ignored, and if two attributes match the same property the later one in the array wins. With
    /// this class's 55 properties, two attributes cost 110 comparisons. Subclasses that override
    /// GetAllProperties change which properties can be matched.
    /// </summary>
    internal void MergeProperties(ExchangePropertyName[] attributes) {
        ExchangePropertyName[] allProperties = GetAllProperties();
        int i = 0;
        int j;
        while (i < attributes.Length) {
            j = 0;
            while (j < allProperties.Length) {
                if (attributes[i].LocalName == allProperties[j].LocalName && attributes[i].NamespaceUri == allProperties[j].NamespaceUri) {
                    allProperties[j].RawXml = attributes[i].RawXml;
                    allProperties[j].InnerXml = attributes[i].InnerXml;
                }
                j++;
            }
            i++;
        }
    }
    /// <summary>
    /// Add a stream to this item
    /// </summary>
    /// <param name="myStream">the stream to add</param>
    internal void AddStream(Stream myStream) {
        // Slot 1 is left null, which is what marks this entry as having no file name.
        content.Add(new object[] { myStream, null});
        return;
    }

    /// <summary>
    /// Add a string to this item
    /// </summary>
    /// <param name="myStream">the string to add</param>
    internal void AddString(string myStream) {
        // Stored in the same two-slot shape as a stream, so readers must check the type of slot 0.
        content.Add(new object[] { myStream, null});
        return;
    }

    /// <summary>
    /// Add a stream as an attachment to this item.
    /// </summary>
    /// <param name="myStream">the stream to add</param>
    /// <param name="fileName">the file name of the stream</param>
    internal void AddStreamWithName(Stream myStream, string fileName) {
        object[] attach;
        // The file name goes in slot 1; GetAttachmentArray drops it and returns only the stream.
        attach = new object[] { myStream, fileName};
        content.Add(attach);
        return;
    }

    #endregion

    /// <summary>
    /// Places davProps first and appProps after them: with 3 dav and 2 app properties, indices 0–2
    /// hold davProps and 3–4 hold appProps. A null argument throws on Length.
    /// </summary>
    internal ExchangePropertyName[] JoinProperties(ExchangePropertyName[] appProps, ExchangePropertyName[] davProps) {
        ExchangePropertyName[] qualifiedElement;
        qualifiedElement = new ExchangePropertyName[appProps.Length + davProps.Length];
        int i = 0;
        while (i < appProps.Length) {
            qualifiedElement[(davProps.Length + i)] = appProps[i];
            i++;
        }
        int j = 0;
        while (j < davProps.Length) {
            qualifiedElement[j] = davProps[j];
            j++;
        }
        return qualifiedElement;
    }


    /// <summary>
    /// Lower-cases the text, then accepts only "1", "true" or "t" as true; null, empty, "0", "yes"
    /// or any other text gives false.
    /// </summary>
    protected bool ParseBoolean(string val)  {
        if (val == null) {
            return false;
        }
        else {
            val = val.ToLower();
            if (val == "1" || val == "true" || val == "t") {
                return true;
            }
        }
        return false;
    }

    #region Virtual Methods
    /// <summary>
    /// MergeProperties depends on this list, so a subclass that adds properties must return them
    /// here for merges to reach them.
    /// </summary>
    internal virtual ExchangePropertyName[] GetAllProperties() {
        return getDefaultProperties();
    }
    #endregion

    #region Properties

    internal string GetAbstract() {
        return this.dAVAbstract.InnerXml;
    }
    internal void SetAbstract(string value) {
        this.dAVAbstract.InnerXml = value;
    }
    internal string GetLocation() {
        return this.location;
    }
    internal void SetLocation(string value) {
        this.location = value;
    }
    /// <summary>
    /// Returns slot 0 of each content entry, so file names are lost. Every entry must be an
    /// object[]; a list set through SetAttachmentList holding anything else makes the cast throw
    /// InvalidCastException.
    /// </summary>
    internal object[] GetAttachmentArray() {
        object[] array;
        array = new object[content.Count];
        int j = 0;
        while (j < array.Length) {
            object[] attach;
            attach = (object[])content[j];
            array[j] = attach[0];
            j++;
        }
        return array;
    }
    /// <summary>
    /// Appends rather than replaces: two existing entries plus a three-element array leave five.
    /// Slot 1 of each new entry stays null.
    /// </summary>
    internal void SetAttachmentArray(object[] value) {
        object[] attach;
        object[] contentVal = value;
        int i = 0;
        while (i < contentVal.Length) {
            attach = new object[2];
            attach[0] = contentVal[i];
            this.content.Add(attach);
            i++;
        }
    }
    internal System.Collections.ArrayList GetAttachmentList() {
        // Hands out the list object itself, so additions made by the caller change this item's
        // content.
        return this.content;
    }
    internal void SetAttachmentList(System.Collections.ArrayList value) {
        // Later Add calls write into the caller's list; a null value makes them throw
        // NullReferenceException.
        this.content = value;
    }
    internal string GetBillingInformation() {
        return this.billingInformation.InnerXml;
    }
    internal void SetBillingInformation(string value) {
        this.billingInformation.InnerXml = value;
    }
    internal string GetBody() {
        return this.body.InnerXml;
    }
    internal void SetBody(string value) {
        this.body.InnerXml = value;
    }
    internal long GetChildCount() {
        // Convert.ToInt64 returns 0 for a null string and throws FormatException for non-numeric
        // text; the other long getters behave the same way.
        return Convert.ToInt64(this.dAVChildcount.InnerXml);
    }
    internal string GetComment() {
        return this.dAVComment.InnerXml;
    }
    internal void SetComment(string value) {
        this.dAVComment.InnerXml = value;
    }
    internal string[] GetContacts() {
        // The stored InnerXml, a run of v elements written by SetContacts, is passed through
        // StringListParser.blt.
        return StringListParser.blt(contacts.InnerXml);
    }
    /// <summary>
    /// A null or empty array leaves both RawXml and InnerXml as they were. Otherwise each value
    /// goes through HtmlEncoder.hov and becomes a v element; RawXml gets those elements wrapped in
    /// a U:contacts element, while InnerXml gets the bare run. For ["a","b"], InnerXml holds two v
    /// elements.
    /// </summary>
    internal void SetContacts(string[] value) {
        int i = 0;
        string valRecord = "";
        string valField = "";
        string str;
        if ((value != null) && (value.Length > 0)) {
            valRecord = "<U:contacts xmlns:U=\"http://schemas.microsoft.com/mapi/\">";
            valField = "";
            while (i < value.Length) {
                str = HtmlEncoder.hov(value[i]);
                valField += "<nscontacts:v xmlns:nscontacts=\"xml:\">" + str + "</nscontacts:v>";
                valRecord += "<nscontacts:v xmlns:nscontacts=\"xml:\">" + str + "</nscontacts:v>";
                i++;
            }
            valRecord += "</U:contacts>";
            contacts.RawXml = valRecord;
            contacts.InnerXml = valField;
        }
    }
    internal string GetContentLanguage() {
        return this.dAVGetcontentlanguage.InnerXml;
    }
    internal long GetContentLength() {
        return Convert.ToInt64(this.dAVGetcontentlength.InnerXml);
    }
    internal string GetContentState() {
        return this.dAVContentstate.InnerXml;
    }
    internal void SetContentState(string value) {
        this.dAVContentstate.InnerXml = value;
    }
    internal string GetContentTag() {
        return this.dAVContenttag.InnerXml;
    }
    internal void SetContentTag(string value) {
        this.dAVContenttag.InnerXml = value;
    }
    internal string GetContentType() {
        return this.dAVGetcontenttype.InnerXml;
    }
    internal DateTime GetCreationDate() {
        // Convert.ToDateTime returns DateTime.MinValue for null and parses other text with the
        // current culture; the other DateTime getters follow the same rule.
        return Convert.ToDateTime(this.dAVCreationdate.InnerXml);
    }
    internal String GetDefaultDocument() {
        return this.dAVDefaultdocument.InnerXml;
    }
    internal void SetDefaultDocument(String value) {
        this.dAVDefaultdocument.InnerXml = value;
    }
    internal string GetDisplayName() {
        return this.dAVDisplayname.InnerXml;
    }

    internal string GetEntryId() {
        return this.x0FFF0102.InnerXml;
    }

    internal string GetEtag() {
        return this.dAVGetetag.InnerXml;
    }
    internal bool GetHasChildren() {
        return this.ParseBoolean(this.dAVHaschildren.InnerXml);
    }
    internal bool GetHasSubs() {
        return this.ParseBoolean(this.dAVHassubs.InnerXml);
    }
    /// <summary>Provides the URL for the specific mail message resource. Can be used
    /// for HTTP GET depending on the space of the resource.
    /// </summary>
    internal string GetHref() {
        return this.dAVHref.InnerXml;
    }
    internal string GetHtmlDescription() {
        return this.htmlDescription.InnerXml;
    }
    internal void SetHtmlDescription(string value) {
        this.htmlDescription.InnerXml = value;
    }
    internal string GetId() {
        return this.dAVId.InnerXml;
    }
    internal bool GetIsCollection() {
        return this.ParseBoolean(this.dAVIscollection.InnerXml);
    }
    internal bool GetIsFolder() {
        return this.ParseBoolean(this.dAVIsfolder.InnerXml);
    }
    internal bool GetIsHidden() {
        return this.ParseBoolean(this.dAVIshidden.InnerXml);
    }
    internal void SetIsHidden(bool value) {
        // Writes "1" or "0", both of which ParseBoolean reads back correctly.
        this.dAVIshidden.InnerXml = (value ? "1" : "0");
    }
    internal bool GetFlag() {
        return this.ParseBoolean(this.x8506.InnerXml);
    }
    /// <summary>
    /// Unlike the other bool setters, this one also builds RawXml with a b:dt="boolean" attribute,
    /// so the value is typed when the raw element is used.
    /// </summary>
    internal void SetFlag(bool value) {
        string flag = "0";
        if (value) {
            flag = "1";
        }
        // The namespace in this element matches the one x8506 was built with, so a later merge
        // still finds it.
        this.x8506.RawXml = "<h11:0x8506 xmlns:h11=\"http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/\" xmlns:b=\"urn:uuid:C2F41010-65B3-11d1-A29F-00AA00C14882/\" b:dt=\"boolean\">" + flag + "</h11:0x8506>";
        this.x8506.InnerXml = flag;
    }

    internal bool GetIsReadOnly() {
        return this.ParseBoolean(this.dAVIsreadonly.InnerXml);
    }
    internal void SetIsReadOnly(bool value) {
        if (value) {
            this.dAVIsreadonly.InnerXml = "1";
            return;
        }
        this.dAVIsreadonly.InnerXml = "0";
    }
    internal bool GetIsRoot() {
        return this.ParseBoolean(this.dAVIsroot.InnerXml);
    }
    internal void SetIsRoot(bool value) {
        if (value) {
            this.dAVIsroot.InnerXml = "1";
            return;
        }
        this.dAVIsroot.InnerXml = "0";
    }
    internal bool GetIsStructuredDocument() {
        return this.ParseBoolean(this.dAVIsstructureddocument.InnerXml);
    }
    internal bool GetIsVersioned() {
        return this.ParseBoolean(this.dAVIsversioned.InnerXml);
    }
    internal void SetIsVersioned(bool value) {
        if (value) {
            this.dAVIsversioned.InnerXml = "1";
            return;
        }
        this.dAVIsversioned.InnerXml = "0";
    }
    internal string[] GetKeywords() {
        return StringListParser.blt(keywords.InnerXml);
    }
    /// <summary>
    /// Same scheme as SetContacts, with a K:Keywords wrapper; a null or empty array leaves the
    /// keywords unchanged.
    /// </summary>
    internal void SetKeywords(string[] value) {
        int i = 0;
        string valRecord = "";
        string valField = "";
        if ((value != null) && (value.Length > 0)) {
            valRecord = "<K:Keywords xmlns:K=\"urn:schemas-microsoft-com:office:office\">";
            valField = "";
            while (i < value.Length) {
                string str;
                str = HtmlEncoder.hov(value[i]);
                valField += "<nskeywords:v xmlns:nskeywords=\"xml:\">" + str + "</nskeywords:v>";
                valRecord += "<nskeywords:v xmlns:nskeywords=\"xml:\">" + str + "</nskeywords:v>";
                i++;
            }
            valRecord += "</K:Keywords>";
            this.keywords.RawXml = valRecord;
            this.keywords.InnerXml = valField;
        }
    }
    internal DateTime GetLastAccessed() {
        return Convert.ToDateTime(this.dAVLastaccessed.InnerXml);
    }
    internal DateTime GetLastModified() {
        return Convert.ToDateTime(this.dAVGetlastmodified.InnerXml);
    }
    internal string GetLockDiscovery() {
        return this.dAVLockdiscovery.InnerXml;
    }
    internal DateTime GetExpiryDate() {
        // Text written by SetExpiryDate ends in Z, which Convert.ToDateTime turns into local time,
        // so the value comes back adjusted to the local zone.
        return Convert.ToDateTime(this.dAVExpirydate.InnerXml);
    }
    internal void SetExpiryDate(DateTime value) {
        // Converts to UTC first (an Unspecified Kind is treated as local) and keeps milliseconds,
        // giving text shaped like yyyy-MM-ddTHH:mm:ss.fffZ.
        this.dAVExpirydate.InnerXml = value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
    }
    internal string GetMergedFrom() {
        return this.dAVMergedfrom.InnerXml;
    }
    internal void SetMergedFrom(string value) {
        this.dAVMergedfrom.InnerXml = value;
    }
    internal string GetMessageClass() {
        return this.outlookMessageClass.InnerXml;
    }
    internal void SetMessageClass(string value) {
        this.outlookMessageClass.InnerXml = value;
    }
    /// <summary>Mileage associated with a meeting item</summary>
    internal string GetMileage() {
        return this.mileage.InnerXml;
    }
    internal void SetMileage(string value) {
        this.mileage.InnerXml = value;
    }
    internal bool GetNoAging() {
        return this.ParseBoolean(this.dAVNoaging.InnerXml);
    }
    internal void SetNoAging(bool value) {
        if (value) {
            this.dAVNoaging.InnerXml = "1";
            return;
        }
        this.dAVNoaging.InnerXml = "0";
    }
    internal bool GetNoSubs() {
        return this.ParseBoolean(this.dAVNosubs.InnerXml);
    }
    /// <summary>Base64 encoded BLOB of the security permissions</summary>
    internal byte[] GetSecurityDescriptor() {
        // Only guards against the field being null; a null InnerXml makes Convert.FromBase64String
        // throw ArgumentNullException, while an empty string gives an empty array.
        if (this.dAVNtsecuritydescriptor == null) {
            return new byte[0];
        }
        return Convert.FromBase64String(this.dAVNtsecuritydescriptor.InnerXml);
    }
    internal long GetObjectCount() {
        return Convert.ToInt64(this.dAVObjectcount.InnerXml);
    }
    /// <summary>Name of the folder to which this email message belongs</summary>
    internal string GetParentName() {
        return this.dAVParentname.InnerXml;
    }
    internal void SetParentName(string value) {
        this.dAVParentname.InnerXml = value;
    }
    internal string GetPermanentUrl() {
        return this.dAVPermanenturl.InnerXml;
    }
    internal void SetPermanentUrl(string value) {
        this.dAVPermanenturl.InnerXml = value;
    }
    internal bool GetRead() {
        return this.ParseBoolean(this.dAVRead.InnerXml);
    }
    internal void SetRead(bool value) {
        if (value) {
            this.dAVRead.InnerXml = "1";
            return;
        }
        this.dAVRead.InnerXml = "0";
    }
    internal string GetResourceTag() {
        return this.dAVResourcetag.InnerXml;
    }
    internal void SetResourceTag(string value) {
        this.dAVResourcetag.InnerXml = value;
    }
    /// <summary> Resource type which will be "collection" if is the resource is a
    /// folder.
    /// </summary>
    internal string GetResourceType() {
        return this.dAVResourcetype.InnerXml;
    }
    internal string GetSupportedLock() {
        return this.dAVSupportedlock.InnerXml;
    }
    internal long GetMessageSize() {
        // Parsed with Convert.ToInt64: a null string gives 0 and non-numeric text throws
        // FormatException.
        return Convert.ToInt64(this.messageSize.InnerXml);
    }
    /// <summary>Message subject displayed in the users Inbox</summary>
    internal string GetSubject() {
        // Also set by the subject constructors.
        return this.subject.InnerXml;
    }
    internal void SetSubject(string value) {
        this.subject.InnerXml = value;
    }

    /// <summary>Unique message id</summary>
    internal string GetUid() {
        return this.dAVUid.InnerXml;
    }
    internal string GetReplUid() {
        return this.dAVReplUid.InnerXml;
    }
    internal void SetReplUid(string value) {
        this.dAVReplUid.InnerXml = value;
    }
    internal long GetVisibleCount() {
        return Convert.ToInt64(this.dAVVisiblecount.InnerXml);
    }
    #endregion

    /// <summary>
    /// Builds a new array on each call, holding this instance's property fields, so entries reached
    /// through it are the ones the getters read. MergeProperties matches by name, not position, so
    /// the order here matters only to callers that index the array. itemClass, location and content
    /// are left out.
    /// </summary>
    private ExchangePropertyName[] getDefaultProperties()
    {
        ExchangePropertyName[] properties = new ExchangePropertyName[]{ 
			this.outlookMessageClass, 
			this.subject, 
			this.body, 
			this.messageSize,
			this.dAVAbstract, 
			this.dAVChildcount, 
			this.dAVComment, 
			this.dAVContentclass, 
			this.dAVContentstate, 
			this.dAVContenttag, 
			this.dAVCreationdate, 
			this.dAVDefaultdocument, 
			this.dAVDisplayname, 
			this.dAVExpirydate, 
			this.dAVGetcontentlanguage, 
			this.dAVGetcontentlength, 
			this.dAVGetcontenttype, 
			this.dAVGetetag, 
			this.dAVGetlastmodified, 
			this.dAVHaschildren, 
			this.dAVHassubs, 
			this.dAVHref,
			this.dAVId, 
			this.dAVIscollection, 
			this.dAVIsfolder, 
			this.dAVIshidden, 
			this.dAVIsreadonly, 
			this.dAVIsroot, 
			this.dAVIsstructureddocument, 
			this.dAVIsversioned, 
			this.dAVLastaccessed, 
			this.dAVLockdiscovery, 
			this.dAVMergedfrom, 
			this.dAVNoaging, 
			this.dAVNosubs, 
			this.dAVNtsecuritydescriptor, 
			this.dAVObjectcount, 
			this.dAVParentname, 
			this.dAVPermanenturl, 
			this.dAVRead, 
			this.dAVResourcetag, 
			this.dAVResourcetype, 
			this.dAVSupportedlock, 
			this.dAVUid, 
			this.dAVReplUid, 
			this.dAVVisiblecount, 
			this.sensitivity, 
			this.contacts, 
			this.keywords, 
			this.billingInformation, 
			this.mileage,
			this.htmlDescription,
			this.x0FFF0102,
			this.x8506,
			this.schemaCollectionRef
		};
        return properties;
    }

    internal String GetSchemaCollectionRef() {
        return this.schemaCollectionRef.InnerXml;
    }

    internal void SetSchemaCollectionRef(String value) {
        this.schemaCollectionRef.InnerXml = value;
    }

    /// <summary>
    /// Virtual so subclasses can report a different class than itemClass.
    /// </summary>
    internal virtual String GetItemClass() {
        return this.itemClass;
    }

    /// <summary>
    /// Gives only schemaCollectionRef, for callers that need the schema reference without the full
    /// property list.
    /// </summary>
    internal ExchangePropertyName[] GetSchemaProperties() {
        return new ExchangePropertyName[] { this.schemaCollectionRef };
    }
}
