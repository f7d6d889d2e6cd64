internal partial interface IRangeCursor : ILookupService
{
    /// <summary>
    /// Entries held in a dictionary keyed by long values.
    /// </summary>
    LongKeyDictionary Entries { get; }

    /// <summary>
    /// Every MoveTo overload takes the same start and end bounds, together with a property value, a
    /// versioned store or a raw long position.
    /// </summary>
    void MoveTo(PropertyValue value, long start, long end);

    void MoveTo(VersionedPropertyStore store, long start, long end);

    void MoveTo(long position, long start, long end);

    /// <summary>
    /// Takes the same arguments as the first MoveTo overload.
    /// </summary>
    void Rewind(PropertyValue value, long start, long end);
}
