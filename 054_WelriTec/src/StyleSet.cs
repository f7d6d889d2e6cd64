/*
 * Holds six BorderRecord slots, reached either by index or by named properties that each map to a
 * fixed slot. The parameterless constructor fills every slot with a default record. The other
 * constructor slices the records from a byte block in a property collection.
 */
using System;

[CLSCompliant(false)]
internal class StyleSet
{
    private BorderRecord[] styles = new BorderRecord[6];

    internal StyleSet()
    {

        Initialize();
    }

    internal StyleSet(PropertyCollection properties)
    {
        byte[] data;

        // A null collection gives default records, the same as the parameterless constructor.
        if (properties == null)
        {
            Initialize();
            return;
        }
        else
        {
            // Each record takes 4 bytes at offset index * 4, so six records need 24 bytes. A
            // missing block is replaced by a zeroed 24-byte buffer, and the last record reads
            // offsets 20 to 23.
            data = properties.GetBytes(54789);
            if (data == null)
                data = new byte[24];
        }

        for (int iIndex = 0; iIndex < 6; iIndex++)
        {
            styles[iIndex] = new BorderRecord(data, iIndex * 4);
        }
    }

    /// <summary>
    /// There is no range check beyond the array itself, so an index outside 0 to 5 throws
    /// IndexOutOfRangeException.
    /// </summary>
    internal BorderRecord this[int index]
    {
        get
        {
            return styles[index];
        }

        set
        {
            styles[index] = value;
        }
    }

    internal BorderRecord LineStyle
    {
        get
        {
            return styles[1];
        }

        set
        {
            styles[1] = value;
        }
    }

    internal BorderRecord TextStyle
    {
        get
        {
            return styles[3];
        }

        set
        {
            styles[3] = value;
        }
    }

    internal BorderRecord FillStyle
    {
        get
        {
            return styles[0];
        }

        set
        {
            styles[0] = value;
        }
    }

    internal BorderRecord EffectStyle
    {
        get
        {
            return styles[2];
        }

        set
        {
            styles[2] = value;
        }
    }


    internal BorderRecord BackgroundStyle
    {
        get
        {
            return styles[4];
        }

        set
        {
            styles[4] = value;
        }
    }

    internal BorderRecord ObjectStyle
    {
        get
        {
            return styles[5];
        }

        set
        {
            styles[5] = value;
        }
    }

    /// <summary>
    /// Initial this object
    /// </summary>
    void Initialize()
    {
        for (int index = 0; index < 6; index++)
        {
            styles[index] = new BorderRecord();
        }
    }
}
