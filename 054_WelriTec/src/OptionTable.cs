using System;
using System.IO;

using WelriTec.Core.Escher;

/// <summary>
/// Represents a shape properties table record.
/// </summary>
/// <seealso cref="EscherRecord" />
internal class OptionTable : EscherRecord
{
    private PropertyTable properties;

    /// <summary>
    /// Gets the picture blip property.
    /// </summary>
    internal PropertyValue PictureBlip
    {
        get
        {
            if (this.properties.ContainsKey(260))
            {
                return this.properties[260] as PropertyValue;
            }

            return null;
        }
    }

    /// <summary>
    /// Gets the fill blip property.
    /// </summary>
    internal PropertyValue FillBlip
    {
        get
        {
            if (this.properties.ContainsKey(128))
            {
                return this.properties[128] as PropertyValue;
            }

            return null;
        }
    }

    /// <summary>
    /// Gets or sets the properties table.
    /// </summary>
    /// <value>
    /// The properties table.
    /// </value>
    internal PropertyTable Properties
    {
        get
        {
            return this.properties;
        }

        set
        {
            this.properties = value;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OptionTable"/> class.
    /// </summary>
    internal OptionTable()
        : base(MSOFBT.msofbtOPT, 3)
    {
        this.properties = new PropertyTable();
    }

    /// <summary>
    /// Reads the complex structure from a specified stream.
    /// </summary>
    /// <param name="stream">The stream to read.</param>
    protected override void ReadPayload(Stream stream)
    {
        this.properties.Clear();
        this.properties.a(stream, this.x().g());
    }

    /// <summary>
    /// Writes the complex structure to a specified stream.
    /// </summary>
    /// <param name="stream">The stream to write to.</param>
    protected override void WritePayload(Stream stream)
    {
        this.x().b(this.GetPropertyCount());
        this.properties.a(stream);
    }

    /// <summary>
    /// Clones this instance of the Escher record.
    /// </summary>
    /// <returns>
    /// New cloned instance of this Escher record.
    /// </returns>
    internal override EscherRecord Clone()
    {
        OptionTable clone = new OptionTable();
        foreach (PropertyEntry op in this.properties.Values)
        {
            clone.properties.a(op);
        }

        return clone;
    }

    /// <summary>
    /// Clears any references from this instances.
    /// </summary>
    internal override void ResetData()
    {
        base.ResetData();

        if (this.properties != null)
        {
            this.properties.Clear();
            this.properties = null;
        }
    }

    /// <summary>
    /// Gets the integral type property.
    /// </summary>
    /// <param name="propId">The property id.</param>
    /// <returns>The property value, or <see cref="UInt32.MaxValue"/> if it is absent.</returns>
    public uint GetPropertyValue(int propId)
    {
        if (this.Properties.ContainsKey(propId))
        {
            PropertyValue opt = this.Properties[propId] as PropertyValue;
            if (opt != null)
            {
                return opt.b();
            }
        }

        return UInt32.MaxValue;
    }

    /// <summary>
    /// Gets the byte array type property.
    /// </summary>
    /// <param name="propId">The property id.</param>
    /// <returns>The property bytes, or <c>null</c> if it is absent.</returns>
    public byte[] GetPropertyBytes(int propId)
    {
        if (this.Properties.ContainsKey(propId))
        {
            BlipData complexOpt = (BlipData)this.Properties[propId];
            return complexOpt.b();
        }

        return null;
    }

    /// <summary>
    /// Counts the properties whose id is below 1000.
    /// </summary>
    /// <returns>The number of such properties.</returns>
    private int GetPropertyCount()
    {
        int fixedSize = 0;
        foreach (PropertyEntry op in this.properties.Values)
        {
            if (op.c() < 1000)
            {
                fixedSize++;
            }
        }

        return fixedSize;
    }
}
