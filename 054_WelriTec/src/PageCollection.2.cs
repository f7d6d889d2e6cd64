/*
 * Owns a list of PageLayout objects and releases them on Dispose, which disposes each non-null
 * entry, clears the list and drops the reference.
 */
using System;
using System.Collections.Generic;

internal class PageCollection:IDisposable
{
    List<PageLayout> lfw;

    /// <summary>
    /// 带缓存图片列表
    /// </summary>
    public List<PageLayout> Pages
    {
        get { return lfw; }
    }
	
    /// <summary>
    /// 构造函数
    /// </summary>
    public PageCollection()
    {
        lfw = new List<PageLayout>();
    }

    /// <summary>
    /// 回收内存
    /// </summary>
    public void Dispose()
    {
        if (lfw != null)
        {
            for (int i = 0; i < lfw.Count; i++)
            {
                if (lfw[i] != null)
                {
                    lfw[i].Dispose();
                    lfw[i] = null;
                }
            }

            lfw.Clear();
            // After Dispose, Pages returns null, so callers reading it later must check for null.
            lfw = null;
        }
    }
}
