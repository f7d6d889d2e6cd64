/*
 * Models one item as a fixed set of named XML properties, each a PropertyDefinition pairing a
 * local name with a namespace URI. It also keeps a list of pending content changes. The
 * constructor creates every property once, and the typed accessors read or write each property's
 * inner XML, converting to bool, long, DateTime, byte[] or string[] on the way. GetProperties
 * exposes all the property objects as one array, and MergeProperties copies XML from another array
 * into the matching entries by name and namespace. The shared state is those property objects, so
 * anything that changes an entry of the returned array changes what the accessors later report.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;

/// <summary>
/// Holds the property objects as fields and exposes them through accessors. It also holds a
/// free-form label and an ordered list of stream or text changes that are kept apart from the
/// properties.
/// </summary>
internal class DavItem
{
    /// <summary>
    /// Returned by the virtual ItemClass getter; the constructor sets it and nothing in this class
    /// changes it afterwards.
    /// </summary>
    private string itemClass;

    private PropertyDefinition schemaCollectionRef;

    /// <summary>
    /// Each entry is a two-slot object array: slot 0 holds a Stream or a string, and slot 1 holds a
    /// name or stays null.
    /// </summary>
    private ArrayList changes;

    private PropertyDefinition billingInformation;

    private PropertyDefinition htmlDescription;

    private PropertyDefinition tagFff0102;

    private PropertyDefinition booleanTag8506;

    private PropertyDefinition isFolder;

    private PropertyDefinition isHidden;

    private PropertyDefinition isReadOnly;

    private PropertyDefinition isRoot;

    private PropertyDefinition isStructuredDocument;

    private PropertyDefinition isVersioned;

    private PropertyDefinition lastAccessed;

    private PropertyDefinition lockDiscovery;

    private PropertyDefinition mergedFrom;

    private PropertyDefinition noAging;

    private PropertyDefinition noSubfolders;

    private PropertyDefinition securityDescriptor;

    private PropertyDefinition objectCount;

    private PropertyDefinition parentName;

    private PropertyDefinition permanentUrl;

    private PropertyDefinition read;

    private PropertyDefinition resourceTag;

    private PropertyDefinition resourceType;

    private PropertyDefinition supportedLock;

    private PropertyDefinition uid;

    private PropertyDefinition replicaUid;

    private PropertyDefinition visibleCount;

    private PropertyDefinition sensitivity;

    private PropertyDefinition contacts;

    private PropertyDefinition keywords;

    private PropertyDefinition mileage;

    /// <summary>
    /// A plain string rather than a PropertyDefinition, so it is not in GetProperties and
    /// MergeProperties never touches it.
    /// </summary>
    private string label;

    private PropertyDefinition outlookMessageClass;
    private PropertyDefinition subject;
    private PropertyDefinition mapiTextTag;
    private PropertyDefinition messageSize;
    private PropertyDefinition abstractProperty;

    private PropertyDefinition childCount;
    private PropertyDefinition comment;
    private PropertyDefinition contentClass;

    private PropertyDefinition contentState;

    private PropertyDefinition contentTag;

    private PropertyDefinition creationDate;
    private PropertyDefinition defaultDocument;
    private PropertyDefinition displayName;
    private PropertyDefinition expiryDate;
    private PropertyDefinition contentLanguage;
    private PropertyDefinition contentLength;
    private PropertyDefinition contentType;
    private PropertyDefinition eTag;
    private PropertyDefinition lastModified;
    private PropertyDefinition hasChildren;
    private PropertyDefinition hasSubfolders;
    private PropertyDefinition href;
    private PropertyDefinition id;
    private PropertyDefinition isCollection;

    /// <summary>
    /// Creates every property with its local name and namespace URI and starts with an empty change
    /// list.
    /// </summary>
    internal DavItem()
    {
        changes = new ArrayList();
        schemaCollectionRef = new PropertyDefinition("schema-collection-ref", "urn:schemas-microsoft-com:exch-data:");
        itemClass = "CDO.Item";
        outlookMessageClass = new PropertyDefinition("outlookmessageclass", "http://schemas.microsoft.com/exchange/");
        subject = new PropertyDefinition("subject", "http://schemas.microsoft.com/mapi/");
        mapiTextTag = new PropertyDefinition("x1000001e", "http://schemas.microsoft.com/mapi/proptag/");
        messageSize = new PropertyDefinition("x0e080003", "http://schemas.microsoft.com/mapi/proptag/");
        abstractProperty = new PropertyDefinition("abstract", "DAV:");
        childCount = new PropertyDefinition("childcount", "DAV:");
        comment = new PropertyDefinition("comment", "DAV:");
        contentClass = new PropertyDefinition("contentclass", "DAV:");
        contentState = new PropertyDefinition("contentstate", "http://schemas.microsoft.com/exchange/");
        contentTag = new PropertyDefinition("contenttag", "http://schemas.microsoft.com/repl/");
        creationDate = new PropertyDefinition("creationdate", "DAV:");
        defaultDocument = new PropertyDefinition("defaultdocument", "DAV:");
        displayName = new PropertyDefinition("displayname", "DAV:");
        expiryDate = new PropertyDefinition("expiry-date", "urn:schemas:httpmail:");
        contentLanguage = new PropertyDefinition("getcontentlanguage", "DAV:");
        contentLength = new PropertyDefinition("getcontentlength", "DAV:");
        contentType = new PropertyDefinition("getcontenttype", "DAV:");
        eTag = new PropertyDefinition("getetag", "DAV:");
        lastModified = new PropertyDefinition("getlastmodified", "DAV:");
        hasChildren = new PropertyDefinition("haschildren", "DAV:");
        hasSubfolders = new PropertyDefinition("hassubs", "DAV:");
        href = new PropertyDefinition("href", "DAV:");
        id = new PropertyDefinition("id", "DAV:");
        isCollection = new PropertyDefinition("iscollection", "DAV:");
        isFolder = new PropertyDefinition("isfolder", "DAV:");
        isHidden = new PropertyDefinition("ishidden", "DAV:");
        isReadOnly = new PropertyDefinition("isreadonly", "DAV:");
        isRoot = new PropertyDefinition("isroot", "DAV:");
        isStructuredDocument = new PropertyDefinition("isstructureddocument", "DAV:");
        isVersioned = new PropertyDefinition("isversioned", "DAV:");
        lastAccessed = new PropertyDefinition("lastaccessed", "DAV:");
        lockDiscovery = new PropertyDefinition("lockdiscovery", "DAV:");
        mergedFrom = new PropertyDefinition("mergedfrom", "DAV:");
        noAging = new PropertyDefinition("noaging", "http://schemas.microsoft.com/exchange/");
        noSubfolders = new PropertyDefinition("nosubs", "DAV:");
        securityDescriptor = new PropertyDefinition("ntsecuritydescriptor", "http://schemas.microsoft.com/exchange/");
        objectCount = new PropertyDefinition("objectcount", "DAV:");
        parentName = new PropertyDefinition("parentname", "DAV:");
        permanentUrl = new PropertyDefinition("permanenturl", "http://schemas.microsoft.com/exchange/");
        read = new PropertyDefinition("read", "urn:schemas:httpmail:");
        resourceTag = new PropertyDefinition("resourcetag", "http://schemas.microsoft.com/repl/");
        resourceType = new PropertyDefinition("resourcetype", "DAV:");
        supportedLock = new PropertyDefinition("supportedlock", "DAV:");
        uid = new PropertyDefinition("uid", "DAV:");
        replicaUid = new PropertyDefinition("repl-uid", "http://schemas.microsoft.com/repl/");
        visibleCount = new PropertyDefinition("visiblecount", "DAV:");
        sensitivity = new PropertyDefinition("sensitivity", "http://schemas.microsoft.com/exchange/");
        contacts = new PropertyDefinition("contacts", "http://schemas.microsoft.com/mapi/");
        keywords = new PropertyDefinition("Keywords", "urn:schemas-microsoft-com:office:office");
        mileage = new PropertyDefinition("mileage", "http://schemas.microsoft.com/exchange/");

        billingInformation = new PropertyDefinition("billinginformation", "urn:schemas:contacts:");
        htmlDescription = new PropertyDefinition("htmldescription", "urn:schemas:httpmail:");
        tagFff0102 = new PropertyDefinition("x0fff0102", "http://schemas.microsoft.com/mapi/proptag/");
        booleanTag8506 = new PropertyDefinition("0x8506", "http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/");

        // Goes through the property setter, so it must stay after outlookMessageClass is created
        // above, or the setter would dereference a null field.
        OutlookMessageClass = "IPM.Document";
    }

    /// <summary>
    /// Chains to the parameterless constructor first, so the subject property already exists when
    /// its inner XML is set.
    /// </summary>
    internal DavItem(string subjectText) : this()
    {
        subject.SetInnerXml(subjectText);
    }

    /// <summary>
    /// Chains through the subject constructor, so the subject is set before the label.
    /// </summary>
    internal DavItem(string subjectText, string labelText) : this(subjectText)
    {
        label = labelText;
    }

    /// <summary>
    /// For each source entry, scans every property returned by GetProperties and copies both raw
    /// and inner XML into each entry with the same local name and namespace URI. Source entries
    /// with no match are ignored. If two source entries match the same property, the later one wins
    /// because it is copied last. The returned array holds the same objects as the fields, so the
    /// copies show up through the typed accessors.
    /// </summary>
    internal void MergeProperties(PropertyDefinition[] source)
    {
        PropertyDefinition[] array = GetProperties();
        for (int i = 0; i < source.Length; i++)
        {
            for (int j = 0; j < array.Length; j++)
            {
                if (source[i].GetLocalName() == array[j].GetLocalName() && source[i].GetNamespaceUri() == array[j].GetNamespaceUri())
                {
                    array[j].SetRawXml(source[i].GetRawXml());
                    array[j].SetInnerXml(source[i].GetInnerXml());
                }
            }
        }
    }

    /// <summary>
    /// Queues a stream with no name; slot 1 stays null.
    /// </summary>
    internal void AddStream(Stream stream)
    {
        object[] o = new object[2];
        o[0] = stream;
        changes.Add(o);
    }

    /// <summary>
    /// Queues a text change in slot 0 with a null name, the same way a stream is queued.
    /// </summary>
    internal void AddTextChange(string text)
    {
        object[] o = new object[2];
        o[0] = text;
        changes.Add(o);
    }

    /// <summary>
    /// Queues a stream together with a name in slot 1.
    /// </summary>
    internal void AddNamedStream(Stream stream, string name)
    {
        object[] o = new object[2];
        o[0] = stream;
        o[1] = name;
        changes.Add(o);
    }

    /// <summary>
    /// Returns a new array that puts the entries of second before those of first. For example,
    /// first = [a, b] and second = [c] give [c, a, b]. Neither input is modified, and a null
    /// argument fails on its Length.
    /// </summary>
    internal PropertyDefinition[] ConcatProperties(PropertyDefinition[] first, PropertyDefinition[] second)
    {
        PropertyDefinition[] result = new PropertyDefinition[second.Length + first.Length];
        for (int i = 0; i < second.Length; i++)
        {
            result[i] = second[i];
        }
        for (int i = 0; i < first.Length; i++)
        {
            result[second.Length + i] = first[i];
        }
        return result;
    }

    /// <summary>
    /// Returns false for null. Otherwise it lowercases the value and accepts exactly "1", "true" or
    /// "t". "True" gives true, but "yes", "0" and " 1" give false. The boolean setters below write
    /// "1" and "0", which this reads back correctly.
    /// </summary>
    protected bool ParseBoolean(string value)
    {
        if (value == null)
        {
            return false;
        }
        value = value.ToLower();
        if (!(value == "1") && !(value == "true") && value != "t")
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Virtual so a derived type can supply a different list. This base version builds a new array
    /// on each call but fills it with the same property objects.
    /// </summary>
    internal virtual PropertyDefinition[] GetProperties()
    {
        return OriginalProperties;
    }

    internal string Abstract
    {
        get { return abstractProperty.GetInnerXml(); }
        set { abstractProperty.SetInnerXml(value); }
    }

    internal string Label
    {
        get { return label; }
        set { label = value; }
    }

    /// <summary>
    /// The getter returns only slot 0 of each queued change, dropping any names. The setter does
    /// not replace the list; it appends each value as a new unnamed change.
    /// </summary>
    internal object[] ChangeValues
    {
        get
        {
            object[] array = new object[changes.Count];
            for (int j = 0; j < array.Length; j++)
            {
                object[] array2 = (object[])changes[j];
                array[j] = array2[0];
            }
            return array;
        }
        set
        {
            object[] array = value;
            for (int j = 0; j < array.Length; j++)
            {
                object[] o = new object[2];
                o[0] = array[j];
                changes.Add(o);
            }
        }
    }

    /// <summary>
    /// Hands out the live list, so outside edits change what ChangeValues reports. The setter swaps
    /// the list wholesale, and setting null makes later Add calls fail.
    /// </summary>
    internal ArrayList Changes
    {
        get { return changes; }
        set { changes = value; }
    }

    internal string BillingInformation
    {
        get { return billingInformation.GetInnerXml(); }
        set { billingInformation.SetInnerXml(value); }
    }

    internal string MapiTextTag
    {
        get { return mapiTextTag.GetInnerXml(); }
        set { mapiTextTag.SetInnerXml(value); }
    }

    /// <summary>
    /// Convert.ToInt64 returns 0 for a null string but throws FormatException on an empty or
    /// non-numeric one. The same holds for the other long getters here.
    /// </summary>
    internal long ChildCount
    {
        get { return Convert.ToInt64(childCount.GetInnerXml()); }
    }

    internal string Comment
    {
        get { return comment.GetInnerXml(); }
        set { comment.SetInnerXml(value); }
    }

    /// <summary>
    /// The getter passes the inner XML to ListParser.ccm. The setter ignores null and leaves the
    /// property unchanged for an empty array. For ["a", "b"] it sets the inner XML to two
    /// nscontacts:v elements holding a and b, and the raw XML to the same elements wrapped in a
    /// U:contacts element. Each value is first passed through HtmlEncoder.jve.
    /// </summary>
    internal string[] Contacts
    {
        get { return ListParser.ccm(contacts.GetInnerXml()); }
        set
        {
            if (value == null)
            {
                return;
            }
            string text = "<U:contacts xmlns:U=\"http://schemas.microsoft.com/mapi/\">";
            string text2 = "";
            for (int i = 0; i < value.Length; i++)
            {
                string arg = HtmlEncoder.jve(value[i]);
                text2 = text2 + "<nscontacts:v xmlns:nscontacts=\"xml:\">" + arg + "</nscontacts:v>";
                text = text + "<nscontacts:v xmlns:nscontacts=\"xml:\">" + arg + "</nscontacts:v>";
            }
            // The closing tag is added and the property written only when at least one value was
            // given, so an empty array writes nothing.
            if (value.Length > 0)
            {
                text += "</U:contacts>";
                contacts.SetRawXml(text);
                contacts.SetInnerXml(text2);
            }
        }
    }

    internal string ContentLanguage
    {
        get { return contentLanguage.GetInnerXml(); }
    }

    internal long ContentLength
    {
        get { return Convert.ToInt64(contentLength.GetInnerXml()); }
    }

    internal string ContentState
    {
        get { return contentState.GetInnerXml(); }
        set { contentState.SetInnerXml(value); }
    }

    internal string ContentTag
    {
        get { return contentTag.GetInnerXml(); }
        set { contentTag.SetInnerXml(value); }
    }

    internal string ContentType
    {
        get { return contentType.GetInnerXml(); }
    }

    /// <summary>
    /// Convert.ToDateTime parses with the current culture and returns DateTime.MinValue for a null
    /// string. The other DateTime getters behave the same way.
    /// </summary>
    internal DateTime CreationDate
    {
        get { return Convert.ToDateTime(creationDate.GetInnerXml()); }
    }

    internal string DefaultDocument
    {
        get { return defaultDocument.GetInnerXml(); }
        set { defaultDocument.SetInnerXml(value); }
    }

    internal string DisplayName
    {
        get { return displayName.GetInnerXml(); }
    }

    internal string TagFff0102
    {
        get { return tagFff0102.GetInnerXml(); }
    }

    internal string ETag
    {
        get { return eTag.GetInnerXml(); }
    }

    internal bool HasChildren
    {
        get { return ParseBoolean(hasChildren.GetInnerXml()); }
    }

    internal bool HasSubfolders
    {
        get { return ParseBoolean(hasSubfolders.GetInnerXml()); }
    }

    internal string Href
    {
        get { return href.GetInnerXml(); }
    }

    internal string HtmlDescription
    {
        get { return htmlDescription.GetInnerXml(); }
        set { htmlDescription.SetInnerXml(value); }
    }

    internal string Id
    {
        get { return id.GetInnerXml(); }
    }

    internal bool IsCollection
    {
        get { return ParseBoolean(isCollection.GetInnerXml()); }
    }

    internal bool IsFolder
    {
        get { return ParseBoolean(isFolder.GetInnerXml()); }
    }

    internal bool IsHidden
    {
        get { return ParseBoolean(isHidden.GetInnerXml()); }
        set
        {
            if (value)
            {
                isHidden.SetInnerXml("1");
            }
            else
            {
                isHidden.SetInnerXml("0");
            }
        }
    }

    /// <summary>
    /// Unlike the other boolean setters, this one also rewrites the raw XML. It wraps the value in
    /// the element with its namespace and a data-type attribute of boolean, and keeps the inner XML
    /// as the same "1" or "0".
    /// </summary>
    internal bool BooleanTag8506
    {
        get { return ParseBoolean(booleanTag8506.GetInnerXml()); }
        set
        {
            string text;
            if (value)
            {
                text = "1";
            }
            else
            {
                text = "0";
            }
            booleanTag8506.SetRawXml("<h11:0x8506 xmlns:h11=\"http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/\" xmlns:b=\"urn:uuid:C2F41010-65B3-11d1-A29F-00AA00C14882/\" b:dt=\"boolean\">" + text + "</h11:0x8506>");
            booleanTag8506.SetInnerXml(text);
        }
    }

    internal bool IsReadOnly
    {
        get { return ParseBoolean(isReadOnly.GetInnerXml()); }
        set
        {
            if (value)
            {
                isReadOnly.SetInnerXml("1");
            }
            else
            {
                isReadOnly.SetInnerXml("0");
            }
        }
    }

    internal bool IsRoot
    {
        get { return ParseBoolean(isRoot.GetInnerXml()); }
        set
        {
            if (value)
            {
                isRoot.SetInnerXml("1");
            }
            else
            {
                isRoot.SetInnerXml("0");
            }
        }
    }

    internal bool IsStructuredDocument
    {
        get { return ParseBoolean(isStructuredDocument.GetInnerXml()); }
    }

    internal bool IsVersioned
    {
        get { return ParseBoolean(isVersioned.GetInnerXml()); }
        set
        {
            if (value)
            {
                isVersioned.SetInnerXml("1");
            }
            else
            {
                isVersioned.SetInnerXml("0");
            }
        }
    }

    /// <summary>
    /// Built the same way as Contacts: the inner XML holds nskeywords:v elements, and the raw XML
    /// wraps them in a K:Keywords element. A null or empty array leaves the property unchanged.
    /// </summary>
    internal string[] Keywords
    {
        get { return ListParser.ccm(keywords.GetInnerXml()); }
        set
        {
            if (value == null)
            {
                return;
            }
            string text = "<K:Keywords xmlns:K=\"urn:schemas-microsoft-com:office:office\">";
            string text2 = "";
            for (int i = 0; i < value.Length; i++)
            {
                string arg = HtmlEncoder.jve(value[i]);
                text2 = text2 + "<nskeywords:v xmlns:nskeywords=\"xml:\">" + arg + "</nskeywords:v>";
                text = text + "<nskeywords:v xmlns:nskeywords=\"xml:\">" + arg + "</nskeywords:v>";
            }
            if (value.Length > 0)
            {
                text += "</K:Keywords>";
                keywords.SetRawXml(text);
                keywords.SetInnerXml(text2);
            }
        }
    }

    internal DateTime LastAccessed
    {
        get { return Convert.ToDateTime(lastAccessed.GetInnerXml()); }
    }

    internal DateTime LastModified
    {
        get { return Convert.ToDateTime(lastModified.GetInnerXml()); }
    }

    internal string LockDiscovery
    {
        get { return lockDiscovery.GetInnerXml(); }
    }

    /// <summary>
    /// The setter converts to UTC and writes an ISO-style string with milliseconds and a trailing
    /// Z, using the invariant culture. The getter parses it back with the current culture, so the
    /// result can come back in local time rather than UTC.
    /// </summary>
    internal DateTime ExpiryDate
    {
        get { return Convert.ToDateTime(expiryDate.GetInnerXml()); }
        set { expiryDate.SetInnerXml(value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture)); }
    }

    internal string MergedFrom
    {
        get { return mergedFrom.GetInnerXml(); }
        set { mergedFrom.SetInnerXml(value); }
    }

    internal string OutlookMessageClass
    {
        get { return outlookMessageClass.GetInnerXml(); }
        set { outlookMessageClass.SetInnerXml(value); }
    }

    internal string Mileage
    {
        get { return mileage.GetInnerXml(); }
        set { mileage.SetInnerXml(value); }
    }

    /// <summary>
    /// Lists every PropertyDefinition field exactly once, 55 in all. The declared size must equal
    /// the number of initializers or the code will not compile. A new property field therefore
    /// needs both an entry here and a size change, or MergeProperties will not see it.
    /// </summary>
    private PropertyDefinition[] OriginalProperties
    {
        get
        {
            return new PropertyDefinition[55]
            {
                outlookMessageClass,
                subject,
                mapiTextTag,
                messageSize,
                abstractProperty,
                childCount,
                comment,
                contentClass,
                contentState,
                contentTag,
                creationDate,
                defaultDocument,
                displayName,
                expiryDate,
                contentLanguage,
                contentLength,
                contentType,
                eTag,
                lastModified,
                hasChildren,
                hasSubfolders,
                href,
                id,
                isCollection,
                isFolder,
                isHidden,
                isReadOnly,
                isRoot,
                isStructuredDocument,
                isVersioned,
                lastAccessed,
                lockDiscovery,
                mergedFrom,
                noAging,
                noSubfolders,
                securityDescriptor,
                objectCount,
                parentName,
                permanentUrl,
                read,
                resourceTag,
                resourceType,
                supportedLock,
                uid,
                replicaUid,
                visibleCount,
                sensitivity,
                contacts,
                keywords,
                billingInformation,
                mileage,
                htmlDescription,
                tagFff0102,
                booleanTag8506,
                schemaCollectionRef
            };
        }
    }

    /// <summary>
    /// Stored as "1" or "0" in the inner XML and read back through ParseBoolean, the same pattern
    /// as the other boolean properties.
    /// </summary>
    internal bool NoAging
    {
        get { return ParseBoolean(noAging.GetInnerXml()); }
        set
        {
            if (value)
            {
                noAging.SetInnerXml("1");
            }
            else
            {
                noAging.SetInnerXml("0");
            }
        }
    }

    internal bool NoSubfolders
    {
        get { return ParseBoolean(noSubfolders.GetInnerXml()); }
    }

    internal long ObjectCount
    {
        get { return Convert.ToInt64(objectCount.GetInnerXml()); }
    }

    internal string ParentName
    {
        get { return parentName.GetInnerXml(); }
        set { parentName.SetInnerXml(value); }
    }

    internal string PermanentUrl
    {
        get { return permanentUrl.GetInnerXml(); }
        set { permanentUrl.SetInnerXml(value); }
    }

    internal bool IsRead
    {
        get { return ParseBoolean(read.GetInnerXml()); }
        set
        {
            if (value)
            {
                read.SetInnerXml("1");
            }
            else
            {
                read.SetInnerXml("0");
            }
        }
    }

    internal string ReplicaUid
    {
        get { return replicaUid.GetInnerXml(); }
        set { replicaUid.SetInnerXml(value); }
    }

    internal string ResourceTag
    {
        get { return resourceTag.GetInnerXml(); }
        set { resourceTag.SetInnerXml(value); }
    }

    internal string ResourceType
    {
        get { return resourceType.GetInnerXml(); }
    }

    /// <summary>
    /// Returns an empty array only if the field itself is null. Otherwise it base64-decodes the
    /// inner XML, which throws on null or malformed text.
    /// </summary>
    internal byte[] SecurityDescriptor
    {
        get
        {
            if (securityDescriptor == null)
            {
                return new byte[0];
            }
            return Convert.FromBase64String(securityDescriptor.GetInnerXml());
        }
    }

    internal long MessageSize
    {
        get { return Convert.ToInt64(messageSize.GetInnerXml()); }
    }

    internal string Subject
    {
        get { return subject.GetInnerXml(); }
        set { subject.SetInnerXml(value); }
    }

    internal string SupportedLock
    {
        get { return supportedLock.GetInnerXml(); }
    }

    internal string Uid
    {
        get { return uid.GetInnerXml(); }
    }

    internal long VisibleCount
    {
        get { return Convert.ToInt64(visibleCount.GetInnerXml()); }
    }

    internal string SchemaCollectionRef
    {
        get { return schemaCollectionRef.GetInnerXml(); }
        set { schemaCollectionRef.SetInnerXml(value); }
    }

    /// <summary>
    /// Virtual so a derived type can report a different class name; this version returns the value
    /// set in the constructor.
    /// </summary>
    internal virtual string ItemClass
    {
        get { return itemClass; }
    }

    /// <summary>
    /// Returns a one-element array holding the same schema-collection object that is also the last
    /// entry of GetProperties.
    /// </summary>
    internal PropertyDefinition[] SchemaProperties
    {
        get { return new PropertyDefinition[1] { schemaCollectionRef }; }
    }
}
