namespace Spire.CompoundFile.XLS.Native {
  /// <summary>
  /// Values are single bits (1, 2, 4), so they can be combined and tested bitwise. The enum carries
  /// no Flags attribute.
  /// </summary>
  internal enum LOCKTYPE:int {

    /// <summary>
    /// The caller wants only the current thread to have write access to the stream. Other threads attempting to write to the stream return immediately with an error code indicating that the stream is locked. Note that a part of the stream can be written by different threads at the same time because these ranges don't overlap.
    /// </summary>
        LOCK_WRITE = 1,

      /// <summary>
    /// The caller wants no other thread to be able to read or write the stream. Once the caller gains a lock, no other thread can set another lock on the same range.
    /// </summary>
    LOCK_EXCLUSIVE = 2,

    /// <summary>
    /// The caller can only have one lock, and never requests a lock of this type more than once. Mappings can implement an optimized locking scheme in this case.
    /// </summary>
    LOCK_ONLYONCE = 4,
  }
}
