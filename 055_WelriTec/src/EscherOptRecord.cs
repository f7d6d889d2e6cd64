/*
 * Holds a shape's property table as an AnchorLink keyed by numeric id, and moves it between a
 * stream and memory. ReadData clears the table and refills it from the stream using the header's
 * instance and length. WriteData first stores in the header instance the number of entries whose
 * Id is below 10000, then writes the table. Typed getters and setters look entries up by id, and
 * Clone builds a new record on the same document with every entry added again.
 */
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

internal class EscherOptRecord : EscherRecord
{
    /// <summary>
    /// Replaceable through the Properties setter and set to null by ReleaseResources.
    /// </summary>
    private AnchorLink OPTDictionary;
    private ComplexPropertyBlock _Composer;

    internal EscherOptRecord(Document doc)
        : base(MSOFBT.msofbtOPT, 3, doc)
    {
        OPTDictionary = new AnchorLink();
    }

    protected override void ReadData(Stream imgStream)
    {
        OPTDictionary.Clear();
        OPTDictionary.ReadProperties(imgStream, Header.Instance, Header.Length);
    }

    protected override void WriteData(Stream imgStream)
    {
        Header.SetInstance(GetPropertyCount());
        OPTDictionary.WriteProperties(imgStream);
    }

    internal ComplexPropertyBlock ComplexPropertyBlock
    {
        get
        {
            // Built on first access over the table present at that moment and cached, so a table
            // set later through Properties is not picked up by an existing block.
            if (_Composer == null) _Composer = new ComplexPropertyBlock(OPTDictionary, 511);
            return _Composer;
        }
    }

    internal EscherProperty GetPrimaryProperty()
    {
        if (OPTDictionary.ContainsKey(260))
            return OPTDictionary[260] as EscherProperty;
        return null;
    }

    internal EscherProperty GetSecondaryProperty()
    {
        EscherProperty pictureId = null;
        if (OPTDictionary.ContainsKey(SecondaryPropertyId))
        {
            pictureId = OPTDictionary[SecondaryPropertyId] as EscherProperty;
        }
        return pictureId;
    }

    internal AnchorLink Properties
    {
        get
        {
            return OPTDictionary;
        }
        set
        {
            OPTDictionary = value;
        }
    }

    internal override EscherRecord Clone()
    {
        EscherOptRecord pictureData = new EscherOptRecord(document);
        EscherPropertyBase entry = null;
        foreach (object o in OPTDictionary.Values)
        {
            entry = (EscherPropertyBase)o;
            // Each existing entry object is handed to the new table's AddProperty, in the order
            // Values yields them.
            pictureData.OPTDictionary.AddProperty(entry);
        }
        pictureData.document = document;
        return pictureData;
    }

    /// <summary>
    /// Releases the property table.
    /// </summary>
    internal override void ReleaseResources()
    {
        base.ReleaseResources();
        // Once released the table is null, so members that read it must not be called afterwards.
        if (OPTDictionary != null)
        {
            OPTDictionary.Clear();
            OPTDictionary = null;
        }
    }

    /// <summary>
    /// Returns the value of the specified property.
    /// </summary>
    /// <param name="propertyId">The property identifier.</param>
    public uint GetUInt(int propertyId)
    {
        // uint.MaxValue is the not-found result, both when the id is absent and when its entry is
        // not an EscherProperty.
        if (Properties.ContainsKey(propertyId))
        {
            EscherProperty prop = Properties[propertyId] as EscherProperty;
            if (prop != null)
                return prop.GetValue();
        }
        return uint.MaxValue;
    }

    /// <summary>
    /// Sets the value of the specified property.
    /// </summary>
    /// <param name="propertyId">The property identifier.</param>
    /// <param name="value">The value.</param>
    internal void SetUInt(int propertyId, uint value)
    {
        // Existing entries are updated in place; a new id gets a new EscherProperty with its flag
        // argument false.
        if (OPTDictionary.ContainsKey(propertyId))
            (OPTDictionary[propertyId] as EscherProperty).SetValue(value);
        else 
            OPTDictionary.Add(propertyId, new EscherProperty(propertyId, false, value));
    }

    /// <summary>
    /// Returns the value  of the complex property.
    /// </summary>
    /// <param name="propertyId">The property identifier.</param>
    public byte[] GetBinary(int propertyId)
    {
        if (Properties.ContainsKey(propertyId))
        {
            // This is a direct cast, so an entry of another type under this id throws
            // InvalidCastException; an absent id gives null.
            BinaryPropertyValue prop = (BinaryPropertyValue)Properties[propertyId];
            return prop.GetData();
        }
        return null;
    }

    private int GetPropertyCount()
    {
        int size = 0;
        foreach (EscherPropertyBase entry in OPTDictionary.Values)
        {
            // Entries with Id 10000 or more are left out of the count written to the header in
            // WriteData, e.g. ids 4, 260 and 10001 count as 2.
            if (entry.Id >= 10000)
            {
                continue;
            }
            size++;
        }
        return size;
    }
}
