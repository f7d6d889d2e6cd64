/*
 * Abstract base for a body source that subclasses expose as a Stream, either at once through
 * GetStream or asynchronously through the BeginGetStream and EndGetStream pair, with headers set
 * singly or from a collection.
 */
using System;
using System.IO;
using RenvoNex.Outlook;

internal abstract class BodyStream
{
    // Fields
    private System.Exception failure;

    // Methods
    protected BodyStream()
    {
    }
    internal abstract void Cancel();
    internal abstract void SetHeader(string A_0, string A_1);
    internal abstract Stream GetStream();
    internal abstract Stream EndGetStream(IAsyncResult A_0);
    internal abstract IAsyncResult BeginGetStream(AsyncCallback A_0, object A_1);
    internal abstract void SetHeaders(OutlookHeaderCollection A_0);

    // Properties
    internal System.Exception Failure
    {
        // Failure is only stored here, and nothing in this class sets or reads it.
        get
        {
            return this.failure;
        }
        set
        {
            this.failure = value;
        }
    }
}
