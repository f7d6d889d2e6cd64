/*
 * Keeps an ordered list of SerializedEntry objects that are read from and written to a binary
 * stream one after another.
 */
using System;

using System.Collections;
using System.IO;

internal class EntryCollection : SerializableBase
{
	#region Fields & Properties

	ArrayList entries;

    [System.Runtime.CompilerServices.SpecialName]
    public ArrayList Entries()
	{
        return (entries);
	}
	#endregion	
	
	public EntryCollection()
	{
		entries = new ArrayList();
	}
	
	protected override void ReadEntries(BinaryReader reader)
	{
		try
		{
			while(true)
			{
				// Reading stops at the end of the stream. Any exception, including one from the
				// entry reader, is swallowed, and the entries read so far are kept.
				if(reader.BaseStream.Position == reader.BaseStream.Length)
				{
					break;
				}
				SerializedEntry l = new SerializedEntry();
				l.__n5feceb66ffc86f38d952786c(reader);
				Entries().Add(l);
			}
		}
		catch(System.Exception)
		{					 
		}
	}

	protected override void WriteEntries(BinaryWriter writer)
	{
		foreach(SerializedEntry l in Entries())
		{
			l.__n353767b239099863e13ca954(writer);
		}
	}
}
