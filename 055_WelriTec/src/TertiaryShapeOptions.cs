/*
 * Keeps shape options in a table of Escher properties keyed by numeric id, reads and writes that
 * table as a record body, and exposes fixed ids as uint getters and setters. Getters go through
 * GetPropertyValue, which returns uint.MaxValue when a property is absent or not simple. Setters
 * go through SetPropertyValue, which adds a simple property when the id is missing. The boolean
 * accessors each read or change bits of the flags property at id 959, and SetFlagBit falls back to
 * DefaultFlags when that property reads as uint.MaxValue. Before writing, the header instance is
 * set to the number of properties whose id is below 10000.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using WelriTec;
using WelriTec.Core.Escher;

internal partial class TertiaryShapeOptions : EscherRecord
{
    /// <summary>
    /// Base value that SetFlagBit uses whenever the flags property reads as uint.MaxValue, which is
    /// also what GetPropertyValue returns when id 959 is absent.
    /// </summary>
    private const uint DefaultFlags = 2181562368u;

    [SpecialName]
    internal PropertyBlock Store()
    {
        // The block is created once over propertyMap; a later SetProperties clears it so it is
        // rebuilt over the new table.
        if (cachedStore == null) {
            cachedStore = new PropertyBlock(propertyMap, 511);
        }
        return cachedStore;
    }

    [SpecialName]
    internal PropertyTable Properties()
    {
        return propertyMap;
    }

    [SpecialName]
    internal void SetProperties(PropertyTable properties)
    {
        propertyMap = properties;
        cachedStore = null;
    }

    [SpecialName]
    public uint ShapeLeft()
    {
        // An absent id 911 yields uint.MaxValue, so a caller cannot tell it apart from a stored
        // value of all ones; the other uint getters work the same way.
        return GetPropertyValue(911);
    }

    [SpecialName]
    public void ShapeLeft(uint value)
    {
        SetPropertyValue(911, value);
    }

    [SpecialName]
    public uint ShapeTop()
    {
        return GetPropertyValue(912);
    }

    [SpecialName]
    public void ShapeTop(uint value)
    {
        SetPropertyValue(912, value);
    }

    [SpecialName]
    public uint ShapeRight()
    {
        return GetPropertyValue(913);
    }

    [SpecialName]
    public void ShapeRight(uint value)
    {
        SetPropertyValue(913, value);
    }

    [SpecialName]
    public uint ShapeBottom()
    {
        return GetPropertyValue(914);
    }

    [SpecialName]
    public void ShapeBottom(uint value)
    {
        SetPropertyValue(914, value);
    }

    [SpecialName]
    public uint FillColor()
    {
        return GetPropertyValue(1343);
    }

    [SpecialName]
    public void FillColor(uint value)
    {
        SetPropertyValue(1343, value);
    }

    [SpecialName]
    public uint LineWidth()
    {
        return GetPropertyValue(447);
    }

    [SpecialName]
    public void LineWidth(uint value)
    {
        SetPropertyValue(447, value);
    }

    /// <summary>
    /// Reads and writes the same id, 1343, as FillColor, so both pairs always see the same value.
    /// </summary>
    [SpecialName]
    public uint ReadFillColor()
    {
        return GetPropertyValue(1343);
    }

    [SpecialName]
    public void SetFillColorValue(uint value)
    {
        SetPropertyValue(1343, value);
    }

    [SpecialName]
    public uint Flags()
    {
        return GetPropertyValue(959);
    }

    [SpecialName]
    public void SetFlags(uint value)
    {
        SetPropertyValue(959, value);
    }

    [SpecialName]
    internal bool IsVisible()
    {
        // True when bit 15 is set; otherwise true only when bit 31 is clear. For example, flags
        // 0x00000000 give true, 0x80000000 give false, and an absent flags property
        // (uint.MaxValue) gives true through bit 15.
        if ((Flags() >> 15 & 1u) != 0) {
            return true;
        }
        return (Flags() >> 31 & 1u) == 0;
    }

    [SpecialName]
    internal void SetVisible(bool value)
    {
        // Writes only bit 15; bit 31, which IsVisible also checks, is left as it was.
        SetFlagBit(32768u, value);
    }

    [SpecialName]
    internal bool IsLocked()
    {
        // Reads a single bit, as the getters below do; an absent flags property reads as
        // uint.MaxValue, so every such bit test returns true.
        return (Flags() >> 14 & 1u) != 0;
    }

    [SpecialName]
    internal void SetLocked(bool value)
    {
        SetFlagBit(16384u, value);
    }

    [SpecialName]
    internal bool IsSelectable()
    {
        return (Flags() >> 13 & 1u) != 0;
    }

    [SpecialName]
    internal void SetSelectable(bool value)
    {
        SetFlagBit(8192u, value);
    }

    [SpecialName]
    internal bool IsFlippedHorizontally()
    {
        return (Flags() >> 12 & 1u) != 0;
    }

    [SpecialName]
    internal void SetFlippedHorizontally(bool value)
    {
        SetFlagBit(4096u, value);
    }

    [SpecialName]
    internal bool IsFlippedVertically()
    {
        return (Flags() >> 11 & 1u) != 0;
    }

    [SpecialName]
    internal void SetFlippedVertically(bool value)
    {
        SetFlagBit(2048u, value);
    }

    [SpecialName]
    internal bool IsBackground()
    {
        return (Flags() >> 10 & 1u) != 0;
    }

    [SpecialName]
    internal void SetBackground(bool value)
    {
        SetFlagBit(1024u, value);
    }

    [SpecialName]
    internal bool IsAnchored()
    {
        // Same pattern as IsVisible: bit 9 set gives true; otherwise the result is true only when
        // bit 25 is clear. SetAnchored writes bit 9 alone.
        if ((Flags() >> 9 & 1u) != 0) {
            return true;
        }
        return (Flags() >> 25 & 1u) == 0;
    }

    [SpecialName]
    internal void SetAnchored(bool value)
    {
        SetFlagBit(512u, value);
    }

    [SpecialName]
    internal bool IsPrintable()
    {
        return (Flags() >> 8 & 1u) != 0;
    }

    [SpecialName]
    internal void SetPrintable(bool value)
    {
        SetFlagBit(256u, value);
    }

    [SpecialName]
    internal bool IsFilled()
    {
        return (Flags() >> 7 & 1u) != 0;
    }

    [SpecialName]
    internal void SetFilled(bool value)
    {
        SetFlagBit(128u, value);
    }

    [SpecialName]
    internal bool IsLineVisible()
    {
        return (Flags() >> 6 & 1u) != 0;
    }

    [SpecialName]
    internal void SetLineVisible(bool value)
    {
        SetFlagBit(64u, value);
    }

    [SpecialName]
    internal bool IsShadowed()
    {
        return (Flags() >> 5 & 1u) != 0;
    }

    [SpecialName]
    internal void SetShadowed(bool value)
    {
        SetFlagBit(32u, value);
    }

    [SpecialName]
    internal bool IsTextVisible()
    {
        return (Flags() >> 4 & 1u) != 0;
    }

    [SpecialName]
    internal void SetTextVisible(bool value)
    {
        SetFlagBit(16u, value);
    }

    [SpecialName]
    internal bool IsGrouped()
    {
        return (Flags() >> 3 & 1u) != 0;
    }

    [SpecialName]
    internal void SetGrouped(bool value)
    {
        SetFlagBit(8u, value);
    }

    [SpecialName]
    internal bool IsBehindText()
    {
        return (Flags() >> 2 & 1u) != 0;
    }

    [SpecialName]
    internal void SetBehindText(bool value)
    {
        SetFlagBit(4u, value);
    }

    [SpecialName]
    internal bool IsInFront()
    {
        return (Flags() >> 1 & 1u) != 0;
    }

    [SpecialName]
    internal void SetInFront(bool value)
    {
        SetFlagBit(2u, value);
    }

    [SpecialName]
    internal bool IsPinned()
    {
        return (Flags() & 1u) != 0;
    }

    [SpecialName]
    internal void SetPinned(bool value)
    {
        SetFlagBit(1u, value);
    }

    private void SetFlagBit(uint bit, bool value)
    {
        // If the stored value is all ones, whether because id 959 is missing, not simple, or
        // really stored as all ones, it is replaced by DefaultFlags before the bit is changed. So
        // SetPinned(true) on a record without flags stores DefaultFlags | 1.
        uint flags = Flags();
        if (flags == uint.MaxValue) {
            flags = DefaultFlags;
        }
        SetFlags(value ? (flags | bit) : (flags & ~bit));
    }

    internal TertiaryShapeOptions(Document document) : base(MSOFBT.msofbtTertiaryFOPT, 3, document)
    {
        // The table starts empty, and the Store cache starts unset until the first Store call.
        propertyMap = new PropertyTable();
    }

    protected override void ReadData(Stream stream)
    {
        // Clearing first stops properties from an earlier read on the same record from surviving;
        // Read receives the header's instance and length values.
        propertyMap.Clear();
        propertyMap.Read(stream, Header().GetInstance(), Header().GetLength());
    }

    protected override void WriteData(Stream stream)
    {
        // The count is recomputed on every write, so the instance matches the table as it is now.
        Header().SetInstance(CountStoredProperties());
        propertyMap.Write(stream);
    }

    /// <summary>
    /// Simple properties are copied, so setting a value through one record does not change the
    /// other; other property objects are shared with the source.
    /// </summary>
    internal override EscherRecord Clone()
    {
        TertiaryShapeOptions clone = new TertiaryShapeOptions(ImageContainer);
        using (IEnumerator<EscherProperty> enumerator = propertyMap.Values.GetEnumerator()) {
            while (enumerator.MoveNext()) {
                EscherProperty property = enumerator.Current;
                if (property is SimpleEscherProperty simpleProperty) {
                    // The copy keeps the id and value and passes false, as SetPropertyValue does
                    // when it creates a property.
                    property = new SimpleEscherProperty(simpleProperty.GetId(), false, simpleProperty.GetValue());
                }
                clone.propertyMap.AddProperty(property);
            }
        }
        // The clone is built with ImageContainer as its document argument and is then also given
        // the same ImageContainer.
        clone.ImageContainer = ImageContainer;
        return clone;
    }

    internal override void ReleaseResources()
    {
        base.ReleaseResources();
        // The null check lets this run a second time without failing. After release, any property
        // getter or setter throws, because propertyMap is null.
        if (propertyMap != null) {
            propertyMap.Clear();
            propertyMap = null;
        }
    }

    internal uint GetPropertyValue(int id)
    {
        if (!propertyMap.ContainsKey(id)) {
            return uint.MaxValue;
        }
        // A property stored under this id that is not a SimpleEscherProperty becomes null here,
        // and the method then reports uint.MaxValue just as it would for a missing id.
        SimpleEscherProperty property = propertyMap[id] as SimpleEscherProperty;
        if (property == null) {
            return uint.MaxValue;
        }
        return property.GetValue();
    }

    internal void SetPropertyValue(int id, uint value)
    {
        if (!propertyMap.ContainsKey(id)) {
            propertyMap.Add(id, new SimpleEscherProperty(id, false, value));
            return;
        }
        // If the existing property is not a SimpleEscherProperty, the cast yields null and
        // SetValue throws a NullReferenceException.
        SimpleEscherProperty property = propertyMap[id] as SimpleEscherProperty;
        property.SetValue(value);
    }

    internal byte[] GetComplexData(int id)
    {
        if (!Properties().ContainsKey(id)) {
            return null;
        }
        // Returns null for a missing id; a stored property that is not a BinaryBlob makes the cast
        // throw InvalidCastException.
        return ((BinaryBlob)Properties()[id]).GetData();
    }

    private int CountStoredProperties()
    {
        int count = 0;
        using (IEnumerator<EscherProperty> enumerator = propertyMap.Values.GetEnumerator()) {
            while (enumerator.MoveNext()) {
                EscherProperty property = enumerator.Current as EscherProperty;
                // Properties with an id of 10000 or more stay in the table but are not counted.
                // For example, ids 911, 959 and 10002 give a count of 2.
                if (property.GetId() >= 10000) {
                    continue;
                }
                count++;
            }
        }
        return count;
    }
}
