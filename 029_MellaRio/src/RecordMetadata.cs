/*
 * Holds small standalone helpers: a plain record of string and date fields, writer and reader
 * wrappers around BinaryWriter and BinaryReader, a resizable double buffer, a row-by-row view of a
 * collection through reflected properties, exception accessors and invariant-culture case
 * converters. The stream wrappers pass multi-byte values through ByteUtil or BitZalnenor helpers
 * on the way to or from the underlying stream. The reflection view shares one enumerator between
 * its row cursor and its indexers, so each value read depends on the last ReadNextRow call.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;

/// <summary>
/// Each property reads and writes its backing field directly, with no validation, so string fields
/// stay null until assigned.
/// </summary>
internal class RecordMetadata
{
    private string title;
    private string author;
    private string description;
    private string category;
    private string status;
    private string owner;
    private string comment;
    private string source;
    private string notes;
    private string label;

    /// <summary>
    /// Date fields start at DateTime.MinValue rather than being nullable, so callers can only tell
    /// an unassigned date by comparing against that value.
    /// </summary>
    private DateTime createdDate = DateTime.MinValue;
    private DateTime modifiedDate = DateTime.MinValue;
    private DateTime expiryDate = DateTime.MinValue;

    public string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
        }
    }

    public string Author
    {
        get
        {
            return author;
        }
        set
        {
            author = value;
        }
    }

    public string Category
    {
        get
        {
            return category;
        }
        set
        {
            category = value;
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
        set
        {
            description = value;
        }
    }

    public string Status
    {
        get
        {
            return status;
        }
        set
        {
            status = value;
        }
    }

    public string Owner
    {
        get
        {
            return owner;
        }
        set
        {
            owner = value;
        }
    }

    public string Comment
    {
        get
        {
            return comment;
        }
        set
        {
            comment = value;
        }
    }

    public string Source
    {
        get
        {
            return source;
        }
        set
        {
            source = value;
        }
    }

    public string Notes
    {
        get
        {
            return notes;
        }
        set
        {
            notes = value;
        }
    }

    public string Label
    {
        get
        {
            return label;
        }
        set
        {
            label = value;
        }
    }

    public DateTime CreatedDate
    {
        get
        {
            return createdDate;
        }
        set
        {
            createdDate = value;
        }
    }

    public DateTime ModifiedDate
    {
        get
        {
            return modifiedDate;
        }
        set
        {
            modifiedDate = value;
        }
    }

    public DateTime ExpiryDate
    {
        get
        {
            return expiryDate;
        }
        set
        {
            expiryDate = value;
        }
    }
}

internal partial class EndianWriter
{
    private BinaryWriter writer;

    /// <summary>
    /// Keeps instances from being built without a stream through this constructor, since every
    /// write method uses the writer field.
    /// </summary>
    private EndianWriter()
    {
    }

    public EndianWriter(Stream stream)
    {
        writer = new BinaryWriter(stream);
    }

    public Stream BaseStream
    {
        get
        {
            return writer.BaseStream;
        }
    }

    /// <summary>
    /// The value goes through ByteUtil before BinaryWriter writes its four bytes, so the stream
    /// gets the helper's byte order rather than BinaryWriter's little-endian layout.
    /// </summary>
    public void WriteInt(int value)
    {
        writer.Write(ByteUtil.ReverseInt32Bytes(value));
    }

    public void WriteUInt(uint value)
    {
        writer.Write(ByteUtil.ReverseUInt32Bytes(value));
    }

    /// <summary>
    /// The int argument is cast to short first, so values outside the short range wrap; for
    /// example, 40000 becomes -25536 before its bytes are written.
    /// </summary>
    public void WriteShort(int value)
    {
        writer.Write(BitZalnenor.ReverseBytes((short)value));
    }

    public void WriteUShort(ushort value)
    {
        writer.Write(ByteUtil.ReverseUInt16Bytes(value));
    }

    public void WriteByte(byte value)
    {
        writer.Write(value);
    }

    public void WriteBytes(byte[] buffer, int index, int count)
    {
        writer.Write(buffer, index, count);
    }

    public void Flush()
    {
        writer.Flush();
    }
}

internal partial class EndianReader
{
    private BinaryReader reader;

    private EndianReader()
    {
    }

    public EndianReader(Stream stream)
    {
        reader = new BinaryReader(stream);
    }

    public Stream BaseStream()
    {
        return reader.BaseStream;
    }

    public int ReadInt()
    {
        return ByteUtil.ReverseInt32Bytes(reader.ReadInt32());
    }

    public uint ReadUInt()
    {
        return ByteUtil.ReverseUInt32Bytes(reader.ReadUInt32());
    }

    public short ReadShort()
    {
        return ByteUtil.ReverseInt16Bytes(reader.ReadInt16());
    }

    public ushort ReadUShort()
    {
        return ByteUtil.ReverseUInt16Bytes(reader.ReadUInt16());
    }

    public byte ReadByte()
    {
        return reader.ReadByte();
    }

    public byte[] ReadBytes(int count)
    {
        return reader.ReadBytes(count);
    }

    /// <summary>
    /// Each byte becomes one char holding that byte's value, from 0 to 255, with no text decoding;
    /// running out of stream partway ends with the exception that BinaryReader.ReadByte throws.
    /// </summary>
    public char[] ReadChars(int count)
    {
        char[] chars = new char[count];
        for (int i = 0; i < chars.Length; i++)
        {
            chars[i] = (char)reader.ReadByte();
        }
        return chars;
    }
}

/// <summary>
/// Only the first Count slots of items hold values; the slots beyond them are spare capacity kept
/// for later adds.
/// </summary>
internal class GrowableDoubleArray
{
    private double[] items;
    private int growBy;
    private int count;

    public GrowableDoubleArray(int capacity, int growBy)
    {
        items = new double[capacity];
        this.growBy = growBy;
    }

    public int Count
    {
        get
        {
            return count;
        }
    }

    public void Add(double value)
    {
        if (count == items.Length)
        {
            int growth;
            // A growBy below 1 doubles the array: with capacity 4 and growBy 0, the fifth Add
            // grows it to 4 + 4 = 8 slots.
            if (growBy < 1)
                growth = count;
            else
                growth = growBy;
            double[] grown = new double[count + growth];
            Array.Copy(items, 0, grown, 0, count);
            items = grown;
        }
        items[count++] = value;
    }

    public double this[int index]
    {
        get
        {
            return items[index];
        }
    }

    /// <summary>
    /// The end index is exclusive: with count 10, RemoveRange(2, 5) copies items 5 to 9 down to
    /// slots 2 to 6 and leaves count at 7.
    /// </summary>
    public void RemoveRange(int start, int end)
    {
        // When end equals count there is no tail to shift, so only the count shrinks.
        if (count > end)
        {
            Array.Copy(items, end, items, start, count - end);
        }
        count -= end - start;
    }

    public double[] ToArray()
    {
        double[] result = new double[count];
        Array.Copy(items, 0, result, 0, count);
        return result;
    }

    /// <summary>
    /// Returns the backing array itself, so its length is the capacity and writes through it change
    /// this buffer; use ToArray for a copy trimmed to Count.
    /// </summary>
    public double[] Items
    {
        get
        {
            return items;
        }
    }
}

internal partial class ReflectedPropertyEnumerator : INamedCollection
{
    internal string[] propertyNames;
    internal ICollection source;
    private Hashtable propertiesByName;
    private IEnumerator enumerator;
    private PropertyInfo[] properties;

    /// <summary>
    /// Caches the property names in order and in a name lookup, then starts the row cursor;
    /// Hashtable.Add throws if two properties share a name.
    /// </summary>
    internal ReflectedPropertyEnumerator(ICollection source, PropertyInfo[] properties)
    {
        this.source = source;
        this.properties = properties;
        propertyNames = new string[this.properties.Length];
        propertiesByName = new Hashtable(this.properties.Length);
        for (int i = 0; i < properties.Length; i++)
        {
            propertyNames[i] = properties[i].Name;
            propertiesByName.Add(properties[i].Name, properties[i]);
        }
        enumerator = this.source.GetEnumerator();
    }

    public string[] FieldNames
    {
        get
        {
            return propertyNames;
        }
    }

    public int Count
    {
        get
        {
            return source.Count;
        }
    }

    /// <summary>
    /// Gets a new enumerator from the source instead of calling IEnumerator.Reset, so the next
    /// ReadNextRow moves to the first element again.
    /// </summary>
    public void Reset()
    {
        enumerator = source.GetEnumerator();
    }

    /// <summary>
    /// Reads the property at this position from the current element, so the index follows the order
    /// of the properties array and FieldNames.
    /// </summary>
    public object this[int index]
    {
        get
        {
            return properties[index].GetValue(enumerator.Current, null);
        }
    }

    /// <summary>
    /// Finds the property by its exact name in the cached Hashtable and reads it from the element
    /// the cursor currently points to.
    /// </summary>
    public object this[string fieldName]
    {
        get
        {
            return ((PropertyInfo)propertiesByName[fieldName]).GetValue(enumerator.Current, null);
        }
    }

    /// <summary>
    /// Must return true before either indexer is used, since both read enumerator.Current.
    /// </summary>
    public bool ReadNextRow()
    {
        if (enumerator == null)
        {
            return false;
        }
        return enumerator.MoveNext();
    }
}

/// <summary>
/// GetStackTrace and GetMessage just return the exception's own StackTrace and Message values.
/// </summary>
internal class ErrorLog
{
    internal static string GetStackTrace(Exception exception)
    {
        return exception.StackTrace;
    }

    internal static string GetMessage(Exception exception)
    {
        return exception.Message;
    }

    internal static bool IsLoggingEnabled()
    {
        return false;
    }

    internal static void LogMessage(string message)
    {
    }

    internal static void LogException(Exception exception)
    {
    }
}

internal class CharCaseConverter
{
    private CharCaseConverter()
    {
    }

    /// <summary>
    /// Using the invariant culture keeps the result independent of the current thread's culture,
    /// for example in cultures with special casing rules for the letter i.
    /// </summary>
    public static char ToUpperInvariant(char value)
    {
        return char.ToUpper(value, CultureInfo.InvariantCulture);
    }

    public static char ToLowerInvariant(char value)
    {
        return char.ToLower(value, CultureInfo.InvariantCulture);
    }
}
