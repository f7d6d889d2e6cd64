/*
 * Copies arrays and dictionaries into new containers of the same type and size. The array and pair
 * methods return null for null input, while both CloneDictionary overloads throw
 * ArgumentNullException. The int, ushort, byte, string, pair and int-dictionary copies copy each
 * element as it is. CloneObjects, CloneItem and the generic CloneDictionary call Clone on members
 * that implement Spire.CompoundFile.Doc.ICloneable, and leave other members shared. WrapStream
 * passes its stream straight to StreamWrapper.ᜀ.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Uniform type copy array
/// </summary>
internal sealed class ArrayCloner
{
    /// <summary>
    /// Each value-type copy (ints here, and the ushort and byte versions below) allocates an array
    /// of the source length and copies it element by element. An empty source yields a new empty
    /// array, and later writes to either array never reach the other.
    /// </summary>
    public static int[] CloneInts(int[] source)
    {
        if (source == null)
        {
            return null;
        }

        int length = source.Length;
        int[] result = new int[length];
        for (int i = 0; i < length; i++)
        {
            result[i] = source[i];
        }
        return result;
    }

    public static ushort[] CloneUShorts(ushort[] source)
    {
        if (source == null)
        {
            return null;
        }

        int length = source.Length;
        ushort[] result = new ushort[length];
        for (int i = 0; i < length; i++)
        {
            result[i] = source[i];
        }
        return result;
    }

    public static string[] CloneStrings(string[] source)
    {
        if (source == null)
        {
            return null;
        }

        int length = source.Length;
        string[] result = new string[length];
        for (int i = 0; i < length; i++)
        {
            // Only references are copied, so both arrays point at the same string instances;
            // strings are immutable, so neither array can change a shared string.
            result[i] = source[i];
        }
        return result;
    }

    public static object[] CloneObjects(object[] source)
    {
        if (source == null)
        {
            return null;
        }

        int length = source.Length;
        object[] result = new object[length];
        for (int i = 0; i < length; i++)
        {
            object item = source[i];
            // An item that implements this ICloneable is replaced by its Clone result; any other
            // item, including null, is stored as the same reference.
            Spire.CompoundFile.Doc.ICloneable cloneable = item as Spire.CompoundFile.Doc.ICloneable;
            if (cloneable != null)
            {
                item = cloneable.Clone();
            }
            result[i] = item;
        }
        return result;
    }

    public static object CloneItem(Spire.CompoundFile.Doc.ICloneable item)
    {
        if (item == null)
        {
            return null;
        }
        return item.Clone();
    }

    public static sprᨙ<int, int> ClonePairs(sprᨙ<int, int> source)
    {
        if (source == null)
        {
            return null;
        }

        int length = source.Count;
        sprᨙ<int, int> result = new sprᨙ<int, int>(length);
        // Keys and values come from two separate lists read at the same index, so the pair at
        // position i is rebuilt from keys[i] and values[i].
        IList<int> keys = source.ᜊ();
        IList<int> values = source.ᜍ();
        for (int i = 0; i < length; i++)
        {
            result.Add(keys[i], values[i]);
        }
        return result;
    }

    public static byte[] CloneBytes(byte[] source)
    {
        if (source == null)
        {
            return null;
        }

        int length = source.Length;
        byte[] result = new byte[length];
        for (int i = 0; i < length; i++)
        {
            result[i] = source[i];
        }
        return result;
    }

    public static Dictionary<TKey, TValue> CloneDictionary<TKey, TValue>(Dictionary<TKey, TValue> source)
    {
        if (source == null)
        {
            // Unlike the array copies, a null dictionary throws here instead of returning null.
            throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("κ", 6));
        }

        Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>(source.Count);
        foreach (KeyValuePair<TKey, TValue> pair in source)
        {
            TValue value = pair.Value;
            Spire.CompoundFile.Doc.ICloneable cloneable = (object)value as Spire.CompoundFile.Doc.ICloneable;
            if (cloneable != null)
            {
                value = (TValue)cloneable.Clone();
            }

            // Keys are cloned the same way as values; if two cloned keys compare equal, Add throws
            // ArgumentException.
            TKey key = pair.Key;
            cloneable = (object)key as Spire.CompoundFile.Doc.ICloneable;
            if (cloneable != null)
            {
                key = (TKey)cloneable.Clone();
            }

            result.Add(key, value);
        }
        return result;
    }

    public static Dictionary<int, int> CloneDictionary(Dictionary<int, int> source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("ι", 13));
        }

        Dictionary<int, int> result = new Dictionary<int, int>();
        foreach (KeyValuePair<int, int> pair in source)
        {
            result.Add(pair.Key, pair.Value);
        }
        return result;
    }

    public static Stream WrapStream(Stream stream)
    {
        return StreamWrapper.ᜀ(stream);
    }
}
