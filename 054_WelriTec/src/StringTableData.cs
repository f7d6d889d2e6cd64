/*
 * Holds two strings and two string lists, persisted in a fixed order. The reading constructor
 * takes the first value, the second value, the first list and then the second list, and WriteTo
 * writes them in that same order, so the two must change together. The GetOrAdd methods treat each
 * list as an index table of distinct strings.
 */
using System.Collections.Specialized;
using System.IO;

internal class StringTableData
{
    private readonly string firstValue;

    private readonly string secondValue;

    private readonly StringCollection firstList = new StringCollection();

    private readonly StringCollection secondList = new StringCollection();

    /// <summary>
    /// Leaves secondValue null, which SecondValue's empty-string fallback covers when writing.
    /// </summary>
    internal StringTableData(string value)
    {
        firstValue = value;
    }

    internal StringTableData(BinaryReader reader)
    {
        firstValue = StringCodec.ReadString(reader, true, false);
        secondValue = StringCodec.ReadString(reader, true, false);
        sprῨ.ReadFrom(reader, FirstList);
        sprῨ.ReadFrom(reader, SecondList);
    }

    internal void WriteTo(BinaryWriter writer)
    {
        StringCodec.WriteString(FirstValue, FirstValue.Length, writer, true, false);
        StringCodec.WriteString(SecondValue, SecondValue.Length, writer, true, false);
        sprῨ.WriteTo(writer, FirstList, true);
        sprῨ.WriteTo(writer, SecondList, true);
    }

    internal int GetOrAddFirstIndex(string value)
    {
        // This is a linear search. For the list ["x"], GetOrAddFirstIndex("y") appends and returns
        // 1, and a second call with "y" finds it and returns 1 without adding.
        int index = FirstList.IndexOf(value);
        if (index < 0)
        {
            index = FirstList.Add(value);
        }
        return index;
    }

    internal int GetOrAddSecondIndex(string value)
    {
        int index = SecondList.IndexOf(value);
        if (index < 0)
        {
            index = SecondList.Add(value);
        }
        return index;
    }

    internal string FirstValue
    {
        get
        {
            // Falls back to "" whenever CommonHelper.IsNotNullOrEmpty rejects the field, so
            // WriteTo can read Length without its own check.
            if (!CommonHelper.IsNotNullOrEmpty(firstValue))
            {
                return "";
            }
            return firstValue;
        }
    }

    internal string SecondValue
    {
        get
        {
            if (!CommonHelper.IsNotNullOrEmpty(secondValue))
            {
                return "";
            }
            return secondValue;
        }
    }

    internal StringCollection FirstList
    {
        get
        {
            return firstList;
        }
    }

    internal StringCollection SecondList
    {
        get
        {
            return secondList;
        }
    }
}
