/*
 * Holds a document's fields in an inner list, found by position or by a name key matched against
 * each field's Value, with every removal routed through RemoveField and additions skipping fields
 * already present.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
internal class FieldCollection : CollectionEx
{
    internal Field this[string pStrNameKey_0]
    {
        get
        {
            return this.FindByName(pStrNameKey_0);
        }
    }

    internal Field this[int int_0]
    {
        get
        {
            return this.InnerList[int_0] as Field;
        }
    }

    internal FieldCollection(Document pDocSourceDoc_0)
        : base(pDocSourceDoc_0, pDocSourceDoc_0)
    {
    }

    public Field FindByName(string pStrNameKey_0)
    {
        // Hyphens become underscores first, so "a-b" matches a field whose Value is "A_B" under
        // case-insensitive comparison; the first match wins, otherwise null, and a null key throws
        // here.
        pStrNameKey_0 = pStrNameKey_0.Replace('-', '_');
        for (int index = 0; index < this.InnerList.Count; index++)
        {
            Field field1 = this.InnerList[index] as Field;
            if (field1.Value.Equals(pStrNameKey_0, StringComparison.CurrentCultureIgnoreCase))
            {
                return field1;
            }
        }
        return null;
    }

    public void RemoveAt(int Index)
    {
        Field pFileldRemove_0 = this.InnerList[Index] as Field;
        this.RemoveField(pFileldRemove_0);
    }

    public void RemoveField(Field pFileldRemove_0)
    {
        this.InnerList.Remove((object)pFileldRemove_0);
    }

    public void ClearFields()
    {
        while (this.InnerList.Count > 0)
        {
            // Removing from the end avoids shifting items, and each removal still goes through
            // RemoveField.
            int index = this.InnerList.Count - 1;
            this.RemoveAt(index);
        }
    }

    internal void AddField(Field pField_0)
    {
        if (this.InnerList.Contains((object)pField_0))
            return;
        this.InnerList.Add((object)pField_0);
    }
}
