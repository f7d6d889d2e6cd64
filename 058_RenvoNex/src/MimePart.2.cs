/*
 * Holds one MIME part's body as a stream, together with its headers, and copies that body,
 * transfer-encoded, into a BodyStream target. GetTransferEncoding and SetTransferEncoding map the
 * Content-Transfer-Encoding header to and from a TransferEncoding value, and ApplyTransferEncoding
 * picks the encoding wrapper from that value. CopyContentTo copies in one blocking pass.
 * BeginCopyContentTo starts a callback chain that passes a single CopyState along as AsyncState:
 * the target write leads to StartCopy, then alternating reads (ContinueCopy) and writes
 * (FinishWrite) until a read returns zero bytes, and then FailAsync completes the caller's result.
 * Each step that completes synchronously is continued inline by its starter, and the matching
 * callback returns early.
 */
using System;
using System.IO;
using RenvoNex;
using RenvoNex.Outlook;

/// <summary>
/// MIME entity
/// </summary>
internal class MimePart : MimeEntity3, IDisposable
{
    #region Nested Types

    /// <summary>
    /// Per-copy state shared by every callback of one BeginCopyContentTo call; the same buffer is
    /// reused for each read and write round.
    /// </summary>
    internal class CopyState
    {
        internal Stream output;
        /// <summary>
        /// Result handed back to the caller of BeginCopyContentTo; only FailAsync completes it.
        /// </summary>
        internal AsyncOperationResult callback;
        internal int bytesRead;
        internal BodyStream source;
        internal byte[] buffer;
        /// <summary>
        /// Set once the copy has completed, so a later FailAsync call rethrows instead of
        /// completing the result a second time.
        /// </summary>
        internal bool failed;
        /// <summary>
        /// Starts true and is cleared by any callback that runs because an operation finished
        /// asynchronously.
        /// </summary>
        internal bool synchronous = true;

        internal CopyState(BodyStream target, AsyncOperationResult result)
        {
            source = target;
            callback = result;
            buffer = new byte[ReadBufferSize];
        }
    }

    #endregion

    #region Constructors

    internal MimePart()
    {
    }

    internal MimePart(OutlookHeaderCollection headers)
        : base(headers)
    {
    }

    #endregion
    #region Private consts
    /// <summary>
    /// Size of each read chunk: 17408 bytes is 17 × 1024.
    /// </summary>
    private const int ReadBufferSize = 17408;

    #endregion

    #region Field
    /// <summary>
    /// Both callback fields are assigned in StartCopy and used by ContinueCopy and FinishWrite, so
    /// StartCopy must run before either of them.
    /// </summary>
    private AsyncCallback readCallback;

    private AsyncCallback writeCallback;

    protected Stream BodyData;

    #endregion

    #region Propeties

    /// <summary>
    /// Substitutes an empty MemoryStream and stores it in BodyData, so readers of this property
    /// never get null.
    /// </summary>
    internal Stream BodyStream
    {
        get
        {
            if (BodyData == null)
            {
                BodyData = new MemoryStream(new byte[0]);
            }

            return BodyData;
        }
    }

    internal ContentDisposition AttachedObject
    {
        get
        {
            // The as-cast yields null when the stored value is not a ContentDisposition.
            return fay.xx(AttributeKeys.img(SearchScope.ContentDataObjectSource)) as ContentDisposition;
        }
        set
        {
            // A null value removes the entry instead of storing null.
            if (value == null)
            {
                fbf().xw(AttributeKeys.img(SearchScope.ContentDataObjectSource));
                return;
            }

            fay.xu(AttributeKeys.img(SearchScope.ContentDataObjectSource), value);
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Content transfer encoding. Only "7bit", "quoted-printable" and "base64" are recognized for determining the transfer encoding type of the content.
    /// </summary>
    internal TransferEncoding GetTransferEncoding()
    {
        // Matching ignores case, so "Base64" gives DC_BASE64_ENCODED; "8bit" and "binary" fall
        // through to DC_AUTOMATIC_SETECT, so after SetTransferEncoding(DC_8BIT) this method
        // returns DC_AUTOMATIC_SETECT.
        if (fbf()[AttributeKeys.img(SearchScope.ContentTransferEncodingString)].Equals("7bit",
                                                  StringComparison.OrdinalIgnoreCase))
        {
            return TransferEncoding.DC_PLAIN_TEXT;
        }
        else if (fbf()[AttributeKeys.img(SearchScope.ContentTransferEncodingString)].Equals("quoted-printable",
                                                           StringComparison.OrdinalIgnoreCase))
        {
            return TransferEncoding.DC_QUOTED_PRINTABLE;
        }
        else if (fbf()[AttributeKeys.img(SearchScope.ContentTransferEncodingString)].Equals("base64",
                                                           StringComparison.OrdinalIgnoreCase))
        {
            return TransferEncoding.DC_BASE64_ENCODED;
        }
        return TransferEncoding.DC_AUTOMATIC_SETECT;
    }

    internal void SetTransferEncoding(TransferEncoding value)
    {
        switch (value)
        {
            case TransferEncoding.DC_PLAIN_TEXT:
            {
                fbf()[AttributeKeys.img(SearchScope.ContentTransferEncodingString)] = "7bit";
                break;
            }
            case TransferEncoding.DC_QUOTED_PRINTABLE:
            {
                fbf()[AttributeKeys.img(SearchScope.ContentTransferEncodingString)] = "quoted-printable";
                break;
            }
            case TransferEncoding.DC_BASE64_ENCODED:
            {
                fbf()[AttributeKeys.img(SearchScope.ContentTransferEncodingString)] = "base64";
                break;
            }
            case TransferEncoding.DC_8BIT:
            {
                fbf()[AttributeKeys.img(SearchScope.ContentTransferEncodingString)] = "8bit";
                break;
            }
            case TransferEncoding.DC_BINARY:
            {
                fbf()[AttributeKeys.img(SearchScope.ContentTransferEncodingString)] = "binary";
                break;
            }
            // Any other value, DC_AUTOMATIC_SETECT included, throws and leaves the header
            // unchanged.
            default:
            {
                throw new NotSupportedException(String.Format("The transfer encoding '{0}' can not be supported.",
                                                             value));
            }
        }
    }

    public void Dispose()
    {
        if (BodyData != null)
        {
            BodyData.Close();
        }
    }

    /// <summary>
    /// Ends the asynchronous copy both on error and at the normal end, when ContinueCopy passes a
    /// null error. It closes the output stream; a failure while closing is reported only when no
    /// earlier error was given. The result is then completed with that error. On a call after
    /// completion it rethrows the error instead.
    /// </summary>
    internal void FailAsync(IAsyncResult result, Exception error)
    {
        CopyState state = (CopyState)result.AsyncState;
        if (!state.failed)
        {
            try
            {
                if (state.output != null)
                {
                    state.output.Close();
                }
            }
            catch (Exception exception)
            {
                if (error == null)
                {
                    error = exception;
                }
            }

            state.failed = true;
            state.callback.CompleteWithResult(error);
            return;
        }
        throw error;
    }

    internal void OnOperationCompleted(IAsyncResult result)
    {
        // A synchronous completion is already being continued by StartCopy's caller,
        // BeginCopyContentTo; handling it here as well would run StartCopy twice.
        if (result.CompletedSynchronously)
        {
            return;
        }
        ((CopyState)result.AsyncState).synchronous = false;

        try
        {
            StartCopy(result);
        }
        catch (Exception exception)
        {
            FailAsync(result, exception);
        }
    }


    /// <summary>
    /// Gets the output stream from the target for the finished write, wraps it in the encoding
    /// stream and starts the first read of the body.
    /// </summary>
    internal void StartCopy(IAsyncResult result)
    {
        CopyState state = (CopyState)result.AsyncState;
        Stream target = state.source.__n5feceb66ffc86f38d952786c(result);
        state.output = ApplyTransferEncoding(target);
        readCallback = OnReadCompleted;
        writeCallback = OnCopyCompleted;
        IAsyncResult readResult = BodyStream.BeginRead(state.buffer, 0, state.buffer.Length, readCallback, state);
        // When the read finishes at once it is continued here; otherwise OnReadCompleted continues
        // it.
        if (readResult.CompletedSynchronously)
        {
            ContinueCopy(readResult);
        }
    }

    /// <summary>
    /// Only quoted-printable, base64 and 7bit get a wrapper; every other value, including 8bit,
    /// binary and automatic, passes the target through unchanged.
    /// </summary>
    internal Stream ApplyTransferEncoding(Stream target)
    {
        Stream stream = target;
        switch (GetTransferEncoding())
        {
            case TransferEncoding.DC_QUOTED_PRINTABLE:
            {
                stream = new spr13523(stream, true);
                break;
            }
            case TransferEncoding.DC_BASE64_ENCODED:
            {
                stream = new spr7063(stream);
                break;
            }
            case TransferEncoding.DC_PLAIN_TEXT:
            {
                stream = new ValidatingStream(stream);
                break;
            }
        }

        return stream;
    }

    internal void OnReadCompleted(IAsyncResult result)
    {
        if (result.CompletedSynchronously)
        {
            return;
        }

        ((CopyState)result.AsyncState).synchronous = false;
        try
        {
            ContinueCopy(result);
        }
        catch (Exception exception)
        {
            FailAsync(result, exception);
        }
    }

    /// <summary>
    /// Each round writes only the bytes actually read. With a stream that fills each request, a
    /// 40000-byte body is read as 17408, 17408 and 5184 bytes, then 0. The zero-byte read ends the
    /// copy through FailAsync with a null error.
    /// </summary>
    internal void ContinueCopy(IAsyncResult result)
    {
        CopyState state = (CopyState)result.AsyncState;
        state.bytesRead = BodyStream.EndRead(result);
        if (state.bytesRead > 0)
        {
            IAsyncResult writeResult = state.output.BeginWrite(state.buffer, 0, state.bytesRead, writeCallback, state);
            // An asynchronous write is finished later by OnCopyCompleted, which calls FinishWrite.
            if (!writeResult.CompletedSynchronously)
            {
                return;
            }

            FinishWrite(writeResult);
        }
        else
        {
            FailAsync(result, null);
        }
    }

    /// <summary>
    /// Does nothing when there is no body yet, and throws when the body cannot seek, because a copy
    /// must start at byte 0.
    /// </summary>
    internal void Rewind()
    {
        if (BodyData == null)
        {
            return;
        }

        if (!BodyData.CanSeek)
        {
            throw new InvalidOperationException("The stream can not be reset.");
        }

        BodyData.Seek(0, SeekOrigin.Begin);
    }

    /// <summary>
    /// Closes any previous body and takes the new stream as the body. The transfer encoding is set
    /// to base64 whatever the content is.
    /// </summary>
    internal void SetBodyStream(Stream stream)
    {
        if (BodyData != null)
        {
            BodyData.Close();
            BodyData = null;
        }

        BodyData = stream;
        SetTransferEncoding(TransferEncoding.DC_BASE64_ENCODED);
    }


    /// <summary>
    /// A null or empty contentType or name leaves the existing header value as it is.
    /// </summary>
    internal void SetNamedBody(Stream stream, string name, string contentType)
    {
        if (!string.IsNullOrEmpty(contentType))
        {
            fbh(new ContentType(contentType));
        }

        if (!string.IsNullOrEmpty(name))
        {
            fbg().Name = name;
        }

        SetBodyStream(stream);
    }

    internal void SetBodyWithContentType(Stream stream, ContentType contentType)
    {
        fbh(contentType.tw());
        SetBodyStream(stream);
    }


    /// <summary>
    /// Unlike SetBodyStream, this leaves the transfer-encoding header unchanged.
    /// </summary>
    internal void SetBodyBytes(byte[] data)
    {
        if (BodyData != null)
        {
            BodyData.Close();
            BodyData = null;
        }

        BodyData = new MemoryStream(data);
    }


    /// <summary>
    /// Returns an empty string for an empty body or a missing charset. Otherwise it decodes Length
    /// bytes read from the current position, then restores that position.
    /// </summary>
    internal string ReadAsString()
    {
        if (BodyStream == null)
        {
            return String.Empty;
        }

        int length = (int)BodyData.Length;
        if (length <= 0)
        {
            return String.Empty;
        }

        if (ContentCharSet == null)
        {
            return String.Empty;
        }

        long position = BodyStream.Position;
        byte[] buffer = new byte[length];
        BodyData.Read(buffer, 0, length);
        BodyStream.Position = position;

        return ContentCharSet.GetString(buffer, 0, length);

    }


    internal void OnCopyCompleted(IAsyncResult result)
    {
        if (result.CompletedSynchronously)
        {
            return;
        }

        ((CopyState)result.AsyncState).synchronous = false;
        try
        {
            FinishWrite(result);
        }
        catch (Exception exception)
        {
            FailAsync(result, exception);
        }
    }


    /// <summary>
    /// Finishes one write and starts the next read, which closes the loop with ContinueCopy.
    /// </summary>
    internal void FinishWrite(IAsyncResult result)
    {
        CopyState state = (CopyState)result.AsyncState;
        state.output.EndWrite(result);
        IAsyncResult readResult = BodyStream.BeginRead(state.buffer, 0, state.buffer.Length, readCallback, state);
        if (readResult.CompletedSynchronously)
        {
            ContinueCopy(readResult);
        }
    }

    /// <summary>
    /// The headers go to the target before any body bytes are written.
    /// </summary>
    internal override IAsyncResult BeginCopyContentTo(BodyStream target, AsyncCallback callback, object asyncState)
    {
        target.Headers = fbf();

        MimeEntity3.ak asyncResult = new MimeEntity3.ak(this, asyncState, callback);
        CopyState state = new CopyState(target, asyncResult);
        // Rewinding here makes the copy start at byte 0 even if the body was read before.
        Rewind();

        IAsyncResult writeResult = target.BeginWrite(new AsyncCallback(OnOperationCompleted), state);
        if (writeResult.CompletedSynchronously)
        {
            StartCopy(writeResult);
        }

        return asyncResult;
    }

    /// <summary>
    /// The clone gets its own header collection filled from this one. Its body comes from
    /// MessageWriter3.pu.
    /// </summary>
    internal MimePart Clone()
    {
        MimePart clone = new MimePart();
        if (fay != null)
        {
            clone.fay = new OutlookHeaderCollection();
            clone.fay.Add(fay);
        }

        clone.BodyData = MessageWriter3.pu(BodyData);
        return clone;
    }


    /// <param name="target"></param>
    /// <param name="skipHeaders">if true, the headers are not assigned to the target.</param>
    internal override void CopyContentTo(BodyStream target, bool skipHeaders)
    {
        if (BodyStream != null)
        {
            Rewind();
            // The buffer is sized to the whole body, but Read may return fewer bytes, and only
            // count bytes are written.
            byte[] buffer = new byte[BodyStream.Length];
            int count = BodyStream.Read(buffer, 0, (int)BodyStream.Length);
            if (!skipHeaders)
            {
                target.Headers = fbf();
            }

            // Disposing the wrapper at the end of the using block ends the encoding after the
            // single write.
            using (Stream stream = ApplyTransferEncoding(target.MessageBodyStream))
            {
                stream.Write(buffer, 0, count);
            }
        }
    }
    #endregion
}
