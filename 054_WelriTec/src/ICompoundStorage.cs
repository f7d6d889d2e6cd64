using System;

/// <summary>
/// Provides methods for creating and managing storages and streams within a compound file.
/// </summary>
internal interface ICompoundStorage : IDisposable
{
    // Methods
    /// <summary>
    /// Opens the specified stream.
    /// </summary>
    /// <param name="streamName">The name of the stream to open.</param>
    /// <returns>The opened stream.</returns>
    CompoundEntry OpenStream(string streamName);

    /// <summary>
    /// Creates a stream with the specified name.
    /// </summary>
    /// <param name="streamName">The name of the stream to create.</param>
    /// <returns>The created stream.</returns>
    CompoundEntry CreateStream(string streamName);

    /// <summary>
    /// Removes the specified stream from this storage.
    /// </summary>
    /// <param name="name">The name of the stream to remove.</param>
    void DeleteStream(string name);

    /// <summary>
    /// Opens an existing storage with the specified name.
    /// </summary>
    /// <param name="name">The name of the storage to open.</param>
    /// <returns>An <see cref="ICompoundStorage"/> object representing the opened storage.</returns>
    ICompoundStorage OpenSubStorage(string name);

    /// <summary>
    /// Creates a new storage within this storage.
    /// </summary>
    /// <param name="name">The name of the storage to create.</param>
    /// <returns>An <see cref="ICompoundStorage"/> object representing the storage.</returns>
    ICompoundStorage CreateSubStorage(string name);

    /// <summary>
    /// Determines whether the specified item exists within the storage.
    /// </summary>
    /// <param name="name">The name of the item to check for existence.</param>
    /// <returns><c>true</c> if the specified item exists within the storage.</returns>
    bool Exists(string name);

    /// <summary>
    /// Commits changes made to this storage.
    /// </summary>
    void Commit();

    /// <summary>
    /// Gets the names of the streams of this storage.
    /// </summary>
    string[] GetStreamNames();

    /// <summary>
    /// Gets the names of the substorages of this storage.
    /// </summary>
    string[] GetStorageNames();

    /// <summary>
    /// Gets the name of this storage.
    /// </summary>
    string GetName();

    /// <summary>
    /// Adds the specified storage to this storage.
    /// </summary>
    /// <param name="targetStorage">The storage to add.</param>
    void Add(ICompoundStorage targetStorage);

    /// <summary>
    /// Adds the specified stream to this storage.
    /// </summary>
    /// <param name="dest">The stream to add.</param>
    void Add(CompoundEntry dest);
}
