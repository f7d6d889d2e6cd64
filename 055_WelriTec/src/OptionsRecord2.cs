/*
 * Holds an escher options record's property table, read from a stream using the header's instance
 * and length, and written back after the header instance is set to a count of the properties.
 * Callers read and change entries by id through GetValue, SetValue and GetComplexData, or replace
 * the whole table with SetProperties. SetProperties also drops the cached PropertyBlock, so Block
 * rebuilds it from the new table. Reset clears and releases the table.
 */
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

/// <summary>
/// A properties table record. This holds a collection of escher properties, each of which has
/// an id and a value.
/// </summary>
internal class OptionsRecord2 : EscherRecord
{
    /// <summary>
    /// Replaced by SetProperties, and cleared and set to null by Reset; every accessor below reads
    /// this field directly.
    /// </summary>
    private PropertyTable properties;
    private PropertyBlock cachedBlock;

    internal PropertyBlock Block
    {
        get
        {
            if (cachedBlock == null)
            {
                // Built once from the current table; a later SetProperties call clears this cached
                // block so it is rebuilt.
                cachedBlock = new PropertyBlock(properties, 511);
            }
            return cachedBlock;
        }
    }

    internal SimpleProperty PictureEntry
    {
        get
        {
            // Yields null both when id 260 is absent and when its entry is not a SimpleProperty.
            if (properties.ContainsKey(260))
            {
                return properties[260] as SimpleProperty;
            }
            return null;
        }
    }

    internal SimpleProperty LookupEntry
    {
        get
        {
            SimpleProperty entry = null;
            if (properties.ContainsKey(LookupId))
            {
                entry = properties[LookupId] as SimpleProperty;
            }
            return entry;
        }
    }

    internal PropertyTable Properties
    {
        get { return properties; }
    }

    internal void SetProperties(PropertyTable table)
    {
        properties = table;
        cachedBlock = null;
    }

    internal OptionsRecord2(Document document) :
        base(MSOFBT.msofbtOPT, 3, document)
    {
        properties = new PropertyTable();
    }

    protected override void ReadFrom(Stream stream)
    {
        // Cleared first so entries from an earlier read don't survive; Read gets the header
        // instance, which WriteTo sets to the property count.
        properties.Clear();
        properties.Read(stream, GetHeader().GetInstance(), GetHeader().GetLength());
    }

    protected override void WriteTo(Stream stream)
    {
        // Only ids below 10000 are counted; for example, a table holding ids 260 and 10001 gives
        // an instance of 1.
        GetHeader().SetInstance(GetPropertyCount());
        properties.Write(stream);
    }

    /// <summary>
    /// Returns a deep copy of the record.
    /// </summary>
    /// <returns>the escher record</returns>
    internal override EscherRecord Clone()
    {
        OptionsRecord2 copy = new OptionsRecord2(ImageContainer);
        EscherProperty property = null;
        foreach (object item in properties.Values)
        {
            property = (EscherProperty)item;
            copy.properties.AddProperty(property);
        }
        copy.ImageContainer = ImageContainer;
        return copy;
    }

    /// <summary>
    /// Eliminates references
    /// </summary>
    internal override void Reset()
    {
        base.Reset();
        if (properties != null)
        {
            properties.Clear();
            properties = null;
        }
    }

    public uint GetValue(int id)
    {
        if (Properties.ContainsKey(id))
        {
            SimpleProperty property = Properties[id] as SimpleProperty;
            if (property != null)
            {
                return property.GetValue();
            }
        }
        // uint.MaxValue stands for both a missing id and a non-simple entry, so a stored value of
        // uint.MaxValue looks the same as absence.
        return uint.MaxValue;
    }

    internal void SetValue(int id, uint value)
    {
        // An existing entry is updated in place; otherwise a new SimpleProperty is added with
        // false as its second argument.
        if (properties.ContainsKey(id))
        {
            (properties[id] as SimpleProperty).SetValue(value);
            return;
        }
        properties.Add(id, new SimpleProperty(id, false, value));
    }

    public byte[] GetComplexData(int id)
    {
        if (Properties.ContainsKey(id))
        {
            BinaryBlob blob = (BinaryBlob)(object)Properties[id];
            return blob.GetData();
        }
        // A missing id yields null rather than an empty array.
        return null;
    }

    private int GetPropertyCount()
    {
        int count = 0;
        foreach (object item in properties.Values)
        {
            EscherProperty property = item as EscherProperty;
            if (property.GetId() < 10000)
            {
                count++;
            }
        }
        return count;
    }
}
