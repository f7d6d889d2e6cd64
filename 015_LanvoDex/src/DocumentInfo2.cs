/// <summary>
/// Holds a flat record of document and contact fields that can be copied from another instance and
/// compared loosely. CopyFrom backs the copy constructor and, given null, resets every string field
/// and IsActive instead of throwing. AreEquivalent does not compare text; it looks only at whether
/// each record is null, whether each has an Email, the IsActive flag, and whether each has both
/// Address and City set.
/// </summary>
internal class DocumentInfo2
{
    public string Id;

    public string Title;

    public string Author;

    public bool IsActive;

    public string Email;

    public string Address;

    public string City;

    public string Region;

    public string PostalCode;

    public string Country;

    public string Phone;

    public string Fax;

    public string Website;

    public string Notes;

    public int Retries;

    public int Timeout;

    public DocumentInfo2()
    {
    }

    /// <summary>
    /// Delegates to CopyFrom, so a null source yields an instance with every string null and
    /// IsActive false.
    /// </summary>
    public DocumentInfo2(DocumentInfo2 source)
    {
        CopyFrom(source);
    }

    public virtual void CopyFrom(DocumentInfo2 source)
    {
        if (source == null)
        {
            Fax = null;
            Website = null;
            Notes = null;
            Email = null;
            Address = null;
            City = null;
            Region = null;
            PostalCode = null;
            IsActive = false;
            Country = null;
            Phone = null;
            Id = null;
            Title = null;
            Author = null;
            return;
        }
        Id = source.Id;
        Title = source.Title;
        Author = source.Author;
        Email = source.Email;
        Address = source.Address;
        City = source.City;
        Region = source.Region;
        PostalCode = source.PostalCode;
        Country = source.Country;
        Phone = source.Phone;
        IsActive = source.IsActive;
        Fax = source.Fax;
        Website = source.Website;
        Notes = source.Notes;
    }

    public static bool AreEquivalent(DocumentInfo2 first, DocumentInfo2 second)
    {
        if (first == null)
        {
            if (second == null)
            {
                return true;
            }
            return false;
        }
        if (second == null)
        {
            return false;
        }
        // Compares presence, not content: two different Email strings pass this check, while one
        // null and one set Email fails it.
        if (first.Email == null != (second.Email == null))
        {
            return false;
        }
        if (first.IsActive != second.IsActive)
        {
            return false;
        }
        // An address counts only when both parts are set, so Address set with City null counts the
        // same as no address at all.
        bool firstHasAddress = first.Address != null && first.City != null;
        bool secondHasAddress = second.Address != null && second.City != null;
        return firstHasAddress == secondHasAddress;
    }
}
