/*
 * Holds a shape's property table as a PropertyCollection keyed by property number. ReadContent
 * refills the collection from the record body. WriteContent first sets the header instance to the
 * number of properties with an id below 1000, then writes the collection. Lookups return
 * UInt32.MaxValue or null when a key is missing.
 */
using System;
using System.IO;

using WelriTec.Core.Escher;

/// <summary>
/// This record contains the shape property table.
/// </summary>
internal partial class OptionsRecord : EscherRecord
{
    private PropertyCollection propertiesSaved;

    #region Public Methods

    /// <summary>
    /// Returns UInt32.MaxValue when the key is absent or the entry is not a PropertyValue, so a
    /// stored value of MaxValue looks the same as a missing one.
    /// </summary>
    public uint GetPropertyValue(Int32 propertyNumber)
    {
        if (Properties.ContainsKey(propertyNumber))
        {
            PropertyValue property = Properties[propertyNumber] as PropertyValue;
            if (property != null)
            {
                return property.Value;
            }
        }

        return UInt32.MaxValue;
    }

    public byte[] GetComplexPropertyData(Int32 propertyNumber)
    {
        if (Properties.ContainsKey(propertyNumber))
        {
            // The entry under this key must be a ComplexProperty, or the cast throws.
            ComplexProperty prop = (ComplexProperty)Properties[propertyNumber];
            return prop.Data;
        }
        return null;
    }

    #endregion

    #region Constructor
    /// <summary>
    /// Default Constructor
    /// </summary>
    internal OptionsRecord()
        : base(MSOFBT.msofbtOPT, 3)
    {
        propertiesSaved = new PropertyCollection();
    }
    #endregion

    #region Protected Methods

    protected override void ReadContent(Stream stream)
    {
        // Cleared first so that reading again replaces the old properties instead of merging with
        // them.
        propertiesSaved.Clear();
        propertiesSaved.Read(stream, Header.Length);
    }

    protected override void WriteContent(Stream stream)
    {
        // Must be set before the collection is written, because the header depends on the current
        // property count.
        Header.Instance = GetNumberOfProperties();
        propertiesSaved.Write(stream);
    }
    #endregion

    #region Internal Methods

    internal override void Release()
    {
        base.Release();
        if (propertiesSaved != null)
        {
            propertiesSaved.Clear();
            // After this call Properties returns null, so lookups and writes no longer have a
            // collection to use.
            propertiesSaved = null;
        }
    }
    #endregion


    #region Private methods

    private Int32 GetNumberOfProperties()
    {
        Int32 propCount = 0;
        
        foreach (OptionProperty cur in propertiesSaved.Values)
        {
            // Only ids below 1000 are counted; entries with higher ids are still written but are
            // left out of the header count.
            if (cur.Id < 1000)
                propCount++;
        }

        return propCount;
    }

    #endregion

    #region Properties Internal

    internal PropertyValue PictureBlipProperty
    {
        get
        {
            if (propertiesSaved.ContainsKey(260))
            {
                return propertiesSaved[260] as PropertyValue;
            }
            return null;
        }
    }

    internal PropertyValue BlipProperty
    {
        get
        {
            PropertyValue returnValue = null;

            // The key comes from BlipPropertyId. The result is null when the key is absent or the
            // entry is not a PropertyValue.
            Int32 key = BlipPropertyId;
            if (propertiesSaved.ContainsKey(key))
            {
                returnValue = propertiesSaved[key] as PropertyValue;
            }

            return returnValue;
        }
    }

    internal PropertyCollection Properties
    {
        get { return propertiesSaved; }
        set { propertiesSaved = value; }
    }

    #endregion

    #region Overriden methods

    /// <summary>
    /// Clone
    /// </summary>
    internal override EscherRecord Clone()
    {
        OptionsRecord copyRec = new OptionsRecord();

        // The new collection holds the same OptionProperty objects, so changing a property through
        // the copy also changes it here.
        foreach (OptionProperty escherProperty in propertiesSaved.Values)
        {
            copyRec.propertiesSaved.Add(escherProperty);
        }

        return copyRec;
    }



    #endregion

}
