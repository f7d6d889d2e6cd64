/*
 * Gives each thread its own lazily created instance. The first Instance call on a thread also
 * creates that thread's three lists and sets its text to empty. Reset clears only the instance's
 * items list, not the thread-static lists.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

internal class ThreadLayoutState
{
    /// <summary>
    /// Being ThreadStatic, these start null on each new thread and exist only after Instance has
    /// run on that thread.
    /// </summary>
    [ThreadStatic]
    private static ThreadLayoutState s_instance;
    [ThreadStatic]
    private static System.Collections.ArrayList s_firstItems;
    [ThreadStatic]
    private static System.Collections.ArrayList s_secondItems;
    [ThreadStatic]
    private static System.Collections.ArrayList s_thirdItems;
    [ThreadStatic]
    private static string s_text;
    private System.Collections.ArrayList items = new ArrayList();
    [SpecialName]
    public static ThreadLayoutState Instance()
    {
        if (s_instance == null)
        {
            s_instance = new ThreadLayoutState();
            s_firstItems = new ArrayList();
            s_secondItems = new ArrayList();
            s_thirdItems = new ArrayList();
            s_text = string.Empty;
        }
        return s_instance;
    }
    public void Reset()
    {
        this.items.Clear();
    }
    public ThreadLayoutState()
    {
    }
}
