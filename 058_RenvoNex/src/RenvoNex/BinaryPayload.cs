/*
 * Reads an entry's bytes from compound storage and hands them to a cursor as a property value
 * tagged with the subclass's version. The public Load checks the descriptor's size, fills a buffer
 * from the stream the descriptor names, then calls the protected Load, which subclasses can
 * override to interpret the bytes.
 */
using System.IO;

namespace RenvoNex
{
    internal abstract class BinaryPayload : IRemoteEntity
    {
        public abstract IRemoteEntity Clone();

        public abstract string EntityName();

        public abstract long EntityVersion();

        public virtual void Load(IRangeCursor A_0, EntryDescriptor A_1, CompoundStorage A_2)
        {
            long size = A_1.Size();
            // Negative sizes and sizes too large to index one byte array are rejected before
            // allocating.
            if (size < 0L || size > int.MaxValue)
            {
                throw new InvalidDataException("Entry size is out of range.");
            }
            byte[] array = new byte[(int)size];
            // Read is repeated until the buffer is full, since one call may return fewer bytes. A
            // stream that ends first gives only the bytes it holds.
            var stream = A_2.GetStream(A_1.StreamName());
            int offset = 0;
            while (offset < (int)size)
            {
                int read = stream.Read(array, offset, (int)size - offset);
                if (read <= 0)
                {
                    // For example, a size of 100 with a stream that ends after 60 bytes passes a
                    // 60-byte array on.
                    System.Array.Resize(ref array, offset);
                    break;
                }
                offset += read;
            }
            Load(array, A_0);
            array = null;
        }

        protected virtual void Load(byte[] A_0, IRangeCursor A_1)
        {
            // The same EntityVersion value goes into the PropertyValue and into Rewind's last
            // argument, with the default kind for both.
            A_1.Rewind(new PropertyValue(EntityVersion(), PropertyValue.DefaultKind, A_0), PropertyValue.DefaultKind, EntityVersion());
        }
    }
}
