/*
 * Keeps LabeledValue items keyed by label in insertion order. AddPair overwrites the text of the
 * first item whose label matches exactly, or appends a new one, and returns its index; FindByName
 * scans the same way and returns null when no label matches.
 */
using System.Collections;


class PairCollection : System.Collections.CollectionBase
{
    internal PairCollection()
    {
    }

    public int AddPair(string name, string value)
    {
        LabeledValue item;

        //Управление поиска в коллекции
        for (int i = 0; i < Count; i++)
        {
            if (this[i].Label() != name)
                continue;

            this[i].Text(value);
            return i;
        }

        //Создание нового item-а
        item = new LabeledValue();
        item.Label(name);
        item.Text(value);
        this.InnerList.Add(item);
        return this.InnerList.Count - 1;
    }

    public LabeledValue this[int index]
    {
        get
        {
            return ((LabeledValue)(InnerList[index]));
        }
    }

    public LabeledValue FindByName(string name)
    {
        int num;

        num = 0;

        while (true)
        {
            if (num >= Count)
                return null;
            if (this[num].Label() == name)
                break;
            num++;
        }
        return this[num];
    }
}
