/*
 * Holds one WebDAV item as a fixed set of DavProperty objects, each built from a property name and
 * a namespace, plus a list of content entries and a folder URL. The parameterless constructor
 * creates every property and sets the message class. The other two constructors chain into it and
 * then fill in the subject and the folder URL. Typed getters and setters read and write the
 * properties through pza and pzb, turning the text into booleans, numbers, dates or string arrays
 * on the way out. GetPropertyList hands out the same property objects the fields hold, and
 * UpdatePropertyValues copies incoming values onto them, so changes made through either path reach
 * the shared instances.
 */
using System;
using System.IO;
using System.Collections;
/// <summary>
/// Each property field is created once in the constructor and is never replaced afterwards, so
/// every later call works on those same objects.
/// </summary>
internal class DavItem
{
    /// <summary>
    /// Fixed to "CDO.Item" by the constructor; it is not part of the property list and is only read
    /// through the virtual GetItemClass.
    /// </summary>
    private string itemClass;
    private DavProperty schemaCollectionRef;
    /// <summary>
    /// Each element is a two-slot object array: slot 0 holds the payload (a Stream or a string),
    /// and slot 1 holds a name or stays null.
    /// </summary>
    private ArrayList entries;
    private DavProperty billingInformation;
    private DavProperty htmlDescription;
    private DavProperty mapiTag0FFF0102;
    private DavProperty mapiTag8506;
    private DavProperty isFolder;
    private DavProperty isHidden;
    private DavProperty isReadOnly;
    private DavProperty isRoot;
    private DavProperty isStructuredDocument;
    private DavProperty isVersioned;
    private DavProperty lastAccessed;
    private DavProperty lockDiscovery;
    private DavProperty mergedFrom;
    private DavProperty noAging;
    private DavProperty noSubfolders;
    private DavProperty securityDescriptor;
    private DavProperty objectCount;
    private DavProperty parentName;
    private DavProperty permanentUrl;
    private DavProperty read;
    private DavProperty resourceTag;
    private DavProperty resourceType;
    private DavProperty supportedLock;
    private DavProperty uid;
    private DavProperty replUid;
    private DavProperty visibleCount;
    private DavProperty sensitivity;
    private DavProperty contacts;
    private DavProperty keywords;
    private DavProperty mileage;
    /// <summary>
    /// Kept apart from the DavProperty set, so it never appears in GetPropertyList or
    /// UpdatePropertyValues.
    /// </summary>
    private string folderUrl;
    private DavProperty outlookMessageClass;
    private DavProperty subject;
    private DavProperty mapiTag1000001E;
    private DavProperty mapiTag0E080003;
    private DavProperty abstractText;
    private DavProperty childCount;
    private DavProperty comment;
    private DavProperty contentClass;
    private DavProperty contentState;
    private DavProperty contentTag;
    private DavProperty creationDate;
    private DavProperty defaultDocument;
    private DavProperty displayName;
    private DavProperty expiryDate;
    private DavProperty contentLanguage;
    private DavProperty contentLength;
    private DavProperty contentType;
    private DavProperty etag;
    private DavProperty lastModified;
    private DavProperty hasChildren;
    private DavProperty hasSubfolders;
    private DavProperty href;
    private DavProperty id;
    private DavProperty isCollection;
    /// <summary>
    /// Builds every property before anything reads one, and the entry list is empty at the start.
    /// </summary>
    internal DavItem()
    {
        this.entries = new ArrayList();
        this.schemaCollectionRef = new DavProperty("schema-collection-ref", "urn:schemas-microsoft-com:exch-data:");
        this.itemClass = "CDO.Item";
        this.outlookMessageClass = new DavProperty("outlookmessageclass", "http://schemas.microsoft.com/exchange/");
        this.subject = new DavProperty("subject", "http://schemas.microsoft.com/mapi/");
        this.mapiTag1000001E = new DavProperty("x1000001e", "http://schemas.microsoft.com/mapi/proptag/");
        this.mapiTag0E080003 = new DavProperty("x0e080003", "http://schemas.microsoft.com/mapi/proptag/");
        this.abstractText = new DavProperty("abstract", "DAV:");
        this.childCount = new DavProperty("childcount", "DAV:");
        this.comment = new DavProperty("comment", "DAV:");
        this.contentClass = new DavProperty("contentclass", "DAV:");
        this.contentState = new DavProperty("contentstate", "http://schemas.microsoft.com/exchange/");
        this.contentTag = new DavProperty("contenttag", "http://schemas.microsoft.com/repl/");
        this.creationDate = new DavProperty("creationdate", "DAV:");
        this.defaultDocument = new DavProperty("defaultdocument", "DAV:");
        this.displayName = new DavProperty("displayname", "DAV:");
        this.expiryDate = new DavProperty("expiry-date", "urn:schemas:httpmail:");
        this.contentLanguage = new DavProperty("getcontentlanguage", "DAV:");
        this.contentLength = new DavProperty("getcontentlength", "DAV:");
        this.contentType = new DavProperty("getcontenttype", "DAV:");
        this.etag = new DavProperty("getetag", "DAV:");
        this.lastModified = new DavProperty("getlastmodified", "DAV:");
        this.hasChildren = new DavProperty("haschildren", "DAV:");
        this.hasSubfolders = new DavProperty("hassubs", "DAV:");
        this.href = new DavProperty("href", "DAV:");
        this.id = new DavProperty("id", "DAV:");
        this.isCollection = new DavProperty("iscollection", "DAV:");
        this.isFolder = new DavProperty("isfolder", "DAV:");
        this.isHidden = new DavProperty("ishidden", "DAV:");
        this.isReadOnly = new DavProperty("isreadonly", "DAV:");
        this.isRoot = new DavProperty("isroot", "DAV:");
        this.isStructuredDocument = new DavProperty("isstructureddocument", "DAV:");
        this.isVersioned = new DavProperty("isversioned", "DAV:");
        this.lastAccessed = new DavProperty("lastaccessed", "DAV:");
        this.lockDiscovery = new DavProperty("lockdiscovery", "DAV:");
        this.mergedFrom = new DavProperty("mergedfrom", "DAV:");
        this.noAging = new DavProperty("noaging", "http://schemas.microsoft.com/exchange/");
        this.noSubfolders = new DavProperty("nosubs", "DAV:");
        this.securityDescriptor = new DavProperty("ntsecuritydescriptor", "http://schemas.microsoft.com/exchange/");
        this.objectCount = new DavProperty("objectcount", "DAV:");
        this.parentName = new DavProperty("parentname", "DAV:");
        this.permanentUrl = new DavProperty("permanenturl", "http://schemas.microsoft.com/exchange/");
        this.read = new DavProperty("read", "urn:schemas:httpmail:");
        this.resourceTag = new DavProperty("resourcetag", "http://schemas.microsoft.com/repl/");
        this.resourceType = new DavProperty("resourcetype", "DAV:");
        this.supportedLock = new DavProperty("supportedlock", "DAV:");
        this.uid = new DavProperty("uid", "DAV:");
        this.replUid = new DavProperty("repl-uid", "http://schemas.microsoft.com/repl/");
        this.visibleCount = new DavProperty("visiblecount", "DAV:");
        this.sensitivity = new DavProperty("sensitivity", "http://schemas.microsoft.com/exchange/");
        this.contacts = new DavProperty("contacts", "http://schemas.microsoft.com/mapi/");
        this.keywords = new DavProperty("Keywords", "urn:schemas-microsoft-com:office:office");
        this.mileage = new DavProperty("mileage", "http://schemas.microsoft.com/exchange/");
        this.billingInformation = new DavProperty("billinginformation", "urn:schemas:contacts:");
        this.htmlDescription = new DavProperty("htmldescription", "urn:schemas:httpmail:");
        this.mapiTag0FFF0102 = new DavProperty("x0fff0102", "http://schemas.microsoft.com/mapi/proptag/");
        this.mapiTag8506 = new DavProperty("0x8506", "http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/");
        // This call must come after outlookMessageClass is assigned above; moved earlier, it would
        // dereference a null field.
        this.SetOutlookMessageClass("IPM.Document");
    }
    /// <summary>
    /// Runs the parameterless constructor first, so the subject property already exists when pzb is
    /// called on it.
    /// </summary>
    internal DavItem(string subjectText) : this()
    {
        this.subject.pzb(subjectText);
    }
    /// <summary>
    /// The chain runs parameterless, then subject, then this body, so the folder URL is the last
    /// thing set.
    /// </summary>
    internal DavItem(string subjectText, string url) : this(subjectText)
    {
        this.folderUrl = url;
    }
    /// <summary>
    /// For each update, scans the whole property list and copies values into every property whose
    /// pyy() and pyz() both match the update's. An update with no match is ignored, and an update
    /// matching several properties changes all of them. Because the list comes from the virtual
    /// GetPropertyList, an override that returns fewer properties also limits what this method can
    /// change. A null array throws.
    /// </summary>
    internal void UpdatePropertyValues(DavProperty[] updates)
    {
        DavProperty[] properties = this.GetPropertyList();
        for (int num = 0; num < updates.Length; num++)
        {
            for (int i = 0; i < properties.Length; i++)
            {
                if ((updates[num].pyy() == properties[i].pyy()) && (updates[num].pyz() == properties[i].pyz()))
                {
                    // The update's pzb() result is written through pyy, and its pza() result
                    // through pzb, in that order.
                    properties[i].pyy(updates[num].pzb());
                    properties[i].pzb(updates[num].pza());
                }
            }
        }
    }
    /// <summary>
    /// Adds an unnamed entry, leaving slot 1 null.
    /// </summary>
    internal void AddStream(Stream stream)
    {
        object[] objArray = new object[2];
        objArray[0] = stream;
        this.entries.Add(objArray);
    }
    /// <summary>
    /// Stores the string in slot 0 the same way streams are stored, so GetEntries returns strings
    /// and streams mixed in the order they were added.
    /// </summary>
    internal void AddText(string text)
    {
        object[] objArray = new object[2];
        objArray[0] = text;
        this.entries.Add(objArray);
    }
    /// <summary>
    /// The only way to add an entry with a name; GetEntries later returns the stream but drops this
    /// name.
    /// </summary>
    internal void AddStreamEntry(Stream stream, string name)
    {
        object[] objArray = new object[2];
        objArray[0] = stream;
        objArray[1] = name;
        this.entries.Add(objArray);
    }
    /// <summary>
    /// Returns a new array holding first's elements followed by second's, whatever the parameter
    /// order. For example, first {A, B} and second {C} give {A, B, C}. The elements are the same
    /// objects, not copies.
    /// </summary>
    internal DavProperty[] ConcatProperties(DavProperty[] second, DavProperty[] first)
    {
        DavProperty[] propertyArray = new DavProperty[first.Length + second.Length];
        for (int num = 0; num < second.Length; num++)
        {
            propertyArray[first.Length + num] = second[num];
        }
        for (int i = 0; i < first.Length; i++)
        {
            propertyArray[i] = first[i];
        }
        return propertyArray;
    }
    /// <summary>
    /// Compares after lowercasing, so "1", "true", "TRUE", "t" and "T" give true. Null, "0", "yes"
    /// and every other string give false. The boolean setters write "1" or "0", which this reads
    /// back correctly.
    /// </summary>
    protected bool IsTrueValue(string value)
    {
        if (value == null)
        {
            return false;
        }
        value = value.ToLower();
        if (value != "1")
        {
            if (value != "true")
            {
                if (value != "t")
                {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Virtual so that a subclass can change which properties UpdatePropertyValues and callers see;
    /// the base version returns all of them.
    /// </summary>
    internal virtual DavProperty[] GetPropertyList()
    {
        return this.GetAllProperties();
    }
    internal string GetAbstract()
    {
        return this.abstractText.pza();
    }
    internal void SetAbstract(string value)
    {
        this.abstractText.pzb(value);
    }
    internal string GetFolderUrl()
    {
        return this.folderUrl;
    }
    internal void SetFolderUrl(string value)
    {
        this.folderUrl = value;
    }
    /// <summary>
    /// Returns only slot 0 of each entry, in insertion order, so any names added by AddStreamEntry
    /// are left out. An empty list gives an empty array.
    /// </summary>
    internal object[] GetEntries()
    {
        object[] objArray = new object[this.entries.Count];
        for (int i = 0; i < objArray.Length; i++)
        {
            object[] objArray2 = (object[]) this.entries[i];
            objArray[i] = objArray2[0];
        }
        return objArray;
    }
    /// <summary>
    /// Appends to the existing entries instead of replacing them, and adds each value as an unnamed
    /// entry. A null array throws.
    /// </summary>
    internal void SetEntries(object[] value)
    {
        object[] objArray = value;
        for (int i = 0; i < objArray.Length; i++)
        {
            object[] objArray2 = new object[2];
            objArray2[0] = objArray[i];
            this.entries.Add(objArray2);
        }
    }
    /// <summary>
    /// Returns the live list, so changes the caller makes to it change this item's entries.
    /// </summary>
    internal ArrayList GetEntryList()
    {
        return this.entries;
    }
    internal void SetEntryList(ArrayList value)
    {
        // Replaces the list reference outright; a null value would make the Add methods and
        // GetEntries throw later.
        this.entries = value;
    }
    internal string GetBillingInformation()
    {
        return this.billingInformation.pza();
    }
    internal void SetBillingInformation(string value)
    {
        this.billingInformation.pzb(value);
    }
    internal string GetMapiTag1000001E()
    {
        return this.mapiTag1000001E.pza();
    }
    internal void SetMapiTag1000001E(string value)
    {
        this.mapiTag1000001E.pzb(value);
    }
    /// <summary>
    /// Convert.ToInt64 returns 0 for a null value and throws on text that is not a whole number.
    /// </summary>
    internal long GetChildCount()
    {
        return Convert.ToInt64(this.childCount.pza());
    }
    internal string GetComment()
    {
        return this.comment.pza();
    }
    internal void SetComment(string value)
    {
        this.comment.pzb(value);
    }
    internal string[] GetContacts()
    {
        // The pza value goes to XmlValueParser.ParseValues as it is, without any processing here.
        return XmlValueParser.ParseValues(this.contacts.pza());
    }
    /// <summary>
    /// Null or empty input returns early and leaves the stored value alone, so this cannot be used
    /// to clear contacts.
    /// </summary>
    internal void SetContacts(string[] value)
    {
        if ((value != null) && (value.Length > 0))
        {
            string str = "<U:contacts xmlns:U=\"http://schemas.microsoft.com/mapi/\">";
            string str2 = "";
            int index = 0;
            // Each value is passed through UriHelper.jvy and wrapped in a v element. For values a
            // and b, both strings get two v elements in that order, but only str is put inside the
            // opening and closing contacts tags.
            while (index < value.Length)
            {
                string str3 = UriHelper.jvy(value[index]);
                str2 = str2 + "<nscontacts:v xmlns:nscontacts=\"xml:\">" + str3 + "</nscontacts:v>";
                str = str + "<nscontacts:v xmlns:nscontacts=\"xml:\">" + str3 + "</nscontacts:v>";
                index++;
            }
            str = str + "</U:contacts>";
            // The wrapped document goes through pyy and the bare sequence of v elements goes
            // through pzb.
            this.contacts.pyy(str);
            this.contacts.pzb(str2);
        }
    }
    internal string GetContentLanguage()
    {
        return this.contentLanguage.pza();
    }
    internal long GetContentLength()
    {
        return Convert.ToInt64(this.contentLength.pza());
    }
    internal string GetContentState()
    {
        return this.contentState.pza();
    }
    internal void SetContentState(string value)
    {
        this.contentState.pzb(value);
    }
    internal string GetContentTag()
    {
        return this.contentTag.pza();
    }
    internal void SetContentTag(string value)
    {
        this.contentTag.pzb(value);
    }
    internal string GetContentType()
    {
        return this.contentType.pza();
    }
    /// <summary>
    /// Convert.ToDateTime returns DateTime.MinValue for null and throws on text it cannot parse as
    /// a date.
    /// </summary>
    internal DateTime GetCreationDate()
    {
        return Convert.ToDateTime(this.creationDate.pza());
    }
    internal string GetDefaultDocument()
    {
        return this.defaultDocument.pza();
    }
    internal void SetDefaultDocument(string value)
    {
        this.defaultDocument.pzb(value);
    }
    internal string GetDisplayName()
    {
        return this.displayName.pza();
    }
    internal string GetMapiTag0FFF0102()
    {
        return this.mapiTag0FFF0102.pza();
    }
    internal string GetEtag()
    {
        return this.etag.pza();
    }
    /// <summary>
    /// Like the other boolean getters, this is false whenever the value is missing.
    /// </summary>
    internal bool GetHasChildren()
    {
        return this.IsTrueValue(this.hasChildren.pza());
    }
    internal bool GetHasSubfolders()
    {
        return this.IsTrueValue(this.hasSubfolders.pza());
    }
    internal string GetHref()
    {
        return this.href.pza();
    }
    internal string GetHtmlDescription()
    {
        return this.htmlDescription.pza();
    }
    internal void SetHtmlDescription(string value)
    {
        this.htmlDescription.pzb(value);
    }
    internal string GetId()
    {
        return this.id.pza();
    }
    internal bool GetIsCollection()
    {
        return this.IsTrueValue(this.isCollection.pza());
    }
    internal bool GetIsFolder()
    {
        return this.IsTrueValue(this.isFolder.pza());
    }
    internal bool GetIsHidden()
    {
        return this.IsTrueValue(this.isHidden.pza());
    }
    /// <summary>
    /// Writes "1" or "0" so that GetIsHidden reads the value back through IsTrueValue.
    /// </summary>
    internal void SetHidden(bool value)
    {
        if (value)
        {
            this.isHidden.pzb("1");
        }
        else
        {
            this.isHidden.pzb("0");
        }
    }
    internal bool GetMapiTag8506()
    {
        return this.IsTrueValue(this.mapiTag8506.pza());
    }
    /// <summary>
    /// Builds the full element text, including a boolean data-type attribute, with the same "0" or
    /// "1" inside it. That element goes through pyy, and the bare digit goes through pzb.
    /// </summary>
    internal void SetMapiTag8506(bool value)
    {
        string a = "0";
        if (value)
        {
            a = "1";
        }
        this.mapiTag8506.pyy("<h11:0x8506 xmlns:h11=\"http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/\" xmlns:b=\"urn:uuid:C2F41010-65B3-11d1-A29F-00AA00C14882/\" b:dt=\"boolean\">" + a + "</h11:0x8506>");
        this.mapiTag8506.pzb(a);
    }
    internal bool GetIsReadOnly()
    {
        return this.IsTrueValue(this.isReadOnly.pza());
    }
    internal void SetReadOnly(bool value)
    {
        if (value)
        {
            this.isReadOnly.pzb("1");
        }
        else
        {
            this.isReadOnly.pzb("0");
        }
    }
    internal bool GetIsRoot()
    {
        return this.IsTrueValue(this.isRoot.pza());
    }
    internal void SetIsRoot(bool value)
    {
        if (value)
        {
            this.isRoot.pzb("1");
        }
        else
        {
            this.isRoot.pzb("0");
        }
    }
    internal bool GetIsStructuredDocument()
    {
        return this.IsTrueValue(this.isStructuredDocument.pza());
    }
    internal bool GetIsVersioned()
    {
        return this.IsTrueValue(this.isVersioned.pza());
    }
    internal void SetIsVersioned(bool value)
    {
        if (value)
        {
            this.isVersioned.pzb("1");
        }
        else
        {
            this.isVersioned.pzb("0");
        }
    }
    internal string[] GetKeywords()
    {
        return XmlValueParser.ParseValues(this.keywords.pza());
    }
    /// <summary>
    /// Same scheme as SetContacts, but with a Keywords wrapper in the office namespace. Null or
    /// empty input leaves the stored value unchanged.
    /// </summary>
    internal void SetKeywords(string[] value)
    {
        if ((value != null) && (value.Length > 0))
        {
            string str = "<K:Keywords xmlns:K=\"urn:schemas-microsoft-com:office:office\">";
            string str2 = "";
            int index = 0;
            while (index < value.Length)
            {
                string str3 = UriHelper.jvy(value[index]);
                str2 = str2 + "<nskeywords:v xmlns:nskeywords=\"xml:\">" + str3 + "</nskeywords:v>";
                str = str + "<nskeywords:v xmlns:nskeywords=\"xml:\">" + str3 + "</nskeywords:v>";
                index++;
            }
            str = str + "</K:Keywords>";
            this.keywords.pyy(str);
            this.keywords.pzb(str2);
        }
    }
    internal DateTime GetLastAccessed()
    {
        return Convert.ToDateTime(this.lastAccessed.pza());
    }
    internal DateTime GetLastModified()
    {
        return Convert.ToDateTime(this.lastModified.pza());
    }
    internal string GetLockDiscovery()
    {
        return this.lockDiscovery.pza();
    }
    internal DateTime GetExpiryDate()
    {
        return Convert.ToDateTime(this.expiryDate.pza());
    }
    /// <summary>
    /// Converts to UTC first, then formats with a literal T separator, milliseconds and a trailing
    /// Z. The local offset is therefore already applied, and the stored text is always in UTC.
    /// </summary>
    internal void SetExpiryDate(DateTime value)
    {
        this.expiryDate.pzb(value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ"));
    }
    internal string GetMergedFrom()
    {
        return this.mergedFrom.pza();
    }
    internal void SetMergedFrom(string value)
    {
        this.mergedFrom.pzb(value);
    }
    internal string GetOutlookMessageClass()
    {
        return this.outlookMessageClass.pza();
    }
    internal void SetOutlookMessageClass(string value)
    {
        this.outlookMessageClass.pzb(value);
    }
    internal string GetMileage()
    {
        return this.mileage.pza();
    }
    internal void SetMileage(string value)
    {
        this.mileage.pzb(value);
    }
    /// <summary>
    /// Builds a new array on each call, but its 55 elements are the fields' own objects, in a fixed
    /// order that ends with schemaCollectionRef. A caller changing an element changes this item.
    /// </summary>
    private DavProperty[] GetAllProperties()
    {
        DavProperty[] propertyArray = new DavProperty[] { 
            this.outlookMessageClass, this.subject, this.mapiTag1000001E, this.mapiTag0E080003, this.abstractText, this.childCount, this.comment, this.contentClass, this.contentState, this.contentTag, this.creationDate, this.defaultDocument, this.displayName, this.expiryDate, this.contentLanguage, this.contentLength, 
            this.contentType, this.etag, this.lastModified, this.hasChildren, this.hasSubfolders, this.href, this.id, this.isCollection, this.isFolder, this.isHidden, this.isReadOnly, this.isRoot, this.isStructuredDocument, this.isVersioned, this.lastAccessed, this.lockDiscovery, 
            this.mergedFrom, this.noAging, this.noSubfolders, this.securityDescriptor, this.objectCount, this.parentName, this.permanentUrl, this.read, this.resourceTag, this.resourceType, this.supportedLock, this.uid, this.replUid, this.visibleCount, this.sensitivity, this.contacts, 
            this.keywords, this.billingInformation, this.mileage, this.htmlDescription, this.mapiTag0FFF0102, this.mapiTag8506, this.schemaCollectionRef
         };
        return propertyArray;
    }
    internal bool GetNoAging()
    {
        return this.IsTrueValue(this.noAging.pza());
    }
    internal void SetNoAging(bool value)
    {
        if (value)
        {
            this.noAging.pzb("1");
        }
        else
        {
            this.noAging.pzb("0");
        }
    }
    internal bool GetNoSubfolders()
    {
        return this.IsTrueValue(this.noSubfolders.pza());
    }
    internal long GetObjectCount()
    {
        return Convert.ToInt64(this.objectCount.pza());
    }
    internal string GetParentName()
    {
        return this.parentName.pza();
    }
    internal void SetParentName(string value)
    {
        this.parentName.pzb(value);
    }
    internal string GetPermanentUrl()
    {
        return this.permanentUrl.pza();
    }
    internal void SetPermanentUrl(string value)
    {
        this.permanentUrl.pzb(value);
    }
    internal bool GetRead()
    {
        return this.IsTrueValue(this.read.pza());
    }
    internal void SetRead(bool value)
    {
        if (value)
        {
            this.read.pzb("1");
        }
        else
        {
            this.read.pzb("0");
        }
    }
    internal string GetReplUid()
    {
        return this.replUid.pza();
    }
    internal void SetReplUid(string value)
    {
        this.replUid.pzb(value);
    }
    internal string GetResourceTag()
    {
        return this.resourceTag.pza();
    }
    internal void SetResourceTag(string value)
    {
        this.resourceTag.pzb(value);
    }
    internal string GetResourceType()
    {
        return this.resourceType.pza();
    }
    /// <summary>
    /// The null check covers only the field itself. Text that is not valid Base64 throws
    /// FormatException, and a null pza result throws from Convert.FromBase64String.
    /// </summary>
    internal byte[] GetSecurityDescriptor()
    {
        if (this.securityDescriptor == null)
        {
            return new byte[0];
        }
        return Convert.FromBase64String(this.securityDescriptor.pza());
    }
    internal long GetMapiTag0E080003()
    {
        return Convert.ToInt64(this.mapiTag0E080003.pza());
    }
    internal string GetSubject()
    {
        return this.subject.pza();
    }
    internal void SetSubject(string value)
    {
        this.subject.pzb(value);
    }
    internal string GetSupportedLock()
    {
        return this.supportedLock.pza();
    }
    internal string GetUid()
    {
        return this.uid.pza();
    }
    /// <summary>
    /// Same conversion rules as GetChildCount: 0 for null, and an exception for non-numeric text.
    /// </summary>
    internal long GetVisibleCount()
    {
        return Convert.ToInt64(this.visibleCount.pza());
    }
    internal string GetSchemaCollectionRef()
    {
        return this.schemaCollectionRef.pza();
    }
    internal void SetSchemaCollectionRef(string value)
    {
        this.schemaCollectionRef.pzb(value);
    }
    /// <summary>
    /// Virtual so that a subclass can report its own class string in place of the stored
    /// "CDO.Item".
    /// </summary>
    internal virtual string GetItemClass()
    {
        return this.itemClass;
    }
    /// <summary>
    /// Wraps the single schemaCollectionRef property in a one-element array, and that element is
    /// the field's own object.
    /// </summary>
    internal DavProperty[] GetSchemaCollectionRefs()
    {
        return new DavProperty[] { this.schemaCollectionRef };
    }
}
