/*
 * Presents a name and a byte array through the DataSource interface by reading and writing two
 * fixed keys in the DataStore supplied at construction.
 */
using System.Collections.Generic;

internal class ClipboardAdapter : DataSource
{
    private readonly DataStore store;

    internal ClipboardAdapter(DataStore store)
    {
        this.store = store;
    }

    string DataSource.Name
    {
        get
        {
            return (string)this.store.GetValue(4104);
        }
        set
        {
            int num = 4;
            TextHelper.CheckNotNull(value, Spire.CompoundFile.Doc.ClipboardData.b("", num));
            this.store.SetValue(4104, value);
        }
    }

    byte[] DataSource.Data
    {
        get
        {
            return (byte[])this.store.GetValue(4102);
        }
        set
        {
            // A null or zero-length array removes the entry rather than storing it, so an empty
            // array is never kept under this key.
            if (value != null && value.Length != 0)
            {
                this.store.SetValue(4102, value);
            }
            else
            {
                this.store.Remove(4102);
            }
        }
    }
}
