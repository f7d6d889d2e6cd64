/*
 * Holds a set of vCard properties: note, product id, revision date, sort string, sound, uid,
 * version, categories and URLs. The internal constructor pulls each of these out of a
 * VCardHeaderList and removes it, so whatever stays in the list is left for other code to handle.
 * WriteTo goes the other way and sets headers on a list. It writes only some of the fields, always
 * stamps REV with the current time and always writes VERSION as 2.1.
 */
using System;
using System.Collections.Specialized;

internal sealed class VCard
{
    private string note;

    private string productId;

    private DateTime revisionDate;

    private string sortString;

    private AudioAttachment sound;

    private string uid;

    private string version;

    /// <summary>
    /// Starts empty, so Categories is non-null unless a caller assigns null.
    /// </summary>
    private StringCollection categories = new StringCollection();

    /// <summary>
    /// Starts empty. WriteTo still checks for null, because the Urls setter accepts any value.
    /// </summary>
    private WebLinkCollection urls = new WebLinkCollection();

    public VCard()
    {
    }

    /// <summary>
    /// Each branch copies one header into a field and then removes that header, which changes the
    /// caller's list in place. A missing header leaves its field at the default: null, or
    /// DateTime.MinValue for revisionDate.
    /// </summary>
    internal VCard(VCardHeaderList properties)
    {
        if (properties == null)
        {
            throw new ArgumentNullException("properties");
        }
        if (properties.Contains("CATEGORIES"))
        {
            // The content goes through ContentLine.SplitCommas, and each resulting string is added
            // to categories.
            categories.AddRange(ContentLine.SplitCommas(properties.GetHeader("CATEGORIES").Content));
            properties.Remove("CATEGORIES");
        }
        if (properties.Contains("NOTE"))
        {
            note = properties.GetHeader("NOTE").Content;
            properties.Remove("NOTE");
        }
        if (properties.Contains("PRODID"))
        {
            productId = properties.GetHeader("PRODID").Content;
            properties.Remove("PRODID");
        }
        if (properties.Contains("REV"))
        {
            // The bool result of TryGetDate is not checked, and the header is removed whether or
            // not parsing succeeds.
            properties.GetHeader("REV").TryGetDate(out revisionDate);
            properties.Remove("REV");
        }
        if (properties.Contains("SORT-STRING"))
        {
            sortString = properties.GetHeader("SORT-STRING").Content;
            properties.Remove("SORT-STRING");
        }
        if (properties.Contains("SOUND"))
        {
            sound = new AudioAttachment(properties.GetHeader("SOUND"));
            properties.Remove("SOUND");
        }
        if (properties.Contains("UID"))
        {
            uid = properties.GetHeader("UID").Content;
            properties.Remove("UID");
        }
        // URL may appear more than once, so all matching headers are fetched. A null result means
        // there are none. RemoveMatch then clears all of them in one call.
        ContentLine[] array = properties.GetHeaders("URL");
        if (array != null)
        {
            for (int i = 0; i < array.Length; i++)
            {
                urls.Add(new WebLink(array[i]));
            }
            properties.RemoveMatch("URL");
        }
        if (properties.Contains("VERSION"))
        {
            version = properties.GetHeader("VERSION").Content;
            properties.Remove("VERSION");
        }
    }

    public StringCollection Categories
    {
        get
        {
            return categories;
        }
        set
        {
            categories = value;
        }
    }

    public string Note
    {
        get
        {
            return note;
        }
        set
        {
            note = value;
        }
    }

    public string ProductId
    {
        get
        {
            return productId;
        }
    }

    public DateTime RevisionDate
    {
        get
        {
            return revisionDate;
        }
        set
        {
            revisionDate = value;
        }
    }

    public string SortString
    {
        get
        {
            return sortString;
        }
        set
        {
            sortString = value;
        }
    }

    public AudioAttachment Sound
    {
        get
        {
            return sound;
        }
        set
        {
            sound = value;
        }
    }

    public string Uid
    {
        get
        {
            return uid;
        }
        set
        {
            uid = value;
        }
    }

    public WebLinkCollection Urls
    {
        get
        {
            return urls;
        }
        set
        {
            urls = value;
        }
    }

    public string Version
    {
        get
        {
            return version;
        }
    }

    /// <summary>
    /// Single-valued properties go through SetHeader, while each URL is appended with Add.
    /// Categories, product id and sort string are not written.
    /// </summary>
    internal void WriteTo(VCardHeaderList properties)
    {
        if (properties == null)
        {
            throw new ArgumentNullException("properties");
        }
        // A null or empty note is skipped, which leaves any NOTE already in the list untouched.
        // The same applies to uid below.
        if (!string.IsNullOrEmpty(note))
        {
            properties.SetHeader("NOTE", new ContentLine
            {
                Name = "NOTE",
                Content = note
            });
        }
        // The revisionDate field is not used here. REV always gets the current UTC time in
        // yyyyMMddTHHmmssZ form, so 09:30:05 UTC ends in T093005Z.
        ContentLine revision = new ContentLine();
        revision.Name = "REV";
        DateTime now = DateTime.UtcNow;
        // UtcNow is already UTC, so this conversion leaves the value unchanged.
        DateTime dateTime = now.ToUniversalTime();
        revision.Content = dateTime.ToString("yyyyMMddTHHmmssZ");
        properties.SetHeader("REV", revision);
        if (!string.IsNullOrEmpty(uid))
        {
            properties.SetHeader("UID", new ContentLine
            {
                Name = "UID",
                Content = uid
            });
        }
        // Written as 2.1 whatever version was read in.
        properties.SetHeader("VERSION", new ContentLine
        {
            Name = "VERSION",
            Content = "2.1"
        });
        if (sound != null)
        {
            properties.SetHeader("SOUND", sound.ToRecord());
        }
        // URLs are the last step, so returning here skips only the URL loop.
        if (urls == null)
        {
            return;
        }
        foreach (WebLink link in urls)
        {
            properties.Add(link.ToProperty());
        }
    }
}
