/// <summary>
/// Reads vCard properties from a HeaderList into fields, and WriteTo writes some of them back. The
/// internal constructor removes each property it handles from the list it is given, so afterwards
/// that list holds only the properties this class does not read. WriteTo adds NOTE, UID, SOUND and
/// URL only when they have values, but it always adds REV with the current UTC time and VERSION as
/// 2.1. CATEGORIES, PRODID and SORT-STRING are read but not written.
/// </summary>
internal sealed class VCard
{
    /// <summary>
    /// Initialized here so Categories() returns a collection even when no CATEGORIES property was
    /// read; the setter can still replace it with null.
    /// </summary>
    private System.Collections.Specialized.StringCollection categories = new System.Collections.Specialized.StringCollection();

    private string note;

    private string prodId;

    /// <summary>
    /// Stays at default(DateTime) when REV is absent, and WriteTo does not use this field.
    /// </summary>
    private System.DateTime rev;

    private string sortString;

    private SoundInfo sound;

    private string uid;

    private ContactEntryCollection urls = new ContactEntryCollection();

    private string version;

    public VCard()
    {
    }
    internal VCard(HeaderList properties)
    {
        if (properties == null)
        {
            throw new System.ArgumentNullException("properties");
        }
        if (properties.Contains("CATEGORIES"))
        {
            // The single encoded value is split by VCardProperty.SplitCommas, and the pieces are
            // appended to the collection created above.
            categories.AddRange(VCardProperty.SplitCommas(properties.GetHeader("CATEGORIES").GetEncodedValue()));
            // Each handled property is removed right after it is read, which leaves the caller's
            // list with only the unhandled ones.
            properties.Remove("CATEGORIES");
        }
        if (properties.Contains("NOTE"))
        {
            note = properties.GetHeader("NOTE").GetEncodedValue();
            properties.Remove("NOTE");
        }
        if (properties.Contains("PRODID"))
        {
            prodId = properties.GetHeader("PRODID").GetEncodedValue();
            properties.Remove("PRODID");
        }
        if (properties.Contains("REV"))
        {
            // The bool result is not checked, so rev takes whatever value comes back through the
            // out parameter, whether or not parsing succeeded.
            properties.GetHeader("REV").TryParseDate(out rev);
            properties.Remove("REV");
        }
        if (properties.Contains("SORT-STRING"))
        {
            sortString = properties.GetHeader("SORT-STRING").GetEncodedValue();
            properties.Remove("SORT-STRING");
        }
        if (properties.Contains("SOUND"))
        {
            sound = new SoundInfo(properties.GetHeader("SOUND"));
            properties.Remove("SOUND");
        }
        if (properties.Contains("UID"))
        {
            uid = properties.GetHeader("UID").GetEncodedValue();
            properties.Remove("UID");
        }
        // URL is fetched as an array instead of a single header. A null array means there is
        // nothing to copy or remove; otherwise each element becomes a ContactEntry, and all are
        // removed in one call.
        VCardProperty[] array = properties.__n5feceb66ffc86f38d952786c("URL");
        if (array != null)
        {
            for (int i = 0; i < array.Length; i++)
            {
                urls.Add(new ContactEntry(array[i]));
            }
            properties.RemoveItem("URL");
        }
        if (properties.Contains("VERSION"))
        {
            version = properties.GetHeader("VERSION").GetEncodedValue();
            properties.Remove("VERSION");
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Specialized.StringCollection Categories()
    {
        return categories;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Categories(System.Collections.Specialized.StringCollection value)
    {
        categories = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Note()
    {
        return note;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Note(string value)
    {
        note = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string ProdId()
    {
        return prodId;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.DateTime Rev()
    {
        return rev;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Rev(System.DateTime value)
    {
        rev = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string SortString()
    {
        return sortString;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SortString(string value)
    {
        sortString = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SoundInfo Sound()
    {
        return sound;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Sound(SoundInfo value)
    {
        sound = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Uid()
    {
        return uid;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Uid(string value)
    {
        uid = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ContactEntryCollection Urls()
    {
        return urls;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Urls(ContactEntryCollection value)
    {
        urls = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Version()
    {
        return version;
    }

    internal void WriteTo(HeaderList properties)
    {
        if (properties == null)
        {
            throw new System.ArgumentNullException("properties");
        }
        // Null and empty notes are both skipped.
        if (!string.IsNullOrEmpty(note))
        {
            VCardProperty noteProperty = new VCardProperty();
            noteProperty.SetName("NOTE");
            noteProperty.SetEncodedValue(note);
            properties.__n5feceb66ffc86f38d952786c("NOTE", noteProperty);
        }
        VCardProperty revProperty = new VCardProperty();
        revProperty.SetName("REV");
        // UtcNow is already UTC, so ToUniversalTime does not change it. The custom format gives
        // eight date digits, a literal T, six time digits and a literal Z, because neither T nor Z
        // is a custom specifier.
        revProperty.SetEncodedValue(System.DateTime.UtcNow.ToUniversalTime().ToString("yyyyMMddTHHmmssZ"));
        properties.__n5feceb66ffc86f38d952786c("REV", revProperty);
        if (!string.IsNullOrEmpty(uid))
        {
            VCardProperty uidProperty = new VCardProperty();
            uidProperty.SetName("UID");
            uidProperty.SetEncodedValue(uid);
            properties.__n5feceb66ffc86f38d952786c("UID", uidProperty);
        }
        VCardProperty versionProperty = new VCardProperty();
        versionProperty.SetName("VERSION");
        // Always 2.1, whatever value the version field received when it was read.
        versionProperty.SetEncodedValue("2.1");
        properties.__n5feceb66ffc86f38d952786c("VERSION", versionProperty);
        if (sound != null)
        {
            properties.__n5feceb66ffc86f38d952786c("SOUND", sound.ToPropertyBag());
        }
        // A null collection, which the Urls setter allows, is skipped. Each entry is appended with
        // Add instead of the keyed call used for the single properties above.
        if (urls != null)
        {
            foreach (ContactEntry entry in urls)
            {
                properties.Add(entry.ToRecord());
            }
        }
    }
}
