/*
 * Holds one entry's name, title, label, bold flag and byte payload. The string and array setters
 * throw ArgumentNullException on null, so a null can only come from the initial payload value.
 */
using System;
using WelriTec.Collections;

internal class EntryRecord
{
    private bool isBold;
    private string name = "";
    private string title = "";
    private string label = "";
    private byte[] payload = DefaultData.xsn;

    public EntryRecord()
    {
    }

    public string Name
    {
      get
      {
        return this.name;
      }
      set
      {
        if (value == null)
          throw new ArgumentNullException(ColumnCollection.b("", 18));
        this.name = value;
      }
    }

    public string Title
    {
      get
      {
        return this.title;
      }
      set
      {
        if (value == null)
          throw new ArgumentNullException(ColumnCollection.b("", 16));
        this.title = value;
      }
    }

    public bool IsBold
    {
      get
      {
        return this.isBold;
      }
      set
      {
        this.isBold = value;
      }
    }

    public string Label
    {
      get
      {
        return this.label;
      }
      set
      {
        if (value == null)
          throw new ArgumentNullException(ColumnCollection.b("", 16));
        this.label = value;
      }
    }

    public byte[] Payload
    {
      get
      {
        return this.payload;
      }
      set
      {
        if (value == null)
          throw new ArgumentNullException(ColumnCollection.b("", 13));
        this.payload = value;
      }
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy: the new record shares the same payload array, so
    /// changing that array's bytes affects both records.
    /// </summary>
    public EntryRecord Duplicate()
    {
      return (EntryRecord) this.MemberwiseClone();
    }
}
