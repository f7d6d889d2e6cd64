/// <summary>
/// Holds two names and two string lists, with lookups that return a value's index and append the
/// value only when it is absent. It is built either from a name or from a BinaryReader. Save writes
/// the primary name, secondary name, first list and second list in the same order the reader
/// constructor reads them, so the two must change together.
/// </summary>
internal class ResourceIndex
{
    private readonly string primaryName;
    private readonly string secondaryName;
    private readonly System.Collections.Specialized.StringCollection firstValues = new();
    private readonly System.Collections.Specialized.StringCollection secondValues = new();

    internal ResourceIndex(string name)
    {
        primaryName = name;
    }

    internal ResourceIndex(System.IO.BinaryReader reader)
    {
        primaryName = FormStringReader.ReadVariableString(reader, true, false);
        secondaryName = FormStringReader.ReadVariableString(reader, true, false);
        sprῡ.ᜀ(reader, GetFirstValues());
        sprῡ.ᜀ(reader, GetSecondValues());
    }

    internal void Save(System.IO.BinaryWriter writer)
    {
        // Each name is written at its own length. The getters substitute an empty string when
        // StringHelper.ᜋ reports false, so a name that was never set, such as secondaryName from
        // the name-only constructor, is still written.
        FormStringReader.WriteFixedString(GetPrimaryName(), GetPrimaryName().Length, writer, true, false);
        FormStringReader.WriteFixedString(GetSecondaryName(), GetSecondaryName().Length, writer, true, false);
        sprῡ.ᜀ(writer, GetFirstValues(), true);
        sprῡ.ᜀ(writer, GetSecondValues(), true);
    }

    internal int GetOrAddFirst(string value)
    {
        // Exact-match lookup: with values a and b, adding c returns 2, and a second call for c
        // also returns 2, so this method never adds a duplicate.
        int index = GetFirstValues().IndexOf(value);
        if (index < 0)
        {
            index = GetFirstValues().Add(value);
        }

        return index;
    }

    internal int GetOrAddSecond(string value)
    {
        int index = GetSecondValues().IndexOf(value);
        if (index < 0)
        {
            index = GetSecondValues().Add(value);
        }

        return index;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string GetPrimaryName()
    {
        if (!StringHelper.ᜋ(primaryName))
        {
            return "";
        }

        return primaryName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string GetSecondaryName()
    {
        if (!StringHelper.ᜋ(secondaryName))
        {
            return "";
        }

        return secondaryName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.Specialized.StringCollection GetFirstValues()
    {
        return firstValues;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.Specialized.StringCollection GetSecondValues()
    {
        return secondValues;
    }
}
