/*
 * Reads property values by reflection from each item of a collection in turn, like a cursor:
 * GetNext moves the enumerator forward, and both GetValue overloads read from its current item,
 * either by position in the property array or by name through a lookup table. Reset starts a new
 * enumeration, and the current item is valid only after GetNext has returned true.
 */
using System.Collections;
using System.Reflection;

internal class ObjectPropertyReader : ObjectDescriptorBase
{
    internal string[]               PropertyNames;
    internal ICollection            Source;

    private Hashtable               PropertiesHash;
    private IEnumerator             collectionEnumerator;
    private PropertyInfo[]          propertiesInfo;

    internal ObjectPropertyReader(ICollection collection, PropertyInfo[] properties)
    {
        Source = collection;
        propertiesInfo = properties;
        PropertyNames = new string[propertiesInfo.Length];
        PropertiesHash = new Hashtable(propertiesInfo.Length);

        for(int index = 0; index < properties.Length; ++index)
        {
            PropertyNames[index] = properties[index].Name;
            // Hashtable.Add throws on a repeated key, so the property array must not contain two
            // properties with the same name.
            PropertiesHash.Add(properties[index].Name, properties[index]);
        }

        collectionEnumerator = Source.GetEnumerator();
    }
 
    #region ObjectDescriptorBase Members
    public string[] GetPropertiesInfo()
    {
        return PropertyNames;
    }

    public int GetCount()
    {
        return Source.Count;
    }

    public void Reset()
    {
        collectionEnumerator = Source.GetEnumerator();
    }

    public object GetValue(int ordinal)
    {
        return propertiesInfo[ordinal].GetValue(collectionEnumerator.Current, null);
    }

    public object GetValue(string propName)
    {
        // An unknown name gives a null lookup, and the call then fails instead of returning a
        // value.
        return ((PropertyInfo)PropertiesHash[propName]).GetValue(collectionEnumerator.Current, null);
    }

    public bool GetNext()
    {
        if(collectionEnumerator == null)
        {
            return false;
        }

        return collectionEnumerator.MoveNext();
    }
    #endregion
}
