using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

/// <summary>
/// Option escher record: this contains the property table for a single shape.
/// </summary>
internal partial class EscherOptRecord : OfficeArtRecord
{
    private RecordIndex properties;

    private ShapeFlags flagsRecord;

    // The text id property (lTxid, 128): the entry ShapeRecordBuilder reads as its shape option and SetShapeOptionValue writes.
    private int selectedPropertyId = 128;

    /// <summary>
    /// Gets the flags record of the property table.
    /// </summary>
    internal ShapeFlags GetFlagsRecord()
    {
        if (this.flagsRecord == null)
        {
            this.flagsRecord = new ShapeFlags(this.properties, 511);
        }
        return this.flagsRecord;
    }

    /// <summary>
    /// Gets the blip property, or null if there is none.
    /// </summary>
    internal FlaggedRecord GetBlipPropertyOrNull()
    {
        if (this.properties.ContainsKey(260))
        {
            return this.properties[260] as FlaggedRecord;
        }
        return null;
    }

    internal FlaggedRecord GetPropertyOrNull()
    {
        FlaggedRecord result = null;
        if (this.properties.ContainsKey(this.selectedPropertyId))
        {
            result = this.properties[this.selectedPropertyId] as FlaggedRecord;
        }
        return result;
    }

    /// <summary>
    /// Gets the properties.
    /// </summary>
    internal RecordIndex GetProperties()
    {
        return this.properties;
    }

    /// <summary>
    /// Sets the properties.
    /// </summary>
    internal void SetProperties(RecordIndex table)
    {
        this.properties = table;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:EscherOptRecord"/> class.
    /// </summary>
    /// <param name="document">The document.</param>
    internal EscherOptRecord(Document document)
        : base(MSOFBT.msofbtOPT, 3, document)
    {
        this.properties = new RecordIndex();
    }

    /// <summary>
    /// Called when [load].
    /// </summary>
    /// <param name="stream">The stream.</param>
    protected override void ReadBody(Stream stream)
    {
        this.properties.Clear();
        this.properties.LoadRecords(stream, this.GetHeader().Instance, this.GetHeader().Length);
    }

    /// <summary>
    /// Called when [save].
    /// </summary>
    /// <param name="stream">The stream.</param>
    protected override void WriteBody(Stream stream)
    {
        this.GetHeader().Instance = this.GetPropertyCount();
        this.properties.ReadEntries(stream);
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns></returns>
    internal override OfficeArtRecord Duplicate()
    {
        EscherOptRecord clone = new EscherOptRecord(this.document);
        foreach (EscherPropertyBase property in this.properties.Values)
        {
            clone.properties.AddEntry(property);
        }
        clone.document = this.document;
        return clone;
    }

    /// <summary>
    /// Disposes this instance.
    /// </summary>
    internal override void Reset2()
    {
        base.Reset2();
        if (this.properties != null)
        {
            this.properties.Clear();
            this.properties = null;
        }
    }

    /// <summary>
    /// Gets the property value.
    /// </summary>
    /// <param name="propertyId">The property id.</param>
    /// <returns></returns>
    public uint GetPropertyValue(int propertyId)
    {
        if (this.GetProperties().ContainsKey(propertyId))
        {
            FlaggedRecord record = this.GetProperties()[propertyId] as FlaggedRecord;
            if (record != null)
            {
                return record.FlagValue();
            }
        }
        return uint.MaxValue;
    }

    /// <summary>
    /// Sets the property value.
    /// </summary>
    /// <param name="propertyId">The property id.</param>
    /// <param name="value">The value.</param>
    internal void SetPropertyValue(int propertyId, uint value)
    {
        if (this.properties.ContainsKey(propertyId))
        {
            (this.properties[propertyId] as FlaggedRecord).FlagValue(value);
            return;
        }
        this.properties.Add(propertyId, new FlaggedRecord(propertyId, false, value));
    }

    /// <summary>
    /// Gets the property as its raw value.
    /// </summary>
    /// <param name="propertyId">The property id.</param>
    /// <returns></returns>
    public byte[] GetPropertyBytes(int propertyId)
    {
        if (this.GetProperties().ContainsKey(propertyId))
        {
            BinaryBlip data = (BinaryBlip)this.GetProperties()[propertyId];
            return data.Data;
        }
        return null;
    }

    /// <summary>
    /// Gets the property count.
    /// </summary>
    /// <returns></returns>
    private int GetPropertyCount()
    {
        int num = 0;
        foreach (EscherPropertyBase property in this.properties.Values)
        {
            if (property.Id() < 10000)
            {
                num++;
            }
        }
        return num;
    }
}
