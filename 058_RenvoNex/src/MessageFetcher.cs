/*
 * Forwards fetch calls to the ResponseParser given at construction, passing itself as the owner of
 * each operation. BeginFetch pairs with EndFetch for one reply, and BeginFetchAll pairs with
 * EndFetchAll for all replies. Fetch also passes FolderName, which the caller sets beforehand.
 */
using System;

internal class MessageFetcher
{
    private ResponseParser parser;
    private string folderName;

    internal string FolderName
    {
        get
        {
            return this.folderName;
        }
        set
        {
            this.folderName = value;
        }
    }

    /// <summary>
    /// Read from the parser on every access; this class keeps no replies itself.
    /// </summary>
    internal ImapResponse[] Messages
    {
        get
        {
            return this.parser.Entries();
        }
    }

    internal MessageFetcher(ResponseParser parser)
    {
        this.parser = parser;
    }

    internal IAsyncResult BeginFetch(AsyncCallback callback, object state)
    {
        return this.parser.BeginCommand(this, callback, state);
    }

    internal IAsyncResult BeginFetchAll(AsyncCallback callback, object state)
    {
        return this.parser.BeginReceive(this, callback, state);
    }

    public void CancelFetch()
    {
        this.parser.Reset(this);
    }

    internal ImapResponse[] EndFetchAll(IAsyncResult result)
    {
        return this.parser.EndReceive(result);
    }

    internal ImapResponse EndFetch(IAsyncResult result)
    {
        return this.parser.EndReceiveFirst(result);
    }

    internal ImapResponse[] Fetch()
    {
        return this.parser.Receive(this, folderName);
    }

    internal ImapResponse FetchFirst()
    {
        return this.parser.ReceiveOne(this);
    }
}
