/// <summary>
/// Adds one lazily allocated byte buffer on top of another Stream, used for buffered reads and
/// buffered writes. Read and write state are tracked by cursor fields into that buffer, and
/// bufferBasePosition marks where buffer index 0 sits in the inner stream, so Position is worked
/// out without touching the inner stream. Before the direction changes, pending writes are written
/// out, or the inner stream is rewound over unread bytes, so the inner stream matches the logical
/// position. Requests of at least bufferSize bytes bypass the buffer entirely.
/// </summary>
internal class BufferedStreamWrapper : System.IO.Stream
{
    private const int DefaultBufferSize = 4096;
    private System.IO.Stream stream;
    private byte[] buffer;
    /// <summary>
    /// readPos is the next unread index in buffer and readLen is how many bytes the last fill
    /// actually stored there.
    /// </summary>
    private int readPos;
    private int readLen;
    /// <summary>
    /// Count of bytes at the front of buffer that are waiting to be written to the inner stream.
    /// </summary>
    private int writePos;
    private int bufferSize;
    /// <summary>
    /// Inner-stream position of buffer index 0; the Position getter adds readPos and writePos to
    /// it.
    /// </summary>
    private long bufferBasePosition;

    public override bool CanRead => stream != null ? stream.CanRead : throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 3));

    public override bool CanWrite => stream != null ? stream.CanWrite : throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 13));

    public override bool CanSeek => stream != null ? stream.CanSeek : throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 17));

    public override long Length
    {
      get
      {
        if (stream == null)
          throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 6));
        // Pending writes are pushed out first so the reported length includes them.
        if (writePos > 0)
          FlushWrite();
        return stream.Length;
      }
    }

    public override long Position
    {
      get => bufferBasePosition + (long) readPos + (long) writePos;
      set
      {
        if (value < 0L)
          throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 5));
        if (stream == null)
          throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 5));
        if (!stream.CanSeek)
          throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 5));
        if (writePos > 0)
          FlushWrite();
        // A target inside the buffered read data only moves readPos. For example, with base 100
        // and readLen 50, setting 120 gives readPos 20 and leaves the inner stream alone.
        if (bufferBasePosition <= value && value < bufferBasePosition + (long) readLen)
        {
          readPos = (int) (value - bufferBasePosition);
        }
        else
        {
          readPos = 0;
          readLen = 0;
          bufferBasePosition = stream.Seek(value, System.IO.SeekOrigin.Begin);
        }
      }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.IO.Stream BaseStream() => stream;

    private BufferedStreamWrapper()
    {
    }

    public BufferedStreamWrapper(System.IO.Stream stream)
      : this(stream, 4096)
    {
    }

    public BufferedStreamWrapper(System.IO.Stream stream, int bufferSize)
    {
      if (stream == null)
        throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 4));
      if (bufferSize <= 0)
        throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 4));
      this.stream = stream;
      this.bufferSize = bufferSize;
      // The inner stream must support reading or writing; the buffer itself is only allocated on
      // first use.
      if (!this.stream.CanRead && !this.stream.CanWrite)
        throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4));
    }

    public override int Read(byte[] array, int offset, int count)
    {
      // Number of bytes already in buffer that have not yet been returned.
      int length1 = readLen - readPos;
      if (length1 == 0)
      {
        if (!stream.CanRead)
          throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 19));
        if (writePos > 0)
          FlushWrite();
        // Large reads go straight into the caller's array, and the buffer is left empty with its
        // base moved to the inner position.
        if (count >= bufferSize)
        {
          int directRead = stream.Read(array, offset, count);
          bufferBasePosition = stream.Position;
          readPos = 0;
          readLen = 0;
          return directRead;
        }
        if (buffer == null)
          buffer = new byte[bufferSize];
        // If the refill hits end of stream, the old base is restored, so Position does not move
        // and 0 is returned.
        long previousBase = bufferBasePosition;
        bufferBasePosition = stream.Position;
        length1 = stream.Read(buffer, 0, bufferSize);
        if (length1 == 0)
        {
          bufferBasePosition = previousBase;
          return 0;
        }
        readPos = 0;
        readLen = length1;
      }
      if (length1 > count)
        length1 = count;
      System.Buffer.BlockCopy((System.Array) buffer, readPos, (System.Array) array, offset, length1);
      readPos += length1;
      if (length1 >= count)
        return length1;
      // The buffer could not cover the request, so the rest is read directly and the buffer
      // emptied. For example, with 10 unread bytes and count 30, 10 are copied and up to 20 are
      // read from the inner stream.
      int length2 = stream.Read(array, offset + length1, count - length1);
      int length3 = length1 + length2;
      bufferBasePosition = stream.Position;
      readPos = 0;
      readLen = 0;
      return length3;
    }

    public override int ReadByte()
    {
      if (stream == null)
        throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 17));
      // When the buffer is exhausted it is refilled from the inner stream, and -1 means the refill
      // returned nothing.
      if (readLen == 0 && !stream.CanRead)
        throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 17));
      if (readPos == readLen)
      {
        if (writePos > 0)
          FlushWrite();
        if (buffer == null)
          buffer = new byte[bufferSize];
        bufferBasePosition = stream.Position;
        readLen = stream.Read(buffer, 0, bufferSize);
        readPos = 0;
        if (readPos == readLen)
          return -1;
      }
      return buffer[readPos++];
    }

    public override void Write(byte[] array, int offset, int count)
    {
      if (array == null)
        throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 8));
      if (offset < 0)
        throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 8));
      if (count < 0)
        throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 8));
      if (array.Length - offset < count)
        throw new System.ArgumentException();
      if (stream == null)
        throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 8));
      if (writePos == 0)
      {
        // On the first write after reading, the inner stream is rewound over the unread bytes so
        // the write lands at the logical position.
        if (!stream.CanWrite)
          throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 8));
        if (readPos < readLen)
          DiscardReadBuffer();
      }
      if (writePos > 0)
      {
        // Fills the pending buffer first. For example, with bufferSize 4096, writePos 4000 and
        // count 200, 96 bytes are copied, the full 4096-byte buffer is written, and the remaining
        // 104 bytes continue below.
        int length = bufferSize - writePos;
        if (length > 0)
        {
          if (count < length)
            length = count;
          System.Buffer.BlockCopy((System.Array) array, offset, (System.Array) buffer, writePos, length);
          writePos += length;
          if (count == length)
            return;
          offset += length;
          count -= length;
        }
        stream.Write(buffer, 0, writePos);
        bufferBasePosition = stream.Position;
        writePos = 0;
      }
      // Here writePos is 0, so a remainder at least as large as the buffer is written directly.
      if (count >= bufferSize)
      {
        stream.Write(array, offset, count);
        bufferBasePosition = stream.Position;
        return;
      }
      if (count == 0)
        return;
      if (buffer == null)
        buffer = new byte[bufferSize];
      // writePos is 0 at this point, so the bytes are copied to the start of the buffer.
      System.Buffer.BlockCopy((System.Array) array, offset, (System.Array) buffer, 0, count);
      writePos += count;
    }

    public override void WriteByte(byte value)
    {
      if (stream == null)
        throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 9));
      if (writePos == 0)
      {
        if (!stream.CanWrite)
          throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 9));
        if (readPos < readLen)
          DiscardReadBuffer();
        if (buffer == null)
          buffer = new byte[bufferSize];
      }
      // A full buffer is written out before the next byte is stored.
      if (writePos == bufferSize)
        FlushWrite();
      buffer[writePos++] = value;
    }

    public override long Seek(long offset, System.IO.SeekOrigin origin)
    {
      if (stream == null)
        throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 7));
      if (!stream.CanSeek)
        throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 7));
      if (writePos > 0)
        FlushWrite();
      else if (origin == System.IO.SeekOrigin.Current)
        offset -= (long) (readLen - readPos);
      // Logical position before the seek.
      long num1 = stream.Position + (long) (readPos - readLen);
      long newPosition = stream.Seek(offset, origin);
      if (readLen > 0)
      {
        // Seeking to the same place keeps the unread bytes: they are moved to the front and the
        // inner stream is moved past them again.
        if (num1 == newPosition)
        {
          if (readPos > 0)
          {
            System.Buffer.BlockCopy((System.Array) buffer, readPos, (System.Array) buffer, 0, readLen - readPos);
            readLen -= readPos;
            readPos = 0;
          }
          if (readLen > 0)
            stream.Seek((long) readLen, System.IO.SeekOrigin.Current);
        }
        else if (num1 - (long) readPos < newPosition && newPosition < num1 + (long) readLen - (long) readPos)
        {
          // The target lies within the buffered bytes, so data from there on is kept. For example,
          // with num1 1000, readPos 30, readLen 100 and target 1010, copying starts at index 40,
          // readLen becomes 60, and the inner stream ends at 1070.
          int num2 = (int) (newPosition - num1);
          System.Buffer.BlockCopy((System.Array) buffer, readPos + num2, (System.Array) buffer, 0, readLen - (readPos + num2));
          readLen -= readPos + num2;
          readPos = 0;
          if (readLen > 0)
            stream.Seek((long) readLen, System.IO.SeekOrigin.Current);
        }
        else
        {
          // A target outside the buffered range discards the read data.
          readPos = 0;
          readLen = 0;
        }
      }
      bufferBasePosition = newPosition;
      return newPosition;
    }

    public override void Close()
    {
      if (stream != null)
      {
        // Pending data is settled before the inner stream is closed; afterwards stream is null and
        // most members throw.
        Flush();
        stream.Close();
      }
      stream = (System.IO.Stream) null;
      buffer = (byte[]) null;
    }

    public override void Flush()
    {
      if (stream == null)
        throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 1));
      // Without pending writes, a seekable inner stream is rewound over unread bytes so it matches
      // Position.
      if (writePos > 0)
        FlushWrite();
      else if (readPos < readLen && stream.CanSeek)
        DiscardReadBuffer();
    }

    private void DiscardReadBuffer()
    {
      // readPos - readLen is zero or negative. For example, readPos 30 and readLen 100 seek the
      // inner stream back by 70.
      if (readPos - readLen != 0)
        stream.Seek((long) (readPos - readLen), System.IO.SeekOrigin.Current);
      readPos = 0;
      readLen = 0;
    }

    private void FlushWrite()
    {
      // Position is unchanged because writePos returns to 0 while the base advances past the
      // written bytes; the inner stream is then flushed as well.
      stream.Write(buffer, 0, writePos);
      writePos = 0;
      bufferBasePosition = stream.Position;
      stream.Flush();
    }

    public override void SetLength(long value)
    {
      if (value < 0L)
        throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 17));
      if (stream == null)
        throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 17));
      if (!stream.CanSeek)
        throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 17));
      if (!stream.CanWrite)
        throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 17));
      // Buffered state is settled so the inner stream sits at the logical position before its
      // length changes.
      if (writePos != 0)
        FlushWrite();
      else if (readPos < readLen)
        DiscardReadBuffer();
      stream.SetLength(value);
    }
}
