/*
 * Gives a typed string list over CollectionBase.
 */
using System.Collections;

internal class StringList : CollectionBase
{
    /// <summary>
    /// 添加名称
    /// </summary>
    public void AddString(string A_0)
    {
        List.Add( A_0);
    }


    /// <summary>
    /// 根据索引，返回名称
    /// </summary>
    public string this[int A_0]
    {
        get
        {
            // The cast reads the stored object back as a string; a bad index throws from the
            // underlying list.
            return (string)List[A_0];
        }
    }
}
