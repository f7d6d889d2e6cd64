/*
 * Holds the ArrayTable nodes of one workbook and hands out their ids and ordering numbers. New
 * tables get an id from idCounter and an order from lastSequence through AddNode, while
 * IndexOfNames lets AddNamed, GetOrAdd and Resolve reuse an existing table whose kind and area
 * names match. Change and reset calls are forwarded to every table in list order, and WriteTo
 * concatenates each table's serialized bytes.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.IO;
internal class NodeCollection2 : CollectionBase
{
    internal Workbook2 host;

    /// <summary>
    /// Incremented before each new table is built, so the first id handed out is 1.
    /// </summary>
    internal int idCounter;

    /// <summary>
    /// Post-incremented in AddNode, so the first table's order is 0.
    /// </summary>
    internal int lastSequence;
    internal NodeCollection2(Workbook2 workbook) 
    {
        host = workbook;
        idCounter = 0;
        lastSequence = 0;
    }

    public ArrayTable this[int index]
    {
        get
        {
            return (ArrayTable)InnerList[index];
        }
    }

	/// <summary>
	/// With reuse false a new table is always added, even if an identical name already exists.
	/// </summary>
	internal int AddNamed(string name, SheetContext context, bool reuse)
	{
		int num = -1;
		if (reuse)
		{
			num = IndexOfNames(CacheSourceType.const_1, new string[1]
			{
				name
			});
		}
		if (num == -1)
		{
			idCounter++;
			string[] array = new string[1];
			array[0] = name;
			ArrayTable table = new ArrayTable(this, CacheSourceType.const_1, array, null, false, idCounter, context);
			return AddNode(table);
		}
		return num;
	}

	internal int AddNode(ArrayTable table)
	{
		int num = lastSequence++;
		table.SetOrder(num);
		InnerList.Add(table);
		// The result is the list index, which differs from the order number once AddEntry has
		// appended tables that bypass lastSequence.
		return Count - 1;
	}

	internal int GetOrAdd(CacheSourceType kind, string[] names, bool flag, StringRowBuffer buffer)
	{
		int num = IndexOfNames(CacheSourceType.const_1, names);
		if (num != -1)
		{
			return num;
		}
		idCounter++;
		ArrayTable table = new ArrayTable(this, kind, names, buffer, flag, idCounter, null);
		return AddNode(table);
	}

    public int IndexOfNames(CacheSourceType kind, string[] names)
    {
        int result = -1;
        // The result counter is advanced before the checks so it equals the current table's index.
        foreach (ArrayTable table in this)
        {
            result++;
            if (table.Areas == null || names == null)
            {
                // The search stops at the first table with no areas and reports -1, so later
                // matches are not reached; a null names array also gives -1.
                return -1;
            }
            if (table.SourceKind != kind || table.Areas.Length != names.Length)
            {
                continue;
            }
            bool flag = true;
            for (int num = 0; num < names.Length; num++)
            {
                // Names are compared by ordinal string equality, position by position, so the same
                // names in another order do not match.
                if (!names[num].Equals(table.Areas[num].ahpz()))
                {
                    flag = false;
                    break;
                }
            }
            if (flag)
            {
                return result;
            }
        }
        return -1;
    }

    internal ArrayTable Resolve(ArrayTable table, SheetContext context)
    {
        // A table already owned by this collection's workbook is shared in place, with only its
        // change count raised.
        if (table.Workbook.host == host)
        {
            table.ChangeCount++;
            return table;
        }
        int num = IndexOfNames(table.SourceKind, table.GetReferences());
        if (num != -1)
        {
            this[num].ChangeCount++;
            return this[num];
        }
        idCounter++;
        // With no match a fresh table with a new id is built and filled from the foreign table, so
        // the original stays untouched.
        ArrayTable copy = new ArrayTable(this, idCounter, context);
        copy.CopyFrom(table);
        AddNode(copy);
        return copy;
    }

    internal void PropagateChange(int first, int second, SheetContext context)
    {
        int num = 0;
        while (true)
        {
            if (num >= Count)
            {
                return;
            }
            ArrayTable table = this[num];
            table.Update(first, second, context);
            num++;
        }
    }

	internal void PropagateReset(int first, int second, SheetContext context)
	{
		for (int i = 0; i < Count; i++)
		{
			ArrayTable table = this[i];
			table.Adjust(first, second, context);
		}
	}

	internal void AddEntry(ArrayTable table)
	{
		InnerList.Add(table);
	}

    /// <summary>
    /// Linear scan in list order; the first table with that id wins and null means none.
    /// </summary>
    internal ArrayTable FindById(int id)
    {
        for (int i = 0; i < InnerList.Count; i++)
        {
            ArrayTable table = (ArrayTable)InnerList[i];
            if (table.SourceId == id)
            {
                return table;
            }
        }
        return null;
    }

    internal void WriteTo(MemoryStream stream)
    {
        foreach (ArrayTable table in this)
        {
            byte[] array = table.Serialize();
            stream.Write(array, 0, array.Length);
        }
    }
}
