// WebDAV DAV:prop element of a propstat (its property elements), in no copy; written from its callers: the response reader
// (ExchangeWebDavClient.6) sets the properties it read (local name, namespace, inner XML), AttachmentInfo.TryParse reads them
// through DelegateUser.Delegate.GetItems().
internal class PropertyCollection2
{
    private PropertyDefinition[] items;

    public PropertyDefinition[] GetItems()
    {
        return items;
    }

    public void SetProperties(PropertyDefinition[] value)
    {
        items = value;
    }
}
