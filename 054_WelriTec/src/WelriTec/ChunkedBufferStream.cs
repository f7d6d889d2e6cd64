/*
 * Presents an item as a stream that works in one of two modes: while tjo() returns a buffer,
 * reads, writes and seeks go through the base stream onto that buffer, and otherwise they go
 * directly through tjq() using the item from __n5feceb66ffc86f38d952786c(). The field aanc holds
 * the position for both modes and is advanced by every read and write. Once buffered writes push
 * the buffer past 0x8000 bytes, it is handed to tjq() and cleared, so later calls take the direct
 * path.
 */
using System.IO;

namespace WelriTec
{
    internal class ChunkedBufferStream : StreamCore, IProvider
    {
        public ChunkedBufferStream(BlockLocator locator, ChunkOptions options)
            : base(locator, options)
        {
        }

        public override void Flush()
        {
            if (__n5feceb66ffc86f38d952786c().fti() < 0x8000)
            {
                base.Flush();
            }
            aanc = 0;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int num;

            if (tjo() == null)
            {
                // The direct read call takes no offset, so a nonzero offset reads into a scratch
                // array of count bytes, and only the num bytes returned are copied to buffer at
                // offset; with offset 0 the caller's array is filled in place.
                byte[] target = (offset == 0) ? buffer : new byte[count];
                num = tjq().acgn(__n5feceb66ffc86f38d952786c(), aanc, target, count);
                if (offset != 0 && num > 0)
                {
                    System.Buffer.BlockCopy(target, 0, buffer, offset, num);
                }
            }
            else
            {
                num = base.Read(buffer, offset, count);
            }
            aanc += num;
            return num;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (tjo() != null)
            {
                base.Write(buffer, offset, count);
                // The check is strictly greater, so a write that brings the buffer to 32769 bytes
                // triggers the hand-off, while one that leaves it at exactly 32768 keeps it
                // buffered.
                if (tjo().Length > 0x8000)
                {
                    tjq().acgp(__n5feceb66ffc86f38d952786c(), tjo());
                    tjp(null);
                }
            }
            else
            {
                tjq().acgn(__n5feceb66ffc86f38d952786c(), aanc, buffer, offset, count);
            }
            aanc += count;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            if (tjo() != null)
            {
                tjo().Seek(offset, origin);
            }

            switch (origin)
            {
                case SeekOrigin.Begin:
                    aanc = offset;
                    break;

                case SeekOrigin.Current:
                    aanc += offset;
                    break;

                case SeekOrigin.End:
                    // The end is taken from fti() in both modes, not from the buffer's own length.
                    aanc = __n5feceb66ffc86f38d952786c().fti() + offset;
                    break;
            }
            return aanc;
        }

        public override void SetLength(long value)
        {
            if (tjo() != null)
            {
                base.SetLength(value);
            }
            __n5feceb66ffc86f38d952786c().fsw((uint)value);
        }

        public override long Length
        {
            get
            {
                if (tjo() != null)
                {
                    return tjo().Length;
                }
                return __n5feceb66ffc86f38d952786c().fti();
            }
        }

        public override long Position
        {
            get
            {
                return aanc;
            }
            set
            {
                aanc = value;
                if (tjo() != null)
                {
                    tjo().Position = value;
                }
            }
        }

        public override void Close()
        {
            if (tjo() != null)
            {
                base.Close();
            }
        }
    }
}
