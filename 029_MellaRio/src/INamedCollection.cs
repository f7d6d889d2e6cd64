// Define the interface type named INamedCollection
[System.Reflection.DefaultMember("Item")]
internal interface INamedCollection
{
    // Property getters and setters for various objects
    // Member names as the callers (SheetRangeWriter) call them: GetNames, GetValue, Read.
    [System.Runtime.CompilerServices.SpecialName]
    string[] GetNames();

    /// <summary>
    /// The GetValue overloads allow lookup by position and by name.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    int Count();

    /// <summary>
    /// Reset is a plain method rather than an accessor.
    /// </summary>
    void Reset();

    [System.Runtime.CompilerServices.SpecialName]
    object GetValue(int index);

    [System.Runtime.CompilerServices.SpecialName]
    object GetValue(string name);

    /// <summary>
    /// Moves to the next record; false when there is none.
    /// </summary>
    bool Read();
}
