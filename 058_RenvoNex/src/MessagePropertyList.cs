/*
 * ArrayList with a MessageProperty indexer; elements of any other type read back as null.
 */
using System.Collections;

internal class MessagePropertyList : ArrayList
{
    public new MessageProperty this[int index]
    {
        get { return base[index] as MessageProperty; }
        set { base[index] = value; }
    }
}
