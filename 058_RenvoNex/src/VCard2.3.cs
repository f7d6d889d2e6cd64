using System;
using System.Collections.Specialized;

/// <summary>
/// Carries the contact card fields that are not names or addresses: categories, note, product id,
/// revision, sort string, sound, uid, websites and version.
/// </summary>
internal sealed class VCard2
{
    string _uid;
    string _prodid;
    DateTime _rev;
    string _sortString;
    VCardSound _sound;
    string _note;
    string _version;
    StringCollection _categories = new StringCollection();
    UrlCollection _url = new UrlCollection();

    public VCard2()
    {
    }

    /// <summary>
    /// Each recognised property is moved out of the document as it is read, so the caller is left
    /// with only the properties this class does not handle.
    /// </summary>
    internal VCard2(VCardDocument properties)
    {
        if (properties == null)
        {
            throw new ArgumentNullException("properties");
        }

        if (properties.Contains("CATEGORIES"))
        {
            // Only the first CATEGORIES line is read; its comma-separated value becomes one entry
            // per item.
            _categories.AddRange(ContentLine.SplitCommas(properties.GetFirst("CATEGORIES").Value));
            properties.Remove("CATEGORIES");
        }
        if (properties.Contains("NOTE"))
        {
            _note = properties.GetFirst("NOTE").Value;
            properties.Remove("NOTE");
        }
        if (properties.Contains("PRODID"))
        {
            _prodid = properties.GetFirst("PRODID").Value;
            properties.Remove("PRODID");
        }
        if (properties.Contains("REV"))
        {
            // A REV that does not parse as a date is still removed, and Revision then holds
            // whatever TryGetDate put out.
            properties.GetFirst("REV").TryGetDate(out _rev);
            properties.Remove("REV");
        }
        if (properties.Contains("SORT-STRING"))
        {
            _sortString = properties.GetFirst("SORT-STRING").Value;
            properties.Remove("SORT-STRING");
        }
        if (properties.Contains("SOUND"))
        {
            _sound = new VCardSound(properties.GetFirst("SOUND"));
            properties.Remove("SOUND");
        }
        if (properties.Contains("UID"))
        {
            _uid = properties.GetFirst("UID").Value;
            properties.Remove("UID");
        }
        // Every URL line is kept, not just the first, and all of them are removed together.
        ContentLine[] urls = properties.GetAll("URL");
        if (urls != null)
        {
            for (int i = 0; i < urls.Length; i++)
            {
                _url.Add(new VCardWebsite(urls[i]));
            }
            properties.RemoveAll("URL");
        }
        if (properties.Contains("VERSION"))
        {
            _version = properties.GetFirst("VERSION").Value;
            properties.Remove("VERSION");
        }
    }

    /// <summary>
    /// Gets or sets tags or keywords that are associated with the object.
    /// </summary>
    public StringCollection Categories
    {
        get { return _categories; }
        set { _categories = value; }
    }

    /// <summary>
    /// Gets or sets a comment about the object that specified it.
    /// </summary>
    public string Note
    {
        get { return _note; }
        set { _note = value; }
    }

    /// <summary>
    /// Gets the version of the object instance.
    /// </summary>
    public string Version
    {
        get { return _version; }
    }

    /// <summary>
    /// Gets the identifier for the computer or application which generated
    /// the personal data.
    /// </summary>
    public string ProductId
    {
        get { return _prodid; }
    }

    /// <summary>
    /// Gets or sets a string value that can be used to collate or sort
    /// the object instance.
    /// </summary>
    public string SortString
    {
        get { return _sortString; }
        set { _sortString = value; }
    }

    /// <summary>
    /// Gets or sets a payload, either inline or referenced by a URI, to be associated with
    /// the object.
    /// </summary>
    public VCardSound Sound
    {
        get { return _sound; }
        set { _sound = value; }
    }

    /// <summary>
    /// Gets or sets the date and time that the personal data was last
    /// modified.
    /// </summary>
    public DateTime Revision
    {
        get { return _rev; }
        set { _rev = value; }
    }

    /// <summary>
    /// Gets or sets the websites associated with the object.
    /// </summary>
    public UrlCollection Urls
    {
        get { return _url; }
        set { _url = value; }
    }

    /// <summary>
    /// Gets or sets a unique identifier of the object instance.
    /// </summary>
    public string Uid
    {
        get { return _uid; }
        set { _uid = value; }
    }

    /// <exclude/>
    internal void WriteTo(VCardDocument properties)
    {
        if (properties == null)
        {
            throw new ArgumentNullException("properties");
        }

        // Empty or null note and uid are left out rather than written as blank lines.
        if (!string.IsNullOrEmpty(_note))
        {
            ContentLine noteTag = new ContentLine();
            noteTag.Name = "NOTE";
            noteTag.Value = _note;
            properties.Set("NOTE", noteTag);
        }

        // REV is always stamped with the current UTC time, so a Revision value set on this object
        // is never written.
        ContentLine revisionTag = new ContentLine();
        revisionTag.Name = "REV";
        DateTime nowUTC = DateTime.UtcNow;
        DateTime now = nowUTC.ToUniversalTime();
        // Formats as a basic UTC stamp, for example 20240105T093000Z.
        revisionTag.Value = now.ToString("yyyyMMddTHHmmssZ");
        properties.Set("REV", revisionTag);

        if (!string.IsNullOrEmpty(_uid))
        {
            ContentLine uidTag = new ContentLine();
            uidTag.Name = "UID";
            uidTag.Value = _uid;
            properties.Set("UID", uidTag);
        }

        // VERSION is always written as 2.1, whatever Version held when the card was read.
        ContentLine versionTag = new ContentLine();
        versionTag.Name = "VERSION";
        versionTag.Value = "2.1";
        properties.Set("VERSION", versionTag);

        if (_sound != null)
        {
            properties.Set("SOUND", _sound.ToContentLine());
        }

        // Websites go last; with a null collection the method stops here after everything else is
        // written.
        if (_url == null)
        {
            return;
        }

        foreach (VCardWebsite property in _url)
        {
            // Add rather than Set, so URL lines already in the document are kept and these are
            // appended, which can repeat a URL written before.
            properties.Add(property.ToVCardRecord());
        }
    }
}
