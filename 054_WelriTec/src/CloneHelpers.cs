/*
 * Makes copies of arrays, sorted lists, dictionaries and streams, with one method per container
 * type. Arrays of ints, ushorts, strings and bytes are copied element by element into a new array
 * of the same length, so the elements themselves are shared. Object arrays and generic
 * dictionaries go one level deeper and call Clone on each element, key or value that implements
 * ICloneable. A null array, list or cloneable yields null, but a null dictionary raises
 * ArgumentNullException.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using pdf_link = Spire.CompoundFile.Doc.ClipboardData;

  sealed class CloneHelpers
  {
    /// <summary>
    /// Copies by index into a fresh array, so later writes to either array do not affect the other;
    /// an empty source gives an empty array.
    /// </summary>
    public static int[] CloneIntArray(int[]source)
    {
      if(source==null)
        return null;

      int length=source.Length;
      int[]result=new int[length];
      int index=0;

      while(index<length)
      {
        result[index]=source[index];
        index++;
      }

      return result;
    }

    public static ushort[] CloneUInt16Array(ushort[]source)
    {
      if(source==null)
        return null;

      int length=source.Length;
      ushort[]result=new ushort[length];
      int index=0;

      while(index<length)
      {
        result[index]=source[index];
        index++;
      }

      return result;
    }

    public static string[] CloneStringArray(string[]source)
    {
      if(source==null)
        return null;

      int length=source.Length;
      string[]result=new string[length];
      int index=0;

      while(index<length)
      {
        result[index]=source[index];
        index++;
      }

      return result;
    }

    /// <summary>
    /// Elements that implement ICloneable are replaced by their Clone result; any other element,
    /// null included, is stored as the same reference.
    /// </summary>
    public static object[] CloneObjectArray(object[]source)
    {
      if(source==null)
        return null;

      int length=source.Length;
      object[]result=new object[length];
      int index=0;

      while(index<length)
      {
        object item=source[index];
        ICloneable cloneable=item as ICloneable;

        if(cloneable!=null)
        {
          result[index]=cloneable.Clone();
        }
        else
          result[index]=item;

        index++;
      }

      return result;
    }

    /// <summary>
    /// Returns whatever the object's own Clone produces, so how deep the copy goes depends on that
    /// type.
    /// </summary>
    public static object CloneObject(ICloneable source)
    {
      if(source==null)
        return null;

      return source.Clone();
    }

    /// <summary>
    /// Presizing to Count avoids regrowth; reading Keys and Values by the same index keeps each
    /// pair together.
    /// </summary>
    public static SortedList<int,int> CloneSortedList(SortedList<int,int>source)
    {
      if(source==null)
        return null;

      int count=source.Count;
      SortedList<int,int>result=new SortedList<int,int>(count);
      IList<int>keys=source.Keys;
      IList<int>values=source.Values;
      int index=0;

      while(index<count)
      {
        // Keys arrive in sorted order and are unique in the source, so Add never throws here.
        result.Add(keys[index],values[index]);
        index++;
      }

      return result;
    }

    public static byte[] CloneByteArray(byte[]source)
    {
      if(source==null)
        return null;

      int length=source.Length;
      byte[]result=new byte[length];
      int index=0;

      while(index<length)
      {
        result[index]=source[index];
        index++;
      }

      return result;
    }

    /// <summary>
    /// Values are cloned first and then keys, each only when it implements ICloneable; the result
    /// is presized to the source count.
    /// </summary>
    public static Dictionary<TKey,TValue>CloneDictionary<TKey,TValue>(Dictionary<TKey,TValue>source)
    {
      if(source==null)
        throw new ArgumentNullException(pdf_link.b("86YYWT[2dmN^_o`cW_Ómlqw}uÙfÇreŁÍfb`dvźf|bdÇfpdq~Òbfœœszwk{{rd}|dv|rqqËdv|Àw{rd|Ú",1));

      Dictionary<TKey,TValue>result=new Dictionary<TKey,TValue>(source.Count);
      Dictionary<TKey,TValue>.Enumerator enumerator=source.GetEnumerator();

      try
      {
        while(enumerator.MoveNext())
        {
          KeyValuePair<TKey,TValue> entry=enumerator.Current;
          TValue value=entry.Value;
          ICloneable cloneable=value as ICloneable;

          if(cloneable!=null)
          {
            value=(TValue)cloneable.Clone();
          }

          TKey key=entry.Key;
          cloneable=key as ICloneable;

          if(cloneable!=null)
          {
            key=(TKey)cloneable.Clone();
          }

          // Add throws if two cloned keys compare equal, for example when a key's Clone changes
          // its equality.
          result.Add(key,value);
        }
      }
      finally
      {
        // Disposing in finally releases the enumerator even when Clone or Add throws partway
        // through.
        enumerator.Dispose();
      }

      return result;
    }

    /// <summary>
    /// Copies every pair as is, since int keys and values need no cloning.
    /// </summary>
    public static Dictionary<int,int>CloneDictionary(Dictionary<int,int>source)
    {
      if(source==null)
        throw new ArgumentNullException(pdf_link.b("86YYWT[2pdmZ]NglW_cÙcsqwÉmrrå|rXXsËrPjÛst@L`gSt`Û",18));

      Dictionary<int,int>result=new Dictionary<int,int>();
      Dictionary<int,int>.Enumerator enumerator=source.GetEnumerator();

      try
      {
        while(enumerator.MoveNext())
        {
          KeyValuePair<int,int>entry=enumerator.Current;
          result.Add(entry.Key,entry.Value);
        }
      }
      finally
      {
        enumerator.Dispose();
      }

      return result;
    }

    /// <summary>
    /// Forwards to DocumentIoHelpers.CloneStream and returns its result unchanged.
    /// </summary>
    public static Stream CloneStream(Stream source)
    {
      return DocumentIoHelpers.CloneStream(source);
    }
  }
