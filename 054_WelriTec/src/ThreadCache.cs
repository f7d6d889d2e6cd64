/*
 * Keeps one ThreadCache per thread. The thread-static instance, its three lists and its text are
 * created together the first time a thread reads Instance, and each thread sees only its own
 * copies. Clear empties only the instance's entries list, not the per-thread lists.
 */
using System;
using System.Collections;

internal class ThreadCache
{
    [ThreadStatic()]
    private static ThreadCache instance = null;
    [ThreadStatic()]
    private static ArrayList firstList;
    [ThreadStatic()]
    private static ArrayList secondList;
    [ThreadStatic()]
    private static ArrayList thirdList;
    [ThreadStatic()]
    private static String cachedText;

    private ArrayList entries = new ArrayList();

    public ThreadCache()
    {
    }

    public static ThreadCache Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ThreadCache();
                firstList = new ArrayList();
                secondList = new ArrayList();
                thirdList = new ArrayList();
                cachedText = string.Empty;
            }
            return instance;
        }
    }

    public void Clear()
    {
        entries.Clear();
    }
}
