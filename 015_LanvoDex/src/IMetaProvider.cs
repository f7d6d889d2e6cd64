/*
 * Gets one NamedReference by name and value, or all references as an ArrayList.
 */
using System.Collections;

internal interface IMetaProvider
{
    NamedReference GetReference(string name, string value);

    ArrayList GetReferences();
}
