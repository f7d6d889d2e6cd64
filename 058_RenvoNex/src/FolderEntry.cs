// WebDAV multistatus response entry (DAV:response: href, status, responsedescription and its propstat list), in no copy;
// written from its callers: the response reader (ExchangeWebDavClient.6) sets Href/Status/Description/PropStats, and
// AttachmentInfo.TryParse reads the href and the propstats (DelegateUser: prop = Delegate, status = EmailAddress,
// responsedescription = DisplayName). MessageParser and MailItemAdapter (left out) derive from it.
internal class FolderEntry
{
    private string href;
    private string status;
    private string description;
    private DelegateUser[] propStats;

    public string GetHref()
    {
        return href;
    }

    public void SetHref(string value)
    {
        href = value;
    }

    public void SetStatus(string value)
    {
        status = value;
    }

    public void SetDescription(string value)
    {
        description = value;
    }

    public DelegateUser[] GetPropertyStats()
    {
        return propStats;
    }

    public void SetPropStats(DelegateUser[] value)
    {
        propStats = value;
    }
}
