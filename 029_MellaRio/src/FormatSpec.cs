/*
 * Holds a name, a 14-byte header that both constructors set to the same fixed bytes, and a
 * visibility word where 0 means visible and any other value means hidden.
 */
using System;

internal class FormatSpec
{
    internal string Name;
    internal byte[] Header;
    internal ushort Visibility = 0;
    internal FormatSpec(string name)
    {
        this.Name = name;
        this.Visibility = 0;
        this.Header = new byte[]{0, 0, 1, 0, 1, 0, 0, 0, 0, 0, 2, 0, 16, 0};
    }
    internal bool IsVisible()
    {
        return this.Visibility == 0;
    }
    internal void IsVisible(bool value)
    {
        // The setter only ever writes 0 or 1.
        if (value)
        {
            this.Visibility = 0;
        }
        else
        {
            this.Visibility = 1;
        }
        return;
    }
    internal FormatSpec()
    {
        this.Name = "";
        this.Visibility = 0;
        this.Header = new byte[]{0, 0, 1, 0, 1, 0, 0, 0, 0, 0, 2, 0, 16, 0};
    }
    internal void CopyFrom(FormatSpec source)
    {
        this.Name = source.Name;
        // Header is deep-copied, so the two objects never share the array; a null source header
        // leaves this object's header as it was.
        if (source.Header != null)
        {
            this.Header = new byte[source.Header.Length];
            Array.Copy(source.Header, 0, this.Header, 0, this.Header.Length);
        }
        this.Visibility = source.Visibility;
        return;
    }
}
