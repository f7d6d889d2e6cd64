using System;
using System.Collections;
using System.Collections.Generic;
using Spire.DataExport.Common;

internal class ItemList : IEnumerable
{
    private ArrayList items = new ArrayList();

    public ItemList()
    {
    }

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// 
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
    /// </returns>
    public IEnumerator GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    /// <summary>
    /// Appends the specified <see cref="FormatEntry"/> object
    /// to the end of the collection
    /// </summary>
    /// <param name="entry"><see cref="FormatEntry"/> object.</param>
    /// <returns>Index of this <see cref="FormatEntry"/>
    /// object into this collection.</returns>
    public int Add(FormatEntry entry)
    {
        return this.items.Add(entry);
    }

    /// <summary>
    /// Returns index of specified by name <see cref="FormatEntry"/>
    /// object into this collection.
    /// </summary>
    /// <param name="name">Name of <see cref="FormatEntry"/> object.</param>
    /// <returns>Index of specified <see cref="FormatEntry"/>
    /// object into this collection. When there is not an object with such name in this
    /// collection, -1 will be returned.</returns>
    public int FindIndexByName(string name)
    {
        for (int num = 0; num < this.items.Count; num++)
        {
            bool flag = string.Compare(name, this[num].Note, true) == 0;
            if (flag)
            {
                return num;
            }
        }
        return -1;
    }

    /// <summary>
    /// Calculates the next available <see cref="FormatEntry"/>
    /// code.
    /// </summary>
    /// <returns>One more than the highest code in the collection,
    /// or -1 when the collection is empty.</returns>
    public int GetMaxValue()
    {
        int num = -1;
        for (int i = 0; i < this.items.Count; i++)
        {
            int num2 = this[i].Code;
            if (num2 > num)
            {
                num = num2;
            }
        }
        if (num != -1)
        {
            num++;
        }
        return num;
    }

    /// <summary>
    /// Gets or sets <see cref="FormatEntry"/> found at the given index.
    /// </summary>
    /// <param name="index">Index of the <see cref="FormatEntry"/> object.</param>
    /// <returns><see cref="FormatEntry"/>  object associated 
    /// with given index.</returns>
    public FormatEntry this[int index]
    {
        get { return this.items[index] as FormatEntry; }
        set { this.items[index] = value; }
    }

    /// <summary>
    /// Gets the number of elements actually contained in the collection.
    /// </summary>
    /// <returns>
    /// The number of elements actually contained in the collection.
    /// </returns>
    public int Count
    {
        get { return this.items.Count; }
    }

    /// <summary>
    /// Returns size of the memory that is occupied when serializing this class.
    /// </summary>
    /// <value></value>
    /// <returns>Size of the memory.</returns>
    public int ComputeTotalSize
    {
        get
        {
            int num2 = FormatsExport.b("", 12).Length + 2;
            for (int i = 0; i < this.items.Count; i++)
            {
                num2 += this[i].FormattedLength;
            }
            return num2;
        }
    }
}
