using System.Collections.Generic;
using System.Linq;

internal partial class ObjectStack : System.Collections.ICollection, IDeepCopyable
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ObjectStack" />
    /// class.
    /// </summary>
    public ObjectStack()
    {
        items = new object[10];
        count = 0;
        version = 0;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ObjectStack" />
    /// class.
    /// </summary>
    /// <param name="initialCapacity">
    /// The <see cref="ObjectStack" />'s initial
    /// capacity.
    /// </param>
    public ObjectStack(int initialCapacity)
    {
        if (initialCapacity < 0)
        {
            throw new System.ArgumentOutOfRangeException("initialCapacity", "initialCapacity '" + initialCapacity + "' can't be negative");
        }
        if (initialCapacity < 10)
        {
            initialCapacity = 10;
        }
        items = new object[initialCapacity];
        count = 0;
        version = 0;
    }

    /// <summary>
    /// Clears the entire <see cref="ObjectStack" />.
    /// </summary>
    public virtual void Clear()
    {
        System.Array.Clear(items, 0, count);
        count = 0;
        version = version + 1;
    }

    /// <summary>
    /// Creates a shallow copy of the <see cref="ObjectStack" />.
    /// </summary>
    /// <returns>
    /// A shallow copy of the <see cref="ObjectStack" />
    /// .
    /// </returns>
    public virtual object Clone()
    {
        ObjectStack copy = new ObjectStack(count);
        copy.count = count;
        System.Array.Copy(items, 0, copy.items, 0, count);
        copy.version = version;
        return copy;
    }

    /// <summary>
    /// Determines whether a given object is in the <see cref="T:System.Collections.ICollection" />.
    /// </summary>
    /// <param name="item">
    /// The object to look for in the <see cref="T:System.Collections.ICollection" />
    /// .
    /// </param>
    /// <returns>
    /// true if item is found in the <see cref="T:System.Collections.ICollection" />; otherwise, false.
    /// </returns>
    public virtual bool Contains(object item)
    {
        int index = count;
        while (index-- > 0)
        {
            if (item == null)
            {
                if (items[index] == null)
                {
                    return true;
                }
            }
            else if (items[index] != null && items[index].Equals(item))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Copies the entire <see cref="ObjectStack" /> to a compatible
    /// one-dimensional <see cref="T:System.Array" />, starting at the specified index of the target
    /// array.
    /// </summary>
    /// <param name="array">
    /// The one-dimensional <see cref="T:System.Array" /> that is the destination of the elements 
    /// copied from <see cref="ObjectStack" />. The <see cref="T:System.Array" />
    /// must have zero-based indexing.
    /// </param>
    /// <param name="arrayIndex">
    /// The zero-based index in array at which copying begins.
    /// </param>   
    public virtual void CopyTo(System.Array array, int arrayIndex)
    {
        if (array == null)
        {
            throw new System.ArgumentNullException("array");
        }
        if (array.Rank != 1)
        {
            throw new System.ArgumentException("array must be one-dimensional");
        }
        if (arrayIndex < 0)
        {
            throw new System.ArgumentOutOfRangeException("arrayIndex", "arrayIndex can't be negative");
        }
        if (array.Length - arrayIndex < count)
        {
            throw new System.ArgumentException("array is too small");
        }
        object[] objects = array as object[];
        if (objects != null)
        {
            for (int i = 0; i < count; i++)
            {
                objects[i + arrayIndex] = items[count - i - 1];
            }
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                array.SetValue(items[count - i - 1], i + arrayIndex);
            }
        }
    }

    /// <summary>
    /// Returns an enumerator that can iterate through the <see cref="ObjectStack" />
    /// .
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator" /> for the entire <see cref="ObjectStack" />
    /// .
    /// </returns>
    public virtual System.Collections.IEnumerator GetEnumerator()
    {
        return new StackEnumerator(this);
    }

    /// <summary>
    /// Gets the last item of <see cref="ObjectStack" />.
    /// </summary>
    /// <value>
    /// A <see cref="T:System.Object" /> representing the last item in the <see cref="ObjectStack" />.
    /// </value>
    public virtual object Peek()
    {
        if (count == 0)
        {
            throw new System.InvalidOperationException("Empty ColumnCollection");
        }
        return items[count - 1];
    }

    /// <summary>
    /// Removes and returns the last element from a <see cref="ObjectStack" />
    /// .
    /// </summary>
    /// <returns>
    /// The last element that is removed from the end of the <see cref="ObjectStack" />
    /// .
    /// </returns>
    public virtual object Pop()
    {
        if (count == 0)
        {
            throw new System.InvalidOperationException("ColumnCollection is empty");
        }
        version = version + 1;
        count = count - 1;
        object item = items[count];
        items[count] = null;
        return item;
    }

    /// <summary>
    /// Inserts an element into the top of the <see cref="ObjectStack" />
    /// .
    /// </summary>
    /// <param name="item">
    /// item is the <see cref="T:System.Object" /> to push onto the <see cref="ObjectStack" />
    /// .
    /// </param>
    public virtual void Push(object item)
    {
        if (count == items.Length)
        {
            object[] grown = new object[2 * items.Length];
            System.Array.Copy(items, 0, grown, 0, count);
            items = grown;
        }
        items[count++] = item;
        version = version + 1;
    }

    /// <summary>
    /// Returns a thread-safe wrapper around the given <see cref="ObjectStack" />.
    /// </summary>
    /// <returns>A synchronized <see cref="ObjectStack" /> that wraps
    /// <paramref name="collection" />.
    /// </returns>
    public static ObjectStack Synchronized(ObjectStack collection)
    {
        if (collection == null)
        {
            throw new System.ArgumentNullException("collection");
        }
        return new SynchronizedObjectStack(collection);
    }

    /// <summary>
    /// Copies the <see cref="ObjectStack" /> elements to a new
    /// <see cref="T:System.Object" /> array, top element first.
    /// </summary>
    /// <returns>
    /// An array of type <see cref="T:System.Object" /> containing copies of the elements
    /// of the <see cref="ObjectStack" />
    /// </returns>
    public virtual object[] ToArray()
    {
        object[] result = new object[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = items[count - i - 1];
        }
        return result;
    }

    /// <summary>Gets the size of the collection.</summary>
    public virtual int Count
    {
        get
        {
            return count;
        }
    }

    /// <summary>
    /// Gets a value indicating whether access to the <see cref="ObjectStack" />
    /// is sychronized (thread-safe).
    /// </summary>
    public virtual bool IsSynchronized
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Gets an object that can be used to synchronize access to the <see cref="ObjectStack" />
    /// .
    /// </summary>
    public virtual object SyncRoot
    {
        get
        {
            if (syncRoot == null)
            {
                System.Threading.Interlocked.CompareExchange<object>(ref syncRoot, new object(), null);
            }
            return syncRoot;
        }
    }

    internal partial class ItemsAccessor
    {
        /// <summary>
        /// Initializes a new instance of the ItemsAccessor class.
        /// </summary>
        public ItemsAccessor(ObjectStack collection)
        {
            if (collection == null)
            {
                throw new System.ArgumentNullException("collection");
            }
            stack = collection;
        }

        /// <summary>Gets a copy of the elements.</summary>
        public object[] Items
        {
            get
            {
                return stack.ToArray();
            }
        }
    }

    private partial class StackEnumerator : System.Collections.IEnumerator, IDeepCopyable
    {
        internal StackEnumerator(ObjectStack collection)
        {
            stack = collection;
            expectedVersion = stack.version;
            index = -2;
            current = null;
        }

        /// <summary>
        /// Creates a shallow copy of the <see cref="T:System.Object" />.
        /// </summary>
        /// <returns>
        /// An shallow copy of the <see cref="T:System.Object" />.
        /// </returns>
        [System.Security.SecuritySafeCriticalAttribute]
        public object ShallowClone()
        {
            return this.MemberwiseClone();
        }

        object IDeepCopyable.Clone()
        {
            return this.ShallowClone();
        }

        public virtual bool MoveNext()
        {
            bool result;
            if (expectedVersion != stack.version)
            {
                throw new System.InvalidOperationException("The object in the ColumnCollection has been modified.");
            }
            if (index == -2)
            {
                index = stack.count - 1;
                result = index >= 0;
                if (result)
                {
                    current = stack.items[index];
                }
                return result;
            }
            if (index == -1)
            {
                return false;
            }
            result = --index >= 0;
            if (result)
            {
                current = stack.items[index];
            }
            else
            {
                current = null;
            }
            return result;
        }

        public virtual void Reset()
        {
            if (expectedVersion != stack.version)
            {
                throw new System.InvalidOperationException("The object in the ColumnCollection has been modified.");
            }
            index = -2;
            current = null;
        }

        object System.Collections.IEnumerator.Current
        {
            get
            {
                if (index == -2)
                {
                    throw new System.InvalidOperationException("The ColumnCollection enumerator is at an invalid position");
                }
                if (index == -1)
                {
                    throw new System.InvalidOperationException("The ColumnCollection enumerator is at an invalid position");
                }
                return current;
            }
        }
    }

    private partial class SynchronizedObjectStack : ObjectStack
    {
        internal SynchronizedObjectStack(ObjectStack collection)
        {
            inner = collection;
            lockObject = collection.SyncRoot;
        }

        /// <summary>
        /// Clears the entire <see cref="ObjectStack" />.
        /// </summary>
        public override void Clear()
        {
            lock (lockObject)
            {
                inner.Clear();
            }
        }

        /// <summary>
        /// Creates a shallow copy of the <see cref="ObjectStack" />.
        /// </summary>
        /// <returns>
        /// A shallow copy of the <see cref="ObjectStack" />
        /// .
        /// </returns>
        public override object Clone()
        {
            lock (lockObject)
            {
                return new SynchronizedObjectStack((ObjectStack)inner.Clone());
            }
        }

        /// <summary>
        /// Determines whether a given object is in the <see cref="T:System.Collections.ICollection" />.
        /// </summary>
        /// <param name="item">
        /// The object to look for in the <see cref="T:System.Collections.ICollection" />
        /// .
        /// </param>
        /// <returns>
        /// true if item is found in the <see cref="T:System.Collections.ICollection" />; otherwise, false.
        /// </returns>
        public override bool Contains(object item)
        {
            lock (lockObject)
            {
                return inner.Contains(item);
            }
        }

        /// <summary>
        /// Copies the entire <see cref="ObjectStack" /> to a compatible
        /// one-dimensional <see cref="T:System.Array" />, starting at the specified index of the target
        /// array.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional <see cref="T:System.Array" /> that is the destination of the elements 
        /// copied from <see cref="ObjectStack" />. The <see cref="T:System.Array" />
        /// must have zero-based indexing.
        /// </param>
        /// <param name="arrayIndex">
        /// The zero-based index in array at which copying begins.
        /// </param>
        public override void CopyTo(System.Array array, int arrayIndex)
        {
            lock (lockObject)
            {
                inner.CopyTo(array, arrayIndex);
            }
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the <see cref="ObjectStack" />
        /// .
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator" /> for the entire <see cref="ObjectStack" />
        /// .
        /// </returns>
        public override System.Collections.IEnumerator GetEnumerator()
        {
            lock (lockObject)
            {
                return inner.GetEnumerator();
            }
        }

        /// <summary>
        /// Gets the last item of <see cref="ObjectStack" />.
        /// </summary>
        /// <value>
        /// A <see cref="T:System.Object" /> representing the last item in the <see cref="ObjectStack" />.
        /// </value>
        public override object Peek()
        {
            lock (lockObject)
            {
                return inner.Peek();
            }
        }

        /// <summary>
        /// Removes and returns the last element from a <see cref="ObjectStack" />
        /// .
        /// </summary>
        /// <returns>
        /// The last element that is removed from the end of the <see cref="ObjectStack" />
        /// .
        /// </returns>
        public override object Pop()
        {
            lock (lockObject)
            {
                return inner.Pop();
            }
        }

        /// <summary>
        /// Inserts an element into the top of the <see cref="ObjectStack" />
        /// .
        /// </summary>
        /// <param name="item">
        /// item is the <see cref="T:System.Object" /> to push onto the <see cref="ObjectStack" />
        /// .
        /// </param>
        public override void Push(object item)
        {
            lock (lockObject)
            {
                inner.Push(item);
            }
        }

        /// <summary>
        /// Copies the <see cref="ObjectStack" /> elements to a new
        /// <see cref="T:System.Object" /> array, top element first.
        /// </summary>
        /// <returns>
        /// An array of type <see cref="T:System.Object" /> containing copies of the elements
        /// of the <see cref="ObjectStack" />
        /// </returns>
        public override object[] ToArray()
        {
            lock (lockObject)
            {
                return inner.ToArray();
            }
        }

        /// <summary>Gets the size of the collection.</summary>
        public override int Count
        {
            get
            {
                lock (lockObject)
                {
                    return inner.Count;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether access to the <see cref="ObjectStack" />
        /// is sychronized (thread-safe).
        /// </summary>
        public override bool IsSynchronized
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the <see cref="ObjectStack" />
        /// .
        /// </summary>
        public override object SyncRoot
        {
            get
            {
                return lockObject;
            }
        }
    }
}

internal partial class EmfBlipRecord : EscherBlipBase
{
    /// <summary>
    /// Gets the compression method.
    /// </summary>
    internal WelriTec.Core.Escher.CompressionMethod CompressionType
    {
        get
        {
            return WelriTec.Core.Escher.CompressionMethod.msocompressionZip;
        }
    }

    /// <summary>Gets or sets the picture data.</summary>
    internal override byte[] Data
    {
        get
        {
            if (image == null) {
                return null;
            }
            return image.Data;
        }
        set
        {
            image = PictureFactory.Images.CreateImage(value, false);
            if (image != null) {
                image.ReferenceCount = image.ReferenceCount - 1;
            }
        }
    }

    /// <summary>Gets or sets the image of this instance.</summary>
    internal override ImageReference Image
    {
        get
        {
            return image;
        }
        set
        {
            image = value;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EmfBlipRecord" /> class.
    /// </summary>
    /// <param name="doc">The document.</param>
    internal EmfBlipRecord(WelriTec.Document doc) : base(doc)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EmfBlipRecord" /> class.
    /// </summary>
    /// <param name="picture">The image.</param>
    /// <param name="doc">The document.</param>
    internal EmfBlipRecord(ImageReference picture, WelriTec.Document doc) : base(doc)
    {
        if (picture != null) {
            Header.RecordType = WelriTec.Core.Escher.MSOFBT.msofbtBlipEMF;
            Header.Instance = 980;
            base.Uid = System.Guid.NewGuid();
            SecondaryUid = Uid;
            image = picture;
            uncompressedSize = image.Length;
            filter = 254;
            widthEmu = picture.Size.Width * 12700;
            heightEmu = picture.Size.Height * 12700;
        }
    }

    /// <summary>Clones this instance.</summary>
    internal override EscherRecord Clone()
    {
        EmfBlipRecord clone = (EmfBlipRecord)base.MemberwiseClone();
        if (image != null) {
            clone.image = image.Clone();
        }
        clone.Header = Header.Clone();
        clone.Uid = new System.Guid(Uid.ToByteArray());
        clone.SecondaryUid = new System.Guid(SecondaryUid.ToByteArray());
        clone.PictureFactory = PictureFactory;
        return clone;
    }

    /// <summary>
    /// Releases the resources held by this instance.
    /// </summary>
    internal override void Release()
    {
        base.Release();
    }

    /// <summary>
    /// Reads blip from the specified stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    protected override void Read(System.IO.Stream stream)
    {
        int start = (int)stream.Position;
        this.ReadUid(stream);
        uncompressedSize = EscherIO.ReadInt32(stream);
        boundsLeft = EscherIO.ReadInt32(stream);
        boundsTop = EscherIO.ReadInt32(stream);
        boundsRight = EscherIO.ReadInt32(stream);
        boundsBottom = EscherIO.ReadInt32(stream);
        widthEmu = EscherIO.ReadInt32(stream);
        heightEmu = EscherIO.ReadInt32(stream);
        int savedSize = EscherIO.ReadInt32(stream);
        WelriTec.Core.Escher.CompressionMethod compression = (WelriTec.Core.Escher.CompressionMethod)stream.ReadByte();
        filter = (byte)stream.ReadByte();
        long available = System.Math.Min((long)start + Header.Length, stream.Length) - stream.Position;
        if (savedSize < 0 || savedSize > available) {
            throw new System.IO.EndOfStreamException("Blip data size exceeds the record length.");
        }
        byte[] data = new byte[savedSize];
        stream.Read(data, 0, savedSize);
        if (compression == WelriTec.Core.Escher.CompressionMethod.msocompressionZip) {
            image = PictureFactory.Images.CreateImage(data, true);
        } else {
            image = PictureFactory.Images.CreateImage(data, false);
        }
        stream.Position = start + Header.Length;
    }

    /// <summary>
    /// Writes blip into specified stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    protected override void Write(System.IO.Stream stream)
    {
        System.Guid uid;
        byte[] bytes;
        uid = Uid;
        bytes = uid.ToByteArray();
        stream.Write(bytes, 0, bytes.Length);
        if (HasSecondaryUid) {
            uid = SecondaryUid;
            bytes = uid.ToByteArray();
            stream.Write(bytes, 0, bytes.Length);
        }
        EscherIO.WriteInt32(stream, uncompressedSize);
        EscherIO.WriteInt32(stream, boundsLeft);
        EscherIO.WriteInt32(stream, boundsTop);
        EscherIO.WriteInt32(stream, boundsRight);
        EscherIO.WriteInt32(stream, boundsBottom);
        EscherIO.WriteInt32(stream, widthEmu);
        EscherIO.WriteInt32(stream, heightEmu);
        EscherIO.WriteInt32(stream, Image.ImageBytes.Length);
        stream.WriteByte((byte)0);
        stream.WriteByte(filter);
        stream.Write(Image.ImageBytes, 0, Image.ImageBytes.Length);
    }
}
