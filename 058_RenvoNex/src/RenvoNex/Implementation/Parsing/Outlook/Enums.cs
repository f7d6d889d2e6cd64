namespace RenvoNex.Implementation.Parsing.Outlook
{
    /// <summary>
    /// Each value is a single bit. There is no zero member, so the default value names no lock
    /// type.
    /// </summary>
    internal enum LOCKTYPE
    {
        LOCK_EXCLUSIVE = 0x2,
        LOCK_ONLYONCE = 0x4,
        LOCK_WRITE = 0x1,
    }

    /// <summary>
    /// Values run 1 to 4. DirEntryType uses the same numbers, plus Invalid = 0 and Root = 5.
    /// </summary>
    internal enum STGTY
    {
        /// <summary>
        /// A storage object is a virtual file system; it is analogous to a disk directory. A storage object can contain an arbitrary number of streams and storages up to a maximum of 2,147,483,647 elements. Iterating on a storage object can be restricted with an enumeration object. 
        /// </summary>
        STGTY_STORAGE = 0x1,

        /// <summary>
        /// A stream object is the equivalent of a file. It contains up to a maximum of 2^64 - 1 bytes of data; 
        /// </summary>
        STGTY_STREAM = 0x2,

        /// <summary>
        /// An ILockBytes object supports byte-level access to an underlying byte array that is used to implement a compound file. 
        /// </summary>
        STGTY_LOCKBYTES = 0x3,

        /// <summary>
        /// An IPropertyStorage object is associated with each storage and stream object and supports reading from, writing to, verifying, and enumerating the properties of that object.
        /// </summary>
        STGTY_PROPERTY = 0x4,
    }

}
