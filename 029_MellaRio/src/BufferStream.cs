using System;
using System.IO;

internal class BufferStream :
  System.IO.Stream {
  public BufferStream() : this(0) {
  }

  public BufferStream(int capacity) {
    if (capacity < 0) {
      throw new ArgumentOutOfRangeException("capacity",
        "Capacity must be greater than zero.");
    }

    this.buffer = new byte[capacity];
    this.origin = 0;
    this.capacity = capacity;
    this.position = 0;
    this.length = 0;
    this.expandable = true;
    this.writable = true;
    this.exposable = true;
    this.closed = false;
  }

  public override void Close() {
    // Close this stream for reading and writing.
    this.closed = true;
  }

  public override void Flush() {
    // No implementation. Array based in memory.
  }

  public virtual byte[] GetBuffer() {
    if (!this.exposable) {
      throw new IOException("This stream doesn't support GetBuffer call.");
    }

    return this.buffer;
  }

  public virtual byte[] ToArray() {
    byte[] copy = new byte[this.length - this.origin];
    if (this.length > this.origin) {
      Array.Copy(this.buffer, this.origin, copy, 0,
        this.length - this.origin);
    }

    return copy;
  }

  private void EnsureNotClosed() {
    // Make sure the stream hasn't been closed.
    if (this.closed) {
      throw new IOException("Can't access a closed Stream.");
    }
  }

  private void EnsureWritable() {
    // Make sure the stream supports writing.
    if (this.closed) {
      throw new IOException("Can't access a closed Stream.");
    }
    if (!this.writable) {
      throw new IOException("The stream isn't writable.");
    }
  }

  private void EnsureCapacity(int value) {
    if (!this.expandable) {
      throw new IOException("The stream can't be expanded.");
    }

    // Grow to at least 256 bytes and at least double the current size.
    value -= this.origin;
    if (value < 256) {
      value = 256;
    }
    if (value < (this.capacity - this.origin) * 2) {
      value = (this.capacity - this.origin) * 2;
    }

    byte[] tempBuffer = new byte[value];

    if (this.length > this.origin) {
      Array.Copy(this.buffer, this.origin, tempBuffer, 0,
        this.length - this.origin);
    }

    this.buffer = tempBuffer;
    this.capacity = value;
    this.position = this.position - this.origin;
    this.length = this.length - this.origin;
    this.origin = 0;
  }

  public override int Read(byte[] buffer, int offset, int count) {
    EnsureNotClosed();
    int nDelta = Math.Min(this.length - this.position, count);

    if (nDelta <= 0) {
      return 0;
    }

    System.Array.Copy(this.buffer, this.position, buffer, offset, nDelta);
    this.position += nDelta;

    return nDelta;
  }

  public override int ReadByte() {
    EnsureNotClosed();
    if (this.position >= this.length) {
      return -1;
    }

    return this.buffer[this.position++];
  }

  public override long Seek(long offset, System.IO.SeekOrigin loc) {
    // Make sure the stream hasn't been closed.
    EnsureNotClosed();

    if (offset > int.MaxValue) {
      throw new IOException("Stream length overflow");
    }

    if (loc == System.IO.SeekOrigin.Begin) {
      if (offset < 0) {
        throw new IOException("Can't seek before start of stream");
      }
      try {
        this.position = this.origin + (int)offset;
      } catch (OverflowException) {
        throw new IOException("Stream length overflow");
      }
    } else if (loc == System.IO.SeekOrigin.Current) {
      if (offset + this.position < this.origin) {
        throw new IOException("Can't seek before start of stream");
      }
      try {
        this.position += (int)offset;
      } catch (OverflowException) {
        throw new IOException("Stream length overflow");
      }
    } else if (loc == System.IO.SeekOrigin.End) {
      if (offset + this.length < this.origin) {
        throw new IOException("Can't seek before start of stream");
      }
      try {
        this.position = this.length + (int)offset;
      } catch (OverflowException) {
        throw new IOException("Stream length overflow");
      }
    } else {
      throw new System.ArgumentException(
        "Seek operation only supports SeekOrigin.Current " +
        "and SeekOrigin.End.");
    }

    return this.position;
  }

  public override void SetLength(long value) {
    // Make sure the stream hasn't been closed.
    EnsureNotClosed();

    // Do NOT write.
    if (!this.writable) {
      throw new IOException("Can't write to this stream.");
    }

    if (value < 0) {
      throw new IOException("Length can't be negative");
    }
    if (value > int.MaxValue - this.origin) {
      throw new IOException("Stream length overflow");
    }

    int nNewLen = (int)(this.origin + value);

    // Mut grow internal array to the size they want
    if (nNewLen > this.capacity) {
      EnsureCapacity(nNewLen);
    } else if (nNewLen > this.length) {
      // Fill the intermediate space with zeroes
      Array.Clear(this.buffer, this.length, (nNewLen - this.length));
    }
    this.length = nNewLen;

    if (this.position > nNewLen) {
      this.position = nNewLen;
    }
  }

  public override void Write(byte[] buffer, int offset, int count) {
    // Make sure the stream supports writing.
    EnsureWritable();

    int nDelta = this.position + count;
    if (nDelta < 0) {
      throw new IOException("Stream length overflow");
    }

    if (nDelta > this.capacity) {
      EnsureCapacity(nDelta);
    }

    if (this.position > this.length) {
      // Fill in the internal gap with zeroes
      Array.Clear(this.buffer, this.length, (this.position - this.length));
    }
    if (nDelta > this.length) {
      this.length = nDelta;
    }

    System.Array.Copy(buffer, offset, this.buffer, this.position, count);
    this.position = nDelta;
  }

  public override void WriteByte(byte value) {
    // Make sure the stream supports writing.
    EnsureWritable();

    if (this.position == int.MaxValue) {
      throw new IOException("Stream length overflow");
    }

    if (this.position >= this.capacity) {
      EnsureCapacity(this.position + 1);
    }

    if (this.position > this.length) {
      // Fill in the internal gap with zeroes
      Array.Clear(this.buffer, this.length, (this.position - this.length));
    }

    if (this.position >= this.length) {
      this.length = this.position + 1;
    }

    this.buffer[this.position++] = value;
  }

  /// <summary>
  /// Writes the contents of this stream to another stream.
  /// </summary>
  /// <param name="stream">The <see cref="Stream"/> to write this stream
  /// to.</param>
  public virtual void WriteTo(System.IO.Stream stream) {
    // Make sure the stream hasn't been closed.
    EnsureNotClosed();

    if (stream == null) {
      throw new IOException("Can't write to a null target stream.");
    }

    stream.Write(this.buffer, this.origin, (this.length - this.origin));
  }

  // Properties
  public override bool CanRead {
    get { 
      // Always true unless closed.
      return !this.closed;
    } 
  }

  public override bool CanSeek {
    get { 
      // Always true unless closed.
      return !this.closed;
    }
  } 

  public override bool CanWrite {
    get {
      // OK to call when disposed ...
      // Always true unless closed or setup as non-writable.
      if (!this.writable) {
        return false;
      }
      return !this.closed;
    }
  }

  // Type-specific Properties
  [System.Runtime.CompilerServices.SpecialName]
  public virtual int GetCapacity() {
    // Make sure the stream hasn't been closed.
    EnsureNotClosed();

    return (this.capacity - this.origin);
  }

  [System.Runtime.CompilerServices.SpecialName]
  public virtual void SetCapacity(int value) {
    byte[] newBuffer;

    // Make sure the stream hasn't been closed.
    EnsureNotClosed();

    if (value != this.capacity) {
      if (!this.expandable) {
        throw new IOException("The stream can't be expanded.");
      }
      if (value < this.length) {
        throw new IOException("Capacity can't be less than the stream length.");
      }

      if (value > 0) {
        newBuffer = new byte[(value)];
        if (this.buffer != null) {
          System.Array.Copy(this.buffer, this.origin, newBuffer, 0,
            this.length - this.origin);
        }

        this.buffer = newBuffer;
        this.position = this.position - this.origin;
        this.length = this.length - this.origin;
        this.origin = 0;
      } else {
        this.buffer = null;
        this.position = 0;
        this.length = 0;
        this.origin = 0;
      }
      this.capacity = value;
    }
  }
  
  // Type-specific API
  public void Rebase() {
    // Make sure the stream hasn't been closed.
    EnsureNotClosed();

    this.basePosition = this.basePosition + this.Length;
    this.origin = 0;
    this.position = 0;
    this.length = 0;
  }

  public override long Length {
    get {
      // Make sure the stream hasn't been closed.
      EnsureNotClosed();

      return (this.length - this.origin);
    }
  }

  public override long Position {
    get {
      // Make sure the stream hasn't been closed.
      EnsureNotClosed();

      return (this.basePosition + this.position - this.origin);
    }

    set {
      // Make sure the stream hasn't been closed.
      EnsureNotClosed();

      if (value < 0) {
        throw new IOException("Invalid Seek operation");
      }

      if (value > 2147483647) {
        throw new IOException("Invalid SEEK operation");
      }

      try {
        // Can't set it before the buffer itself! (i.e. origin).
        this.position = this.origin + (int)value;
      } catch (OverflowException) {
        throw new IOException("Invalid Seek operation");
      }
    }
  }

  private long basePosition;
  private byte[] buffer;
  private int origin;
  private int capacity;
  private int position;
  private int length;
  private bool expandable;
  private bool writable;
  private bool exposable;
  private bool closed;
}
