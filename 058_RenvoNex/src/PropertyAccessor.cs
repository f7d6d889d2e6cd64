/*
 * Reads and writes a fixed set of properties in a PropertyBag2 that the accessor owns. Each binary
 * getter returns null when its property is absent. The string getter prefers the Unicode entry
 * over the ANSI entry and returns an empty string when neither is present.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

internal class PropertyAccessor
{
    [global::System.Runtime.CompilerServices.SpecialName]
    internal byte[] GetBinaryValue()
    {
        if (!this.properties.Contains(ConstantHolder.SearchKey))
        {
            return null;
        }
        return this.properties.GetProperty(ConstantHolder.SearchKey).GetBinaryData();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal string GetStringValue()
    {
        if (this.properties.Contains(ConstantHolder.AddressTypeUnicode))
        {
            return this.properties.GetProperty(ConstantHolder.AddressTypeUnicode).GetStringData();
        }
        if (this.properties.Contains(ConstantHolder.AddressTypeAnsi))
        {
            return this.properties.GetProperty(ConstantHolder.AddressTypeAnsi).GetStringData();
        }
        return string.Empty;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal void SetStringValue(string value)
    {
        // Only updates a property that already exists, choosing the Unicode entry first; if
        // neither entry exists, nothing is written. The Unicode entry gets UTF-16 bytes, and the
        // ANSI entry gets ASCII bytes, in which non-ASCII characters become '?'.
        if (this.properties.Contains(ConstantHolder.AddressTypeUnicode))
        {
            this.properties.GetProperty(ConstantHolder.AddressTypeUnicode).SetData(Encoding.Unicode.GetBytes(value));
        }
        else if (this.properties.Contains(ConstantHolder.AddressTypeAnsi))
        {
            this.properties.GetProperty(ConstantHolder.AddressTypeAnsi).SetData(Encoding.ASCII.GetBytes(value));
        }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal byte[] GetBlobValue()
    {
        if (!this.properties.Contains(ConstantHolder.RecordKey))
        {
            return null;
        }
        return this.properties.GetProperty(ConstantHolder.RecordKey).GetBinaryData();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal byte[] GetExtraBlobValue()
    {
        if (!this.properties.Contains(ConstantHolder.StoreRecordKey))
        {
            return null;
        }
        return this.properties.GetProperty(ConstantHolder.StoreRecordKey).GetBinaryData();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal PropertyBag2 GetPropertyBag()
    {
        return this.properties;
    }

    /// <summary>
    /// Created together with the accessor and handed out by GetPropertyBag, so callers change this
    /// same bag.
    /// </summary>
    private readonly PropertyBag2 properties = new PropertyBag2();
}
