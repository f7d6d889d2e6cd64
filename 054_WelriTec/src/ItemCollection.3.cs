/*
 * Keeps a non-generic list of CodeMethod objects in a private ArrayList and rejects null on Add
 * and on indexed set, so FindByName can call GetName on every item without a null check.
 * FindByName returns the first item whose name equals the given string, or null. Enumeration hands
 * out the ArrayList's own enumerator, so changing the collection during a foreach makes it throw.
 */
using System;
using System.Collections;

internal class ItemCollection : IEnumerable
{
    internal int Count
    {
        get
        {
            return items.Count;
        }
    }

    internal CodeMethod this[int index]
    {
        get
        {
            // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the ArrayList.
            return (CodeMethod)this.items[index];
        }
        set
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("codeMethod");
            }

            this.items[index] = value;
        }
    }

    internal CodeMethod FindByName(string value)
    {
        foreach (CodeMethod codeMethod1 in this)
        {
            if (codeMethod1.GetName() == value)
            {
                CodeMethod result = codeMethod1;
                return result;
            }
        }
        return null;
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }

    internal int Add(CodeMethod value1)
    {
        if (value1 == null)
        {
            throw new System.ArgumentNullException("codeMethod");
        }
        return this.items.Add(value1);
    }

    internal void Clear()
    {
        this.items.Clear();
    }

    internal void RemoveAt(int value1)
    {
        this.items.RemoveAt(value1);
    }

    private readonly System.Collections.ArrayList items = new System.Collections.ArrayList();
}
