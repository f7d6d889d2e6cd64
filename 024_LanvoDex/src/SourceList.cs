/*
 * Keeps an ordered collection of Source objects and is itself a Source of kind Custom, so one list
 * can be added into another. Entries are stored wrapped together with their position, and the
 * list's string form joins the entries' strings.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class SourceList:Source,System.Collections.Generic.IEnumerable<Source>
{
    /// <summary>
    /// 把值添加到链表最后
    /// </summary>
    /// <param name="pValue"></param>
    public void Add(Source pValue)
    {
        // The index is the count before adding, so the first entry gets 0 and the second gets 1.
        sources.Add(new IndexedSource(pValue,sources.Count));
    }
    /// <summary>
    /// 获取链表的大小
    /// </summary>
    /// <returns></returns>
    public int Count
    {
        get
        {
            return sources.Count;
        }
    }
    
    override public System.String ToString()
    {
        System.Text.StringBuilder sb=new System.Text.StringBuilder();
        foreach(Source source in sources)
        {
            // No separator is put between entries.
            sb.Append(source.ToString());
        }
        return sb.ToString();
    }
    
    public override Source.SourceType Kind
    {
        get
        {
            return Source.SourceType.Custom;
        }
    }
    
    public System.Collections.Generic.IEnumerator<Source> GetEnumerator()
    {
        // Enumeration yields the stored IndexedSource wrappers, not the objects that were passed
        // to Add.
        return sources.GetEnumerator();
    }
    
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
