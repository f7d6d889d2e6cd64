/// <summary>
/// Reads replies through a shared ReplyReader, passing itself as the caller of each read, and
/// returns each reply line as an SmtpResponse holding its code, separator character and text.
/// Replies load synchronously with LoadEntries or asynchronously through the Begin/End pairs, and
/// every read has to come before Release, which detaches this object from the reader.
/// </summary>
internal class ReplyReader2 : System.IDisposable {
    private ReplyReader reader;
    internal ReplyReader2(ReplyReader reader) {
        this.reader = reader;
    }
    public void Dispose() {
        Release();
    }
    /// <summary>
    /// A second call returns at once, since reader is already null after the first Detach.
    /// </summary>
    public void Release() {
        if (reader == null) {
            return;
        }
        reader.Detach(this);
        reader = null;
    }
    internal System.IAsyncResult BeginLoad(System.AsyncCallback callback, object state) {
        return reader.BeginRead(this, callback, state);
    }
    internal System.IAsyncResult BeginFetch(
            System.AsyncCallback callback,
            object state)
    {
        return reader.BeginRead(this, callback, state);
    }
    internal SmtpResponse[] EndFetch(System.IAsyncResult asyncResult) {
        return reader.EndRead(asyncResult);
    }
    /// <summary>
    /// Only the first line of the completed read is kept; a null or empty result yields a default
    /// SmtpResponse.
    /// </summary>
    internal SmtpResponse EndLoadFirst(System.IAsyncResult asyncResult) {
        SmtpResponse[] responses = reader.EndRead(asyncResult);
        if (responses != null && 0 < responses.Length) {
            return responses[0];
        }
        return default(SmtpResponse);
    }
    internal SmtpResponse[] LoadEntries() {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        // Reads until a line whose separator is a space arrives, as with the last line of a
        // multiline SMTP reply; a null or empty batch just leads to another read.
        while (true) {
            SmtpResponse[] responses = reader.ReadRecords(this);
            if (responses == null || responses.Length <= 0) {
                continue;
            }
            list.AddRange(responses);
            if (responses[responses.Length - 1].Symbol() == ' ') {
                break;
            }
        }
        return (SmtpResponse[])list.ToArray(typeof(SmtpResponse));
    }
}
internal struct SmtpResponse {
    private string text;
    private ReplyCode code;
    private char separator;
    internal SmtpResponse(
            ReplyCode code,
            string text,
            char separator) {
        this.code = code;
        this.text = text;
        this.separator = separator;
    }
    internal string Text() {
        return text;
    }
    internal ReplyCode Kind() {
        return code;
    }
    internal char Symbol() {
        return separator;
    }
    public override string ToString() {
        return string.Format("{0}({1}){2}{3}", System.Math.Abs((int)Kind()),
                                   Kind(), Symbol(), Text());
    }
}
