/// <summary>
/// A read-only, non-seekable stream wrapper that lets callers push bytes back in front of the
/// wrapped stream, so that later reads return them first. WriteToBuffer prepends bytes to an
/// internal buffer. Read, ReadByte and the BeginRead/EndRead pair drain that buffer before touching
/// the base stream. All of these share pushBackBuffer and its start and end indices. When the
/// pushed-back bytes cannot fill a request, continueAfterBuffer decides whether the same call tops
/// up from the base stream or returns the short count.
/// </summary>
internal class ByteSource : StreamWrapper
{
    /// <summary>
    /// Unread pushed-back bytes occupy the range from pushBackStart up to pushBackEnd; the buffer
    /// is empty when the two indices are equal.
    /// </summary>
    private byte[] pushBackBuffer;
    private int pushBackEnd;
    private int pushBackStart;
    private bool continueAfterBuffer;

    internal ByteSource(System.IO.Stream stream)
        : this(stream, false)
    {
    }

    internal ByteSource(System.IO.Stream stream, bool continueAfterBuffer)
        : base(stream)
    {
        this.continueAfterBuffer = continueAfterBuffer;
    }

    public override bool CanWrite
    {
        get
        {
            return false;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return false;
        }
    }

    public override System.IAsyncResult BeginRead(byte[] buffer, int offset, int count, System.AsyncCallback callback, object state)
    {
        ByteSource.ReadAsyncResult result = new ByteSource.ReadAsyncResult(this, callback, state);
        result.StartRead(buffer, offset, count);
        return result;
    }

    public override int EndRead(System.IAsyncResult asyncResult)
    {
        return ByteSource.ReadAsyncResult.CompleteRead(asyncResult);
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int bytesRead = 0;

        if (pushBackStart < pushBackEnd)
        {
            // With 3 bytes pushed back and count 10, 3 are copied. With continueAfterBuffer set,
            // up to 7 more are read from the base stream at offset+3 and the sum is returned;
            // otherwise 3 is returned.
            bytesRead = System.Math.Min(count, pushBackEnd - pushBackStart);
            System.Buffer.BlockCopy(pushBackBuffer, pushBackStart, buffer, offset, bytesRead);
            pushBackStart += bytesRead;

            if (bytesRead == count)
            {
                return bytesRead;
            }

            if (continueAfterBuffer)
            {
                offset += bytesRead;
                count -= bytesRead;
            }
            else
            {
                return bytesRead;
            }
        }

        return bytesRead + base.Read(buffer, offset, count);
    }

    public override int ReadByte()
    {
        if (pushBackStart < pushBackEnd)
        {
            // A single byte always fits, so continueAfterBuffer plays no part here.
            return pushBackBuffer[pushBackStart++];
        }

        return base.ReadByte();
    }

    /// <summary>
    /// Prepends bytes so they are read before any pushed-back bytes that are still unread.
    /// </summary>
    internal void WriteToBuffer(byte[] buffer, int offset, int count)
    {
        if (count == 0)
        {
            return;
        }

        // When the buffer is empty, the old array is reused if it is large enough, and the indices
        // are reset so the new bytes start at zero.
        if (pushBackStart == pushBackEnd)
        {
            if (pushBackBuffer == null || pushBackBuffer.Length < count)
            {
                pushBackBuffer = new byte[count];
            }

            pushBackStart = 0;
            pushBackEnd = count;
        }
        else if (count > pushBackStart)
        {
            // Free space is Length minus the unread count. For example, Length 8, start 2, end 6
            // and count 5 give 4 free slots, so a new array of 9 is allocated, the 4 unread bytes
            // land at index 5, and end becomes 9.
            if (count > pushBackBuffer.Length - pushBackEnd + pushBackStart)
            {
                byte[] newBuffer;
                newBuffer = new byte[count + pushBackEnd - pushBackStart];
                System.Buffer.BlockCopy(pushBackBuffer, pushBackStart, newBuffer, count, pushBackEnd - pushBackStart);
                pushBackEnd += count - pushBackStart;
                pushBackStart = 0;
                pushBackBuffer = newBuffer;
            }
            else
            {
                // The array has room, so the unread bytes shift in place to index count.
                System.Buffer.BlockCopy(pushBackBuffer, pushBackStart, pushBackBuffer, count, pushBackEnd - pushBackStart);
                pushBackEnd += count - pushBackStart;
                pushBackStart = 0;
            }
        }
        else
        {
            // Enough room lies before the unread bytes, so the start index simply steps back.
            pushBackStart -= count;
        }

        System.Buffer.BlockCopy(buffer, offset, pushBackBuffer, pushBackStart, count);
    }

    /// <summary>
    /// Asynchronous read that mirrors Read. bytesRead accumulates the pushed-back count plus
    /// whatever the base stream returns.
    /// </summary>
    private class ReadAsyncResult : AsyncOperationResult
    {
        private ByteSource owner;
        private int bytesRead;
        private static System.AsyncCallback readCallback;

        internal ReadAsyncResult(ByteSource owner, System.AsyncCallback callback, object state)
            : base(null, state, callback)
        {
            this.owner = owner;
        }

        internal void StartRead(byte[] buffer, int offset, int count)
        {
            System.IAsyncResult innerResult = default(System.IAsyncResult);

            if (owner.pushBackStart < owner.pushBackEnd)
            {
                bytesRead = System.Math.Min(count, owner.pushBackEnd - owner.pushBackStart);
                System.Buffer.BlockCopy(owner.pushBackBuffer, owner.pushBackStart, buffer, offset, bytesRead);
                owner.pushBackStart += bytesRead;

                if (bytesRead == count)
                {
                    CompleteWithoutResult();
                    return;
                }

                if (owner.continueAfterBuffer)
                {
                    count -= bytesRead;
                    offset += bytesRead;
                }
                else
                {
                    CompleteWithoutResult();
                    return;
                }
            }

            // Passing this as the state lets OnReadCompleted find the result object again.
            innerResult = owner.GetBaseStream().BeginRead(buffer, offset, count, readCallback, this);

            // A synchronous completion is finished here, and OnReadCompleted skips such results so
            // they are not completed twice.
            if (innerResult.CompletedSynchronously)
            {
                bytesRead += owner.GetBaseStream().EndRead(innerResult);
                CompleteWithoutResult();
            }
        }

        internal static int CompleteRead(System.IAsyncResult asyncResult)
        {
            ByteSource.ReadAsyncResult result = (ByteSource.ReadAsyncResult)asyncResult;
            // Blocks until the read finishes, then returns the combined byte count.
            result.WaitForResult();
            return result.bytesRead;
        }

        private static void OnReadCompleted(System.IAsyncResult asyncResult)
        {
            ByteSource.ReadAsyncResult result = default(ByteSource.ReadAsyncResult);

            if (!asyncResult.CompletedSynchronously)
            {
                result = (ByteSource.ReadAsyncResult)asyncResult.AsyncState;

                try
                {
                    result.bytesRead += result.owner.GetBaseStream().EndRead(asyncResult);
                    result.CompleteWithoutResult();
                }
                catch (System.Exception exception)
                {
                    result.Complete(exception);
                }
                catch
                {
                    result.Complete(new System.Exception("A non-CLS Compliant Exception."));
                }
            }
        }

        /// <summary>
        /// One shared delegate serves every read.
        /// </summary>
        static ReadAsyncResult()
        {
            readCallback = new System.AsyncCallback(OnReadCompleted);
        }
    }
}
