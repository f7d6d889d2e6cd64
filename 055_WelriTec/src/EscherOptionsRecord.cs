/*
 * Holds the property table of an options record, keyed by integer property id, and moves it to and
 * from a stream. ReadContents clears the table and refills it from the stream using the header's
 * instance and length. WriteContents first stamps the count of properties below id 10000 into the
 * header instance and then writes the properties. The accessors read or set simple values by id,
 * fetch binary data, and lazily wrap the table in an OptionsTable. ReleaseEntries empties and
 * drops the table, so it must be the last call made on the record.
 */
using WelriTec.Collections;
using System.IO;

internal partial class EscherOptionsRecord : EscherRecord2
{
    internal OptionsTable Options()
    {
        // The wrapper is built on the first call and then cached, so a table set later through
        // SetPropertyTable is not rewrapped.
        if (m_optionsTable == null)
        {
            m_optionsTable = new OptionsTable(m_properties, 511);
        }
        return m_optionsTable;
    }

    internal EscherSimpleProperty GetPrimaryProperty()
    {
        if (m_properties.ContainsKey(260))
        {
            // Returns null when id 260 holds a property that is not a simple one.
            return m_properties[260] as EscherSimpleProperty;
        }
        return null;
    }

    internal EscherSimpleProperty GetNamedProperty()
    {
        EscherSimpleProperty property = null;
        if (m_properties.ContainsKey(m_namedPropertyId))
        {
            property = m_properties[m_namedPropertyId] as EscherSimpleProperty;
        }
        return property;
    }

    internal PropertyCollection GetPropertyTable()
    {
        return m_properties;
    }

    internal void SetPropertyTable(PropertyCollection value)
    {
        m_properties = value;
    }

    internal EscherOptionsRecord(WelriTec.Document doc) : base(WelriTec.Core.Escher.MSOFBT.msofbtOPT, 3, doc)
    {
        m_properties = new PropertyCollection();
    }

    protected override void ReadContents(Stream stream)
    {
        // Clearing first keeps a second read from mixing in properties left over from an earlier
        // read.
        m_properties.Clear();
        m_properties.ReadProperties(stream, GetHeader().GetInstance(), GetHeader().GetLength());
    }

    protected override void WriteContents(Stream stream)
    {
        // Example: properties with ids 4, 260 and 10001 give an instance of 2, because ids of
        // 10000 or more are left out of the count.
        GetHeader().SetInstance(GetPropertyCount());
        m_properties.WriteProperties(stream);
    }

    internal override EscherRecord2 CloneRecord()
    {
        EscherOptionsRecord record = new EscherOptionsRecord(m_doc);
        EscherProperty current = null;
        // The clone's constructor gives it its own collection, which is filled with each property
        // of this record in enumeration order.
        foreach (EscherProperty property in m_properties.Values)
        {
            current = property;
            record.m_properties.AddProperty(current);
        }
        record.m_doc = m_doc;
        return record;
    }

    internal override void ReleaseEntries()
    {
        base.ReleaseEntries();
        if (m_properties != null) {
            m_properties.Clear();
            m_properties = null;
        }
    }

    public uint GetPropertyValue(int propertyId)
    {
        EscherSimpleProperty property = default;
        if (m_properties.ContainsKey(propertyId))
        {
            property = m_properties[propertyId] as EscherSimpleProperty;
        }
        else if (GetPropertyTable().ContainsKey(propertyId))
        {
            property = GetPropertyTable()[propertyId] as EscherSimpleProperty;
        }
        // A missing id, or an id whose property is not simple, yields uint.MaxValue.
        if (property == null)
            return uint.MaxValue;
        return property.GetValue();
    }

    internal void SetPropertyValue(int propertyId, uint value)
    {
        if (m_properties.ContainsKey(propertyId))
        {
            (m_properties[propertyId] as EscherSimpleProperty).SetValue(value);
        }
        else
        {
            // An unknown id gets a new simple property that holds the given value.
            m_properties.Add(propertyId, new EscherSimpleProperty(propertyId, false, value));
        }
    }

    public byte[] GetComplexData(int propertyId)
    {
        if (GetPropertyTable().ContainsKey(propertyId))
        {
            // The cast throws if the property stored under this id is not a BinaryValue. An absent
            // id returns null.
            BinaryValue data = (BinaryValue)GetPropertyTable()[propertyId];
            return data.GetData();
        }
        return null;
    }

    private int GetPropertyCount()
    {
        int count = 0;
        foreach (EscherProperty property in m_properties.Values)
        {
            if ((property as EscherProperty).GetId() >= 10000) continue;
            count++;
        }
        return count;
    }
}
