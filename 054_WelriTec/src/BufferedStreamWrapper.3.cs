/*
 * Wraps another stream with one lazily allocated byte array that serves either as a read-ahead
 * cache or as a pending-write cache, so that small reads and writes become fewer calls on the
 * parent. Reads fill the array from the parent and hand out bytes from _buffStart up to _buffEnd.
 * Writes collect at the front of the array, counted by _buffSpace, until it fills or a flush,
 * seek, length query or read pushes them out. Before switching from reading to writing, and before
 * Flush or SetLength, leftover read-ahead is dropped and the parent is moved back to the logical
 * position. _bufferFileOffset ties array index 0 to a parent position, and Position and Seek rely
 * on it.
 */
using System;
using System.IO;
using Spire.CompoundFile.Doc;

internal class BufferedStreamWrapper : Stream
{
    // Private variables
    private Stream parentStream;
    /// <summary>
    /// Shared by reading and writing; it is created on first use with _buffSize bytes.
    /// </summary>
    private byte[] _buffer;
    /// <summary>
    /// Read cursor: the index of the next unread byte. Unread data runs from _buffStart up to
    /// _buffEnd.
    /// </summary>
    private int _buffStart;
    /// <summary>
    /// Count of valid read-ahead bytes. Right after a fill, the parent sits this many bytes past
    /// _bufferFileOffset.
    /// </summary>
    private int _buffEnd;
    /// <summary>
    /// Number of pending write bytes at the front of the array, which is also the next write index.
    /// While it is above zero, the array holds writes rather than read data.
    /// </summary>
    private int _buffSpace;
    private int _buffSize;
    /// <summary>
    /// Parent position that matches array index 0.
    /// </summary>
    private long _bufferFileOffset;

    private const int DEFAULT_BUFFER_SIZE = 4096;

    public override bool CanRead
    {
        get
        {
            if (parentStream == null)
            {
                throw new ArgumentNullException(ClipboardData.b("", 1));
            }
            return parentStream.CanRead;
        }
    }
    public override bool CanWrite
    {
        get
        {
            if (parentStream == null)
            {
                throw new ArgumentNullException(ClipboardData.b("", 5));
            }
            return parentStream.CanWrite;
        }
    }
    public override bool CanSeek
    {
        get
        {
            if (parentStream == null)
            {
                throw new ArgumentNullException(ClipboardData.b("", 3));
            }
            return parentStream.CanSeek;
        }
    }
    public override long Length
    {
        get
        {
            if (parentStream == null)
            {
                throw new ArgumentNullException(ClipboardData.b("", 15));
            }
            // Pending writes are pushed first so that the parent's length includes them.
            if (_buffSpace > 0)
            {
                FlushWrite();
            }
            return parentStream.Length;
        }
    }
    public override long Position
    {
        get
        {
            // Read data and pending writes are not kept at the same time, so this adds either the
            // read cursor or the pending write count to the array's base position.
            return (_bufferFileOffset + _buffStart + _buffSpace);
        }
        set
        {
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException(ClipboardData.b("", 2));
            }
            if (parentStream == null)
            {
                throw new ArgumentNullException(ClipboardData.b("", 2));
            }
            if (!parentStream.CanSeek)
            {
                throw new ArgumentException(ClipboardData.b("", 2));
            }
            if (_buffSpace > 0)
            {
                FlushWrite();
            }
            // Example: with base 1000 and _buffEnd 4096, a target of 2000 lies inside the cached
            // bytes, so only _buffStart moves, to 1000, with no parent call. A target of 5096 or
            // 999 drops the cache and seeks the parent.
            if (_bufferFileOffset + _buffEnd <= value || value < _bufferFileOffset)
            {
                _buffStart = 0;
                _buffEnd = 0;
                _bufferFileOffset = parentStream.Seek(value, SeekOrigin.Begin);
            }
            else
            {
                _buffStart = (int)(value - _bufferFileOffset);
            }
        }
    }

    /// <summary>
    /// Reading or writing the returned stream directly skips the pending writes held here and
    /// ignores that the parent has already been read ahead.
    /// </summary>
    public Stream BaseStream()
    {
        return parentStream;
    }

    private BufferedStreamWrapper()
    {
    }
    public BufferedStreamWrapper(Stream stream) : this(stream, DEFAULT_BUFFER_SIZE)
    {
    }

    // 构造方式
    public BufferedStreamWrapper(Stream stream, int bufferSize)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(ClipboardData.b("", 6));
        }
        if (bufferSize <= 0)
        {
            throw new ArgumentOutOfRangeException(ClipboardData.b("", 6));
        }
        parentStream = stream;
        _buffSize = bufferSize;
        // The array is not allocated here. A write-only parent is accepted, while a parent that
        // can neither read nor write is rejected.
        if (!parentStream.CanRead)
        {
            if (parentStream.CanWrite) return;

            throw new ArgumentException(ClipboardData.b("", 6), ClipboardData.b("", 6));
        }
    }

    // 读取
    public override int Read(byte[] array, int offset, int count)
    {
        int numBytes;  // 当前缓冲区有多少数据
        int i;       // 读取数量
        long curFileLoc;

        numBytes = _buffEnd - _buffStart;
        if (numBytes == 0)
        {
            if (!parentStream.CanRead)
            {
                throw new ArgumentException(ClipboardData.b("", 5));
            }

            // 未缓冲
            if (_buffSpace > 0)
            {
                FlushWrite();
            }

            // 大于buffer，直接读取，不缓冲
            if (count >= _buffSize)
            {
                numBytes = parentStream.Read(array, offset, count);
                _bufferFileOffset = parentStream.Position;
                _buffStart = 0;
                _buffEnd = 0;
                return numBytes;
            }

            if (_buffer == null)
            {
                _buffer = new byte[_buffSize];
            }

            // 读取现有流
            curFileLoc = _bufferFileOffset;
            _bufferFileOffset = parentStream.Position;
            numBytes = parentStream.Read(_buffer, 0, _buffSize);

            // At end of stream the previous base is restored, so Position is unchanged and zero is
            // returned.
            if (numBytes == 0)
            {
                _bufferFileOffset = curFileLoc;
                return 0;
            }
            _buffStart = 0;
            _buffEnd = numBytes;
        }

        // 从缓冲区读取
        if (numBytes > count)
        {
            numBytes = count;
        }
        Buffer.BlockCopy(_buffer, _buffStart, array, offset, numBytes);
        _buffStart += numBytes;

        if (numBytes >= count)
        {
            return numBytes;
        }

        // 缓冲区数据加过来
        i = parentStream.Read(array, offset + numBytes, count - numBytes);
        numBytes += i;

        _bufferFileOffset = parentStream.Position;
        _buffStart = 0;
        _buffEnd = 0;
        return numBytes;
    }

    // 单字节
    public override int ReadByte()
    {
        if (parentStream == null)
        {
            throw new ArgumentNullException(ClipboardData.b("", 9));
        }

        if (_buffEnd == 0 && !parentStream.CanRead)
        {
            throw new ArgumentException(ClipboardData.b("", 9));
        }

        // 未缓冲
        if (_buffStart == _buffEnd)
        {
            if (_buffSpace > 0)
            {
                FlushWrite();
            }

            if (_buffer == null)
            {
                _buffer = new byte[_buffSize];
            }

            // The whole array is refilled from the parent's current position; -1 reports end of
            // stream.
            _bufferFileOffset = parentStream.Position;
            _buffEnd = parentStream.Read(_buffer, 0, _buffSize);
            _buffStart = 0;
            if (_buffEnd == 0)
            {
                return -1;
            }
        }

        return _buffer[_buffStart++];
    }

    // 写入
    public override void Write(byte[] array, int offset, int count)
    {
        int numBytes;

        // 检查
        if (array == null)
        {
            throw new ArgumentNullException(ClipboardData.b("", 9));
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException(ClipboardData.b("", 9));
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(ClipboardData.b("", 9));
        }
        if (array.Length - offset < count)
        {
            throw new ArgumentException();
        }

        if (parentStream == null)
        {
            throw new ArgumentNullException(ClipboardData.b("", 9));
        }

        // Starting a write after reading: ForwardData seeks the parent back over the unread bytes,
        // so the write lands at the logical position.
        if (_buffSpace == 0)
        {
            if (!parentStream.CanWrite)
            {
                throw new ArgumentException(ClipboardData.b("", 9));
            }
            if (_buffStart < _buffEnd)
            {
                ForwardData();
            }
        }

        if (_buffSpace > 0)
        {
            // Free room left in the array. Example: with size 4096, 4000 pending and count 200, 96
            // bytes fill the array, all 4096 go to the parent, and the remaining 104 are buffered
            // below.
            numBytes = _buffSize - _buffSpace;

            // 是否够写
            if (numBytes > 0)
            {
                if (numBytes > count)
                {
                    numBytes = count;
                }
                Buffer.BlockCopy(array, offset, _buffer, _buffSpace, numBytes);
                _buffSpace += numBytes;
                if (count == numBytes)
                {
                    return;
                }
                offset += numBytes;
                count -= numBytes;
            }
            // Reached when the array is full. Unlike FlushWrite, this path does not flush the
            // parent.
            parentStream.Write(_buffer, 0, _buffSpace);
            _bufferFileOffset = parentStream.Position;
            _buffSpace = 0;
        }

        // Large writes bypass the array. Any pending bytes were already written above, so the
        // order of data is kept.
        if (count >= _buffSize)
        {
            parentStream.Write(array, offset, count);
            _bufferFileOffset = parentStream.Position;
            return;
        }

        if (count == 0)
        {
            return;
        }
        if (_buffer == null)
        {
            _buffer = new byte[_buffSize];
        }

        // 加入缓存
        Buffer.BlockCopy(array, offset, _buffer, 0, count);
        _buffSpace += count;
    }

    // Writes a byte to the current position in the file stream.
    public override void WriteByte(byte value)
    {
        if (parentStream == null)
        {
            throw new ArgumentNullException(ClipboardData.b("", 0));
        }

        // Same read-to-write switch as in Write. The array is created here only when nothing is
        // pending, since otherwise it already exists.
        if (_buffSpace == 0)
        {
            if (!parentStream.CanWrite)
            {
                throw new ArgumentException(ClipboardData.b("", 0));
            }

            if (_buffStart < _buffEnd)
            {
                ForwardData();
            }

            // Allocate the buffer if necessary.
            if (_buffer == null)
            {
                _buffer = new byte[_buffSize];
            }
        }

        // A full array is written out before the byte is stored.
        if (_buffSpace == _buffSize)
        {
            FlushWrite();
        }

        _buffer[_buffSpace++] = value;
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        long n, curFilePos;
        int v;

        if (parentStream == null) throw new ArgumentNullException(ClipboardData.b("", 6));

        if (!parentStream.CanSeek)
        {
            throw new ArgumentException(ClipboardData.b("", 6));
        }

        // Pending writes go to the parent first, which moves the parent to the logical position.
        if (_buffSpace > 0)
        {
            FlushWrite();
        }
        else if (origin == SeekOrigin.Current)
        {
            // The parent is ahead of the logical position by the unread count, so a relative
            // offset is reduced by that amount before it is passed on.
            offset -= _buffEnd - _buffStart;
        }
        // Logical position before the seek.
        curFilePos = parentStream.Position + (_buffStart - _buffEnd);
        n = parentStream.Seek(offset, origin);
        if (_buffEnd > 0)
        {
            // The target equals the old logical position: unread bytes move to index 0, and the
            // parent is moved forward past them again, so the cache stays valid.
            if (curFilePos == n)
            {
                if (_buffStart > 0)
                {
                    Buffer.BlockCopy(_buffer, _buffStart, _buffer, 0, _buffEnd - _buffStart);
                    _buffEnd -= _buffStart;
                    _buffStart = 0;
                }
                if (_buffEnd > 0)
                {
                    parentStream.Seek(_buffEnd, SeekOrigin.Current);
                }
            }
            else if (curFilePos - _buffStart < n && n < curFilePos + _buffEnd - _buffStart)
            {
                // The target lies inside the cached range, and v may be negative. Example: base
                // 1000, _buffStart 100, _buffEnd 500, parent at 1500. Seeking to 1200 gives v 100,
                // keeps bytes 200..499 as 300 bytes at index 0, and moves the parent from 1200
                // back to 1500.
                v = (int)(n - curFilePos);
                Buffer.BlockCopy(_buffer, _buffStart + v, _buffer, 0, _buffEnd - (_buffStart + v));
                _buffEnd -= _buffStart + v;
                _buffStart = 0;
                if (_buffEnd > 0)
                {
                    parentStream.Seek(_buffEnd, SeekOrigin.Current);
                }
            }
            else
            {
                // For a target outside the cache, the cached bytes are dropped and the parent
                // stays at n.
                _buffStart = 0;
                _buffEnd = 0;
            }
        }
        // After compaction, index 0 holds the byte at n, so n becomes the new base.
        _bufferFileOffset = n;  // 当前
        return n;
    }

    public override void Close()
    {
        if (parentStream != null)
        {
            Flush();
            parentStream.Close();
        }
        // After Close, the members that check parentStream throw ArgumentNullException.
        parentStream = null;
        _buffer = null;
    }

    /// <summary>
    /// 实现写入
    /// </summary>
    public override void Flush()
    {
        if (parentStream == null)
        {
            throw new ArgumentNullException(ClipboardData.b("", 18));
        }

        if (_buffSpace > 0)
        {  // make sure the parent stream is up to date
            FlushWrite();
        }
        else if (_buffStart < _buffEnd && parentStream.CanSeek)
        {
            // Read-ahead is dropped only on seekable parents, because ForwardData has to seek
            // backwards.
            ForwardData();
        }
    }

    /// <summary>
    /// 写流
    /// </summary>
    private void FlushWrite()
    {
        parentStream.Write(_buffer, 0, _buffSpace);
        _buffSpace = 0;
        // Position is read after the write, so the base matches the next byte to be written.
        _bufferFileOffset = parentStream.Position;
        parentStream.Flush();
    }

    // 移动缓冲区数据
    private void ForwardData()
    {
        if (_buffStart - _buffEnd != 0)
        {
            // Moves the parent back by the unread count (a negative offset) to match the logical
            // position. Example: base 1000, _buffStart 100, _buffEnd 500, parent at 1500: the
            // parent seeks by -400 to 1100, and the base becomes 1100.
            parentStream.Seek(_buffStart - _buffEnd, SeekOrigin.Current);
        }

        _bufferFileOffset += _buffStart;
        _buffStart = 0;
        _buffEnd = 0;
    }

    /// <summary>
    /// 设置流程
    /// </summary>
    public override void SetLength(long newLength)
    {
        if (newLength < 0)
        {
            throw new ArgumentOutOfRangeException(ClipboardData.b("", 16));
        }
        if (parentStream == null)
        {
            throw new ArgumentNullException(ClipboardData.b("", 16));
        }
        if (!parentStream.CanSeek)
        {
            throw new ArgumentException(ClipboardData.b("", 16));
        }
        if (!parentStream.CanWrite)
            throw new ArgumentException(ClipboardData.b("", 16));
        else
        {
            // The parent's contents and position are brought in line with this wrapper before its
            // length changes.
            if (_buffSpace > 0)
            {
                FlushWrite();
            }
            else if (_buffEnd - _buffStart > 0)
            {
                ForwardData();
            }

            // 设置给父级
            parentStream.SetLength(newLength);
        }
    }
}
