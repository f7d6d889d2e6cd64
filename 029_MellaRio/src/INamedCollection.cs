// Define the interface type named INamedCollection
[System.Reflection.DefaultMember("Item")]
internal interface INamedCollection
{
    // Property getters and setters for various objects
    [System.Runtime.CompilerServices.SpecialName]
    string[] Names();

    /// <summary>
    /// The Item overloads allow lookup by position and by name.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    int Count();

    /// <summary>
    /// Reset is a plain method rather than an accessor.
    /// </summary>
    void Reset();

    [System.Runtime.CompilerServices.SpecialName]
    object Item(int index);

    [System.Runtime.CompilerServices.SpecialName]
    object Item(string name);

    /// <summary>
    /// IsReadOnly has no SpecialName, so it is an ordinary method.
    /// </summary>
    bool IsReadOnly();
}
