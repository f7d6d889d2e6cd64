/*
 * Adds a lookup to a string list: each stored entry is lowercased, and has its apostrophes removed
 * when requested, then compared ordinally with the name, which is used as given.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 字符串名称列表
/// </summary>
internal class NameList : List<string>
{

    /// <summary>
    /// 判断此容器是否包含指定的名称（容器中的名称先转为小写）
    /// </summary>
    /// <param name="name">要在此集合找到这个值</param>
    /// <param name="stripChars">是否先去掉特定字符再比较</param>
    /// <returns>是否包含此字符</returns>
    public bool ContainsIgnoreCase(string name, bool stripChars)
    {
        foreach (string key in this)
        {
            string tmpKey;
            if (stripChars)
            {
                tmpKey = key.ToLower().Replace("'", string.Empty);
            }
            else
            {
                tmpKey = key.ToLower();
            }
            // Only the entry is lowercased, so a name with any uppercase letter can never match.
            if (string.Equals(name, tmpKey))
            {
                return true;
            }
        }
        // Reached on an empty list or when no entry matches.
        return false;
    }
}
