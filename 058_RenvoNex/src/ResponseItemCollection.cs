/*
 * Builds a ResponseItemCollection from folder entries, keeping only those that
 * ParsedMessage.TryCreate accepts.
 */
#pragma warning disable

internal sealed class ResponseItemCollection : ContentItemCollection
{
    public ResponseItemCollection()
    {
    }
    
    /// <summary>
    /// A null array yields an empty collection, and entries that fail TryCreate are skipped. The
    /// catch rethrows, so any exception still reaches the caller and nothing is returned.
    /// </summary>
    internal static ResponseItemCollection CreateFromItems(FolderEntry[] A_0)
    {
        ParsedMessage message;
        ResponseItemCollection collection = new ResponseItemCollection();
        if (A_0 != null)
        {
            try
            {
                foreach (FolderEntry entry in A_0)
                {
                    message = null;
                    if (ParsedMessage.TryCreate(entry, out message))
                    {
                        collection.Add((ContentItem)message);
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        return collection;
    }
}
