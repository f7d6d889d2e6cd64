/*
 * Writes a message's header block and then its body to a stream. Headers are formatted, folded and
 * wrapped into the byte buffer buff instead of going straight to the stream. Opening the content
 * through OpenEncodedStream or BeginEncode adds the blank CRLF line, flushes the buffer
 * synchronously or with BeginWrite, and returns the stream wrapped for the chosen transfer
 * encoding inside a CloseNotifyStream that is given onClose. Once content is open, further header
 * writes throw; OnFlushed and CancelAsync write a final CRLF and may close the underlying stream.
 */
using System;
using System.IO;
using System.Text;
using RenvoNex.Outlook;
using RenvoNex.Implementation.Parsing.Mime;

internal class LineWrappingWriter : AsyncOperationBase
{
    Stream stm;        // underlying stream
    static byte[] endOfLine = { 13, 10 }; // SMTP line terminator is CRLF.
    /// <summary>
    /// Header line width used by WriteString; it is static and shared, separate from the
    /// per-instance lineLength passed to the content wrappers.
    /// </summary>
    static internal int MaxLineLength = 78;
    /// <summary>
    /// One shared callback serves every write; the writer and result are recovered from AsyncState.
    /// </summary>
    static AsyncCallback onWrite = new AsyncCallback(OnWrite);
    Stream contentStream;
    bool isInContent;
    int lineLength;
    EventHandler onClose;
    ByteBuffer2 buff;

    internal LineWrappingWriter(Stream stream) : this(stream, LineWrappingWriter.MaxLineLength)
    {
    }

    internal LineWrappingWriter(Stream stream, int lineLength)
    {
        buff = new ByteBuffer2();
        if (stream == null)
            throw new ArgumentNullException("stream");

        // A lineLength of zero is accepted; the value only reaches the Base64 and quoted-printable
        // wrapper streams.
        if (lineLength < 0)
            throw new ArgumentOutOfRangeException("lineLength");

        this.stm = stream;
        this.lineLength = lineLength;
        // EventHandler binds to the (object, EventArgs) overload of FinishWrite, not the
        // AsyncWriteResult one.
        this.onClose = new EventHandler(FinishWrite);
    }

    public void FinishWriting()
    {
        // The null argument selects the single-parameter FinishWrite, so buffered headers are
        // written synchronously.
        FinishWrite(null);
    }

    internal void OnFlushed(bool keepOpen)
    {
        // Ends the body with CRLF; keepOpen lets the caller keep using the underlying stream.
        stm.Write(endOfLine, 0, 2);
        if (!keepOpen)
            stm.Close();
    }

    internal override void CancelAsync()
    {
        stm.Write(endOfLine, 0, 2);
        stm.Close();
    }

    internal IAsyncResult BeginEncode(ContentTransferEncoding encoding, AsyncCallback callback, object state)
    {
        AsyncWriteResult result = new AsyncWriteResult(this, callback, state);
        Stream writeStream = WriteHeaders(encoding, result);

        // If Result already holds an Exception it is kept in place of the stream, so EndWrite
        // rethrows it.
        if (!(result.Result is Exception))
        {
            result.Result = writeStream;
        }
        result.Complete();
        return result;
    }

    internal override IAsyncResult BeginWrite(AsyncCallback callback, object state)
    {
        // EightBit content passes through the switch in WriteHeaders without any wrapper stream.
        return BeginEncode(ContentTransferEncoding.EightBit, callback, state);
    }

    internal override Stream EndWrite(IAsyncResult outerResult)
    {
        object completionResult = AsyncWriteResult.End(outerResult);
        if (completionResult is Exception)
        {
            throw (Exception)completionResult;
        }
        return (Stream)completionResult;
    }

    internal Stream OpenEncodedStream(ContentTransferEncoding encoding)
    {
        return WriteHeaders(encoding, null);
    }

    internal override Stream OpenEncodedStream()
    {
        return OpenEncodedStream(ContentTransferEncoding.EightBit);
    }

    internal override void WriteHeader(string name, string value)
    {
        if (name == null)
        {
            throw new ArgumentNullException("name");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        if (isInContent)
        {
            throw new InvalidOperationException("This operation cannot be performed.");
        }
        buff.WriteString(name);
        buff.WriteString(": ");
        // Bare CR or LF characters are first normalized into CRLF breaks followed by a
        // continuation space.
        if (value.IndexOf('\r') >= 0 || value.IndexOf('\n') >= 0)
        {
            value = FoldLineBreaks(value);
        }
        // Folded values are written as they stand, without WriteString wrapping; a CRLF is added
        // only when the value does not already end with one. Example: "a\nb" becomes "a\r\n b" and
        // then gets its closing CRLF.
        if (value.Contains("\r\n"))
        {
            buff.WriteString(value);
            if (!value.EndsWith("\r\n"))
            {
                buff.Write(endOfLine);
            }
        }
        else
        {
            WriteString(value);
            buff.Write(endOfLine);
        }
    }

    // Normalizes line breaks to CRLF and makes every following line a folded continuation line.
    private static string FoldLineBreaks(string value)
    {
        StringBuilder sb = new StringBuilder(value.Length + 8);
        for (int i = 0; i < value.Length; i++)
        {
            char c = value[i];
            if (c != '\r' && c != '\n')
            {
                sb.Append(c);
                continue;
            }
            // A CRLF pair is consumed as one break so it is not doubled; a lone CR or LF also
            // becomes CRLF.
            if (c == '\r' && i + 1 < value.Length && value[i + 1] == '\n')
            {
                i++;
            }
            sb.Append("\r\n");
            // The space is added only when the break is not at the end and the next character is
            // not already a space or tab, so "a\n" becomes "a\r\n" and "a\n\tb" keeps its tab.
            if (i + 1 < value.Length && value[i + 1] != ' ' && value[i + 1] != '\t')
            {
                sb.Append(' ');
            }
        }
        return sb.ToString();
    }

    internal override void WriteHeaders(OutlookHeaderCollection outlookHeaders)
    {
        if (outlookHeaders == null)
        {
            throw new ArgumentNullException("outlookHeaders");
        }
        if (isInContent)
        {
            throw new InvalidOperationException("This operation cannot be performed.");
        }
        // Each value of a repeated key is appended separately, in the order GetValues returns
        // them; keys whose value array is null are skipped.
        foreach (string Key in outlookHeaders.OutllookKey)
        {
            string[] values = outlookHeaders.GetValues(Key);
            if (values != null)
            {
                for (int j = 0; j < values.Length; j++)
                {
                    AppendHeader(Key, values[j]);
                }
            }
        }
    }

    // This method returns the stream that the callee can write content to.
    Stream WriteHeaders(ContentTransferEncoding encoding, AsyncWriteResult result)
    {
        Stream writeStream;

        if (isInContent)
        {
            throw new InvalidOperationException("This operation cannot be performed.");
        }

        // Set before flushing, so even if the flush throws, later header writes are refused; the
        // CRLF ends the header block with an empty line.
        isInContent = true;
        buff.Write(endOfLine);
        // With a null result the flush is synchronous; otherwise the write may still be in
        // progress when the wrapped stream is returned.
        FinishWrite(result);
        writeStream = stm;

        // Any encoding other than the three cases leaves the stream unwrapped; only Base64 and
        // QuotedPrintable receive lineLength.
        switch (encoding)
        {
            case
            ContentTransferEncoding.Base64:
                {
                    writeStream = new Base64DecodeStream(writeStream, lineLength);
                    break;
                }
            case ContentTransferEncoding.SevenBit:
                {
                    writeStream = new AsciiStream(writeStream);
                    break;
                }
            case ContentTransferEncoding.QuotedPrintable:
                {
                    writeStream = new LineLengthStream(writeStream, lineLength);
                    break;
                }
        }

        contentStream = new CloseNotifyStream(writeStream, onClose);
        return contentStream;
    }

    void FinishWrite(object sender, EventArgs eventArgs)
    {
        // Pushes out whatever the encoding wrapper still holds, then drops the reference to it.
        contentStream.Flush();
        contentStream = null;
    }

    static void OnWrite(IAsyncResult result)
    {
        AsyncWriteResult wResult = null;
        // Synchronous completions are finished inline by FinishWrite, so this callback handles
        // only asynchronous ones, passing an EndWrite failure to the result's callback instead of
        // throwing.
        if (result.CompletedSynchronously == false)
        {
            wResult = (AsyncWriteResult)result.AsyncState;
            LineWrappingWriter t = (LineWrappingWriter)wResult.AsyncObject;
            try
            {
                t.stm.EndWrite(result);
                wResult.InvokeCallback();
            }
            catch (Exception e)
            {
                wResult.InvokeCallback(e);
            }
        }
    }

    void FinishWrite(AsyncWriteResult result)
    {
        // With no headers buffered nothing is written, so a second flush after Reset does nothing.
        if (buff.Position > 0)
        {
            IAsyncResult r;
            if (result == null)
            {
                //
                // Do a synchronous write
                //
                stm.Write(buff.GetBuffer(), 0, buff.Position);
            }
            else
            {
                // The pending write is recorded on the result before BeginWrite starts it.
                result.AddPending();
                r = stm.BeginWrite(buff.GetBuffer(), 0, buff.Position, onWrite, result);
                if (r.CompletedSynchronously)
                {
                    stm.EndWrite(r);
                    result.InvokeCallback();
                }
            }

            //
            // Make sure we don't write these same headers with the next message
            //
            buff.Reset();
        }
    }

    void WriteString(string s)
    {
        int finish;
        int end;
        int finish2;

        //
        // are we going to have to make multiple writes?
        //
        if (s.Length < MaxLineLength)
        {
            //
            // no, so just store it in the buffer
            //
            buff.WriteString(s);
            return;
        }

        finish = 0;
        end = s.Length;

        // Each pass writes one chunk and moves finish forward, ending once the remainder fits in
        // one line.
        while (finish < end)
        {
            if (end - finish <= MaxLineLength)
            {
                //
                // The remaining string fits into a single line.  Add it and return.
                //
                buff.WriteString(s, finish, end - finish);
                break;
            }

            //
            // Find the last space before the line length.
            //
            finish2 = s.LastIndexOf(' ', finish + MaxLineLength - 1, MaxLineLength - 1);
            // finish2 comes from a backward search starting at finish + MaxLineLength - 1 over
            // MaxLineLength - 1 characters, i.e. indices finish+1 through finish+77; the space at
            // finish is excluded so each pass advances. Example: a space at index 50 yields a
            // 50-character line, and the next search spans 51 to 127.
            if (finish2 > -1)
            {
                //
                // From the current end of 'finish', to the beginning of finish2.
                // Append it plus a line separator.
                //
                buff.WriteString(s, finish, finish2 - finish);
                buff.Write(endOfLine);

                //
                // Continue at the space that we found; it starts the folded line.
                //
                finish = finish2;
            }
            else
            {
                //
                // There weren't any spaces to wrap at, so wrap at exactly LINE_LEN. Move on to the next line
                //
                buff.WriteString(s, finish, MaxLineLength);
                finish += MaxLineLength;
            }
        }
        return;
    }
}
