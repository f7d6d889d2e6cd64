using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.IO;
internal class NodeCollection2 : CollectionBase
{
    internal Workbook2 host;

    internal int idCounter;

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
		table.ajls(num);
		InnerList.Add(table);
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
        foreach (ArrayTable table in this)
        {
            result++;
            if (table.ajkk == null || names == null)
            {
                return -1;
            }
            if (table.ajkj != kind || table.ajkk.Length != names.Length)
            {
                continue;
            }
            bool flag = true;
            for (int num = 0; num < names.Length; num++)
            {
                if (!names[num].Equals(table.ajkk[num].ahpz()))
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
        if (table.ajki.host == host)
        {
            table.ajku++;
            return table;
        }
        int num = IndexOfNames(table.ajkj, table.ajlq());
        if (num != -1)
        {
            this[num].ajku++;
            return this[num];
        }
        idCounter++;
        ArrayTable copy = new ArrayTable(this, idCounter, context);
        copy.ajlq(table);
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
            table.ajlr(first, second, context);
            num++;
        }
    }

	internal void PropagateReset(int first, int second, SheetContext context)
	{
		for (int i = 0; i < Count; i++)
		{
			ArrayTable table = this[i];
			table.ajlt(first, second, context);
		}
	}

	internal void AddEntry(ArrayTable table)
	{
		InnerList.Add(table);
	}

    internal ArrayTable FindById(int id)
    {
        for (int i = 0; i < InnerList.Count; i++)
        {
            ArrayTable table = (ArrayTable)InnerList[i];
            if (table.ajkx == id)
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
            byte[] array = table.ajls();
            stream.Write(array, 0, array.Length);
        }
    }
}
