/*
 * Holds a list of PropertyModifier entries stored as a byte-length prefix followed by the entries
 * back to back.
 */
using System.Collections;
using System.IO;

internal partial class ItemCollection	: RecordBase
{


    #region PdfPropertyAccessors
    public ArrayList Items
	{
		get
		{		
			return vpa;
		}
		set
		{
			vpa=value;
		}
	}

    #endregion


	protected override void ReadContent(BinaryReader reader)
	{
		int found = BinaryIo.ibw(reader);

		// The prefix counts bytes from the current position, and entries are read until that end
		// is passed, so a length of zero yields none; new entries are appended to whatever Items
		// already holds.
		long end = reader.BaseStream.Position+found;
		
		while( reader.BaseStream.Position < end )
		{
			PropertyModifier recordInstance = new PropertyModifier();
			recordInstance.__n5feceb66ffc86f38d952786c(reader);
			Items.Add(recordInstance);
		}
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		// The sizes are summed first because the prefix is written before the entries, so
		// ComputeSize must equal the bytes each entry writes.
		int total = 0;
		
        foreach (PropertyModifier item in Items)
        {
            total += item.ComputeSize();
        }

		BinaryIo.ibu(writer,total);

		foreach (PropertyModifier item in Items)
        {
            item.__n06de973bb45531d52cdbd483(writer);
        }
	}

     /// <summary>
     /// Equal only with the same count and equal entries at each index, so order matters.
     /// </summary>
     public override bool Equals2(object obj)
    {
        ItemCollection other = obj as ItemCollection;
        if (other == null)
            return false;

        if (Items.Count != other.Items.Count)
            return false;

        for (int i = 0; i < Items.Count; i++)
        {
            if (!Items[i].Equals(other.Items[i]))
                return false;
        }
        return true;
    }

	public ItemCollection()
	{
		vpa=new ArrayList();
	}
}
