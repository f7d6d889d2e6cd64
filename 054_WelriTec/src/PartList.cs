/*
 * A list of Part objects kept in a synchronized list host, with a typed indexer that casts stored
 * entries back to Part.
 */
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec;
using System.Collections;
using System.Collections.Generic;

internal class PartList
    : SynchronizedListHost
{
    #region 构造函数
    internal PartList()
    {
    }

    internal PartList(int capacity)
        : base(capacity)
    {
    }

    internal PartList(SynchronizedListHost col)
        : base((ICollection)col)
    {

    }

    /// <summary>
    /// Sizes the list to the array length up front, then adds the parts in array order.
    /// </summary>
    internal PartList(params Part[] collection)
        : base(collection.Length)
    {
        for (int i = 0; i < collection.Length; i++)
        {
            Part t = collection[i];
            base.Add(t);
        }
    }
    #endregion

    public new Part this[int index]
    {
        // The cast assumes every stored entry is a Part.
        get { return (Part)base[index]; }
        set
        {
            base[index] = value;
        }
    }
}
