/*
 * Holds a command's text and passes each operation to the ResponseReader it was built with,
 * handing over itself as the command. The synchronous calls, the Begin and End pairs, Fetch and
 * OpenStream are each a one-line delegation to that reader.
 */
using System;
using System.IO;

internal class QueryCommand2
{
    private ResponseReader reader;
    private string commandText;

    internal string CommandText
    {
        get { return commandText; }
        set { commandText = value; }
    }

    internal QueryCommand2(ResponseReader responseReader)
    {
        reader = responseReader;
    }

    internal IAsyncResult BeginExecute(AsyncCallback callback, object state)
    {
        return reader.BeginRequest(this, callback, state);
    }

    internal IAsyncResult BeginFetch(AsyncCallback callback, object state)
    {
        return reader.BeginReadLines(this, callback, state);
    }

    public void Fetch()
    {
        // Hands this command to the reader's Release and returns no data.
        reader.Release(this);
    }

    internal CommandResponse[] EndFetch(IAsyncResult result)
    {
        return reader.EndRequest(result);
    }

    internal CommandResponse EndExecute(IAsyncResult result)
    {
        return reader.EndResponse(result);
    }

    internal CommandResponse[] ExecuteAll()
    {
        // Only ExecuteAll passes the command text explicitly; the other calls give the reader just
        // this object.
        return reader.ReadResponses(this, commandText);
    }

    internal CommandResponse Execute()
    {
        return reader.Receive(this);
    }

    internal Stream OpenStream()
    {
        return reader.Transport.GetStream();
    }
}
