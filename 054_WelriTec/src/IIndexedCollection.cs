#nullable disable
using System.Collections;

internal interface IIndexedCollection
{
    /// <summary>
    /// <para>Gets the key of the item at the specified index.</para>
    /// </summary>
    /// <param name="index"><para>
    /// The item index.
    /// </para></param>
    /// <returns>
    /// <para>The key of the item at the specified index.</para>
    /// </returns>
    string GetKey(int index);

    /// <summary>
    /// <para>Gets an <see cref="T:System.Collections.IList"></see> object that contains all the keys
    /// of the collection.</para>
    /// </summary>
    /// <value>
    /// <para><value>
    /// An <see cref="T:System.Collections.IList"></see> object containing all the object's keys.
    /// </value></para>
    /// </value>
    [System.Runtime.CompilerServices.SpecialName]
    System.Collections.ArrayList Keys();

    /// <summary>
    /// <para>Gets maximum length of all keys.</para>
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    string Label();

    /// <summary>
    /// <para>Gets all characters that used in keys.</para>
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    string KeyCharacters();
}
