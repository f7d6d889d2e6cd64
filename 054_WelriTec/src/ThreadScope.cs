/*
 * Lazily creates one ThreadScope per thread, along with three per-thread lists and an empty
 * string; Clear empties only the instance's own item list.
 */
using System;
using System.Collections;

/// <summary>
/// 线程单例
/// </summary>
internal class ThreadScope
{
    /// <summary>
    /// ThreadStatic gives each thread its own copy of these fields, starting null.
    /// </summary>
    [ThreadStatic]
    private static ThreadScope current;
    [ThreadStatic]
    private static ArrayList firstList;
    [ThreadStatic]
    private static ArrayList secondList;
    [ThreadStatic]
    private static ArrayList thirdList;
    [ThreadStatic]
    private static string text;
    /// <summary>
    /// 获取线程实例
    /// </summary>
    public static ThreadScope GetCurrent()
    {
        // Runs per thread, so each thread builds its own instance and lists on its first call.
        if (current == null)
        {
            current = new ThreadScope();
            firstList = new ArrayList();
            secondList = new ArrayList();
            thirdList = new ArrayList();
            text = string.Empty;
        }
        return current;
    }

    private ArrayList items = new ArrayList();
    /// <summary>
    /// 构造函数
    /// </summary>
    public ThreadScope()
    { 
        
    }

    /// <summary>
    /// 清除信息
    /// </summary>
    public void Clear()
    {
        // The thread-static lists and text are not touched here.
        items.Clear();
    }
   
}
