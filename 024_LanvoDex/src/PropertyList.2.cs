/*
 * Reads and writes a count-prefixed list of PropertyGroup records, each holding an array of
 * PropertyItem records. The stream holds a 16-bit group count, then every group record, then the
 * items of all groups in group order. Items are therefore handled in a second pass, and WriteCore
 * keeps the same order as ReadCore.
 */
using System;
using System.Collections;
using System.IO;

internal class PropertyList : RecordBase2
{
    /// <summary>
    /// Group count as read from the stream. WriteCore writes this field rather than items.Count, so
    /// the two must match for the output to read back.
    /// </summary>
    short count;
    System.Collections.ArrayList items;

    public System.Collections.ArrayList Items
    {
        get
        {
            return this.items;
        }
        set
        {
            this.items = value;
        }
    }
	protected override void ReadCore(BinaryReader reader)
	{
		IEnumerator enumerator;
		IDisposable disposable;
		int i;
		int j;
		this.count = reader.ReadInt16();
		i = 0;
		while (i < this.count)
		{
			PropertyGroup group = new PropertyGroup();
			group.__n5feceb66ffc86f38d952786c(reader);
			this.items.Add(group);
			i++;
		}
		enumerator = this.items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				PropertyGroup group = (PropertyGroup)enumerator.Current;
				j = 0;
				// Runs acaq().Length times per group and fills that array in place. For example,
				// groups with lengths 2 and 3 mean five item records follow the group records.
				while (j < group.acaq().Length)
				{
					PropertyItem item = new PropertyItem();
					item.__n5feceb66ffc86f38d952786c(reader);
					group.acaq()[j] = item;
					j++;
				}
			}
		}
		finally
		{
			disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
	protected override void WriteCore(BinaryWriter writer)
	{
		IEnumerator enumerator;
		IDisposable disposable;
		int j;
		writer.Write(this.count);
		IEnumerator enumerator2 = this.items.GetEnumerator();
		try
		{
			while (enumerator2.MoveNext())
			{
				PropertyGroup group = (PropertyGroup)enumerator2.Current;
				group.__n06de973bb45531d52cdbd483(writer);
			}
		}
		finally
		{
			disposable = enumerator2 as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		enumerator = this.items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				PropertyGroup group = (PropertyGroup)enumerator.Current;
				j = 0;
				while (j < group.acaq().Length)
				{
                    group.acaq()[j].__n06de973bb45531d52cdbd483(writer);
					j++;
				}
			}
		}
		finally
		{
			disposable = (enumerator as IDisposable);
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
	public PropertyList()
	{
		this.items = new System.Collections.ArrayList();
	}
}
