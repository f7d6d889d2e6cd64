/// <summary>
/// Ordered, indexable list of WebLink items with plain Collection&lt;T&gt; behaviour.
/// </summary>
sealed class WebLinkCollection : System.Collections.ObjectModel.Collection<WebLink>
{
    public WebLinkCollection()
    {
    }
}
